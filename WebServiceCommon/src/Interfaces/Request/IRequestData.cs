/*
 * Requires a settable TimeStamp, which RequestData implements and SimpleRequest inherits.
 */
using System;

namespace WebServiceCommon.Interfaces.Request
{
    public interface IRequestData
    {
        DateTime TimeStamp { get; set; }
    }
}
