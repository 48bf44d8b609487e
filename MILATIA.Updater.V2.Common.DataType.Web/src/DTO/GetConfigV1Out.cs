/*
 * Response DTO holding a configuration string and an updater URL.
 */
using System;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetConfigV1Out
    {
        public string Config { get; set; }
        public string UpdaterURL { get; set; }
    }
}
