/*
 * Decides, for each popup the browser asks to open, whether to suppress it, by running the target
 * URL through a chain of URL handlers. Executable links are passed on to subscribers of
 * DownloadAndExecute.
 */
using System;
using CefSharp;
using Next.Shell.Common.TargetUrlHandling;

namespace Next.Shell.Common
{
    public class NextShellBrowserLifeSpanHandler : ILifeSpanHandler
    {
        public event EventHandler<string> DownloadAndExecute;

        public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
            return false;
        }

        public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame,
            string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition,
            bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo,
            IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;

            // A blank target returns false, which lets CEF open the popup as usual.
            if (string.IsNullOrWhiteSpace(targetUrl))
            {
                return false;
            }

            var handler = new TargetUrlHandler(targetUrl);
            // Each handler returns null once it has dealt with the URL, which ends the chain, so
            // the order decides which handler wins when several would match.
            handler.HandleExecutable(DownloadAndExecute)?
                .HandleMediaUrl()?
                .HandleDocumentUrl()?
                .HandleDATUrl()?
                .HandleBrarorixWebConnectUrl()?
                .HandleDifferentBaseDomainUrl(chromiumWebBrowser);

            return handler.IsHandled; //Preventing popups
        }
    }
}
