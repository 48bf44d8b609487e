/*
 * Carries login credentials, a short language id and a customer number as an IRequest, so it can
 * go wherever that interface is expected.
 */
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    internal class GetWMAuthTokenRequest : IRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public short LanguageId { get; set; }

        public string CustomerNo { get; set; }

        public string LoginInterface { get; set; }
    }
}
