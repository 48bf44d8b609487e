using System;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// State of one file of an update run; Exception holds the failure, if any. The states notify
    /// the details view as the run changes them.
    /// </summary>
    public class ProgressDetail : ViewModelBase
    {
        private EFileState fileState;

        private EState state;

        public Exception Exception { get; set; }

        public string FileName { get; set; }

        public EFileState FileState
        {
            get { return fileState; }
            set { fileState = value; RaisePropertyChanged(nameof(FileState)); }
        }

        public EState State
        {
            get { return state; }
            set { state = value; RaisePropertyChanged(nameof(State)); }
        }
    }
}
