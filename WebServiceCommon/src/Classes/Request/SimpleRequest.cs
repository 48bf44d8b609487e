/*
 * Extends RequestData with a generic Data payload, so a request carries TimeStamp plus one typed
 * value.
 */
using System;
using WebServiceCommon.Classes.Request;

namespace WebServiceCommon.Classes.Request
{
    [Serializable]
    public class SimpleRequest<T> : RequestData
    {
        public SimpleRequest()
        {
        }

        public T Data { get; set; }
    }
}
