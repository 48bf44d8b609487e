/*
 * Request DTO whose TMACommand is typed object, so it accepts any value.
 */
using WebServiceCommon.Classes.Request;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    public class LogTMADataV1In : RequestData
    {
        public object TMACommand { get; set; }
    }
}
