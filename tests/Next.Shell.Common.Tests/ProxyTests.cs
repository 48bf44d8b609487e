using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MILATIA.Net;
using MILATIA.Net.Enums;
using Newtonsoft.Json;
using Next.Shell.Common.Enums;
using Next.Shell.Common.Extensions;
using Next.Shell.Common.Settings.Data;
using TestSupport;
using TM.Protect.ProtectAPI;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class ProxyTests
    {
        [Fact]
        public void ProxySettingsGiveTheWebProxyAndComeBack()
        {
            var settings = new ProxySettings
            {
                UseProxy = true,
                ServerOption = EServerOption.Custom,
                AuthenticationOption = EAuthenticationOption.Custom,
                MILATIAWebProxy = new MILATIAWebProxy
                {
                    UseProxy = true,
                    MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom,
                    MILATIAWebProxyServerAuthentication = EDVSEWebProxyServerAuthentication.Basic,
                    ProxyServerAddress = "http://proxy.invalid:8080",
                    ProxyUsername = "proxyUser",
                    ProxyPassword = "proxyPassword"
                }
            };

            // The copy constructor gives the copy its own web proxy object (NotSame), yet ==
            // compares by value, and so does the JSON round trip.
            var copy = new ProxySettings(settings);
            var saved = JsonConvert.DeserializeObject<ProxySettings>(JsonConvert.SerializeObject(settings));
            Assert.NotSame(settings.MILATIAWebProxy, copy.MILATIAWebProxy);
            Assert.True(copy == settings);
            Assert.True(saved == settings);
            // Changing the user on the copy makes the two differ, which also shows that the copy's
            // proxy isn't shared with the original.
            copy.MILATIAWebProxy.ProxyUsername = "other";
            Assert.True(copy != settings);
        }

        [Fact]
        public void TestConnectionGivesTheProxyThePassword()
        {
            // The proxy gets the password decrypted, not as the settings keep it.
            const string target = "http://catalog.example/";
            // The proxy is given the target, the user and the plain password.
            var proxy = Shared.Proxy(target, "user", "secret");
            try
            {
                // A failed check throws, as the next test shows, so finishing without an exception
                // is the assertion here.
                WebRequest.Create(target).TestConnection(new ProxySettings
                {
                    UseProxy = true,
                    MILATIAWebProxy = new MILATIAWebProxy
                    {
                        UseProxy = true,
                        MILATIAWebProxyServerSettings = EDVSEWebProxyServerSettings.Custom,
                        MILATIAWebProxyServerAuthentication = EDVSEWebProxyServerAuthentication.Basic,
                        ProxyServerAddress = $"http://127.0.0.1:{((IPEndPoint)proxy.LocalEndpoint).Port}/",
                        ProxyUsername = "user",
                        ProxyPassword = ProtectionService.EncryptInMemoryData("secret")
                    }
                });
            }
            finally
            {
                // Stopped in finally so the proxy shuts down even when TestConnection throws.
                proxy.Stop();
            }
        }

        [Fact]
        public void TestConnectionWantsOkForHead()
        {
            var port = Shared.FreePort();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                listener.Start();
                var server = Task.Run(() =>
                {
                    // Exactly two rounds, one per TestConnection call, so the task ends only if
                    // both requests reach the listener.
                    for (var i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        // 405 for anything that isn't HEAD, 200 for HEAD /ok and 204 for any other
                        // HEAD, so the /ok call passes only if TestConnection sends HEAD.
                        context.Response.StatusCode = context.Request.HttpMethod != "HEAD" ? 405 : context.Request.Url.AbsolutePath == "/ok" ? 200 : 204;
                        context.Response.Close();
                    }
                });

                WebRequest.Create($"http://127.0.0.1:{port}/ok").TestConnection(new ProxySettings());
                // A 204 answer counts as a failure and throws HttpRequestException.
                Assert.Throws<HttpRequestException>(() => WebRequest.Create($"http://127.0.0.1:{port}/empty").TestConnection(new ProxySettings()));
                Assert.True(server.Wait(5000));
            }
        }
    }
}
