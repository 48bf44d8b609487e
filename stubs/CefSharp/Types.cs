// Stand-in for the CefSharp browser engine (not rebuilt): its plain types and enums.
using System.Collections.Generic;

namespace CefSharp
{
    public class Cookie
    {
    }

    /// <summary>
    /// A file the browser is about to download.
    /// </summary>
    public class DownloadItem
    {
        public string Url { get; set; }

        public string SuggestedFileName { get; set; }
    }

    public enum CefReturnValue
    {
        Cancel,
        Continue
    }

    public enum WindowOpenDisposition
    {
        CurrentTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        Aborted = -3
    }

    public enum CefTerminationStatus
    {
        AbnormalTermination,
        ProcessWasKilled,
        ProcessCrashed
    }

    public enum UrlRequestStatus
    {
        Success,
        Canceled,
        Failed
    }

    /// <summary>
    /// The commands of a browser's context menu.
    /// </summary>
    public enum CefMenuCommand
    {
        Back = 100,
        Forward,
        Reload,
        StopLoad,
        Undo = 110,
        Redo,
        Cut,
        Copy,
        Paste,
        Delete,
        SelectAll,
        Print = 131,
        ViewSource,
        ShowDevTools = 26501,
        CloseDevTools
    }

    /// <summary>
    /// The settings the engine starts with.
    /// </summary>
    public class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }

        public string CachePath { get; set; }

        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// The engine of the process: started once with its settings.
    /// </summary>
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static CefSettings Settings { get; private set; }

        /// <summary>
        /// Starts the engine; false when it runs already.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized)
            {
                return false;
            }

            Settings = settings;
            IsInitialized = true;
            return true;
        }
    }

    public static class WebBrowserExtensions
    {
        /// <summary>
        /// Runs a script in the page; the stand-in renders no page, so there is nothing to run it in.
        /// </summary>
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
        }
    }
}
