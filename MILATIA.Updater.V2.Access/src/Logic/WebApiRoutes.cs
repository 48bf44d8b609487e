/*
 * Relative route paths posted by WebApiClient and resolved against its base address.
 */
namespace MILATIA.Updater.V2.Access.Logic
{
    internal class WebApiRoutes
    {
        public const string GetCurrentVersionV1 = "api/Metadata/GetCurrentVersionV1";

        public const string GetUpdaterURLV1 = "api/Metadata/GetUpdaterURLV1";
    }
}
