/*
 * Response DTO paired by name with LogTMADataV1In, holding one flag.
 */
namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    public class LogTMADataV1Out
    {
         public bool Success { get; set; }
    }
}
