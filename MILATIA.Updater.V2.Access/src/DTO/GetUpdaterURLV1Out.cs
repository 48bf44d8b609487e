/*
 * Reply naming the updater URL for later calls; null falls back to the registry.
 */
namespace MILATIA.Updater.V2.Access.DTO
{
    public class GetUpdaterURLV1Out
    {
        public string UpdaterURL { get; set; }
    }
}
