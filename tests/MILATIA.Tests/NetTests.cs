/*
 * Checks the proxy settings type and a native interop struct with three independent xUnit facts.
 * The first builds a direct proxy and a custom proxy from the settings and asserts routing, bypass
 * matching and credentials. The second round-trips the settings through the project's string
 * XmlSerializer and asserts that only the encoded password reaches the XML. The third checks the
 * NETRESOURCE field layout with Marshal.OffsetOf.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using MILATIA.Net;
using MILATIA.Net.Enums;
using MILATIA.Serialization;
using Xunit;

namespace MILATIA.Tests
{
    public class NetTests
    {
        [Fact]
        public void GetProxyConnectsDirectlyOrThroughTheCustomProxy()
        {
            var target = new Uri("http://updates.test/service");
            // With the settings left at their defaults, the returned proxy is expected to bypass
            // the target, so requests go direct and GetProxy hands the target back unchanged.
            var direct = new MILATIAWebProxy().GetProxy(target.ToString());
            Assert.True(direct.IsBypassed(target));
            Assert.Equal(target, direct.GetProxy(target));

            // Custom server and custom authentication make GetProxy use the given address and the
            // given user, password and domain.
            var settings = new MILATIAWebProxy
            {
                UseProxy = true,
                MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom,
                MILATIAWebProxyServerAuthentication = EDVSEWebProxyServerAuthentication.Custom,
                ProxyServerAddress = "http://proxy.test:8080",
                BypassList = @"intranet\.test,.*\.local",
                BypassOnLocal = true,
                ProxyUsername = "user", ProxyPassword = "secret", ProxyDomain = "corp"
            };
            var proxy = settings.GetProxy(target.ToString());
            // A target that matches no bypass entry is expected to go to the configured address.
            Assert.Equal(new Uri("http://proxy.test:8080/"), proxy.GetProxy(target));
            // BypassList holds comma-separated regular expressions: the first entry matches
            // intranet.test, and the second matches any host ending in .local.
            Assert.True(proxy.IsBypassed(new Uri("http://intranet.test/")));
            Assert.True(proxy.IsBypassed(new Uri("http://box.local/")));
            Assert.False(settings.BypassOnLocal);
            // Credentials are requested for the Basic scheme, and the three custom values are
            // expected back exactly as they were given.
            var credential = proxy.Credentials.GetCredential(target, "Basic");
            Assert.Equal(new[] { "user", "secret", "corp" }, new[] { credential.UserName, credential.Password, credential.Domain });
        }

        [Fact]
        public void CredentialsTravelOnlyEncoded()
        {
            var settings = new MILATIAWebProxy { ProxyUsername = "user", ProxyPassword = "secret", ProxyDomain = "corp" };
            // Setting ProxyPassword fills ProxyPasswordEncoded with a different string, so the
            // plain password is not what that property holds.
            Assert.NotEqual("secret", settings.ProxyPasswordEncoded);
            var xml = XmlSerializer.SerializeToString(settings);
            Assert.DoesNotContain("secret", xml);
            // The trailing < ties the whole element content to the encoded value, not just a
            // prefix of it.
            Assert.Contains("<ProxyPasswordEncoded>" + settings.ProxyPasswordEncoded + "<", xml);

            // Deserializing decodes the password again, so the round trip gives back the plain
            // user, password and domain.
            var back = XmlSerializer.DeserializeFromString<MILATIAWebProxy>(xml);
            Assert.Equal(new[] { "user", "secret", "corp" }, new[] { back.ProxyUsername, back.ProxyPassword, back.ProxyDomain });
        }

        [Fact]
        public void NetResourceHasTheNativeFieldOrder()
        {
            // NETRESOURCE: dwScope, dwType, dwDisplayType, dwUsage, then the four name pointers.
            var fields = new[] { "Scope", "Type", "DisplayType", "Usage", "LocalName", "RemoteName", "Comment", "Provider" };
            // Offsets are taken in the native declaration order, so the list can be compared
            // against its own sorted copy.
            var offsets = fields.Select(field => (int)Marshal.OffsetOf(typeof(NetResource.NETRESOURCE), field)).ToArray();
            // Ascending offsets show that the managed field order matches the native order.
            Assert.Equal(offsets.OrderBy(offset => offset), offsets);
            // Four 4-byte integers fill offsets 0, 4, 8 and 12, so the first name pointer starts
            // at 16. Because 16 is aligned for both 4-byte and 8-byte pointers, this check holds
            // for 32-bit and 64-bit processes alike.
            Assert.Equal(new[] { 0, 4, 8, 12, 16 }, offsets.Take(5));
        }
    }
}
