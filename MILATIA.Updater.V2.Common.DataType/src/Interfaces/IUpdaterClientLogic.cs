using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MILATIA.Updater.V2.Access.DataTypes;
using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.DataType.EventArgs;

namespace MILATIA.Updater.V2.Common.DataType.Interfaces
{
    /// <summary>
    /// The updater client's logic as its UI drives it.
    /// </summary>
    public interface IUpdaterClientLogic
    {
        /// <summary>
        /// Sender is the config whose backup is compressed, or null when compressing failed.
        /// </summary>
        event EventHandler CompressBackupStarted;

        event EventHandler<DownloadInformationsCollectedEventArgs> DownloadInformationsCollectedEvent;

        event EventHandler<PrepareUpdateCompletedEventArgs> PrepareUpdateCompletedEvent;

        bool CheckClientVersion(ClientConfig clientConfig, string[] args, out ClientConfig updaterClientConfig, out string newVersion);

        bool CheckServiceVersion(ClientConfig clientConfig, out ClientConfig serviceClientConfig, out string newVersion);

        ClientConfig GetClientConfig(string configPath);

        Task<List<ShutdownApplicationInformation>> GetShutdownApplicationInformations(ClientConfig clientConfig);

        void RestartApplications(ClientConfig clientConfig);

        void RestartUpdaterService(bool forceUpdate);

        void RunClientUpdate(ClientConfig updaterClientConfig, string newVersion);

        void RunServiceUpdate(ClientConfig serviceClientConfig, string newVersion);

        ClosedProcessInformation ShutdownApplications(List<ShutdownApplicationInformation> shutdownApplications);

        EUpdateResult Update(ClientConfig clientConfig);
    }
}
