/*
 * Holds the login details for an auth token request as settable properties. TraderId is nullable,
 * so a request can leave the trader unset.
 */
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    internal class GetAuthTokenRequest : IRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public short LanguageId { get; set; }
        public string CustomerNo { get; set; }
        public int? TraderId { get; set; }
        public string AuthId { get; set; }

        public string ExternalSessionId { get; set; }
        public string LoginInterface { get; set; }
    }
}
