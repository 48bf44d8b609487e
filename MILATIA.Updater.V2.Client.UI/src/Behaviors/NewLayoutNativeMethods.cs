/*
 * Declares the user32 calls that ViewWindowBehavior uses to find a window's nearest monitor and
 * read its work area.
 */
using System.Runtime.InteropServices;

namespace MILATIA.Updater.V2.Client.UI.Behaviors
{
    internal class NewLayoutNativeMethods
    {
        [DllImport("user32", CallingConvention=CallingConvention.Winapi)]
        internal static extern bool GetMonitorInfo(nint hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// The caller checks for a zero handle before calling GetMonitorInfo.
        /// </summary>
        [DllImport("user32", CallingConvention=CallingConvention.Winapi)]
        internal static extern nint MonitorFromWindow(nint hwnd, int flags);
    }
}
