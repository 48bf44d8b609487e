/*
 * Requires a settable TimeStamp, which ResponseData implements alongside its Data payload.
 */
using System;

namespace WebServiceCommon.Interfaces.Response
{
    public interface IResponseData
    {
        DateTime TimeStamp { get; set; }
    }
}
