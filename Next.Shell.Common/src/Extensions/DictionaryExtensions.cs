/*
 * Turns numeric-keyed string dictionaries into translation-keyed ones, and tests a key/value pair
 * against its default.
 */
using Next.Shell.Common.Translations;
using System.Collections.Generic;

namespace Next.Shell.Common.Extensions
{
    public static class DictionaryExtensions
    {
        public static Dictionary<string, string> ToLocalizedDictionary(this IDictionary<string, string> dict,
            LanguageManager languageManager)
        {
            var localizedDictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in dict)
            {
                // Every key must parse as an int translation id, or int.Parse throws
                // FormatException. Two ids that translate to the same text make Add throw
                // ArgumentException.
                localizedDictionary.Add(languageManager.GetTranslation(int.Parse(pair.Key)), pair.Value);
            }

            return localizedDictionary;
        }

        public static bool HasValue<TKey, TValue>(this KeyValuePair<TKey, TValue> keyValuePair)
        {
            // A pair equal to default, such as FirstOrDefault's result on an empty sequence,
            // counts as having no value.
            return !keyValuePair.Equals(default(KeyValuePair<TKey, TValue>));
        }
    }
}
