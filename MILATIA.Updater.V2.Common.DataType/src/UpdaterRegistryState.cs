/*
 * Holds shared string constants: one key name, followed by three state values stored under that
 * key.
 */
namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    public static class UpdaterRegistryState
    {
        public const string UpdaterState = "UpdaterState";
        public const string Update = "Update";
        public const string Idle = "Idle";
        public const string Completed = "Completed";
    }
}
