using System;
using MILATIA.Updater.V2.Common.DataType;

namespace MILATIA.Updater.V2.Client.UI.EventArgs
{
    /// <summary>
    /// Event data that carries the download information that has just become selected.
    /// </summary>
    public class SelectedDataDownloadInformationChangedEventArgs: System.EventArgs
    {
        #region Properties

        /// <summary>
        ///     Get and set informations about if task is finished or not and errors 
        /// </summary>
        public DataDownloadInformation SelectedDataDownloadInformation { get; set; }

        #endregion Properties
    }
}
