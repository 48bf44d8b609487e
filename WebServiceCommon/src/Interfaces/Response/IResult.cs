/*
 * Status contract of Code, LogId, TraceId and Message, on top of which Result adds Value and
 * AuxiliaryData.
 */
using WebServiceCommon.Classes.Response;

namespace WebServiceCommon.Interfaces.Response
{
    public interface IResult
    {
        int Code { get; set; }
        int LogId { get; set; }
        string TraceId { get; set; }
        string Message { get; set; }
    }
}
