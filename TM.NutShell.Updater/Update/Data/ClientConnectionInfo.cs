using MILATIA.Net;

namespace TM.NutShell.Updater.Update.Data
{
    /// <summary>
    /// How the updater connects to the update server.
    /// </summary>
    public class ClientConnectionInfo
    {
        public MILATIAWebProxy Proxy { get; set; }

        public bool KeepAlive { get; set; }

        public bool Expect100Continue { get; set; }
    }
}
