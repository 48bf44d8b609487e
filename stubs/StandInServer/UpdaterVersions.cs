// Stand-in for the update server (see README, "stubs/"): the application versions it offers,
// computed from a folder laid out as <data>/updater/<application id>/<version>/<files>, with an
// optional <version>.xml beside each version folder holding that version's ApplicationVersionConfig.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MILATIA.Updater.V2.Common.DataType.Web;
using MILATIA.Updater.V2.Common.Helper;

namespace StandInServer
{
    public sealed class UpdaterVersions : IDisposable
    {
        private readonly string root;
        private readonly string packFolder = Path.Combine(Path.GetTempPath(), "StandInServer", Guid.NewGuid().ToString("N"));
        private readonly CommonHelperLogic helper = new CommonHelperLogic();

        public UpdaterVersions(string dataFolder)
        {
            root = Path.Combine(Path.GetFullPath(dataFolder), "updater");
        }

        /// <summary>
        /// Removes the packed archives.
        /// </summary>
        public void Dispose()
        {
            lock (helper)
            {
                if (Directory.Exists(packFolder))
                {
                    Directory.Delete(packFolder, true);
                }
            }
        }

        /// <summary>
        /// The highest version of the application, or null when there is none. Application ids are
        /// matched without regard to case.
        /// </summary>
        public string GetCurrentVersion(string applicationID)
        {
            string applicationFolder = GetApplicationFolder(applicationID);
            if (applicationFolder == null)
            {
                return null;
            }

            List<string> versions = Directory.GetDirectories(applicationFolder).Select(Path.GetFileName).ToList();
            versions.Sort(CompareVersions);
            return versions.LastOrDefault();
        }

        /// <summary>
        /// The version's ApplicationVersionConfig as XML: its &lt;version&gt;.xml, or an empty one,
        /// with Name (the application id when missing) and PackageSize (the bytes of its files when
    /// missing).
        /// Null when the version does not exist.
        /// </summary>
        public string GetConfig(string applicationID, string version)
        {
            string versionFolder = GetVersionFolder(applicationID, version);
            if (versionFolder == null)
            {
                return null;
            }

            string configFile = versionFolder + ".xml";
            XElement config = File.Exists(configFile) ? XElement.Load(configFile) : new XElement("ApplicationVersionConfig");
            if (config.Element("Name") == null)
            {
                config.Add(new XElement("Name", Path.GetFileName(Path.GetDirectoryName(versionFolder))));
            }

            // A version config may give the space the version needs; else it is the bytes of its files.
            if (config.Element("PackageSize") == null)
            {
                config.Add(new XElement("PackageSize", helper.FileInfoController.GetDirectorySize(versionFolder)));
            }

            return config.ToString();
        }

        /// <summary>
        /// Checksum list of the version's files (path;SHA-256;size of the file's archive), or null
        /// when the version does not exist.
        /// </summary>
        public Dictionary<string, ChecksumInfo> GetChecksums(string applicationID, string version)
        {
            string packedFolder = Pack(applicationID, version);
            return packedFolder == null ? null : ChecksumInfo.GetChecksumInfos(Path.Combine(packedFolder, "checksums.txt"));
        }

        /// <summary>
        /// The archive of one file of a version (its relative path plus .zip), or null.
        /// </summary>
        public string GetArchive(string applicationID, string version, string archivePath)
        {
            string packedFolder = Pack(applicationID, version);
            if (packedFolder == null)
            {
                return null;
            }

            string filesFolder = Path.Combine(packedFolder, "files");
            string archive = Path.GetFullPath(Path.Combine(filesFolder, archivePath));
            return archive.StartsWith(filesFolder + Path.DirectorySeparatorChar) && File.Exists(archive) ? archive : null;
        }

        /// <summary>
        /// Zips each file of a version into its own archive and writes the checksum list, as the
        /// updater's publishing does; done once per version while the server runs.
        /// </summary>
        private string Pack(string applicationID, string version)
        {
            string versionFolder = GetVersionFolder(applicationID, version);
            if (versionFolder == null)
            {
                return null;
            }

            string packedFolder = Path.Combine(packFolder, Path.GetFileName(Path.GetDirectoryName(versionFolder)), Path.GetFileName(versionFolder));
            lock (helper)
            {
                if (!Directory.Exists(packedFolder))
                {
                    string building = packedFolder + ".tmp";
                    string filesFolder = Path.Combine(building, "files");
                    Directory.CreateDirectory(filesFolder);
                    helper.ZipController.ZipUpdateFiles(versionFolder, filesFolder);
                    helper.FileInfoController.CreateChecksums(versionFolder, Path.Combine(building, "checksums.txt"), filesFolder);
                    Directory.Move(building, packedFolder);
                }
            }

            return packedFolder;
        }

        private string GetApplicationFolder(string applicationID)
        {
            if (string.IsNullOrEmpty(applicationID) || !Directory.Exists(root))
            {
                return null;
            }

            return Directory.GetDirectories(root).FirstOrDefault(x => string.Equals(Path.GetFileName(x), applicationID, StringComparison.OrdinalIgnoreCase));
        }

        private string GetVersionFolder(string applicationID, string version)
        {
            string applicationFolder = GetApplicationFolder(applicationID);
            if (applicationFolder == null || string.IsNullOrEmpty(version) || version.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || version.Contains(".."))
            {
                return null;
            }

            string versionFolder = Path.Combine(applicationFolder, version);
            return Directory.Exists(versionFolder) ? versionFolder : null;
        }

        private static int CompareVersions(string x, string y)
        {
            Version versionX, versionY;
            if (Version.TryParse(x, out versionX) && Version.TryParse(y, out versionY))
            {
                return versionX.CompareTo(versionY);
            }

            return string.CompareOrdinal(x, y);
        }
    }
}
