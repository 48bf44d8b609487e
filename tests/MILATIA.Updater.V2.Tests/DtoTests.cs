/*
 * Round-trips the checksum web method's request and reply through the XmlSerializer's string
 * methods. It checks that the application ID, version, time stamps and checksum dictionary survive
 * the trip to XML and back. Reply plays the server: it reads the header, answers with that
 * header's time stamp and returns the deserialized data.
 */
using System;
using System.Collections.Generic;
using MILATIA.Serialization;
using MILATIA.Updater.V2.Common.DataType.Web;
using MILATIA.Updater.V2.Common.DataType.Web.DTO;
using WebServiceCommon.Classes.Request;
using WebServiceCommon.Classes.Response;
using Xunit;

namespace MILATIA.Updater.V2.Tests
{
    /// <summary>The exchange of 004's WebServiceController: header and input as XML strings, a ResponseData back.</summary>
    public class DtoTests
    {
        /// <summary>
        /// The header is serialized and read back first, so the reply carries the time stamp as the
        /// server would see it. The equality check then fails if serialization loses any ticks of
        /// DateTime.Now.
        /// </summary>
        static T Reply<T>(DataHeader head, T data)
        {
            // The server answers with the time stamp of the header it received; 004 checks it.
            var received = XmlSerializer.DeserializeFromString<DataHeader>(XmlSerializer.SerializeToString(head));
            var xml = XmlSerializer.SerializeToString(new ResponseData<T> { TimeStamp = received.TimeStamp, Data = data });
            var output = XmlSerializer.DeserializeFromString<ResponseData<T>>(xml);
            Assert.Equal(head.TimeStamp, output.TimeStamp);
            return output.Data;
        }

        [Fact]
        public void ChecksumRequestAndReplyTravelAsXml()
        {
            var head = new DataHeader { Function = "MILATIA.Updater.V2.WebMethods.MetaData.GetChecksumsV1", Sid = string.Empty, TimeStamp = DateTime.Now };
            var input = new GetChecksumsV1In { ApplicationID = "app", Version = "1.2", TimeStamp = head.TimeStamp };
            var received = XmlSerializer.DeserializeFromString<GetChecksumsV1In>(XmlSerializer.SerializeToString(input));
            Assert.Equal(new[] { "app", "1.2" }, new[] { received.ApplicationID, received.Version });
            // The input's TimeStamp, copied from the header, must come back unchanged.
            Assert.Equal(head.TimeStamp, received.TimeStamp);

            var checksums = new Dictionary<string, ChecksumInfo>
            {
                { "a.dll", new ChecksumInfo { DataPath = "a.dll", Checksum = "AB12", CompressedFileSize = "10" } },
                { "sub/b.txt", new ChecksumInfo { DataPath = "sub/b.txt", Checksum = "CD34", CompressedFileSize = "20" } }
            };
            var output = Reply(head, new GetChecksumsV1Out { Checksums = checksums });
            // Keys are compared in order, so the dictionary must come back in the order it was
            // built.
            Assert.Equal(new[] { "a.dll", "sub/b.txt" }, output.Checksums.Keys);
            Assert.Equal("CD34", output.Checksums["sub/b.txt"].Checksum);
        }
    }
}
