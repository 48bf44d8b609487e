/*
 * Drives the shell's CefSharp handlers and JavaScript bridge objects, passing CefSharp's browser
 * and frame arguments as null and its callback and menu interfaces as small stubs, so each test
 * checks only the decision a handler makes. Popups and downloads are told apart by their URL:
 * program files go to the DownloadAndExecute event, and other downloads are given a save path
 * through the callback. The last test starts the Cef engine itself and reads its settings back, so
 * it depends on state that lasts for the whole process.
 */
using System.Collections.Generic;
using CefSharp;
using MILATIA.Net;
using MILATIA.Net.Enums;
using Next.Shell.Common.CefBrowser.JSObjects;
using Next.Shell.Common.CefJsObjects;
using TM.NutShell.Common.CefBrowser;
using TM.NutShell.Common.CefBrowser.Enums;
using TM.NutShell.Common.CefBrowser.Handlers;
using Xunit;

namespace Next.Shell.Common.Tests
{
    public class BrowserTests
    {
        // The shell's popup rules; the media and other-host rules start programs or need WPF's
        // dispatcher, which Mono has not.
        [Theory]
        [InlineData("https://catalog.example/tools/Support.exe", true, true)]
        [InlineData("https://www.dat.de/calc", false, false)]
        [InlineData("http://b2b.brarorix-online.de/shop", false, false)]
        [InlineData("https://catalog.example/manual.pdf?x=1", false, false)]
        [InlineData("https://catalog.example/appointment.ics", false, false)]
        [InlineData("   ", false, false)]
        public void PopupsFollowTheShellsRules(string url, bool isHandled, bool isDownloaded)
        {
            string downloaded = null;
            var handler = new NextShellBrowserLifeSpanHandler();
            handler.DownloadAndExecute += (sender, address) => downloaded = address;
            var noScript = false;

            // Browser, frame and target name are null, so the handler has only the URL and the
            // disposition to decide on.
            var result = handler.OnBeforePopup(null, null, null, url, null, WindowOpenDisposition.NewPopup, true, null, null, null, ref noScript, out var newBrowser);

            // Only the program URL is handled and raised through DownloadAndExecute; for the
            // others OnBeforePopup returns false, which in CefSharp lets the popup go ahead, and
            // no event fires.
            Assert.Equal(isHandled, result);
            // newBrowser is null in every case, so the handler never supplies a browser of its
            // own.
            Assert.Null(newBrowser);
            Assert.Equal(isDownloaded ? url : null, downloaded);
        }

        [Fact]
        public void PageCallsRaiseTheirEventsWithTheValue()
        {
            var events = new NextTMJSEvents();
            var raised = new List<string>();
            events.PartsLink24Redirected += (sender, e) => raised.Add("pl24:" + e.Value);
            events.ExportShoppingBasket += (sender, e) => raised.Add("basket:" + e.Value);
            events.NextShellLogout += (sender, e) => raised.Add("logout");
            events.LanguageChange += (sender, e) => raised.Add("language:" + e.Value);

            // Each page-callable method raises its own event with the argument unchanged, and
            // Logout raises one without a value; the list order shows the events fire
            // synchronously, in call order.
            events.PartslinkRedirect("https://pl24.example/a");
            events.OnExportShoppingBasket("{\"id\":1}");
            events.Logout();
            events.ChangeLanguage("4");

            Assert.Equal("tmJSEvents", events.JSEventKey);
            Assert.Equal(new[] { "pl24:https://pl24.example/a", "basket:{\"id\":1}", "logout", "language:4" }, raised);
        }

        [Fact]
        public void ShellMetaIsCopiedWithTheDms()
        {
            var meta = new CefBrowser.JSObjects.NextTMJSShellMeta { Catalog = "Cat", NextShellVersion = "1.2", OSVersion = "10", SystemPlatform = "x", Is64bitCpu = true, MILATIAUpdaterV2ClientVersion = "2.1", MILATIAUpdaterV2ServiceVersion = "2.2" };

            // The constructor copies all seven shell fields from the meta; UsedDMS is set
            // afterwards and isn't compared.
            var dmsMeta = new NextTMJSShellDMSMeta(meta) { UsedDMS = "dms" };

            Assert.Equal("tmJSShellMeta", dmsMeta.JSEventKey);
            // Comparing two object arrays puts all seven checks in one assertion, so a mismatch
            // shows every value together.
            Assert.Equal(new object[] { "Cat", "1.2", "10", "x", true, "2.1", "2.2" },
                new object[] { dmsMeta.Catalog, dmsMeta.NextShellVersion, dmsMeta.OSVersion, dmsMeta.SystemPlatform, dmsMeta.Is64bitCpu, dmsMeta.MILATIAUpdaterV2ClientVersion, dmsMeta.MILATIAUpdaterV2ServiceVersion });
        }

        [Fact]
        public void DownloadHandlerHandsProgramsOnAndKeepsOtherFiles()
        {
            string program = null;
            var handler = new CefBrowserDownloadHandler();
            handler.DownloadAndExecute += (sender, address) => program = address;
            var callback = new Callback();

            // The extension check ignores case (.EXE); a program is handed to DownloadAndExecute
            // and Continue is never called, so Path stays null.
            handler.OnBeforeDownload(null, null, new DownloadItem { Url = "https://catalog.example/Setup.EXE" }, callback);
            Assert.Equal("https://catalog.example/Setup.EXE", program);
            Assert.Null(callback.Path);

            // Any other file is saved: Continue receives a path that ends with the file name from
            // the URL.
            handler.OnBeforeDownload(null, null, new DownloadItem { Url = "https://catalog.example/files/list.pdf" }, callback);
            Assert.EndsWith("list.pdf", callback.Path);
        }

        [Fact]
        public void ContextMenuGetsTheShellsTexts()
        {
            var handler = new BaseContextMenuHandler(null);
            // Back gets a new text, Print's text is null and Copy isn't in the map, so only Back's
            // label should change.
            handler.UpdateDescription(new Dictionary<ECefMenuCommands, string> { [ECefMenuCommands.Back] = "Zurück", [ECefMenuCommands.Print] = null });
            var model = new Menu();

            handler.OnBeforeContextMenu(null, null, null, null, model);

            Assert.Equal(new[] { "Zurück", "print", "copy" }, model.Labels);
        }

        [Fact]
        public void EngineStartsWithTheProxyAndTheCache()
        {
            var proxy = new MILATIAWebProxy { UseProxy = true, MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom, ProxyServerAddress = "proxy.example:8080", BypassList = "a.example,b.example" };

            // Cef can be initialised only once per process, so this test's settings stay in force
            // for any later test in the same run.
            CefSharpBrowser.OnCefSharpStart("sub.exe", proxy, "id-1", true);

            Assert.True(Cef.IsInitialized);
            Assert.EndsWith("id-1", CefSharpBrowser.CachePath);
            Assert.Equal(CefSharpBrowser.CachePath, Cef.Settings.CachePath);
            // A custom proxy goes onto Chromium's command line, and the comma-separated bypass
            // list is turned into the semicolon-separated form.
            Assert.Equal("proxy.example:8080", Cef.Settings.CefCommandLineArgs["proxy-server"]);
            Assert.Equal("a.example;b.example", Cef.Settings.CefCommandLineArgs["proxy-bypass-list"]);
        }

        /// <summary>
        /// Records the path the handler asks to save to; Dispose has nothing to release.
        /// </summary>
        private sealed class Callback : IBeforeDownloadCallback
        {
            public string Path { get; private set; }

            public void Continue(string downloadPath, bool showDialog) => Path = downloadPath;

            public void Dispose()
            {
            }
        }

        private sealed class Menu : IMenuModel
        {
            private readonly CefMenuCommand[] commands = { CefMenuCommand.Back, CefMenuCommand.Print, CefMenuCommand.Copy };

            /// <summary>
            /// Labels start as the default lower-case texts, so a label that is still in lower case
            /// shows the handler left it alone.
            /// </summary>
            public string[] Labels { get; } = { "back", "print", "copy" };

            public int Count => commands.Length;

            public CefMenuCommand GetCommandIdAt(int index) => commands[index];

            public bool SetLabelAt(int index, string label)
            {
                // Writes by index into Labels, which the test then compares as a whole.
                Labels[index] = label;
                return true;
            }
        }
    }
}
