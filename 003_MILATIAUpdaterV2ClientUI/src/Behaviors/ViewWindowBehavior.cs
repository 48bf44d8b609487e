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
}
