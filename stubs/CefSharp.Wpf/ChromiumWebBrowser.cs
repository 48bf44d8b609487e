// Stand-in for the CefSharp browser engine's WPF control (the engine is not rebuilt): a plain control
// that renders no page. It keeps its address and history, the objects registered for the page's
// script and its handlers, and asks the request handler before each navigation as a browser does.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl, IWebBrowser, IBrowser, IFrame
    {
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser), new PropertyMetadata(null, OnAddressChanged));

        private readonly List<string> history = new List<string>();
        private int historyIndex = -1;
        private bool isMovingInHistory;

        public ChromiumWebBrowser()
        {
            ReloadCommand = new ReloadAddressCommand(this);
            Loaded += (sender, e) => LifeSpanHandler?.OnAfterCreated(this, this);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public IRequestHandler RequestHandler { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public IDownloadHandler DownloadHandler { get; set; }

        public IContextMenuHandler MenuHandler { get; set; }

        /// <summary>
        /// The objects registered for the page's script, by name.
        /// </summary>
        public IDictionary<string, object> BoundObjects { get; } = new Dictionary<string, object>();

        public ICommand ReloadCommand { get; }

        public bool CanGoBack => historyIndex > 0;

        public bool CanGoForward => historyIndex < history.Count - 1;

        public void RegisterJsObject(string name, object objectToBind)
        {
            BoundObjects[name] = objectToBind;
        }

        public void Back()
        {
            if (CanGoBack)
            {
                MoveInHistory(historyIndex - 1);
            }
        }

        public void Forward()
        {
            if (CanGoForward)
            {
                MoveInHistory(historyIndex + 1);
            }
        }

        private static void OnAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChromiumWebBrowser)d).Navigate((string)e.OldValue, (string)e.NewValue);
        }

        private void MoveInHistory(int index)
        {
            isMovingInHistory = true;
            try
            {
                historyIndex = index;
                Address = history[index];
            }
            finally
            {
                isMovingInHistory = false;
            }
        }

        private void Navigate(string oldAddress, string newAddress)
        {
            if (string.IsNullOrEmpty(newAddress))
            {
                return;
            }

            var request = new Request(newAddress);
            if (RequestHandler?.OnBeforeBrowse(this, this, this, request, false, false) == true)
            {
                return;
            }

            if (!isMovingInHistory && newAddress != oldAddress)
            {
                history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
                history.Add(newAddress);
                historyIndex = history.Count - 1;
            }

            // The address is shown as plain text, where the real control renders the page.
            Content = newAddress;
            // Every navigation that is not cancelled is reported as a success with no response and
            // zero bytes received, where the real engine reports what it actually loaded.
            RequestHandler?.OnResourceLoadComplete(this, this, this, request, null, UrlRequestStatus.Success, 0);
        }

        private sealed class ReloadAddressCommand : ICommand
        {
            private readonly ChromiumWebBrowser browser;

            public ReloadAddressCommand(ChromiumWebBrowser browser)
            {
                this.browser = browser;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => browser.Navigate(browser.Address, browser.Address);
        }

        private sealed class Request : IRequest
        {
            public Request(string url)
            {
                Url = url;
            }

            public string Url { get; }
        }
    }
}
