namespace TM.NutShell.Common.ControlFile
{
    /// <summary>
    /// Holds the one control file watcher of the process.
    /// </summary>
    public static class ControlFileWatcherProvider
    {
        private static ControlFileWatcher current;

        /// <summary>
        /// Makes the watcher the current one; the one before is stopped.
        /// </summary>
        public static void Register(ControlFileWatcher watcher)
        {
            var previous = current;
            current = watcher;
            if (!ReferenceEquals(previous, watcher))
            {
                previous?.Dispose();
            }
        }

        public static ControlFileWatcher GetControlFileWatcher() => current;
    }
}
