/*
 * Sends message objects through XmlSerializer's string round trip and checks that each field,
 * TimeStamp included, comes back equal, then checks the Add and Get extension methods on lists of
 * AuxiliaryDataPair. Each test builds its own objects and shares no state.
 */
using System;
using System.Collections.Generic;
using MILATIA.Serialization;
using WebServiceCommon.Classes.Request;
using WebServiceCommon.Classes.Response;
using WebServiceCommon.Extentions;
using Xunit;

namespace WebServiceCommon.Tests
{
    public class MessageTests
    {
        [Fact]
        public void HeaderAndRequestTravelAsXmlWithTheirTimeStamp()
        {
            var head = new DataHeader { Sid = "s1", Function = "Ns.Method", ClientId = "c1", TimeStamp = DateTime.Now };
            var headBack = XmlSerializer.DeserializeFromString<DataHeader>(XmlSerializer.SerializeToString(head));
            // CallbackUri is never set, so the expected array ends with null, which checks that an
            // unset property comes back as null.
            Assert.Equal(new[] { "s1", "Ns.Method", "c1", null }, new[] { headBack.Sid, headBack.Function, headBack.ClientId, headBack.CallbackUri });
            // The original DateTime.Now value must come back exactly, so any precision lost in the
            // XML would fail here.
            Assert.Equal(head.TimeStamp, headBack.TimeStamp);

            var request = new SimpleRequest<string> { Data = "payload", TimeStamp = head.TimeStamp };
            var requestBack = XmlSerializer.DeserializeFromString<SimpleRequest<string>>(XmlSerializer.SerializeToString(request));
            Assert.Equal("payload", requestBack.Data);
            Assert.Equal(head.TimeStamp, requestBack.TimeStamp);
        }

        [Fact]
        public void ResponseCarriesResultWithAuxiliaryData()
        {
            var result = new Result<int> { Value = 7, Code = 1, Message = "ok", AuxiliaryData = new List<AuxiliaryDataPair>() };
            // The key is stored as "Token" but read back later as "token", so the lookup after the
            // round trip must ignore case.
            result.AuxiliaryData.Add("Token", "t1");
            var response = new ResponseData<Result<int>> { TimeStamp = DateTime.Now, Data = result };

            var back = XmlSerializer.DeserializeFromString<ResponseData<Result<int>>>(XmlSerializer.SerializeToString(response));
            Assert.Equal(response.TimeStamp, back.TimeStamp);
            Assert.Equal(7, back.Data.Value);
            Assert.Equal("ok", back.Data.Message);
            Assert.Equal("t1", back.Data.AuxiliaryData.Get("token"));
        }

        [Fact]
        public void AuxiliaryDataFindsTheFirstPairIgnoringCase()
        {
            var list = new List<AuxiliaryDataPair>();
            list.Add("Key", "first");
            // This key differs from the first only in case, and Get must return "first", the
            // earlier pair.
            list.Add("KEY", "second");
            Assert.Equal("first", list.Get("key"));
            Assert.Null(list.Get("other"));
            // A null key on Add and a null list on Get must each throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => list.Add(null, "v"));
            Assert.Throws<ArgumentNullException>(() => ((List<AuxiliaryDataPair>)null).Get("key"));
        }
    }
}
