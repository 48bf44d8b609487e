using System.ComponentModel;

using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.ThirdPartySoftware.Enums;

namespace MILATIA.Updater.V2.ThirdPartySoftware.Interfaces
{
    /// <summary>
    /// Describes the behaviour of third party applikation
    /// </summary>
    public interface IThirdPartyApplication
    {
        /// <summary>
        /// Return the unique identifier
        /// </summary>
        string Guid { get; }

        /// <summary>
        /// Return the return the name of the third party application
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the type of the third party application
        /// </summary>
        EThirdPartyApplicationType Type { get; }

        /// <summary>
        /// Returns the architecture of the third party application
        /// </summary>
        EThirdPartyApplicationArchitecture Architecture { get; }

        /// <summary>
        /// Returns the version of the already installed third party application
        /// Version should either be returned as string like (1,2,3,4) or (1.2.3.4)
        /// </summary>
        string InstalledVersion { get; }

        /// <summary>
        /// Check if the third party application is already installed
        /// </summary>
        bool IsAlreadyInstalled();

        /// <summary>
        /// Implementation on how to install the current third party application.
        /// </summary>
        void Install(DataDownloadInformation dataDownloadInformation);
    }

    /// <summary>
    /// Describes the reflection attribute implementation
    /// </summary>
    public interface IThirdPartyApplicationMetadata
    {
        /// <summary>
        /// The unique identifier of the third party application
        /// </summary>
        [DefaultValue("")]
        string Guid { get; }

        /// <summary>
        /// The given name of the third party application
        /// </summary>
        [DefaultValue("No Name")]
        string Name { get; }

        /// <summary>
        /// The type of the third party application
        /// </summary>
        [DefaultValue(EThirdPartyApplicationType.CommandLine)]
        EThirdPartyApplicationType Type { get; }

        /// <summary>
        /// The architecture of the third party application
        /// </summary>
        [DefaultValue(EThirdPartyApplicationArchitecture.Both)]
        EThirdPartyApplicationArchitecture Architecture { get; }
    }
}
