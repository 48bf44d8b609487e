namespace MILATIA.Updater.V2.Common.DataType.EventArgs
{
    /// <summary>
    /// Raised when an update prepared in the background has downloaded its files.
    /// </summary>
    public class PrepareUpdateCompletedEventArgs : System.EventArgs
    {
        public DataDownloadInformation DataDownloadInformation { get; set; }
    }
}
