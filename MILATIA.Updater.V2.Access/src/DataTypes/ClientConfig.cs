using MILATIA.Net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Cache;
using System.Xml.Serialization;

namespace MILATIA.Updater.V2.Access.DataTypes
{
    /// <summary>
    /// Saved as config.xml for the updater by AccessLogic.SaveClientConfig. Children are written as
    /// separate files in their own folders. This config refers to them only by the folder paths
    /// that saving writes to ChildClientsPaths.
    /// ApplicationID becomes a folder name, so it must be usable as a path segment.
    /// </summary>
    [Serializable]
    public class ClientConfig
    {

        #region "Publics"
        /// <summary>
        /// The application id to use for the application. This one should be set in the server to always offer the
        /// right version. NOTE: The id is NOT case-sensitive but needs to be unique for every application
        /// </summary>
        public string ApplicationID { get; set; }

        /// <summary>
        /// The client configurations for the sub applications
        /// </summary>
        [XmlIgnore]
        public List<ClientConfig> ChildClients { get; set; }

        /// <summary>
        /// The file paths to the sub application configurations. This property is only
        /// to be read and shouldn't be written in any way
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [XmlArray]
        [XmlArrayItem(ElementName = "ClientPath")]
        public List<string> ChildClientsPaths { get; set; }

        /// <summary>
        /// Whether this configuration contains just subconfigurations to the parent config
        /// </summary>
        [XmlIgnore]
        public bool ContainerConfig { get; set; }

        /// <summary>
        /// Whether the 100 Continue behavior should be used
        /// </summary>
        public bool Expect100Continue { get; set; }

        /// <summary>
        /// The path to the clients install location. The path should contain everything to the location
        /// of the application. This means the install path should end with \<application>.exe
        /// </summary>
        public string InstallPath { get; set; }

        /// <summary>
        /// ID for the application so the labels can be resolved correctly.
        /// </summary>
        [XmlIgnore]
        public string InternalApplicationID { get; set; }

        /// <summary>
        /// Whether the connection should connect with keep alive turned on
        /// </summary>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// The ID of the language currently used by the host application. The central UI only
        /// offers two languages which are = German (2055) and English (1033)
        /// </summary>
        public short LanguageID { get; set; }

        /// <summary>
        /// Whether <para/>TRUE if the Updater-UI for showed<para/>FALSE if the Updater-UI is hide in the background
        /// </summary>
        public bool ShowUI { get; set; }

        /// <summary>
        /// The proxy configuration for the connection
        /// </summary>
        public MILATIAWebProxy Proxy { get; set; }

        /// <summary>
        /// Command-line arguments handed to RestartExe once the update has finished.
        /// </summary>
        public string RestartCommands { get; set; }

        /// <summary>
        /// Exe started after the update has finished.
        /// </summary>
        public string RestartExe { get; set; }

        /// <summary>
        /// List of all the application paths that should be shutdown during the update
        /// </summary>
        public List<string> ShutdownApplications { get; set; }

        /// <summary>
        /// The current version number of the client to update.
        /// </summary>
        public string VersionNo { get; set; }

        /// <summary>
        /// Path to a custom result registry path in case the update should not write to the default one. This is only needed for very specific use cases.
        /// </summary>
        public string UpdateResultRegistryPath { get; set; }

        /// <summary>
        /// Collection of process instances to shutdown before the actual update.
        /// </summary>
        public List<ShutdownProcess> ShutdownProcessCollection { get; set; }

        #endregion
    }
}
