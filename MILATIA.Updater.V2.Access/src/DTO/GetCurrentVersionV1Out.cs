/*
 * Version reply; a null or blank value keeps the client's own version.
 */
namespace MILATIA.Updater.V2.Access.DTO
{
    public class GetCurrentVersionV1Out
    {
        public string CurrentVersion { get; set; }
    }
}
