using System;
using System.Security.Cryptography;
using MILATIA.Net;
using Next.Shell.Common.Enums;
using TM.Protect.ProtectAPI;

namespace Next.Shell.Common.Settings.Data
{
    [Serializable]
    public class ProxySettings
    {
        private MILATIAWebProxy milatiaWebProxy;

        public ProxySettings()
        {
        }

        public ProxySettings(NextShellMILATIAProxyData proxy)
        {
            UseProxy = true;

            MILATIAWebProxy.ProxyUsername = proxy.UserName ?? string.Empty;
            MILATIAWebProxy.ProxyDomain = proxy.Domain ?? string.Empty;
            MILATIAWebProxy.ProxyPassword = ProtectionService.DecryptInMemoryData(
                proxy.Password, null, DataProtectionScope.CurrentUser);
            MILATIAWebProxy.ProxyServerAddress = proxy.ServerAddress ?? string.Empty;

            AuthenticationOption = proxy.AuthenticationType;
            if (AuthenticationOption == EAuthenticationOption.Windows)
            {
                AuthenticationOption = EAuthenticationOption.None;
            }

            ServerOption = proxy.ServerOption;
        }

        public MILATIAWebProxy MILATIAWebProxy
        {
            get => milatiaWebProxy ?? (milatiaWebProxy = new MILATIAWebProxy());
            set => milatiaWebProxy = value;
        }

        public bool Expect100Continue { get; set; }

        public bool KeepAlive { get; set; }

        public EServerOption? ServerOption { get; set; }

        public EAuthenticationOption? AuthenticationOption { get; set; }

        public bool UseProxy { get; set; }
    }
}
