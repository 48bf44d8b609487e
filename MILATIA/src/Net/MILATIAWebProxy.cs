/*
 * Holds proxy settings that are saved with XmlSerializer and turns them into an IWebProxy for a
 * given URL. The domain, user name and password live in plain fields that serialization skips.
 * Only their Encoded twins reach the XML, and those pass the values through Rijndael.EncryptString
 * on read and DecryptString on write. GetProxy reads the settings mode, the bypass data and the
 * authentication mode to build or pick a proxy and then attach credentials.
 */
using MILATIA.Cryptography;
using MILATIA.Net.Enums;
using System;
using System.Net;
using System.Xml.Serialization;

namespace MILATIA.Net
{
    /// <summary>
    /// Web proxy settings.
    /// </summary>
    public class MILATIAWebProxy
    {
        private string proxyDomain;
        private string proxyPassword;
        private string proxyUsername;

        /// <summary>
        /// The defaults select the IE settings mode with no authentication. Because UseProxy starts
        /// false, GetProxy still returns a direct, bypassing proxy until UseProxy is set.
        /// </summary>
        public MILATIAWebProxy()
        {
            this.BypassList = string.Empty;
            this.BypassOnLocal = false;
            this.MILATIAWebProxyServerAuthentication = EDVSEWebProxyServerAuthentication.None;
            this.MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.IE;
            this.ProxyDomain = string.Empty;
            this.ProxyPassword = string.Empty;
            this.ProxyServerAddress = string.Empty;
            this.ProxyUsername = string.Empty;
            this.UseProxy = false;
        }

        public string BypassList { get; set; }
        public bool BypassOnLocal { get; set; }
        public EDVSEWebProxyServerAuthentication MILATIAWebProxyServerAuthentication { get; set; }
        public EDVSEWebProxyServerSettings MILATIAWebProxyServerSettings { get; set; }
        [XmlIgnore]
        public string ProxyDomain
        {
            get { return proxyDomain; }
            set { proxyDomain = value; }
        }

        /// <summary>
        /// Setting this during deserialization fills the plain field through DecryptString, so
        /// ProxyDomain is ready once the object is loaded. The password and user name pairs below
        /// work the same way.
        /// </summary>
        public string ProxyDomainEncoded
        {
            get { return Rijndael.EncryptString(this.proxyDomain); }
            set { this.proxyDomain = Rijndael.DecryptString(value); }
        }

        [XmlIgnore]
        public string ProxyPassword
        {
            get { return proxyPassword; }
            set { proxyPassword = value; }
        }

        public string ProxyPasswordEncoded
        {
            get { return Rijndael.EncryptString(this.proxyPassword); }
            set { this.proxyPassword = Rijndael.DecryptString(value); }
        }

        public string ProxyServerAddress { get; set; }
        [XmlIgnore]
        public string ProxyUsername
        {
            get { return proxyUsername; }
            set { proxyUsername = value; }
        }

        public string ProxyUsernameEncoded
        {
            get { return Rijndael.EncryptString(this.proxyUsername); }
            set { this.proxyUsername = Rijndael.DecryptString(value); }
        }

        public bool UseProxy { get; set; }

        /// <summary>
        /// Returns an object containing
        /// the proxies for the requested URL.
        /// Content based on this class's properties.
        /// </summary>
        /// <param name="url">URL being accessed.</param>
        /// <returns>IWebProxy object.</returns>
        public IWebProxy GetProxy(string url)
        {
            IWebProxy milatiaProxy = null;

            if (UseProxy)
            {
                if (this.MILATIAWebProxyServerSettings == EDVSEWebProxyServerSettings.Custom)
                {
                    // Custom mode overwrites the stored BypassOnLocal with false, so a custom
                    // proxy never skips local addresses, whatever value was saved.
                    this.BypassOnLocal = false;

                    // BypassList is comma-separated and split without trimming: for example
                    // "hostA,hostB" gives two bypass entries, while "hostA, hostB" keeps a leading
                    // space on the second entry.
                    if (!string.IsNullOrEmpty(this.BypassList))
                        milatiaProxy = new WebProxy(this.ProxyServerAddress, this.BypassOnLocal, this.BypassList.Split(','));
                    else
                        milatiaProxy = new WebProxy(this.ProxyServerAddress, this.BypassOnLocal);
                }
                else if (this.MILATIAWebProxyServerSettings == EDVSEWebProxyServerSettings.IE)
                {
                    // IE mode returns the shared default proxy object itself, so credentials
                    // assigned below are set on that same instance for the rest of the process.
                    milatiaProxy = WebRequest.DefaultWebProxy;

                }
                else if (this.MILATIAWebProxyServerSettings == EDVSEWebProxyServerSettings.Detect)
                {
                    milatiaProxy = WebRequest.GetSystemWebProxy();
                }

                // Basic and Digest use the custom credentials; the proxy picks the scheme.
                if (this.MILATIAWebProxyServerAuthentication == EDVSEWebProxyServerAuthentication.Custom
                    || this.MILATIAWebProxyServerAuthentication == EDVSEWebProxyServerAuthentication.Basic
                    || this.MILATIAWebProxyServerAuthentication == EDVSEWebProxyServerAuthentication.Digest)
                    milatiaProxy.Credentials = new NetworkCredential(this.ProxyUsername, this.ProxyPassword, this.ProxyDomain);
                else if(this.MILATIAWebProxyServerAuthentication == EDVSEWebProxyServerAuthentication.Windows)
                    milatiaProxy.Credentials = CredentialCache.DefaultCredentials;
            }
            else
            {
                // With UseProxy off, a WebProxy with no address sends requests directly, and the
                // URL's host is added to its bypass list. new Uri throws on a null or relative
                // url.
                milatiaProxy = new WebProxy();
                ((WebProxy)milatiaProxy).BypassList = new String[] { new Uri(url).DnsSafeHost };
            }

            return milatiaProxy;
        }
    }
}
