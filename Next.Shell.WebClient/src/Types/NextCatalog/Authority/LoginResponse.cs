/*
 * Holds a single portal URL string read back after login.
 */
namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    internal class LoginResponse
    {
        public string PortalUrl { get; set; }
    }
}
