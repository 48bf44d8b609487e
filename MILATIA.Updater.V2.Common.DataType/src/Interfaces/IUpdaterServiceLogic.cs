using MILATIA.Updater.V2.Common.DataType.Constants;

namespace MILATIA.Updater.V2.Common.DataType.Interfaces
{
    /// <summary>
    /// The updater service's logic: it keeps the server URL, the service and the updater client
    /// up to date.
    /// </summary>
    public interface IUpdaterServiceLogic
    {
        void CheckServiceURL(bool setProxyData);

        void CheckServiceVersion();

        bool CheckUpdaterClientRunning();

        string GetPCIdentifier();

        object GetRegistryValue(string registryItem, object defaultValue);

        void KillUpdaterClients();

        void RestartUpdater();

        void SetRegistryValue(string registryItem, object value);

        EUpdateResult UpdateClient(bool generateConfig);
    }
}
