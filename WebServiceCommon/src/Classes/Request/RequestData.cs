/*
 * Serializable base request that implements IRequestData with only a settable TimeStamp, inherited
 * by SimpleRequest.
 */
using System;
using WebServiceCommon.Interfaces.Request;

namespace WebServiceCommon.Classes.Request
{
    [Serializable]
    public class RequestData : IRequestData
    {
        #region IRequestData Member

        public DateTime TimeStamp { get; set; }

        #endregion
    }
}
