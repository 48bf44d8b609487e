using System;
using System.Collections.Generic;

namespace MILATIA.Updater.V2.Common.DataType
{
    /// <summary>
    /// Configuration of one application version as the server sends it (XML in GetConfigV2's
    /// Config).
    /// </summary>
    [Serializable]
    public class ApplicationVersionConfig
    {
        public ApplicationVersionConfig()
        {
            FilesToDelete = new List<string>();
            ThirdPartySoftware = new List<string>();
        }

        /// <summary>
        /// Command line of a setup (<see cref="Constants.EPackageType.ExeFile"/>); empty for the
        /// installer's default.
        /// </summary>
        public string CommandLine { get; set; }

        /// <summary>
        /// Paths relative to the install folder that the version removes.
        /// </summary>
        public List<string> FilesToDelete { get; set; }

        /// <summary>
        /// Display name of the application.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Bytes the version needs on the install drive.
        /// </summary>
        public long PackageSize { get; set; }

        /// <summary>
        /// A <see cref="Constants.EPackageType"/> value.
        /// </summary>
        public int PackageType { get; set; }

        /// <summary>
        /// Windows service stopped while a <see cref="Constants.EPackageType.Package"/> is copied.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Process name of that service, killed when it does not stop.
        /// </summary>
        public string ServiceProcessName { get; set; }

        /// <summary>
        /// Ids of the third-party applications the version needs.
        /// </summary>
        public List<string> ThirdPartySoftware { get; set; }
    }
}
