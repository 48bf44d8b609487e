using Next.Shell.Common.Enums;

namespace Next.Shell.Common.CommandLine
{
    /// <summary>
    /// Immutable snapshot of the start-up switches; every flag is false unless its switch appeared
    /// on the command line.
    /// </summary>
    public class NextShellArguments
    {
        /// <summary>
        /// Parameter order differs from property order: the system flag comes second here, so
        /// callers must pass arguments positionally with care.
        /// </summary>
        public NextShellArguments(string exe, bool isSysEnabled, bool isTSEnabled, bool isTSEnabled2, bool isNoUpdateEnabled)
        {
            ExecutableFullName = exe;
            IsTerminalEnabled = isTSEnabled;
            IsTerminalEnabled2 = isTSEnabled2;
            IsSystemsEnabled = isSysEnabled;
            IsNoUpdateEnabled = isNoUpdateEnabled;
        }

        public string ExecutableFullName { get; }
        public bool IsTerminalEnabled { get; }
        public bool IsTerminalEnabled2 { get; }
        public bool IsSystemsEnabled { get; }
        public bool IsNoUpdateEnabled { get; }
    }
}
