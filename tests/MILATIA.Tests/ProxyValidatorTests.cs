using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MILATIA.Net;
using MILATIA.Net.Enums;
using Xunit;

namespace MILATIA.Tests
{
    public class ProxyValidatorTests
    {
        private const string Target = "http://catalog.example/";

        private static bool Validate(int port, EDVSEWebProxyServerAuthentication authentication)
        {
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

        /// <summary>
        /// The proxy is a plain socket: loopback targets bypass every WebProxy, and Mono's
        /// HttpListener refuses a request for another host unless it listens on all addresses.
        /// It answers 407 unless the request is proxied and carries the credentials.
        /// </summary>
        [Fact]
        public void ValidatorPassesOnlyAProxyThatAcceptsTheCredentials()
        {
            var expected = "Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:secret"));
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            var port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            Task.Run(() =>
            {
                while (true)
                {
                    using (var client = proxy.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        var proxied = reader.ReadLine().StartsWith("HEAD " + Target);
                        var found = false;
                        for (var line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
                        {
                            found |= line == expected;
                        }

                        var answer = proxied && found ? "200 OK\r\n" : "407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\n";
                        var bytes = Encoding.ASCII.GetBytes("HTTP/1.1 " + answer + "Content-Length: 0\r\nConnection: close\r\n\r\n");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            });
            try
            {
                Assert.True(Validate(port, EDVSEWebProxyServerAuthentication.Basic));
                Assert.False(Validate(port, EDVSEWebProxyServerAuthentication.None));
            }
            finally
            {
                proxy.Stop();
            }

            Assert.False(Validate(port, EDVSEWebProxyServerAuthentication.Basic));
        }
    }
}
