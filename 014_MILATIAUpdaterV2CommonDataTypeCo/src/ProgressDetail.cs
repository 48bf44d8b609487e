using System;
using MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// State of one file of an update run; Exception holds the failure, if any.
    /// </summary>
    public class ProgressDetail
    {
        public Exception Exception { get; set; }

        public string FileName { get; set; }

        public EFileState FileState { get; set; }

        public EState State { get; set; }
    }
}
