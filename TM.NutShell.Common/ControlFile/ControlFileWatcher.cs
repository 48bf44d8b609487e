using System;
using System.IO;
using System.Threading;

namespace TM.NutShell.Common.ControlFile
{
    /// <summary>
    /// Watches a control file. When the file is written, ControlFileConfirmation asks whether it is
    /// loaded; once confirmed, ControlFileChanged hands on the file read, and the file is moved out
    /// of the way into the "Zvp01" folder beside it; a file that can't be moved is renamed to ".bak".
    /// </summary>
    public class ControlFileWatcher : IDisposable
    {
        private const int ReadAttempts = 10;
        private readonly bool isKdNameSwitched;
        private readonly bool isDeleteNameCommaEnabled;
        private readonly FileSystemWatcher watcher;
        private int isProcessing;

        public ControlFileWatcher(string filePath, bool isKdNameSwitched, bool isDeleteNameCommaEnabled)
        {
            FilePath = filePath;
            this.isKdNameSwitched = isKdNameSwitched;
            this.isDeleteNameCommaEnabled = isDeleteNameCommaEnabled;

            var directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(directory);
            watcher = new FileSystemWatcher(directory, Path.GetFileName(filePath))
            {
                NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.Size
            };
            watcher.Created += OnFileEvent;
            watcher.Changed += OnFileEvent;
            watcher.Renamed += OnFileEvent;
            watcher.EnableRaisingEvents = true;
        }

        public event EventHandler<ControlFileWatcherConfirmationEventArgs> ControlFileConfirmation;

        public event EventHandler<ControlFile> ControlFileChanged;

        public string FilePath { get; }

        /// <summary>
        /// Handles the control file now, as if it had just been written.
        /// </summary>
        public void ForceControlFileChanged()
        {
            Process();
        }

        public void Dispose()
        {
            watcher.EnableRaisingEvents = false;
            watcher.Dispose();
        }

        private void OnFileEvent(object sender, FileSystemEventArgs e)
        {
            Process();
        }

        private void Process()
        {
            // One file at a time: the events of one write come in several.
            if (Interlocked.Exchange(ref isProcessing, 1) == 1)
            {
                return;
            }

            try
            {
                var controlFile = Read();
                if (controlFile == null)
                {
                    return;
                }

                var confirmation = new ControlFileWatcherConfirmationEventArgs(FilePath);
                ControlFileConfirmation?.Invoke(this, confirmation);
                if (!confirmation.IsConfirmed)
                {
                    return;
                }

                MoveAway();
                ControlFileChanged?.Invoke(this, controlFile);
            }
            finally
            {
                Interlocked.Exchange(ref isProcessing, 0);
            }
        }

        private ControlFile Read()
        {
            // The writer may still hold the file: try again for a while.
            for (var attempt = 0; attempt < ReadAttempts && File.Exists(FilePath); attempt++)
            {
                try
                {
                    return new ControlFile(FilePath, isKdNameSwitched, isDeleteNameCommaEnabled);
                }
                catch (IOException)
                {
                    Thread.Sleep(100);
                }
            }

            return null;
        }

        private void MoveAway()
        {
            try
            {
                var target = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FilePath)), "Zvp01");
                Directory.CreateDirectory(target);
                target = Path.Combine(target, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Path.GetFileName(FilePath));
                File.Move(FilePath, target);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                File.Copy(FilePath, FilePath + ".bak", true);
                File.Delete(FilePath);
            }
        }
    }
}
