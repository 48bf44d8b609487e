/*
 * Holds the values read back from a token request; Expiration stays a string and is not parsed
 * here.
 */
namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    internal class GetAuthTokenResponse
    {
        public string Token { get; set; }
        public string Expiration { get; set; }
        public string Schema { get; set; }

        public string NextVersion { get; set; }

        public string CustomerNo { get; set; }
    }
}
