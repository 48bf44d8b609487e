namespace MILATIA.Updater.V2.Common.DataType.EventArgs
{
    /// <summary>
    /// Raised when the download information of the whole tree has been collected.
    /// </summary>
    public class DownloadInformationsCollectedEventArgs : System.EventArgs
    {
        public DataDownloadInformation DataDownloadInformation { get; set; }
    }
}
