/*
 * Builds a login request for the partner token method; the constructor decrypts the password and
 * fills the request once, and callers read it through IAuthority alongside the method name.
 */
using Next.Shell.Common.Translations;
using Next.Shell.WebClient.Interfaces;
using System.Security.Cryptography;
using TM.Protect.ProtectAPI;

namespace Next.Shell.WebClient.Types.NextCatalog.Authority
{
    public class CalteVexAuth : IAuthority
    {
        private readonly IRequest request;

        /// <summary>
        /// Partner login uses a different remote method from the standard login.
        /// </summary>
        string IAuthority.GetAuthTokenMethod => "GetWMAuthToken";
        /// <summary>
        /// Explicit interface members, so the request is reachable only through an IAuthority
        /// reference.
        /// </summary>
        IRequest IAuthority.Request => this.request;

        public CalteVexAuth(string user, string pass, string customerNo)
        {
            // The language is read when the object is constructed, so a later language switch does
            // not change this request.
            this.request = new GetWMAuthTokenRequest
            {
                LanguageId = LanguageManager.Instance.CurrentLanguageId,
                Password = ProtectionService.DecryptInMemoryData(pass, null, DataProtectionScope.CurrentUser),
                Username = user,
                CustomerNo = customerNo,
                LoginInterface = "NEXTShell"
            };
        }
    }
}
