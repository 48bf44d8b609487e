using System;
using System.IO;
using TM.NutShell.Common.Logging;

namespace TM.NutShell.Common.CefBrowser.Constants
{
    /// <summary>
    /// Where the browser keeps its cache, under the user's local application data.
    /// </summary>
    public static class CefSharpConstants
    {
        private static readonly string BrowserFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Log.MILATIAGmbh, "CefSharp");

        public static string CachePath { get; } = Path.Combine(BrowserFolder, "Cache");

        public static string GPUCache { get; } = Path.Combine(BrowserFolder, "GPUCache");
    }
}
