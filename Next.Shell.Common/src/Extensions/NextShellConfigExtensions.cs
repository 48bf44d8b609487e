using Next.Shell.Common.Configuration;
using Next.Shell.Common.Constants;
using TM.NutShell.Common.Configuration;

namespace Next.Shell.Common.Extensions
{
    public static class NextShellConfigExtensions
    {
        /// <summary>
        /// Only the WM and Pelbevik catalogues have a DMS executable. Every other CatalogId returns
        /// false.
        /// </summary>
        public static bool HasDMSExecutable(this NextShellConfig config)
        {
            return HasDMSExecutable(config.CatalogId);
        }

        /// <summary>
        /// The same for a catalogue's configuration.
        /// </summary>
        public static bool HasDMSExecutable(this INextShellConfiguration config)
        {
            return int.TryParse(config.CatalogId, out var catalogId) && HasDMSExecutable(catalogId);
        }

        private static bool HasDMSExecutable(int catalogId)
        {
            switch (catalogId)
            {
                case CatalogIds.WM:
                case CatalogIds.Pelbevik:
                    return true;
                default:
                    return false;
            }
        }
    }
}
