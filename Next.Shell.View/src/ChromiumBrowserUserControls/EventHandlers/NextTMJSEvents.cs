/*
 * Extends TMJSEvents by passing a fixed name to its base constructor and adds three events, each
 * raised by its own public method. Two of these methods forward their string argument as event
 * data, and the logout method passes no arguments.
 */
namespace Next.Shell.View.ChromiumBrowserUserControls.EventHandlers
{
    using System;
    using TM.NutShell.Common.CefBrowser.Events;
    using TM.NutShell.Common.Events;

    public class NextTMJSEvents : TMJSEvents
    {
        private static readonly string NextEventName = "tmJSEvents";

        public NextTMJSEvents(): base(NextEventName)
        {
        }

        public event EventHandler<GenericEventArgs<string>> PartsLink24Redirected;

        public event EventHandler<GenericEventArgs<string>> ExportShoppingBasket;

        public event EventHandler NextShellLogout;

        public void PartslinkRedirect(string data)
        {
            // If nothing has subscribed, the null-conditional invoke does nothing.
            PartsLink24Redirected?.Invoke(this, new GenericEventArgs<string>(data));
        }

        public void OnExportShoppingBasket(string data)
        {
            ExportShoppingBasket?.Invoke(this, new GenericEventArgs<string>(data));
        }

        public void Logout()
        {
            // Handlers receive null instead of EventArgs.Empty, so they must not read the event
            // arguments.
            NextShellLogout?.Invoke(this, null);
        }
    }
}
