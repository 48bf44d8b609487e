/*
 * Serializable proxy configuration read from the one-time ProxySettings import file and passed to
 * the ProxySettings constructor: credentials, server address, domain, server option and
 * authentication option.
 */
using System;
using Next.Shell.Common.Enums;

namespace Next.Shell.Common.Settings.Data
{
    [Serializable]
    public class NextShellMILATIAProxyData
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ServerAddress { get; set; }
        public string Domain { get; set; }
        public EServerOption ServerOption { get; set; }
        public EAuthenticationOption AuthenticationType { get; set; }
    }
}
