using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using MILATIA.Net;
using MILATIA.Net.Enums;
using MILATIA.WPF.Enums;
using Next.Shell.Client.Startup;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Translations;
using Next.Shell.ViewModel.Parameters;
using Next.Shell.WebClient.Types.NextCatalog.ShellConfig;
using TestSupport;
using TM.NutShell.Common.Core.Models.FolderPicker;
using TM.NutShell.Common.Core.Models.TreeView;
using TM.NutShell.Common.Interfaces;
using TM.NutShell.Common.Logging;
using TM.Protect.ProtectAPI;
using Xunit;

namespace Next.Shell.ViewModel.Tests
{
    /// <summary>
    /// The shell's dialogs that touch no WPF type, answered by the user of the test views.
    /// </summary>
    public class DialogTests
    {
        [Fact]
        public async Task ProxyDialogKeepsThePasswordEncrypted()
        {
            using (var env = new ShellEnv())
            {
                var proxy = new ProxySettings();
                // The initializer runs after the constructor has read the empty ProxySettings, so
                // these values act as the user's edits; saving writes them back into proxy.
                var dialog = new ProxySettingsDataContext(proxy, env.Log)
                {
                    AuthenticationOption = EAuthenticationOption.DigestAuthentication,
                    Name = "anna",
                    DomainPassword = "secret"
                };
                await dialog.SaveCommandAsync.ExecuteAsync();

                Assert.Equal(EMessageWindowResult.Ok, dialog.Result);
                Assert.Contains(dialog, env.Views.Closed);
                // The stored password is the encrypted form, and decrypting it gives back exactly
                // what was typed.
                Assert.NotEqual("secret", proxy.MILATIAWebProxy.ProxyPassword);
                Assert.Equal("secret", ProtectionService.DecryptInMemoryData(proxy.MILATIAWebProxy.ProxyPassword));

                // Opened again, it shows the password; typing the same one again saves nothing.
                var again = new ProxySettingsDataContext(proxy, env.Log);
                Assert.Equal("secret", again.DomainPassword);
                again.DomainPassword = "other";
                // Save is enabled only while the typed password differs from the saved one, so
                // going back to "secret" disables it again.
                Assert.True(again.SaveCommandAsync.CanExecute(null));
                again.DomainPassword = "secret";
                Assert.False(again.SaveCommandAsync.CanExecute(null));
            }
        }

        [Fact]
        public async Task ProxyDialogSavesAfterAFailedAttempt()
        {
            using (var env = new ShellEnv())
            {
                var dialog = new ProxySettingsDataContext(new ProxySettings(), env.Log)
                {
                    ServerOption = EServerOption.Manual,
                    ServerAddress = "no address"
                };
                // "no address" is not a usable manual server address, so this first save must fail
                // and leave Result short of Ok.
                await dialog.SaveCommandAsync.ExecuteAsync();
                Assert.NotEqual(EMessageWindowResult.Ok, dialog.Result);

                // Auto detection is not tested, so this save counts as valid.
                dialog.ServerOption = EServerOption.InternetExplorer;
                await dialog.SaveCommandAsync.ExecuteAsync();
                Assert.Equal(EMessageWindowResult.Ok, dialog.Result);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConnectionErrorDialogRetriesTheHost(bool isHostUp)
        {
            using (var env = new ShellEnv())
            {
                // For the down case no server is started on the port from Shared.FreePort, so the
                // retry cannot connect.
                string host = isHostUp ? env.Server.BaseUrl : $"http://127.0.0.1:{Shared.FreePort()}/";
                var dialog = new ConnectionErrorWindowDataContext(new ConnectionErrorParameters
                {
                    Host = host,
                    Logger = env.Log,
                    ProxySettings = new ProxySettings()
                });

                dialog.RetryCommand.Execute(null);

                // A reachable host gives Retry, closes the dialog and counts no retry; an
                // unreachable one leaves the dialog open with NotSpecified and a RetryCount of 1.
                Assert.Equal(isHostUp ? EMessageWindowResult.Retry : EMessageWindowResult.NotSpecified, dialog.Result);
                Assert.Equal(isHostUp, env.Views.Closed.Contains(dialog));
                Assert.Equal(isHostUp ? 0 : 1, dialog.RetryCount);
            }
        }

        /// <summary>
        /// The start's catalogue list (AppConfigurator) fails through a dead proxy; the user sets
        /// another in the connection-error dialog, and the retry reaches the stand-in through it.
        /// </summary>
        [Fact]
        public async Task ConnectionErrorDialogsProxyCarriesTheRetry()
        {
            // The retry's controller gets its own HttpClient, with the proxy the dialog changed.
            using (var env = new ShellEnv())
            {
                int port = new Uri(env.Server.BaseUrl).Port;
                // Port 0 lets the system pick a free port, read back later from LocalEndpoint when
                // the user changes the proxy.
                var proxy = new TcpListener(IPAddress.Loopback, 0);
                proxy.Start();
                // It hands the request on to the stand-in as sent there (loopback targets bypass
                // every WebProxy, and the stand-in's HttpListener takes no other host).
                _ = Task.Run(async () =>
                {
                    using (var client = await proxy.AcceptTcpClientAsync())
                    using (var server = new TcpClient("127.0.0.1", port))
                    {
                        var buffer = new byte[8192];
                        var latin1 = Encoding.GetEncoding("ISO-8859-1");
                        // Only the first read, up to 8192 bytes, is taken as the request head;
                        // Latin-1 maps each byte to one char, so the rewrite leaves every other
                        // byte as it was.
                        var head = latin1.GetString(buffer, 0, await client.GetStream().ReadAsync(buffer, 0, buffer.Length));
                        buffer = latin1.GetBytes(head.Replace("http://catalog.example/", "/").Replace("Host: catalog.example", "Host: 127.0.0.1:" + port));
                        await server.GetStream().WriteAsync(buffer, 0, buffer.Length);
                        // Relaying stops as soon as either direction ends, and the using blocks
                        // then close both sockets.
                        await Task.WhenAny(client.GetStream().CopyToAsync(server.GetStream()), server.GetStream().CopyToAsync(client.GetStream()));
                    }
                });

                // This host exists only through the relay's rewriting, so the list can be fetched
                // only over the proxy.
                ShellEnv.SetAppSetting("Host", "http://catalog.example/");
                // What the start's SetLanguage leaves but for WPF's resources (Mono has none).
                typeof(LanguageManager).GetField("translations", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(LanguageManager.Instance, new Dictionary<int, string>());
                // The first proxy address is a port on which nothing is started, so the first
                // attempt fails and opens the connection-error dialog.
                var proxySettings = new ProxySettings
                {
                    UseProxy = true,
                    MILATIAWebProxy = new MILATIAWebProxy { UseProxy = true, MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom, ProxyServerAddress = $"http://127.0.0.1:{Shared.FreePort()}/" }
                };
                // The callback runs while the dialog is open; because proxySettings is the same
                // object the start-up uses, pointing it at the relay makes the retry go through
                // it.
                env.Views.User = viewModel =>
                {
                    Assert.IsType<ConnectionErrorWindowDataContext>(Assert.Single(env.Views.Opened));
                    proxySettings.MILATIAWebProxy.ProxyServerAddress = $"http://127.0.0.1:{((IPEndPoint)proxy.LocalEndpoint).Port}/";
                };
                // The method is private, so it is reached by reflection; Invoke returns the task
                // unawaited and the await below collects the result.
                var list = (Task<IEnumerable<CatalogInfo>>)typeof(AppConfigurator).GetMethod("GetCatalogInfoListAsync", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new AppConfigurator(), new object[] { proxySettings });

                Assert.NotEmpty(await list);
                // Stopping the listener after the assertion keeps it open for the whole retry.
                proxy.Stop();
            }
        }

        /// <summary>
        /// The control file and order paths of the settings window: the tree opens at the current
        /// folder and gives back the one the user saves.
        /// </summary>
        [Fact]
        public async Task FolderPickerOpensAtTheFolderAndGivesTheChosenOne()
        {
            using (var env = new ShellEnv())
            {
                string control = env.Folder("control");
                string orders = env.Folder(Path.Combine("control", "orders"));
                env.Folder(Path.Combine("control", "archive"));
                ITreeNode opened = null;
                env.Views.User = viewModel =>
                {
                    var shown = (FolderPickerViewModel)viewModel;
                    // Walks down the tree, taking the first expanded node of each level and then
                    // its children, ending at the deepest expanded node; if no top-level node is
                    // expanded, opened stays null and the next step throws. The n?. checks skip
                    // null placeholder nodes.
                    for (var level = shown.Nodes; level.Any(n => n?.IsExpanded == true); level = opened.Children)
                    {
                        opened = level.First(n => n?.IsExpanded == true);
                    }

                    // The user picks the "orders" child and saves, as a click in the tree would.
                    shown.Select(opened.Children.Single(n => n.Label == "orders"));
                    shown.SaveSelectionCommand.Execute(null);
                };

                using (var picker = new FolderPickerViewModel(env.Log, control))
                {
                    await picker.Initialize();
                    // Views runs the User callback before returning, so opened is set by the time
                    // the assertions below read it.
                    env.Views.OpenDialogInParent(picker);

                    Assert.Equal(control, opened.Path);
                    // Sorting keeps the check independent of the order the tree lists the children
                    // in.
                    Assert.Equal(new[] { "archive", "orders" }, opened.Children.Select(n => n.Label).OrderBy(l => l));
                    Assert.True(picker.SaveSelection);
                    Assert.Equal(orders, picker.SelectedFolderPath);
                    Assert.Contains(picker, env.Views.Closed);
                }
            }
        }

        /// <summary>
        /// What the host hands the plug-in's handler goes to the log NextShell.Initialize registers.
        /// </summary>
        [Fact]
        public void UnhandledExceptionsGoToTheShellLog()
        {
            var log = new Tracer();
            LogServiceProvider.Instance.Register(ELogService.DefaultLog, log);
            // The handler type is non-public, so it is loaded by assembly-qualified name (throwing
            // if absent) and built through its non-public constructor.
            var handler = (IUnhandledExceptionHandler)Activator.CreateInstance(Type.GetType("Next.Shell.Client.UnhandledExceptionHandler, Next.Shell.Client", true), true);
            var exception = new InvalidOperationException("unhandled");
            // The event args' constructor is non-public as well; it is given the current thread's
            // dispatcher and the exception.
            var args = (DispatcherUnhandledExceptionEventArgs)Activator.CreateInstance(typeof(DispatcherUnhandledExceptionEventArgs),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Dispatcher.CurrentDispatcher, exception }, null);

            // Handle must report the exception as handled, and the registered log must hold
            // exactly that exception object, once.
            Assert.True(handler.Handle(this, args));
            Assert.Equal(new object[] { exception }, log.Entries);
        }
    }
}
