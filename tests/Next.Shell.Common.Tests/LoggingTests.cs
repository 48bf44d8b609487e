/*
 * Checks what the shell's file logger writes and the JSON shape of the two log records the client
 * posts. In terminal server mode the logger writes under the test AppData into a folder named
 * after the current user, and the test expects exactly one Shell-*.log file there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Next.Shell.Common.Logging;
using TM.NutShell.Common.Logging;
using Xunit;

namespace Next.Shell.Common.Tests
{
    [Collection(EnvCollection.Name)]
    public class LoggingTests
    {
        [Fact]
        public void ShellLoggerWritesItsFile()
        {
            ITracer logger = new ShellLogger(Path.Combine(Log.MILATIAGmbh, "LoggerTest"), new TraceSource("Shell"), isTerminalServerMode: true);
            logger.Error(new InvalidOperationException("broken"));
            logger.Info("started");

            var folder = Path.Combine(TestEnv.AppData, Log.MILATIAGmbh, "LoggerTest", Environment.UserName);
            var file = Assert.Single(Directory.GetFiles(folder, "Shell-*.log"));
            // Opened with FileShare.ReadWrite because the logger may still hold the file open for
            // writing.
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                var text = reader.ReadToEnd();
                // An error entry puts the message after [ERR] and the exception's text on the next
                // line.
                Assert.Contains("[ERR] broken" + Environment.NewLine + "System.InvalidOperationException: broken", text);
                Assert.Contains("[INF] started", text);
            }
        }

        [Fact]
        public void ElasticLogsSerialiseAsPosted()
        {
            // As the Next client posts them: JsonConvert with its defaults.
            var log = JObject.Parse(JsonConvert.SerializeObject(new ElasticLog { UserName = "user", SystemName = "Next", LogType = "Error", Ex = new InvalidOperationException("broken") }));
            var dms = JObject.Parse(JsonConvert.SerializeObject(new ElasticDmsLog { UserName = "user", CustomerNo = "4711", SelectedDms = "DmsA", CatalogId = "42" }));

            Assert.Equal("Error", (string)log["LogType"]);
            // Newtonsoft serialises the exception through its ISerializable data, which is where
            // the Message and ClassName keys come from.
            Assert.Equal("broken", (string)log["Ex"]["Message"]);
            Assert.Equal("System.InvalidOperationException", (string)log["Ex"]["ClassName"]);
            // The whole property list is compared, so both the order, starting with TimeStamp, and
            // the absence of any extra field are checked.
            Assert.Equal(new[] { "TimeStamp", "UserName", "CustomerNo", "SelectedDms", "CatalogId" }, dms.Properties().Select(p => p.Name));
            Assert.Equal("DmsA", (string)dms["SelectedDms"]);
        }
    }
}
