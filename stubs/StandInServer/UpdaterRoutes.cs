// Stand-in for the update server (see README, "stubs/"): the Web API routes of the access API, the
// web service's ExecuteXml over SOAP (WCF basic HTTP binding) and the data files, all computed
// from the application versions in the data folder (UpdaterVersions).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using MILATIA.Serialization;
using MILATIA.Updater.V2.Common.DataType.Web.DTO;
using MILATIA.Updater.V2.Common.DataType.Web.MethodNames;
using Newtonsoft.Json.Linq;
using WebServiceCommon.Classes.Request;
using WebServiceCommon.Classes.Response;

namespace StandInServer
{
    public sealed class UpdaterRoutes : IRoutes, IDisposable
    {
        // Error codes of the web service, as the updater's web service controller knows them.
        public const int ErrorDeserializeHead = -990003;
        public const int FunctionNotFound = -990005;
        public const int HeaderAndDataTimeStampNotEqual = -990008;
        public const int ErrorDeserializeData = -990011;
        public const int NoDataFound = -998005;

        private static readonly XNamespace Tempuri = "http://tempuri.org/";
        private static readonly XNamespace WebNamespace = "http://milatia.com/MILATIA.Service.Web/";

        private readonly string updaterUrl;
        private readonly string tmaLogFile;
        private readonly UpdaterVersions versions;

        /// <param name="dataFolder">Folder whose updater/ subfolder holds the application versions.</param>
        /// <param name="updaterUrl">URL handed out as the updater URL; the web service lies at
        /// Service.svc and the data files at data/ below it.</param>
        public UpdaterRoutes(string dataFolder, string updaterUrl)
        {
            this.updaterUrl = updaterUrl;
            versions = new UpdaterVersions(dataFolder);
            tmaLogFile = Path.Combine(dataFolder, "updater", "TMA.log");
        }

        public void Dispose()
        {
            versions.Dispose();
        }

        public bool Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string method = context.Request.HttpMethod;

            if (method == "POST" && path.Equals("/api/Metadata/GetUpdaterURLV1", StringComparison.OrdinalIgnoreCase))
            {
                Server.ReadBody(context);
                Server.ReplyJson(context, 200, new JObject { ["UpdaterURL"] = updaterUrl });
            }
            else if (method == "POST" && path.Equals("/api/Metadata/GetCurrentVersionV1", StringComparison.OrdinalIgnoreCase))
            {
                JObject request = Server.ReadJson(context);
                string version = versions.GetCurrentVersion((string)request["ApplicationID"]);
                if (version == null)
                {
                    // An unknown application gets no content, which reads as no newer version.
                    Server.Reply(context, 204, "application/json", new byte[0]);
                }
                else
                {
                    Server.ReplyJson(context, 200, new JObject { ["CurrentVersion"] = version });
                }
            }
            else if (method == "POST" && path.Equals("/Service.svc", StringComparison.OrdinalIgnoreCase))
            {
                HandleSoap(context);
            }
            else if ((method == "GET" || method == "HEAD") && path.StartsWith("/data/", StringComparison.OrdinalIgnoreCase))
            {
                // /data/<application id>/<version>/<relative path>.zip
                string[] segments = path.Substring("/data/".Length).Split('/').Select(Uri.UnescapeDataString).ToArray();
                string archive = segments.Length < 3 ? null
                    : versions.GetArchive(segments[0], segments[1], Path.Combine(segments.Skip(2).ToArray()));
                if (archive == null)
                {
                    Server.Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                }
                else
                {
                    Server.Reply(context, 200, "application/zip", File.ReadAllBytes(archive));
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Answers the SOAP call of IService.ExecuteXml(head, data): the reply's GetBackXml holds a
        /// code (0 on success) and the ResponseData, stamped with the request's time stamp.
        /// </summary>
        private void HandleSoap(HttpListenerContext context)
        {
            // The operation is taken from the first element of the body, and the SOAPAction header
            // is ignored. A WCF basic HTTP binding service selects the operation by that header
            // and answers a fault for an action it does not know.
            XElement operation = Server.ReadSoap(context).Element(Server.Soap + "Body").Elements().First();
            int code = 0;
            string data = null;

            DataHeader head = null;
            try
            {
                head = XmlSerializer.DeserializeFromString<DataHeader>((string)operation.Element(Tempuri + "head"));
            }
            catch (InvalidOperationException)
            {
                code = ErrorDeserializeHead;
            }

            if (head != null)
            {
                XElement input = null;
                try
                {
                    input = XElement.Parse((string)operation.Element(Tempuri + "data"));
                }
                catch (XmlException)
                {
                    code = ErrorDeserializeData;
                }

                if (input != null)
                {
                    code = Execute(head, input, out data);
                }
            }

            Server.ReplySoap(context, new XElement(Tempuri + (operation.Name.LocalName + "Response"),
                new XElement(Tempuri + (operation.Name.LocalName + "Result"),
                    new XAttribute(XNamespace.Xmlns + "a", WebNamespace),
                    new XElement(WebNamespace + "Code", code),
                    data == null ? null : new XElement(WebNamespace + "Data", data))));
        }

        private int Execute(DataHeader head, XElement input, out string data)
        {
            data = null;
            XElement timeStamp = input.Element("TimeStamp");
            if (timeStamp == null || XmlConvert.ToDateTime(timeStamp.Value, XmlDateTimeSerializationMode.RoundtripKind) != head.TimeStamp)
            {
                return HeaderAndDataTimeStampNotEqual;
            }

            string applicationID = (string)input.Element("ApplicationID");
            string version = (string)input.Element("Version");

            switch (head.Function)
            {
                case UpdaterWebMethods.GetCurrentVersionV1:
                    string currentVersion = versions.GetCurrentVersion(applicationID);
                    return Respond(head, currentVersion == null ? null : new GetCurrentVersionV1Out { CurrentVersion = currentVersion }, out data);

                case UpdaterWebMethods.GetConfigV2:
                    string config = versions.GetConfig(applicationID, version);
                    return Respond(head, config == null ? null : new GetConfigV2Out { Config = config, UpdaterDataURL = updaterUrl + "data" }, out data);

                case UpdaterWebMethods.GetChecksumsV1:
                    var checksums = versions.GetChecksums(applicationID, version);
                    return Respond(head, checksums == null ? null : new GetChecksumsV1Out { Checksums = checksums }, out data);

                case UpdaterWebMethods.GetUpdaterURLV1:
                    return Respond(head, new GetUpdaterURLV1Out { UpdaterURL = updaterUrl }, out data);

                case UpdaterWebMethods.LogTMADataV1:
                    lock (this)
                    {
                        File.AppendAllText(tmaLogFile, string.Format("{0:o} {1}{2}", head.TimeStamp, (string)input.Element("TMACommand"), Environment.NewLine));
                    }

                    return Respond(head, new LogTMADataV1Out { Success = true }, out data);

                default:
                    return FunctionNotFound;
            }
        }

        private static int Respond<T>(DataHeader head, T output, out string data) where T : class
        {
            data = null;
            if (output == null)
            {
                return NoDataFound;
            }

            data = XmlSerializer.SerializeToString(new ResponseData<T> { TimeStamp = head.TimeStamp, Data = output });
            return 0;
        }
    }
}
