using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MILATIA.Updater.V2.Client.UI.Language
{
    /// <summary>
    /// The texts of the updater client in its languages, read from Translations.xml beside the
    /// program: one Language element per language id (1033 English, 2055 German) holding one Text
    /// per text id. The view models take CurrentTranslations for their views; the code asks
    /// Translate with the English text to use when an id has no translation.
    /// </summary>
    public static class LanguageManager
    {
        #region Fields

        public const string TranslationsFileName = "Translations.xml";

        /// <summary>
        /// English, used until a language is chosen and for a language without texts.
        /// </summary>
        public const short DefaultLanguageID = 1033;

        private static Dictionary<short, Dictionary<int, string>> translations = new Dictionary<short, Dictionary<int, string>>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// The texts of the current language by text id.
        /// </summary>
        public static Dictionary<int, string> CurrentTranslations { get; private set; } = new Dictionary<int, string>();

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reads the texts of all languages from the folder's Translations.xml and makes the default
        /// language current. Without the file only the texts given to Translate are shown.
        /// </summary>
        public static void LoadTranslations(string folder)
        {
            string file = Path.Combine(folder, TranslationsFileName);
            translations = !File.Exists(file)
                ? new Dictionary<short, Dictionary<int, string>>()
                : XDocument.Load(file).Root.Elements("Language").ToDictionary(
                    language => (short)(int)language.Attribute("ID"),
                    language => language.Elements("Text").ToDictionary(text => (int)text.Attribute("ID"), text => text.Value));

            LoadCurrentTranslation(DefaultLanguageID);
        }

        /// <summary>
        /// Makes the language's texts current, or the default language's when it has none.
        /// </summary>
        public static void LoadCurrentTranslation(short languageID)
        {
            Dictionary<int, string> texts;
            if (translations.TryGetValue(languageID, out texts) || translations.TryGetValue(DefaultLanguageID, out texts))
            {
                CurrentTranslations = texts;
            }
            else
            {
                CurrentTranslations = new Dictionary<int, string>();
            }
        }

        /// <summary>
        /// The current language's text with the id, or defaultText when it has none.
        /// </summary>
        public static string Translate(int id, string defaultText)
        {
            string text;
            return CurrentTranslations.TryGetValue(id, out text) ? text : defaultText;
        }

        #endregion Methods
    }
}
