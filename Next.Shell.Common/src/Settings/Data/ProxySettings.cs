/*
 * Holds the shell's proxy options together with a web proxy object that carries the server,
 * credentials and bypass values. An instance starts empty, as a copy of another, or from stored
 * proxy data whose password is passed through the protection service. GetWebProxy hands out a copy
 * whose password has been passed through it again. Equality covers every option and proxy value,
 * comparing passwords after decryption, while the hash uses only the server address.
 */
using System;
using System.Security.Cryptography;
using MILATIA.Net;
using Next.Shell.Common.Enums;
using TM.Protect.ProtectAPI;

namespace Next.Shell.Common.Settings.Data
{
    [Serializable]
    public class ProxySettings : IDisposable, IEquatable<ProxySettings>
    {
        /// <summary>
        /// Backing field for the lazily created web proxy; it is null until the first read and
        /// again after Dispose.
        /// </summary>
        private MILATIAWebProxy milatiaWebProxy;

        public ProxySettings()
        {
        }

        /// <summary>
        /// A deep copy: the copy has a web proxy of its own with the same values.
        /// </summary>
        public ProxySettings(ProxySettings other)
        {
            Expect100Continue = other.Expect100Continue;
            KeepAlive = other.KeepAlive;
            ServerOption = other.ServerOption;
            AuthenticationOption = other.AuthenticationOption;
            UseProxy = other.UseProxy;
            // Reading through the property creates an empty proxy on the source if it had none, so
            // the copy never meets a missing proxy.
            var proxy = other.MILATIAWebProxy;
            MILATIAWebProxy = new MILATIAWebProxy
            {
                BypassList = proxy.BypassList,
                BypassOnLocal = proxy.BypassOnLocal,
                MILATIAWebProxyServerAuthentication = proxy.MILATIAWebProxyServerAuthentication,
                MILATIAWebProxyServerSettings = proxy.MILATIAWebProxyServerSettings,
                ProxyDomain = proxy.ProxyDomain,
                ProxyPassword = proxy.ProxyPassword,
                ProxyServerAddress = proxy.ProxyServerAddress,
                ProxyUsername = proxy.ProxyUsername,
                UseProxy = proxy.UseProxy
            };
        }

        public ProxySettings(NextShellMILATIAProxyData proxy)
        {
            // Stored proxy data always switches the proxy on.
            UseProxy = true;

            // Null strings in the stored data become empty strings.
            MILATIAWebProxy.ProxyUsername = proxy.UserName ?? string.Empty;
            MILATIAWebProxy.ProxyDomain = proxy.Domain ?? string.Empty;
            MILATIAWebProxy.ProxyPassword = ProtectionService.DecryptInMemoryData(
                proxy.Password, null, DataProtectionScope.CurrentUser);
            MILATIAWebProxy.ProxyServerAddress = proxy.ServerAddress ?? string.Empty;

            AuthenticationOption = proxy.AuthenticationType;
            // Windows authentication is not kept: it is stored as None.
            if (AuthenticationOption == EAuthenticationOption.Windows)
            {
                AuthenticationOption = EAuthenticationOption.None;
            }

            ServerOption = proxy.ServerOption;
        }

        public MILATIAWebProxy MILATIAWebProxy
        {
            // Never returns null: a missing proxy is created on read, including after Dispose.
            get => milatiaWebProxy ?? (milatiaWebProxy = new MILATIAWebProxy());
            set => milatiaWebProxy = value;
        }

        /// <summary>
        /// The web proxy to hand on: a copy with the password decrypted, as the stored one is
        /// encrypted for the current user.
        /// </summary>
        public MILATIAWebProxy GetWebProxy()
        {
            // The copy constructor builds a separate proxy object, so changing its password leaves
            // this instance's proxy unchanged.
            var proxy = new ProxySettings(this).MILATIAWebProxy;
            proxy.ProxyPassword = ProtectionService.DecryptInMemoryData(proxy.ProxyPassword, null, DataProtectionScope.CurrentUser);
            return proxy;
        }

        public bool Expect100Continue { get; set; }

        public bool KeepAlive { get; set; }

        public EServerOption? ServerOption { get; set; }

        public EAuthenticationOption? AuthenticationOption { get; set; }

        public bool UseProxy { get; set; }

        /// <summary>
        /// The static Equals gives true for two nulls and false when only one is null; otherwise it
        /// calls the override, which reaches Equals(ProxySettings).
        /// </summary>
        public static bool operator ==(ProxySettings left, ProxySettings right) => Equals(left, right);

        public static bool operator !=(ProxySettings left, ProxySettings right) => !Equals(left, right);

        /// <summary>
        /// Equal when every setting and every value of the web proxy is equal; the passwords are
        /// compared decrypted, as each encryption gives another text.
        /// </summary>
        public bool Equals(ProxySettings other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Reading both proxies through the property creates an empty one on either side that
            // had none, so a comparison can change the instances.
            var proxy = MILATIAWebProxy;
            var otherProxy = other.MILATIAWebProxy;
            return Expect100Continue == other.Expect100Continue
                && KeepAlive == other.KeepAlive
                && ServerOption == other.ServerOption
                && AuthenticationOption == other.AuthenticationOption
                && UseProxy == other.UseProxy
                && proxy.BypassList == otherProxy.BypassList
                && proxy.BypassOnLocal == otherProxy.BypassOnLocal
                && proxy.MILATIAWebProxyServerAuthentication == otherProxy.MILATIAWebProxyServerAuthentication
                && proxy.MILATIAWebProxyServerSettings == otherProxy.MILATIAWebProxyServerSettings
                && proxy.ProxyDomain == otherProxy.ProxyDomain
                && proxy.ProxyServerAddress == otherProxy.ProxyServerAddress
                && proxy.ProxyUsername == otherProxy.ProxyUsername
                && proxy.UseProxy == otherProxy.UseProxy
                && ProtectionService.DecryptInMemoryData(proxy.ProxyPassword, null, DataProtectionScope.CurrentUser)
                    == ProtectionService.DecryptInMemoryData(otherProxy.ProxyPassword, null, DataProtectionScope.CurrentUser);
        }

        public override bool Equals(object obj) => Equals(obj as ProxySettings);

        /// <summary>
        /// Only the server address is hashed; equal instances have equal addresses, so they hash
        /// alike. A null address hashes as an empty string.
        /// </summary>
        public override int GetHashCode() => (MILATIAWebProxy.ProxyServerAddress ?? string.Empty).GetHashCode();

        /// <summary>
        /// Drops the web proxy.
        /// </summary>
        public void Dispose()
        {
            // The next read of MILATIAWebProxy creates a new, empty proxy.
            milatiaWebProxy = null;
        }
    }
}
