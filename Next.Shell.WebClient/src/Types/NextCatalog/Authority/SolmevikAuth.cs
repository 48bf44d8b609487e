/*
 * Builds one token request at construction and exposes it, with the fixed method name
 * "GetAuthToken", only through an explicit IAuthority implementation.
 */
using Next.Shell.WebClient.Interfaces;
using System.Security.Cryptography;
using TM.Protect.ProtectAPI;

namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    public class SolmevikAuth : IAuthority
    {
        /// <summary>
        /// Readonly and set once in the constructor, so every read of Request returns the same
        /// object.
        /// </summary>
        private readonly IRequest request;

        string IAuthority.GetAuthTokenMethod => "GetAuthToken";
        IRequest IAuthority.Request => this.request;

        /// <summary>
        /// The login takes the catalogue's language. TraderId defaults to zero, not null; pass null
        /// explicitly to leave it unset.
        /// </summary>
        public SolmevikAuth(string user, string pass, string customerNo, string authId, short languageId, int? traderId = 0, string externalSessionId = null)
        {
            // pass goes through DecryptInMemoryData under the current user's scope once, here, and
            // the request keeps what that call returns; LoginInterface is fixed to "NEXTShell".
            this.request = new GetAuthTokenRequest
            {
                LanguageId = languageId,
                Password = ProtectionService.DecryptInMemoryData(pass, null, DataProtectionScope.CurrentUser),
                Username = user,
                AuthId = authId,
                CustomerNo = customerNo,
                TraderId = traderId,
                ExternalSessionId = externalSessionId,
                LoginInterface = "NEXTShell"
            };
        }
    }
}
