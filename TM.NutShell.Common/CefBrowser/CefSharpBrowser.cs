using System.IO;
using CefSharp;
using MILATIA.Net;
using MILATIA.Net.Enums;
using TM.NutShell.Common.CefBrowser.Constants;

namespace TM.NutShell.Common.CefBrowser
{
    /// <summary>
    /// Starts the browser engine of the process, once.
    /// </summary>
    public static class CefSharpBrowser
    {
        /// <summary>
        /// The cache folder the engine was started with.
        /// </summary>
        public static string CachePath { get; private set; }

        /// <summary>
        /// Starts the engine with the sub-process, the proxy and the cache folder. With isCacheId the
        /// cache argument is a folder name under <see cref="CefSharpConstants.CachePath"/>, otherwise
        /// the folder itself. A proxy that is not used starts the engine without one; a custom one is
        /// handed to it by address; otherwise the engine takes the system's.
        /// </summary>
        public static void OnCefSharpStart(string browserSubprocessPath, MILATIAWebProxy proxy, string cache, bool isCacheId = false)
        {
            CachePath = isCacheId ? Path.Combine(CefSharpConstants.CachePath, cache ?? string.Empty) : cache;

            var settings = new CefSettings
            {
                BrowserSubprocessPath = browserSubprocessPath,
                CachePath = CachePath
            };

            if (proxy == null || !proxy.UseProxy)
            {
                settings.CefCommandLineArgs["no-proxy-server"] = "1";
            }
            else if (proxy.MILATIAWebProxyServerSettings == EDVSEWebProxyServerSettings.Custom)
            {
                settings.CefCommandLineArgs["proxy-server"] = proxy.ProxyServerAddress;
                if (!string.IsNullOrEmpty(proxy.BypassList))
                {
                    settings.CefCommandLineArgs["proxy-bypass-list"] = proxy.BypassList.Replace(',', ';');
                }
            }

            Cef.Initialize(settings);
        }
    }
}
