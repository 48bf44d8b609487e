/*
 * Watches the browser's address as pages navigate and load and, when the program runs in redesign
 * mode, copies the session id from the address query into settings. The session id is the value of
 * the query parameter that starts with 10=. Without a settings controller it goes into the shared
 * redesign settings; with one, it goes into the given catalogue's settings. The other request
 * callbacks return fixed answers, and those that receive a callback release it at once.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using CefSharp;
using Next.Shell.Common.Configuration;
using Next.Shell.Common.Settings;
using Next.Shell.Common.Settings.Data;
using Next.Shell.Common.Settings.Models;
using TM.NutShell.Common.CefBrowser;
using TM.NutShell.Common.Configuration;

namespace Next.Shell.Common
{
    public class NextShellCefRequestHandler : IRequestHandler
    {
        /// <summary>
        /// Prefix that marks the session-id parameter; it is cut off to leave the value.
        /// </summary>
        private const string SessionId = "10=";

        /// <summary>
        /// Catalogue whose settings receive the session id; it is only read when a settings
        /// controller is given.
        /// </summary>
        private readonly string catId;
        private readonly INextShellConfiguration nextShellConfiguration;
        private readonly ISettingsController settingsController;

        /// <summary>
        /// Without arguments the page's session id goes into the single-catalogue shell's settings
        /// when the program's configuration is a redesign one; with a catalogue's id, configuration
        /// and settings controller into that catalogue's settings when it is a redesign one.
        /// </summary>
        public NextShellCefRequestHandler(string catId = null, INextShellConfiguration nextShellConfiguration = null, ISettingsController settingsController = null)
        {
            this.catId = catId;
            this.nextShellConfiguration = nextShellConfiguration;
            this.settingsController = settingsController;
        }

        /// <summary>
        /// When no configuration was passed in, a new one is created from the factory on every
        /// read.
        /// </summary>
        private bool IsRedesign => nextShellConfiguration?.IsRedesign ?? NextShellConfig.Factory.Create(true).IsRedesign;

        public virtual bool CanGetCookies(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request)
        {
            return false;
        }

        public virtual bool CanSetCookie(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, Cookie cookie)
        {
            return false;
        }

        public virtual bool GetAuthCredentials(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, bool isProxy, string host, int port, string realm, string scheme, IAuthCallback callback)
        {
            return false;
        }

        /// <summary>
        /// Returning null leaves resource requests to CEF's default handling.
        /// </summary>
        public virtual IResourceRequestHandler GetResourceRequestHandler(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }

        public virtual IResponseFilter GetResourceResponseFilter(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return null;
        }

        public virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            // CEF calls this off the WPF UI thread, so the browser's address is read inside a
            // synchronous dispatcher call.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The browser's current address is used, not the URL of the request being browsed
                // to.
                var address = chromiumWebBrowser.Address;
                if (IsRedesign && !string.IsNullOrWhiteSpace(address))
                {
                    var addressParams = address.Split('?');
                    // Exactly one ? is needed; an address with none, or with a second one, is left
                    // alone.
                    if (addressParams.Length != 2)
                    {
                        return;
                    }

                    var parms = addressParams[1].Split('&');
                    if (parms.Length < 1)
                    {
                        return;
                    }

                    // SingleOrDefault expects at most one session-id parameter and throws if there
                    // are two. Example: the query a=1&10=AB yields 10=AB, which is stored as AB.
                    var sID = parms.Where(p => p.StartsWith(SessionId)).SingleOrDefault();
                    if (string.IsNullOrWhiteSpace(sID))
                    {
                        return;
                    }

                    SetSessionId(sID.Replace(SessionId, string.Empty));
                }
            });

            // False lets the navigation go ahead.
            return false;
        }

        public virtual CefReturnValue OnBeforeResourceLoad(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IRequestCallback callback)
        {
            // The answer is given synchronously by the return value, so the callback is not kept
            // and is released at once.
            callback.Dispose();

            return CefReturnValue.Continue;
        }

        /// <summary>
        /// False cancels a request whose certificate check failed.
        /// </summary>
        public virtual bool OnCertificateError(IWebBrowser chromiumWebBrowser, IBrowser browser, CefErrorCode errorCode, string requestUrl, ISslInfo sslInfo, IRequestCallback callback)
        {
            callback.Dispose();

            return false;
        }

        public void OnDocumentAvailableInMainFrame(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public virtual bool OnOpenUrlFromTab(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, WindowOpenDisposition targetDisposition, bool userGesture)
        {
            return false;
        }

        public virtual void OnPluginCrashed(IWebBrowser chromiumWebBrowser, IBrowser browser, string pluginPath)
        {
        }

        public virtual bool OnProtocolExecution(IWebBrowser chromiumWebBrowser, IBrowser browser, string url)
        {
            return false;
        }

        public virtual bool OnQuotaRequest(IWebBrowser chromiumWebBrowser, IBrowser browser, string originUrl, long newSize, IRequestCallback callback)
        {
            callback.Dispose();

            return false;
        }

        public virtual void OnRenderProcessTerminated(IWebBrowser chromiumWebBrowser, IBrowser browser, CefTerminationStatus status, int errorCode, string errorMessage)
        {
        }

        public virtual void OnRenderViewReady(IWebBrowser chromiumWebBrowser, IBrowser browser)
        {
        }

        public virtual void OnResourceLoadComplete(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, UrlRequestStatus status, long receivedContentLength)
        {
            // Same dispatcher hop as in OnBeforeBrowse, made after every finished resource.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var address = chromiumWebBrowser.Address;
                if (!IsRedesign || string.IsNullOrWhiteSpace(address))
                {
                    return;
                }

                // Splitting on both ? and & puts the path and every query parameter into one list,
                // and FirstOrDefault takes the first match. Unlike OnBeforeBrowse, an address with
                // several such parameters or several ? marks still yields an id.
                var sID = address.Split('?', '&').Where(p => p.StartsWith(SessionId)).FirstOrDefault();
                if (string.IsNullOrWhiteSpace(sID))
                {
                    return;
                }

                // Replace removes every occurrence of the prefix, not only the leading one.
                SetSessionId(sID.Replace(SessionId, string.Empty));
            });
        }

        public virtual void OnResourceRedirect(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response, ref string newUrl)
        {
        }

        public virtual bool OnResourceResponse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, IResponse response)
        {
            return false;
        }

        public virtual bool OnSelectClientCertificate(IWebBrowser chromiumWebBrowser, IBrowser browser, bool isProxy, string host, int port, X509Certificate2Collection certificates, ISelectClientCertificateCallback callback)
        {
            callback.Dispose();

            return false;
        }

        /// <summary>
        /// The cast expects the catalogue's settings to implement IRedesignCatalogSettings and
        /// throws if they don't.
        /// </summary>
        private void SetSessionId(string sessionId)
        {
            // Without a controller, the id goes into the single shared settings instance.
            if (settingsController == null)
            {
                SettingsManager.Instance.Settings.RedesignSettings.SID = sessionId;
                return;
            }

            ((IRedesignCatalogSettings)settingsController.Settings.GetSettings(catId)).SessionId = sessionId;
        }
    }
}
