using System;
using System.IO;
using TM.NutShell.Common.Logging;

namespace TM.NutShell.Common.Extensions
{
    /// <summary>
    /// Files and folders named by their paths.
    /// </summary>
    public static class PathExtensions
    {
        /// <summary>
        /// Deletes the file when it is there; a file that can't be deleted stays.
        /// </summary>
        public static void SafeDelete(this string file)
        {
            try
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Deletes the folder with all it holds when it is there; a failure goes to the logger.
        /// </summary>
        public static void SafeDeleteDir(this string folder, ITracer logger = null)
        {
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                logger?.Error(exception);
            }
        }

        public static void CreateIfNotExists(this string folder)
        {
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
        }

        /// <summary>
        /// The wholesaler and the catalogue of a local catalogue config, from the name of its folder
        /// "&lt;wholesaler&gt; - &lt;catalogue&gt;".
        /// </summary>
        public static string[] GetLocalConfigParts(this string configFile)
        {
            return Path.GetFileName(Path.GetDirectoryName(configFile)).Split(new[] { " - " }, 2, StringSplitOptions.None);
        }

        /// <summary>
        /// The file in the browser engine's folder of this process's bitness (cef_x64 or cef_x86
        /// beside the program).
        /// </summary>
        public static string GetCefBasePath(this string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Environment.Is64BitProcess ? "cef_x64" : "cef_x86", fileName);
        }
    }
}
