using System.Collections.Generic;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// A running application to close before the update, with the ids of all its processes.
    /// </summary>
    public class ShutdownApplicationInformation
    {
        public string ApplicationPath { get; set; }

        public string Name { get; set; }

        public List<int> ProcessIds { get; set; }
    }
}
