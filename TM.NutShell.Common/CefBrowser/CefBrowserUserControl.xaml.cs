/*
 * Wraps a Chromium browser and exposes its address, handlers, script objects and menu texts so the
 * shell can set it up from outside. Address is a dependency property, so a binding or code can set
 * it, and each change is pushed into the browser. The handler properties hold no state of their
 * own; they read and write the browser's handler slots.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CefSharp;
using TM.NutShell.Common.CefBrowser.Enums;
using TM.NutShell.Common.CefBrowser.Handlers;

namespace TM.NutShell.Common.CefBrowser
{
    /// <summary>
    /// The shell's browser: a Chromium browser with the shell's handlers and the objects its pages call.
    /// </summary>
    public partial class CefBrowserUserControl : UserControl
    {
        /// <summary>
        /// The callback runs only when the value changes, so the default null never reaches the
        /// browser, and setting the same address again does not reload it.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(CefBrowserUserControl),
            new PropertyMetadata(null, (d, e) => ((CefBrowserUserControl)d).Browser.Address = (string)e.NewValue));

        public CefBrowserUserControl()
        {
            // This call creates the Browser element, so every member that touches Browser fails if
            // it is used before this call.
            InitializeComponent();
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public BaseContextMenuHandler CefBrowserContextMenuHandler
        {
            // When the browser's menu handler is of another type, this returns null, and
            // UpdateDescription then does nothing.
            get => Browser.MenuHandler as BaseContextMenuHandler;
            set => Browser.MenuHandler = value;
        }

        public IRequestHandler BrowserRequestHandler
        {
            get => Browser.RequestHandler;
            set => Browser.RequestHandler = value;
        }

        public ILifeSpanHandler BrowserLifeSpanHandler
        {
            get => Browser.LifeSpanHandler;
            set => Browser.LifeSpanHandler = value;
        }

        public IDownloadHandler BrowserDownloadHandler
        {
            get => Browser.DownloadHandler;
            set => Browser.DownloadHandler = value;
        }

        /// <summary>
        /// Registers an object the page's script calls under the name.
        /// </summary>
        public void RegisterJsObject(string name, object jsObject)
        {
            Browser.RegisterJsObject(name, jsObject);
        }

        public IWebBrowser GetBrowser() => Browser;

        public void ExecuteJavaScriptAsync(string script)
        {
            // The call does not wait for the script and returns no result from it.
            Browser.ExecuteScriptAsync(script);
        }

        /// <summary>
        /// Gives the context menu the texts of the commands.
        /// </summary>
        public void UpdateDescription(Dictionary<ECefMenuCommands, string> descriptions)
        {
            CefBrowserContextMenuHandler?.UpdateDescription(descriptions);
        }
    }
}
