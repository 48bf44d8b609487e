/*
 * Holds one catalog configuration record and builds the local path where its config file lives. A
 * ShellConfigAuthority wraps the requested ids in a GetShellConfigRequest and names the
 * "GetShellConfig" method. The service answer is read into GetShellConfigResponse as a sequence of
 * CatalogInfo records.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Next.Shell.WebClient.Interfaces;
using System.Configuration;
using TM.NutShell.Common.Logging;
namespace Next.Shell.WebClient.Types.NextCatalog.ShellConfig
{

    public class CatalogInfo
    {
        string localConfigFile;
        string catalogName, systemDisplayName;
        public Guid Id { get; set; }
        public int Order { get; set; }
        public bool IsUniversal { get; set; }
        public string WholesalerName { get; set; }
        public string CatalogName
        {
            get { return catalogName; }
            set
            {
                catalogName = value;
            }
        }

        public string SystemDisplayName
        {
            get { return systemDisplayName; }
            set
            {
                systemDisplayName = value;
            }
        }

        public byte[] Config { get; set; }

        /// <summary>
        /// The path is built on the first call and cached, so later changes to WholesalerName,
        /// CatalogName or SystemDisplayName do not change it.
        /// </summary>
        public string GetLocalConfigFile()
        {
            if (string.IsNullOrEmpty(localConfigFile))
            {
                // Path.Combine throws on a null segment, so both app settings keys and the name
                // properties must be present. The path runs from the roaming application data
                // folder through a vendor folder constant from Log, SystemDisplayName, the LogDir
                // setting, "Configuration" and a folder such as "W - C" for wholesaler W and
                // catalog C, and ends with the CatalogConfigName setting.
                localConfigFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                               Log.MILATIAGmbh,
                                               SystemDisplayName,
                                               ConfigurationManager.AppSettings["LogDir"],
                                               "Configuration",
                                               $"{WholesalerName} - {CatalogName}",
                                               ConfigurationManager.AppSettings["CatalogConfigName"]);
            }
            return localConfigFile;
        }
    }


    class GetShellConfigRequest : IRequest
    {
        public IEnumerable<Guid> Ids { get; set; }
    }

    class GetShellConfigResponse
    {
        public IEnumerable<CatalogInfo> CatalogInfos { get; set; }
    }

    class ShellConfigAuthority : IAuthority
    {
        readonly IRequest request;

        /// <summary>
        /// A null ids argument becomes an empty list, so the request never carries null Ids.
        /// </summary>
        public ShellConfigAuthority(IEnumerable<Guid> ids = null)
        {
            var correctIds = ids ?? new List<Guid>();
            request = new GetShellConfigRequest
            {
                Ids = correctIds
            };
        }

        string IAuthority.GetAuthTokenMethod => "GetShellConfig";

        IRequest IAuthority.Request => request;
    }
}
