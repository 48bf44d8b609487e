/*
 * Reads a timestamp from an executable's header and returns null on any failure. The first 2048
 * bytes are loaded and the 32-bit value at byte 60 is used as an offset. The 32-bit value 8 bytes
 * past that offset is added as seconds to the Unix epoch.
 */
using System;
using System.IO;
using System.Reflection;

namespace MILATIA.Reflection
{
    public static class VersionInformationHelper
    {
        public static DateTime? GetBuildTimestamp(this Assembly assembly)
        {
            return GetBuildTimestamp(assembly.Location);
        }

        public static DateTime? GetBuildTimestamp(this string filePath)
        {
            // A missing file, an empty Assembly.Location, or an offset past the 2048-byte buffer
            // each throw inside this try, and the method then returns null.
            try
            {
                var fileData = new byte[2048];

                using (var file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    file.Read(fileData, 0, 2048);
                }

                var linkerPos = BitConverter.ToInt32(fileData, 60);
                var linkerTimeStamp = BitConverter.ToInt32(fileData, linkerPos + 8);

                var dt = new DateTime(1970, 1, 1, 0, 0, 0);
                dt = dt.AddSeconds(linkerTimeStamp);

                return dt;
            }
            catch
            {
                return null;
            }
        }

        public static DateTime? GetBuildTimestamp(this object typeReference)
        {
            return GetBuildTimestamp(typeReference.GetType().Assembly);
        }
    }
}
