/*
 * Result tree of a version check, with one node per client config holding the server version
 * beside the current one and children nested recursively.
 */
using System.Collections.Generic;

namespace MILATIA.Updater.V2.Access.DataTypes
{
    public class ApplicationVersionInformations
    {
        public string ApplicationID { get; set; }
        public List<ApplicationVersionInformations> ChildApplications { get; set; }
        public string CurrentVersion { get; set; }
        public string InternalApplicationID { get; set; }
        public string NewVersion { get; set; }
    }
}
