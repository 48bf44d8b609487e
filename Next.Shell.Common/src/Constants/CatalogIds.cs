/*
 * Integer catalogue identifiers that catalogue checks, such as the DMS-executable test, compare
 * against.
 */
namespace Next.Shell.Common.Constants
{
    public class CatalogIds
    {
        public const int WM = 6;
        public const int Jalnetra = 27;
        public const int Alrilix = 196;
        public const int Pelbevik = 101;
    }
}
