/*
 * Runs a popup's target URL through a chain of checks. Each check either passes the handler on or,
 * on a match, returns null and records in IsHandled whether the popup is suppressed. Executables
 * go to a download event. Media URLs, and web URLs on another host, are started through
 * Process.Start. Documents, calendar appointments and two fixed hosts let the popup open.
 */
using System;
using System.Diagnostics;
using System.Windows;
using CefSharp;
using TM.NutShell.Common.Extensions;

namespace Next.Shell.Common.TargetUrlHandling
{
    public class TargetUrlHandler
    {
        public TargetUrlHandler(string url)
        {
            Url = url;
        }

        public bool IsHandled { get; private set; }

        public string Url { get; }

        public TargetUrlHandler HandleExecutable(EventHandler<string> DownloadAndExecute)
        {
            // The check is case-sensitive and needs .exe at the very end, so a URL with a query
            // string after it is passed on.
            if (!Url.EndsWith(".exe"))
            {
                return this;
            }

            DownloadAndExecute?.Invoke(this, Url);
            IsHandled = true;
            return null;
        }

        public TargetUrlHandler HandleMediaUrl()
        {
            if (!Url.IsMediaUrl())
            {
                return this;
            }

            Process.Start(Url);
            IsHandled = true;
            return null;
        }

        public TargetUrlHandler HandleDATUrl()
        {
            if (!Url.StartsWith("https://www.dat.de") && !Url.StartsWith("http://www.dat.de"))
            {
                return this;
            }

            // False on a match lets the popup open in CEF and stops the later checks.
            IsHandled = false;
            return null;
        }

        public TargetUrlHandler HandleBrarorixWebConnectUrl()
        {
            if (!Url.StartsWith("https://b2b.brarorix-online.de") && !Url.StartsWith("http://b2b.brarorix-online.de"))
            {
                return this;
            }

            IsHandled = false;
            return null;
        }

        public TargetUrlHandler HandleDocumentUrl()
        {
            if (!Url.IsDocumentUrl() && !Url.IsCalendarAppointment())
            {
                return this;
            }

            IsHandled = false;
            return null;
        }

        public TargetUrlHandler HandleDifferentBaseDomainUrl(IWebBrowser webBrowser)
        {
            Uri baseDomain = null;
            Uri targetDomain = null;

            Application.Current.Dispatcher.Invoke(() =>
            {
                // The address is read on the UI thread; a relative or malformed string makes new
                // Uri throw, and Invoke passes that on to the caller.
                baseDomain = new Uri(webBrowser.Address);
                targetDomain = new Uri(Url);
            });

            // For the same host, the chain passes on and IsHandled stays false, so the popup
            // opens.
            if (baseDomain?.Host == targetDomain?.Host)
            {
                return this;
            }

            // A popup to another host is suppressed either way; only http and https targets are
            // started through Process.Start.
            if (IsWebAddress(targetDomain))
            {
                Process.Start(Url);
            }

            IsHandled = true;
            return null;
        }

        private static bool IsWebAddress(Uri uri)
        {
            return uri != null && uri.IsAbsoluteUri &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
