/*
 * Saved login entry that groups credentials with a customer number and an optional trader id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Next.Shell.Common.Settings.Data.Login
{
    public class LoginData
    {
        public List<LoginCredential> Credentials { get; set; }
        public string CustomerNr { get; set; }
        public int? TraderId { get; set; }
    }
}
