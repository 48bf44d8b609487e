/*
 * Checks MILATIAWebProxyValidator against a local proxy from Shared.Proxy, which is given Target
 * and the credentials "user" and "secret". Validation passes with Basic authentication and fails
 * without credentials or once the proxy is stopped.
 */
using System.Net;
using MILATIA.Net;
using MILATIA.Net.Enums;
using TestSupport;
using Xunit;

namespace MILATIA.Tests
{
    public class ProxyValidatorTests
    {
        private const string Target = "http://catalog.example/";

        private static bool Validate(int port, EDVSEWebProxyServerAuthentication authentication)
        {
            // Custom proxy settings that point at the local port and carry the credentials the
            // proxy was given.
            var settings = new MILATIAWebProxy
            {
                ProxyServerAddress = $"http://127.0.0.1:{port}/",
                ProxyUsername = "user",
                ProxyPassword = "secret",
                MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom,
                MILATIAWebProxyServerAuthentication = authentication,
                UseProxy = true,
            };
            return new MILATIAWebProxyValidator(Target, settings.GetProxy(Target)).Validate();
        }

        [Fact]
        public void ValidatorPassesOnlyAProxyThatAcceptsTheCredentials()
        {
            var proxy = Shared.Proxy(Target, "user", "secret");
            // The port is read back from the proxy's local endpoint so the settings can point at
            // it.
            var port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            try
            {
                Assert.True(Validate(port, EDVSEWebProxyServerAuthentication.Basic));
                Assert.False(Validate(port, EDVSEWebProxyServerAuthentication.None));
            }
            finally
            {
                proxy.Stop();
            }

            // These are the same settings as the passing call, but nothing listens on the port
            // anymore.
            Assert.False(Validate(port, EDVSEWebProxyServerAuthentication.Basic));
        }
    }
}
