/*
 * Status fields Code, LogId, TraceId and Message, the same four that IResult declares.
 */
namespace WebServiceCommon.Interfaces.GetBack
{
    public interface IGetBackBase
    {
        int Code { get; set; }
        int LogId { get; set; }
        string TraceId { get; set; }
        string Message { get; set; }
    }
}
