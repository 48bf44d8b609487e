using System.Collections.Generic;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// Outcome of closing the applications before an update.
    /// </summary>
    public class ClosedProcessInformation
    {
        private readonly int openProcessesCount;

        /// <param name="openProcessesCount">Number of applications that were to be closed.</param>
        public ClosedProcessInformation(int openProcessesCount)
        {
            this.openProcessesCount = openProcessesCount;
            FailedToCloseProcesses = new List<string>(openProcessesCount);
        }

        /// <summary>
        /// Names of the processes that could not be closed.
        /// </summary>
        public List<string> FailedToCloseProcesses { get; private set; }

        public bool HasFailedToCloseProcesses()
        {
            return FailedToCloseProcesses.Count > 0;
        }

        /// <summary>
        /// True when there were no applications to close.
        /// </summary>
        public bool IsOpenProcessesEmpty()
        {
            return openProcessesCount == 0;
        }
    }
}
