/*
 * Serializable response wrapper that implements IResponseData with a TimeStamp and a generic Data
 * payload of type T, without logic.
 */
using System;
using WebServiceCommon.Interfaces.Response;

namespace WebServiceCommon.Classes.Response
{
    [Serializable]
    public class ResponseData<T> : IResponseData
    {
        #region IResponseData Member

        public DateTime TimeStamp { get; set; }

        #endregion

        public T Data { get; set; }
    }
}
