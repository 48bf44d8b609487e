using System.Collections.Generic;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.DataType.MVVMHelper;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// Everything one application of an update run needs: its client config, the server's version
    /// and version config, the files to fetch from the data URL and the folder they are unzipped
    /// into. Children are keyed by application id. UpdateState notifies the progress list as the
    /// run changes it.
    /// </summary>
    public class DataDownloadInformation : ViewModelBase
    {
        private EUpdateState updateState;

        public DataDownloadInformation()
        {
            Details = new ExtendedObservableCollection<ProgressDetail>();
            FilesToDownload = new List<FileInformation>();
        }

        public ClientConfig ApplicationClientConfig { get; set; }

        public ApplicationVersionConfig ApplicationVersionConfig { get; set; }

        public Dictionary<string, DataDownloadInformation> ChildDataDownloadInformations { get; set; }

        /// <summary>
        /// The version offered by the server.
        /// </summary>
        public string CurrentVersion { get; set; }

        /// <summary>
        /// One entry per file downloaded or copied, with its state.
        /// </summary>
        public ExtendedObservableCollection<ProgressDetail> Details { get; set; }

        /// <summary>
        /// Folder the downloaded files are unzipped into, laid out as in the install folder.
        /// </summary>
        public string DownloadDataFolderPath { get; set; }

        public List<FileInformation> FilesToDownload { get; set; }

        /// <summary>
        /// Depth in the tree of configs; the top is 1.
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Data URL the files are fetched from.
        /// </summary>
        public string UpdaterURL { get; set; }

        public EUpdateState UpdateState
        {
            get { return updateState; }
            set { updateState = value; RaisePropertyChanged(nameof(UpdateState)); }
        }
    }
}
