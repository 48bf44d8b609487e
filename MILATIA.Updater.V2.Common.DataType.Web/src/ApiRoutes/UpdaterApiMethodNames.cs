/*
 * Relative route paths under updaterv2/api/Metadata, each constant named after the last segment of
 * the route it holds.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web.ApiRoutes
{
    public class UpdaterApiMethodNames
    {
        public const string GetChecksumsV1 = "updaterv2/api/Metadata/GetChecksumsV1";
        public const string GetConfigV2 = "updaterv2/api/Metadata/GetConfigV2";
        public const string GetCurrentVersionV1 = "updaterv2/api/Metadata/GetCurrentVersionV1";
        public const string GetUpdaterURLV1 = "updaterv2/api/Metadata/GetUpdaterURLV1";
    }
}
