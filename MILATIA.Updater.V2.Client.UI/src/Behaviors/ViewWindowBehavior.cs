using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Xaml.Behaviors;
using MILATIA.Updater.V2.Common.Helper;
using MILATIA.Updater.V2.Client.UI.ViewModel;

namespace MILATIA.Updater.V2.Client.UI.Behaviors
{
    #region Struct
    /// <summary>
    /// Sequential layout keeps the field order and sizes of the Win32 structure so it can be
    /// marshalled as is.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Five POINT values in this order must match the Win32 MINMAXINFO layout, or every field after
    /// a shifted one is misread.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }

    /// <summary>
    /// The Win32 MONITORINFO: the bounds of a monitor and its work area (without the task bar). A
    /// class, so GetMonitorInfo fills the instance it is given; cbSize must hold the size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MONITORINFO
    {
        public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
        public RECT rcMonitor;
        public RECT rcWork;
        public int dwFlags;
    }
    #endregion //Struct   

    #region Enum
    /// <summary>
    /// Window states for custom windows; the three docked values extend the standard normal,
    /// minimized and maximized states.
    /// </summary>
    public enum EWindowState
    {
        Normal,
        Minimized,
        Maximized,
        DockedRight,
        DockedLeft,
        DockedTopBottom,
    }
    #endregion //Enum

    /// <summary>
    /// Keeps a maximized window inside the work area of the monitor it is on, so it neither covers
    /// the task bar nor spills onto the next monitor: it answers WM_GETMINMAXINFO from the monitor's
    /// bounds.
    /// </summary>
    public class ViewWindowBehavior : Behavior<Window>
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int MONITOR_DEFAULTTONEAREST = 0x0002;

        private HwndSource hwndSource;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SourceInitialized += OnSourceInitialized;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SourceInitialized -= OnSourceInitialized;
            hwndSource?.RemoveHook(WindowProc);
            base.OnDetaching();
        }

        private void OnSourceInitialized(object sender, System.EventArgs e)
        {
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(AssociatedObject).Handle);
            hwndSource.AddHook(WindowProc);
        }

        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                nint monitor = NewLayoutNativeMethods.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
                MONITORINFO monitorInfo = new MONITORINFO();
                if (monitor != 0 && NewLayoutNativeMethods.GetMonitorInfo(monitor, monitorInfo))
                {
                    // The maximized position is relative to the monitor, the size that of its work area.
                    MINMAXINFO minMaxInfo = Marshal.PtrToStructure<MINMAXINFO>(lParam);
                    minMaxInfo.ptMaxPosition.x = monitorInfo.rcWork.left - monitorInfo.rcMonitor.left;
                    minMaxInfo.ptMaxPosition.y = monitorInfo.rcWork.top - monitorInfo.rcMonitor.top;
                    minMaxInfo.ptMaxSize.x = monitorInfo.rcWork.right - monitorInfo.rcWork.left;
                    minMaxInfo.ptMaxSize.y = monitorInfo.rcWork.bottom - monitorInfo.rcWork.top;
                    Marshal.StructureToPtr(minMaxInfo, lParam, true);
                }
            }

            return IntPtr.Zero;
        }
    }
}
