/*
 * Parses a semicolon-separated checksum list file into ChecksumInfo records keyed by data path,
 * keeping size and checksum as raw strings.
 */
using System.Collections.Generic;
using System.IO;

namespace MILATIA.Updater.V2.Common.DataType.Web
{
    public class ChecksumInfo
    {
        public string Checksum { get; set; }
        public string CompressedFileSize { get; set; }
        public string DataPath { get; set; }

        /// <summary>
        /// Opens the file read-only, so a missing path throws rather than yielding an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<string, ChecksumInfo> GetChecksumInfos(string checksumFilePath)
        {
            Dictionary<string, ChecksumInfo> checksumInfos = new Dictionary<string, ChecksumInfo>();

            using (TextReader checksumFileReader = new StreamReader(File.Open(checksumFilePath, FileMode.Open, FileAccess.Read)))
            {
                string checksumLine = string.Empty;
                while ((checksumLine = checksumFileReader.ReadLine()) != null)
                {
                    string[] seperatedLine = checksumLine.Split(';');
                    // A line "bin/app.dll;X;42" gives DataPath bin/app.dll, Checksum X and size
                    // 42. Lines with fewer than three fields, such as blank lines, are skipped,
                    // and any extra fields are ignored.
                    if (seperatedLine.Length >= 3)
                    {
                        ChecksumInfo checksumInfo = new ChecksumInfo()
                        {
                            Checksum = seperatedLine[1],
                            CompressedFileSize = seperatedLine[2],
                            DataPath = seperatedLine[0]
                        };

                        // Dictionary.Add throws ArgumentException if two lines share a data path.
                        checksumInfos.Add(checksumInfo.DataPath, checksumInfo);
                    }
                }
            }

            return checksumInfos;
        }
    }
}
