using System;

namespace TM.NutShell.Common.ControlFile
{
    /// <summary>
    /// Asks whether a control file that appeared is loaded; a handler sets IsConfirmed.
    /// </summary>
    public class ControlFileWatcherConfirmationEventArgs : EventArgs
    {
        public ControlFileWatcherConfirmationEventArgs(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public bool IsConfirmed { get; set; }
    }
}
