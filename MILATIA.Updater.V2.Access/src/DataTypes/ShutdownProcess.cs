namespace MILATIA.Updater.V2.Access.DataTypes
{
    /// <summary>
    /// Process information for shutting down the application by user request
    /// </summary>
    public sealed class ShutdownProcess
    {
        /// <summary>
        /// Initializes a new <see cref="ShutdownProcess"/> instance.
        /// </summary>
        /// <param name="name">The process name.</param>
        /// <param name="processId">The process id, which is used to identify a specific process.</param>
        /// <param name="title">The process title, which is shown as window title.</param>
        public ShutdownProcess(string name, int processId, string title)
            : this()
        {
            // Values are stored exactly as given. The title is neither trimmed nor lowered here,
            // unlike the comparison in GetProcessOpenInstances.
            Name = name;
            ProcessId = processId;
            Title = title;
        }

        /// <summary>
        /// Initializes a new <see cref="ShutdownProcess"/> instance.
        /// </summary>
        public ShutdownProcess()
        {

        }

        /// <summary>
        /// The name of the process / application to close by user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The unique process identifier, which is used to identify a specific process.
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// The title of the process / application to close by user.
        /// </summary>
        public string Title { get; set; }
    }
}
