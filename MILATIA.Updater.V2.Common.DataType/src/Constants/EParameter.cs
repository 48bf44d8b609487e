namespace MILATIA.Updater.V2.Common.DataType.Constants
{
    /// <summary>
    /// Application ids under which the updater's own parts are published on the update server.
    /// They also name the folders of the updater's local logs.
    /// </summary>
    public static class EParameter
    {
        /// <summary>
        /// The updater client (MILATIA.Updater.V2.Client.UI.exe and its libraries).
        /// </summary>
        public const string ClientApplicationID = "3F6D2C8A1B7E4D59A0C4E8F2B6D1A937";

        /// <summary>
        /// The updater service (MILATIA.Updater.V2.Service.exe).
        /// </summary>
        public const string ServiceApplicationID = "8C1E5A7D3B924F06B5D7E2A9C4F83B10";
    }
}
