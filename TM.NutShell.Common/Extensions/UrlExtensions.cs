/*
 * Each of the three public checks calls one helper that reduces the address to its path and
 * compares the path's last extension with a fixed list. No extension appears in two lists, so an
 * address matches at most one check.
 */
using System;
using System.IO;
using System.Linq;

namespace TM.NutShell.Common.Extensions
{
    /// <summary>
    /// What an address points at, told by the file extension of its path (the query is ignored).
    /// </summary>
    public static class UrlExtensions
    {
        private static readonly string[] MediaExtensions = { ".mp3", ".mp4", ".m4v", ".avi", ".mov", ".wmv", ".wav", ".webm", ".mkv", ".flv", ".ogg" };
        private static readonly string[] DocumentExtensions = { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".rtf", ".txt", ".csv" };
        private static readonly string[] CalendarExtensions = { ".ics", ".vcs" };

        public static bool IsMediaUrl(this string url) => HasExtension(url, MediaExtensions);

        public static bool IsDocumentUrl(this string url) => HasExtension(url, DocumentExtensions);

        public static bool IsCalendarAppointment(this string url) => HasExtension(url, CalendarExtensions);

        private static bool HasExtension(string url, string[] extensions)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            var path = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.AbsolutePath : url.Split('?', '#')[0];
            return extensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
        }
    }
}
