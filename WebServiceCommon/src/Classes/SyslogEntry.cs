/*
 * Serializable key/value entry with an integer Type, collected in IWorker.SyslogEntrys lists.
 */
using System;

namespace WebServiceCommon.Classes
{
    [Serializable]
    public class SyslogEntry
    {
        public SyslogEntry()
        {
            Type = 0;
        }
        public string Key { get; set; }
        public string Value { get; set; }
        public int Type { get; set; }
    }
}
