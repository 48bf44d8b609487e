/*
 * Data record for one DMS selection: the time, user, customer number, chosen DMS and catalogue id.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Next.Shell.Common.Logging
{
    public class ElasticDmsLog
    {
        public DateTime TimeStamp { get; set; }
        public string UserName { get; set; }
        public string CustomerNo { get; set; }
        public string SelectedDms { get; set; }
        public string CatalogId { get; set; }
    }
}
