/*
 * Response DTO holding a configuration string and an updater data URL.
 */
using System;

namespace MILATIA.Updater.V2.Common.DataType.Web.DTO
{
    [Serializable]
    public class GetConfigV2Out
    {
        public string Config { get; set; }
        public string UpdaterDataURL { get; set; }
    }
}
