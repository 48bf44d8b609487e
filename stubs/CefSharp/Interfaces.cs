// Stand-in for the CefSharp browser engine (not rebuilt): the interfaces the shell's handlers and
// controls use, with the members they call.
using System;

namespace CefSharp
{
    /// <summary>
    /// A browser control.
    /// </summary>
    public interface IWebBrowser
    {
        string Address { get; }

        bool CanGoBack { get; }

        bool CanGoForward { get; }

        void Back();

        void Forward();
    }

    /// <summary>
    /// The browser instance behind a control.
    /// </summary>
    public interface IBrowser
    {
    }

    public interface IFrame
    {
    }

    /// <summary>
    /// A request the browser makes.
    /// </summary>
    public interface IRequest
    {
        string Url { get; }
    }

    public interface IResponse
    {
    }

    public interface IPopupFeatures
    {
    }

    public interface IWindowInfo
    {
    }

    public interface IBrowserSettings
    {
    }

    public interface ISslInfo
    {
    }

    public interface IResourceRequestHandler
    {
    }

    public interface IResponseFilter
    {
    }

    public interface IContextMenuParams
    {
    }

    public interface IAuthCallback : IDisposable
    {
    }

    public interface IRequestCallback : IDisposable
    {
    }

    public interface ISelectClientCertificateCallback : IDisposable
    {
    }

    /// <summary>
    /// Decides where a download goes; a download that is not continued is dropped.
    /// </summary>
    public interface IBeforeDownloadCallback : IDisposable
    {
        void Continue(string downloadPath, bool showDialog);
    }

    /// <summary>
    /// The items of a context menu.
    /// </summary>
    public interface IMenuModel
    {
        int Count { get; }

        CefMenuCommand GetCommandIdAt(int index);

        bool SetLabelAt(int index, string label);
    }

    /// <summary>
    /// Asked before the browser navigates, and told when a resource has loaded.
    /// </summary>
    public interface IRequestHandler
    {
        /// <summary>
        /// True cancels the navigation.
        /// </summary>
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);

        void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength);
    }

    /// <summary>
    /// Told when a browser is created and closed, and asked before a page opens a popup.
    /// </summary>
    public interface ILifeSpanHandler
    {
        void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser);

        bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

        void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser);

        /// <summary>
        /// True cancels the popup.
        /// </summary>
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName,
            WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo,
            IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    /// <summary>
    /// Asked before a download starts.
    /// </summary>
    public interface IDownloadHandler
    {
        void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback);
    }

    /// <summary>
    /// Asked before a context menu shows.
    /// </summary>
    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
    }
}
