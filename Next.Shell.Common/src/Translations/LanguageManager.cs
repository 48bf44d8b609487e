/*
 * Loads translations once, on the first read of Instance, and applies the chosen language as an
 * application-wide resource dictionary. The constructor first collects the default texts declared
 * on TranslationIndexes. It then reads a language table and a text table from an XML file into a
 * pool of texts per language id. SetLanguage takes a language from the pool, falling back to
 * German, fills its missing texts with defaults and merges them into the application resources,
 * keyed by field name. A load error is logged and leaves the pool as far as it had been filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.Common.Translations
{
    public class LanguageManager
    {
        private const string LanguageTableName = "sprachen";
        private const string TranslationTableName = "texte";
        private const string LanguagesResourceName = @".\Resources\Shell.xml";
        private const short DefaultLanguage = LanguageIds.De;

        /// <summary>
        /// Maps language id to ISO code from the language table; the dictionary is static but
        /// filled by the singleton's constructor.
        /// </summary>
        private static readonly Dictionary<short, string> LanguageMappings = new Dictionary<short, string>();

        /// <summary> Contains all translation fields with their default value. </summary>
        private static readonly Dictionary<int, Tuple<string, string>> TranslationFields =
            new Dictionary<int, Tuple<string, string>>();

        private static readonly Lazy<LanguageManager> InstanceValue = 
            new Lazy<LanguageManager>(() => new LanguageManager());

        /// <summary>
        /// Texts per language id, each a map from text id to text; once a language is applied, its
        /// dictionary is also the one held in translations.
        /// </summary>
        private readonly Dictionary<short, Dictionary<int, string>> translationPool =
            new Dictionary<short, Dictionary<int, string>>();

        /// <summary>
        /// Texts of the applied language; null until SetLanguage has applied one.
        /// </summary>
        private Dictionary<int, string> translations;

        private LanguageManager()
        {
            try
            {
                // The defaults come first, so they are in place even if the XML cannot be read.
                InitializeDefaultTranslations();
                var dataSet = new DataSet();
                dataSet.ReadXmlSchema(LanguagesResourceName);
                dataSet.ReadXml(LanguagesResourceName, XmlReadMode.IgnoreSchema);

                // Exactly two tables are expected; otherwise the DataException is caught below and
                // the pool stays empty.
                if (dataSet.Tables?.Count != 2)
                {
                    throw new DataException(LanguagesResourceName + " contains invalid data.");
                }

                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.TableName == TranslationTableName)
                    {
                        //Read the translation table
                        foreach (DataRow row in table.Rows)
                        {
                            // The columns are text id, language id and text. A cell of another
                            // type becomes int.MinValue, short.MinValue or null, so such rows are
                            // stored under those keys.
                            var textId = row.ItemArray[0] is int key ? key : int.MinValue;
                            var languageId = row.ItemArray[1] is short key1 ? key1 : short.MinValue;
                            var text = row.ItemArray[2] is string ? (string)row.ItemArray[2] : null;

                            // ReSharper disable once PossibleNullReferenceException
                            if (translationPool.TryGetValue(languageId, out var texts))
                            {
                                // A later row for the same language and text id replaces the
                                // earlier one.
                                texts[textId] = text;
                            }
                            else
                            {
                                translationPool[languageId] = new Dictionary<int, string>
                                {
                                    {textId, text}
                                };
                            }
                        }
                    }
                    else if (table.TableName == LanguageTableName)
                    {
                        //Read language names and iso codes
                        foreach (DataRow row in table.Rows)
                        {
                            // The columns are id, name and ISO code. A repeated id makes Add
                            // throw, which ends the loading.
                            LanguageMappings.Add((short)row.ItemArray[0], row.ItemArray[2].ToString());
                            SupportedLanguages.Add(new Language((short)row.ItemArray[0], row.ItemArray[1].ToString(), null));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go to both the default log and the login log and are not rethrown, so
                // Instance is still created.
                ex.Error(LogServiceProvider.Instance.Get(ELogService.DefaultLog),
                    LogServiceProvider.Instance.Get(ELogService.NextLoginLog));
            }
        }

        public static LanguageManager Instance => InstanceValue.Value;

        public static ResourceDictionary TranslationsResourceDictionary { get; private set; }

        public short CurrentLanguageId { get; private set; }

        /// <summary>
        /// The languages of the languages table, in its order.
        /// </summary>
        public List<Language> SupportedLanguages { get; } = new List<Language>();

        /// <summary>
        /// The id of the language with the ISO code, or German's when there is none.
        /// </summary>
        public short GetLangaugeId(string isoCode)
        {
            // FirstOrDefault yields a pair with a null value when no ISO code matches, which
            // selects German. Example: with 4 mapped to en, the code en gives 4 and an unknown
            // code gives 1.
            var mapping = LanguageMappings.FirstOrDefault(lng => lng.Value == isoCode);
            return mapping.Value == null ? DefaultLanguage : mapping.Key;
        }

        /// <summary>
        /// Sets the application language based on a ISO-3166 country code.
        /// </summary>
        public void SetLanguage(string isoCode)
        {
            if (LanguageMappings.Values != null)
            {
                SetLanguage(GetLangaugeId(isoCode));
            }
        }

        /// <summary>
        /// Sets the current application language.
        /// </summary>
        /// <param name="id">
        /// The language id. If 0, german language will be used.
        /// </param>
        public void SetLanguage(short id = DefaultLanguage)
        {
            // Zero or negative ids mean German; for example, 0 becomes 1.
            id = id <= 0 ? DefaultLanguage : id;

            if (CurrentLanguageId == id)
            {
                return;
            }

            var mappings = GetLanguage(id);

            // German is tried only when it is not the current language, so with German current and
            // the requested language missing, German simply stays. Example: current 0, requested 7
            // with no texts, so German is tried next.
            if (mappings == null && CurrentLanguageId != DefaultLanguage)
            {
                // Fallback to german language
                id = DefaultLanguage;
                mappings = GetLanguage(id);
            }

            // Current language and fallback language doesn't exist
            if (mappings == null)
            {
                return;
            }

            AddToGlobalResources(id, mappings);
        }

        public string GetTranslation(int id)
        {
            // Needs a language applied first, since translations is null before that; an id
            // without a text gives null.
            return translations.TryGetValue(id, out var text) ? text : null;
        }

        /// <summary>
        /// The text in the given language, or its default when that language has none.
        /// </summary>
        public string GetTranslation(int id, short languageId)
        {
            var language = GetLanguage(languageId);
            if (language != null && language.TryGetValue(id, out var text))
            {
                return text;
            }

            // Item2 is the default text from TranslationIndexes; an id without a declared default
            // gives null.
            return TranslationFields.TryGetValue(id, out var field) ? field.Item2 : null;
        }

        public string GetLanguageMapping(short id)
        {
            if (!LanguageMappings.TryGetValue(id, out var iso))
            {
                iso = "de";
            }

            return iso;
        }

        /// <summary>
        /// Fills the translation pool with default values.
        /// </summary>
        private void InitializeDefaultTranslations()
        {
            // Each public field of TranslationIndexes is read as a constant whose value must parse
            // as an int to count as a text id.
            foreach (var field in typeof(TranslationIndexes).GetFields())
            {
                if (!int.TryParse(field.GetRawConstantValue().ToString(), out var translationIndex))
                {
                    continue;
                }

                string defaultValue = null;
                var attr = field.CustomAttributes;
                if (attr?.Any() == true)
                {
                    foreach (var attribute in field.CustomAttributes)
                    {
                        // The attribute is matched by type name, and the first DefaultValue found
                        // supplies its first constructor argument as the default text. Example: a
                        // constant Foo = 12 marked DefaultValue Bar gives entry 12 as (Foo, Bar).
                        // Fields without the attribute get no entry and never become resources.
                        if (attribute.AttributeType.Name == nameof(DefaultValueAttribute))
                        {
                            defaultValue = attribute.ConstructorArguments[0].Value.ToString();
                            TranslationFields[translationIndex] = new Tuple<string, string>(field.Name, defaultValue);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the translations to application resources.
        /// </summary>
        /// <param name="id">The new language id.</param>
        /// <param name="newTranslations">Contains the translation values mapped by their index.</param>
        private void AddToGlobalResources(short id, Dictionary<int, string> newTranslations)
        {
            // The previous language's dictionary is removed first, so its texts stop being found
            // under the same keys.
            var mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            if (mergedDictionaries.Contains(TranslationsResourceDictionary))
            {
                mergedDictionaries.Remove(TranslationsResourceDictionary);
            }

            TranslationsResourceDictionary = new ResourceDictionary();

            foreach (var field in TranslationFields)
            {
                // If translation not found in the newTranslations, 
                // then apply the default value.
                if (!newTranslations.TryGetValue(field.Key, out var text))
                {
                    text = field.Value.Item2;
                    // The default is also written back into the pool's dictionary for this
                    // language, so later GetTranslation calls see it too.
                    newTranslations[field.Key] = text;
                }

                // The field name is the resource key; pool texts whose id has no entry in
                // TranslationFields reach only GetTranslation.
                TranslationsResourceDictionary.Add(field.Value.Item1, text);
            }

            mergedDictionaries.Add(TranslationsResourceDictionary);
            // The pool's dictionary itself becomes the current one, not a copy.
            translations = newTranslations;
            CurrentLanguageId = id;
        }

        private Dictionary<int, string> GetLanguage(short id)
        {
            translationPool.TryGetValue(id, out var language);
            return language;
        }
    }
}
