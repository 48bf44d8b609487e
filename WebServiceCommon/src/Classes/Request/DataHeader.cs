/*
 * Serializable plain header with Sid, Function, ClientId, CallbackUri and TimeStamp; it holds no
 * logic or validation.
 */
using System;
using WebServiceCommon.Interfaces.Request;

namespace WebServiceCommon.Classes.Request
{
    [Serializable]
    public class DataHeader
    {
        public string Sid { get; set; }
        public string Function { get; set; }
        public string ClientId { get; set; }
        public string CallbackUri { get; set; }
        public DateTime TimeStamp { get; set; }
        
    }
}
