/*
 * One saved username and password pair inside a LoginData entry.
 */
using Newtonsoft.Json;

namespace Next.Shell.Common.Settings.Data.Login
{
    public class LoginCredential
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
