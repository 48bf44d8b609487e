namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// One file to download: its path relative to the install folder and the server's checksum.
    /// </summary>
    public class FileInformation
    {
        public string Checksum { get; set; }

        public string FileName { get; set; }
    }
}
