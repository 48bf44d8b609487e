using System;

using MILATIA.Updater.V2.ThirdPartySoftware.Enums;

using MILATIA.Updater.V2.ThirdPartySoftware.Interfaces;

namespace MILATIA.Updater.V2.ThirdPartySoftware
{
    /// <summary>
    /// Reflection attribute to annotate the different installer or downloader packages
    /// </summary>
    public class ThirdPartyApplicationMetadataAttribute : Attribute, IThirdPartyApplicationMetadata
    {
        public string Guid { get; set; }

        public string Name { get; set; }

        public EThirdPartyApplicationType Type { get; set; }

        /// <summary>
        /// Left unset, this is Both, the first enum member, so the application is accepted on
        /// either architecture.
        /// </summary>
        public EThirdPartyApplicationArchitecture Architecture { get; set; }
    }
}
