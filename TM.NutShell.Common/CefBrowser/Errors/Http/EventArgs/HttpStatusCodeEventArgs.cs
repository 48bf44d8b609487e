namespace TM.NutShell.Common.CefBrowser.Errors.Http.EventArgs
{
    /// <summary>
    /// A page answered with a failed HTTP status.
    /// </summary>
    public class HttpStatusCodeEventArgs : System.EventArgs
    {
    }
}
