/*
 * Carries what a connection error display needs: message and title, nullable flags for showing the
 * retry, proxy and cancel buttons, the failing host and URI, a logger and proxy settings.
 */
using Next.Shell.Common.Settings.Data;
using TM.NutShell.Common.Logging;

namespace Next.Shell.ViewModel.Parameters
{
    public class ConnectionErrorParameters
    {
        public string Message { get; set; }
        public string WindowTitle { get; set; }
        public bool? IsRetryButtonVisible { get; set; }
        public bool? IsSetProxyButtonVisible { get; set; }
        public bool? IsCancelButtonVisible { get; set; }
        public string Host { get; set; }
        public string AbsoluteUri { get; set; }
        public ITracer Logger { get; set; }
        public ProxySettings ProxySettings { get; set; }
    }
}
