namespace TM.NutShell.Common.CefBrowser.Errors.Cef.EventArgs
{
    /// <summary>
    /// The browser failed to load a page.
    /// </summary>
    public class CefLoadErrorEventArgs : System.EventArgs
    {
    }
}
