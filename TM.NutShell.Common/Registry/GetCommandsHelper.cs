using System;
using System.IO;

namespace TM.NutShell.Common.Registry
{
    public static class GetCommandsHelper
    {
        /// <summary>
        /// The full path of the command interpreter (ComSpec, else cmd.exe in the system folder).
        /// </summary>
        public static string GetCmdCommand()
        {
            return Environment.GetEnvironmentVariable("ComSpec")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "cmd.exe");
        }
    }
}
