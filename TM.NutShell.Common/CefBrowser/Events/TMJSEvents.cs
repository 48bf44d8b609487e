using System;

namespace TM.NutShell.Common.CefBrowser.Events
{
    /// <summary>
    /// Base of the objects a catalogue page calls through the browser: registered under JSEventKey.
    /// </summary>
    public class TMJSEvents
    {
        public TMJSEvents(string jsEventKey)
        {
            JSEventKey = jsEventKey;
        }

        public event EventHandler<LanguageChangeEventArgs> LanguageChange;

        public string JSEventKey { get; }

        /// <summary>
        /// Called by the page when the user picks another language.
        /// </summary>
        public void ChangeLanguage(string languageId)
        {
            LanguageChange?.Invoke(this, new LanguageChangeEventArgs(languageId));
        }
    }
}
