using System;
using System.IO;
using CefSharp;

namespace TM.NutShell.Common.CefBrowser.Handlers
{
    /// <summary>
    /// A program the page offers (an .exe) is not downloaded by the browser but handed to
    /// DownloadAndExecute by its address; other files go to the user's downloads folder.
    /// </summary>
    public class CefBrowserDownloadHandler : IDownloadHandler
    {
        public event EventHandler<string> DownloadAndExecute;

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            using (callback)
            {
                if (downloadItem.Url.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    DownloadAndExecute?.Invoke(this, downloadItem.Url);
                    return;
                }

                var downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                callback.Continue(Path.Combine(downloads, downloadItem.SuggestedFileName ?? Path.GetFileName(new Uri(downloadItem.Url).LocalPath)), false);
            }
        }
    }
}
