using System.Diagnostics;
using System.IO;

namespace TM.NutShell.Common.Extensions
{
    /// <summary>
    /// Programs started, found and told apart.
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// Starts the program with the arguments.
        /// </summary>
        public static void RunProcess(this string program, string arguments = null)
        {
            Process.Start(new ProcessStartInfo(program, arguments ?? string.Empty) { UseShellExecute = true });
        }

        /// <summary>
        /// True when a process of the program runs.
        /// </summary>
        public static bool IsRunning(this string program)
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(program)).Length > 0;
        }

        /// <summary>
        /// True when the process runs in another session than this one (another user's).
        /// </summary>
        public static bool IsNotCurrentUser(this Process process)
        {
            return process.SessionId != Process.GetCurrentProcess().SessionId;
        }
    }
}
