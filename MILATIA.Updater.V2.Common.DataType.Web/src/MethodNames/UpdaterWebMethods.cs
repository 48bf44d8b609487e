/*
 * Fully qualified web method identifiers, grouped under MetaData and TMA prefixes. They differ
 * from the route paths in UpdaterApiMethodNames, so the two sets must be kept apart.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web.MethodNames
{
    public static class UpdaterWebMethods
    {
        public const string GetChecksumsV1 = @"MILATIA.Updater.V2.WebMethods.MetaData.GetChecksumsV1";
        public const string GetConfigV1 = @"MILATIA.Updater.V2.WebMethods.MetaData.GetConfigV1";
        public const string GetConfigV2 = @"MILATIA.Updater.V2.WebMethods.MetaData.GetConfigV2";
        public const string GetCurrentVersionV1 = @"MILATIA.Updater.V2.WebMethods.MetaData.GetCurrentVersionV1";
        public const string GetUpdaterURLV1 = @"MILATIA.Updater.V2.WebMethods.MetaData.GetUpdaterURLV1";

        /// <summary>
        /// This is the only identifier in the TMA group; all the others sit under MetaData.
        /// </summary>
        public const string LogTMADataV1 = @"MILATIA.Updater.V2.WebMethods.TMA.LogTMADataV1";
    }
}
