/*
 * Request DTO naming the application ID and version whose configuration is fetched.
 */
using System;
using WebServiceCommon.Classes.Request;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetConfigV2In : RequestData
    {
        public string ApplicationID { get; set; }
        public string Version { get; set; }
    }
}
