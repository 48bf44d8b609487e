/*
 * Drives the web service controller against Env's test server. The tests cover each web method,
 * error codes passed back from the server, fallback from a secure binding to a plain one, and
 * refusal of a reply whose time stamp differs from the request's. Versions are published with
 * Env.AddVersion. Where a test changes the service address through Env.SetRegistry("URL", ...), it
 * does so before creating its CommonLogic. Asynchronous calls are awaited on a ManualResetEvent
 * for at most 20 seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.Common.DataType.Web.WebMethodCall;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Common.Logic.Constants;
using MILATIA.Updater.V2.Common.Logic.Controller;
using TestSupport;
using WebServiceCommon.Exceptions;
using Xunit;

namespace MILATIA.Updater.V2.Core.Tests
{
    public class WebServiceControllerTests
    {
        [Fact]
        public void WebMethods_RoundTripThroughTheServer()
        {
            using (Env env = new Env())
            {
                env.AddVersion("Shell", "1.0.0.0", null, "a.txt", "old");
                env.AddVersion("Shell", "1.1.0.0", "<ApplicationVersionConfig><PackageType>1</PackageType><FilesToDelete><string>old.dll</string></FilesToDelete></ApplicationVersionConfig>",
                    "a.txt", "new", Path.Combine("bin", "b.dll"), "bb");
                WebServiceController controller = new CommonLogic().WebServiceController;

                Assert.Equal("1.1.0.0", controller.GetCurrentVersion("shell"));
                Assert.Equal(env.Server.BaseUrl, controller.GetUpdaterURL());

                // The data URL comes back through the out parameter as the server base plus
                // "data". GetActiveDataURL holds the same address in lower case.
                ApplicationVersionConfig config = controller.GetApplicationVersionConfig("Shell", "1.1.0.0", out string dataUrl);
                Assert.Equal(env.Server.BaseUrl + "data", dataUrl);
                Assert.Equal(controller.GetActiveDataURL(), dataUrl.ToLowerInvariant());
                Assert.Equal(new[] { "old.dll" }, config.FilesToDelete);
                Assert.Equal(1, config.PackageType);
                // 5 equals the byte lengths of "new" and "bb" added together, the contents of the
                // two files in 1.1.0.0.
                Assert.Equal(5, config.PackageSize);
                // Name is filled from the application ID, while FilesToDelete and PackageType come
                // from the config XML passed to AddVersion.
                Assert.Equal("Shell", config.Name);

                var checksums = controller.GetHashcodeFile("Shell", "1.1.0.0");
                // Checksum keys use the platform's path separator for the file in bin.
                Assert.Equal(new[] { "a.txt", Path.Combine("bin", "b.dll") }, checksums.Keys.OrderBy(x => x));

                controller.SendTMACommand("started");
                // The command text lands in TMA.log under the server's data folder, preceded by a
                // space.
                Assert.Contains(" started", File.ReadAllText(Path.Combine(env.Root, "data", "updater", "TMA.log")));

                AsyncWebMethodResult asyncResult = null;
                ManualResetEvent done = new ManualResetEvent(false);
                // The callback runs off the test thread, so the event lets the test wait for it
                // before reading the result.
                controller.GetCurrentVersionAsync("Shell", result => { asyncResult = result; done.Set(); });
                Assert.True(done.WaitOne(20000));
                Assert.Equal("1.1.0.0", asyncResult.GetData<Access.DTO.GetCurrentVersionV1Out>().CurrentVersion);
            }
        }

        [Fact]
        public void ServerErrorCode_ReachesTheCaller()
        {
            using (Env env = new Env())
            {
                WebServiceController controller = new CommonLogic().WebServiceController;
                // For an unknown application the server answers with an error code, which surfaces
                // as WebServiceException.InternalError.
                WebServiceException error = Assert.Throws<WebServiceException>(() => controller.GetCurrentVersion("Unknown"));

                Assert.Equal((int)EError.NoDataFound, error.InternalError);

                // The asynchronous call still calls back, without data.
                AsyncWebMethodResult asyncResult = null;
                ManualResetEvent done = new ManualResetEvent(false);
                controller.GetCurrentVersionAsync("Unknown", result => { asyncResult = result; done.Set(); });
                Assert.True(done.WaitOne(20000));
                Assert.Null(asyncResult.Data);
            }
        }

        [Fact]
        public void SecureBinding_FallsBackToThePlainOne()
        {
            using (Env env = new Env())
            {
                env.AddVersion("Shell", "1.0.0.0", null);
                // The registry now points at the same server but with https, a scheme the address
                // was not published with.
                env.SetRegistry("URL", env.Server.BaseUrl.Replace("http:", "https:"));
                WebServiceController controller = new CommonLogic().WebServiceController;
                // Before any call, the active data URL follows the registry and so starts with
                // https.
                Assert.StartsWith("https://", controller.GetActiveDataURL());

                Assert.Equal("1.0.0.0", controller.GetCurrentVersion("Shell"));
                // The first call falls back to the plain binding, which then becomes the active
                // data URL, stored in lower case.
                Assert.Equal((env.Server.BaseUrl + "data").ToLowerInvariant(), controller.GetActiveDataURL());
            }
        }

        [Fact]
        public void ReplyWithAnotherTimeStamp_IsRefused()
        {
            // A server that answers every call with a reply stamped at another time.
            int port = Shared.FreePort();
            using (Env env = new Env())
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // BeginGetContext is issued only once, so the listener answers just the first
                // request.
                listener.BeginGetContext(result =>
                {
                    HttpListenerContext context = listener.EndGetContext(result);
                    // The envelope, body and result are built in the SOAP, tempuri and service
                    // namespaces that the controller reads replies in.
                    XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/", t = "http://tempuri.org/", a = "http://milatia.com/MILATIA.Service.Web/";
                    // The reply's TimeStamp is fixed and cannot equal the one the controller put
                    // in its request header.
                    string data = "<ResponseDataOfGetCurrentVersionV1Out><TimeStamp>2000-01-01T00:00:00</TimeStamp><Data><CurrentVersion>1.0</CurrentVersion></Data></ResponseDataOfGetCurrentVersionV1Out>";
                    byte[] body = Encoding.UTF8.GetBytes(new XElement(s + "Envelope", new XElement(s + "Body", new XElement(t + "ExecuteXmlResponse",
                        new XElement(t + "ExecuteXmlResult", new XElement(a + "Code", 0), new XElement(a + "Data", data))))).ToString());
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                env.SetRegistry("URL", "http://127.0.0.1:" + port + "/");

                // The reply is well formed and parses, so the refusal comes from the time stamp
                // comparison and carries ResponseTimeStampNotEqual.
                WebServiceException error = Assert.Throws<WebServiceException>(() => new CommonLogic().WebServiceController.GetCurrentVersion("Shell"));

                Assert.Equal((int)EError.ResponseTimeStampNotEqual, error.InternalError);
            }
        }
    }
}
