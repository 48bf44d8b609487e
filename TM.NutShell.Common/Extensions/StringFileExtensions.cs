using System;
using System.Globalization;
using System.IO;
using System.Text;
using TM.NutShell.Common.Logging;

namespace TM.NutShell.Common.Extensions
{
    /// <summary>
    /// Texts written to files, fixed-width lines and the dates of control files.
    /// </summary>
    public static class StringFileExtensions
    {
        private static readonly string[] DateFormats =
        {
            "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "ddMMyyyy", "yyyyMMdd", "yyyy-MM-dd", "MM.yyyy", "MM/yyyy"
        };

        /// <summary>
        /// Writes the text to the file in the encoding (UTF-8 when none), replacing the file. A
        /// failure is logged to the logger, if any, and thrown.
        /// </summary>
        public static void WriteToDisk(this string content, string path, ITracer logger = null, Encoding encoding = null)
        {
            try
            {
                File.WriteAllText(path, content, encoding ?? Encoding.UTF8);
            }
            catch (Exception exception)
            {
                logger?.Error(exception);
                throw;
            }
        }

        public static void WriteToDisk(this string content, string path, Encoding encoding)
        {
            content.WriteToDisk(path, null, encoding);
        }

        /// <summary>
        /// The line, a line break and the text.
        /// </summary>
        public static string AppendLineToStart(this string text, string line)
        {
            return line + Environment.NewLine + text;
        }

        /// <summary>
        /// The line filled with spaces to the length; a longer line stays as it is.
        /// </summary>
        public static string CompleteLineWhiteWhitespace(this string line, int length)
        {
            return line.PadRight(length);
        }

        /// <summary>
        /// The date of a control file (e.g. "24.12.2015", "20151224", "12.2015") as a UTC date and
        /// time, "2015-12-24T00:00:00Z"; null when it is no date.
        /// </summary>
        public static string ToUtcDateTimeString(this string value)
        {
            if (!DateTime.TryParseExact(value?.Trim(), DateFormats, CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var date))
            {
                return null;
            }

            return date.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
    }
}
