/*
 * Holds the command-line switches and the executable name, all fixed when the object is built.
 * ActiveArguments turns the flags back into switch strings on each read. ToObservableCollection
 * turns the same flags into translated status texts. It caches that collection for one system key,
 * so repeated calls with the same key return the same object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Translations;

namespace Next.Shell.Common.CommandLine
{
    public class NextShellArguments
    {
        public NextShellArguments(string exe, bool isSysEnabled, bool isTSEnabled, bool isTSEnabled2, bool isNoUpdateEnabled)
        {
            ExecutableFullName = exe;
            IsTerminalEnabled = isTSEnabled;
            IsTerminalEnabled2 = isTSEnabled2;
            IsSystemsEnabled = isSysEnabled;
            IsNoUpdateEnabled = isNoUpdateEnabled;
        }

        public string ExecutableFullName { get; }
        public bool IsTerminalEnabled { get; }
        public bool IsTerminalEnabled2 { get; }
        public bool IsSystemsEnabled { get; }
        public bool IsNoUpdateEnabled { get; }

        /// <summary>
        /// The switches that are on, e.g. "/sys" and "/noupdate".
        /// </summary>
        public IList<string> ActiveArguments
        {
            get
            {
                // A new list is built on each read, always in the order /sys, /ts, /ts2,
                // /noupdate, so changing the returned list never affects the flags.
                var active = new List<string>();
                if (IsSystemsEnabled) active.Add("/sys");
                if (IsTerminalEnabled) active.Add("/ts");
                if (IsTerminalEnabled2) active.Add("/ts2");
                if (IsNoUpdateEnabled) active.Add("/noupdate");
                return active;
            }
        }

        private ObservableCollection<string> statusTexts;
        private string statusTextsSystemKey;

        /// <summary>
        /// The status bar's texts of the switches that are on, in the current language; /sys names the
        /// selected system. The texts are made again when the system changes or forceUpdate asks so.
        /// </summary>
        public ObservableCollection<string> ToObservableCollection(LanguageManager languageManager, string systemAddressKey, bool forceUpdate = false)
        {
            // The cache is reused only when a collection exists, no refresh is forced and the key
            // equals the last one. A null key matches an earlier null key.
            if (statusTexts != null && !forceUpdate && statusTextsSystemKey == systemAddressKey)
            {
                return statusTexts;
            }

            statusTextsSystemKey = systemAddressKey;
            // This replaces the old collection instead of clearing it, so a reference taken
            // earlier keeps the old texts.
            statusTexts = new ObservableCollection<string>();
            // If the /sys translation is null, the "{0}" fallback makes the text just the key. For
            // example, key "A1" gives "A1".
            if (IsSystemsEnabled) statusTexts.Add(string.Format(languageManager.GetTranslation(TranslationIndexes.SysActivatedNST) ?? "{0}", systemAddressKey));
            if (IsTerminalEnabled) statusTexts.Add(languageManager.GetTranslation(TranslationIndexes.TSActivatedNST));
            if (IsTerminalEnabled2) statusTexts.Add(languageManager.GetTranslation(TranslationIndexes.TS2ActivatedNST));
            if (IsNoUpdateEnabled) statusTexts.Add(languageManager.GetTranslation(TranslationIndexes.NoUpdateActivatedNST));
            return statusTexts;
        }
    }
}
