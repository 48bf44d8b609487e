/*
 * Request DTO with no fields beyond those inherited from RequestData.
 */
using System;
using WebServiceCommon.Classes.Request;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetUpdaterURLV1In : RequestData
    {
    }
}
