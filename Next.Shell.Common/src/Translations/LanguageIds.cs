/*
 * Numeric ids of German and English, German being the translation code's default.
 */
namespace Next.Shell.Common.Translations
{
    public class LanguageIds
    {
        public const short De = 1;
        public const short En = 4;
    }
}
