/*
 * Record for a general log entry: time, user, customer, system, URL, shell version, log type, an
 * optional exception and message text.
 */
using System;

namespace Next.Shell.Common.Logging
{
    public class ElasticLog
    {
        public DateTime TimeStamp { get; set; }
        public string UserName { get; set; }
        public string CustomerNo { get; set; }
        public string SystemName { get; set; }
        public string Url { get; set; }
        public string ShellVersion { get; set; }
        public string LogType { get; set; }
        public Exception Ex { get; set; }
        public string Message { get; set; }
    }
}
