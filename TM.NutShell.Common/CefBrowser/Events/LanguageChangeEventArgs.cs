using TM.NutShell.Common.Events;

namespace TM.NutShell.Common.CefBrowser.Events
{
    /// <summary>
    /// The language id the page switched to.
    /// </summary>
    public class LanguageChangeEventArgs : GenericEventArgs<string>
    {
        public LanguageChangeEventArgs(string value)
            : base(value)
        {
        }
    }
}
