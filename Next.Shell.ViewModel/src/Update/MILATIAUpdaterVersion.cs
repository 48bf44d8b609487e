/*
 * Holds the client and service versions read from files and from the registry, and formats each
 * pair as a display string that shows the registry value only when the two differ.
 */
using System;

namespace Next.Shell.ViewModel.Update
{
    public class MILATIAUpdaterVersion
    {
        public Version ClientRegistryVersion { get; set; }

        public Version ClientFileVersion { get; set; }

        public Version ServiceRegistryVersion { get; set; }

        public Version ServiceFileVersion { get; set; }


        public string GetClientVersion()
        {
            return ClientFileVersion != ClientRegistryVersion ? string.Format("{0} (Registry: {1})", ClientFileVersion, ClientRegistryVersion) : ClientFileVersion.ToString();
        }

        public string GetServiceVersion()
        {
            return ServiceFileVersion != ServiceRegistryVersion ? string.Format("{0} (Registry: {1})", ServiceFileVersion, ServiceRegistryVersion) : ServiceFileVersion.ToString();
        }
    }
}
