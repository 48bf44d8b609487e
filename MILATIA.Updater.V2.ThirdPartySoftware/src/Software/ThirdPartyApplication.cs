using System;
using System.Diagnostics;

using MILATIA.Updater.V2.Common.DataType;
using MILATIA.Updater.V2.ThirdPartySoftware.Enums;
using MILATIA.Updater.V2.ThirdPartySoftware.Interfaces;

using MILATIA.Utils;

namespace MILATIA.Updater.V2.ThirdPartySoftware.Software
{
    public abstract class ThirdPartyApplication : IThirdPartyApplication
    {
        /// <summary>
        /// An abstract declaration of the <see cref="InstalledVersion"/> property. To be implemented in derived classes.
        /// </summary>
        public abstract string InstalledVersion { get; }

        /// <summary>
        /// An abstract declaration of the <see cref="Install"/> method. To be implemented in derived classes.
        /// </summary>
        public abstract void Install(DataDownloadInformation dataDownloadInformation);

        /// <summary>
        /// An abstract declaration of the <see cref="IsAlreadyInstalled"/> method. To be implemented in derived classes.
        /// </summary>
        public abstract bool IsAlreadyInstalled();

        protected ThirdPartyApplication()
        {
            //implemented properties
            Guid = ReflectionUtils.GetAttributePropertyValue<string>(GetType(), typeof(ThirdPartyApplicationMetadataAttribute), "Guid");
            Name = ReflectionUtils.GetAttributePropertyValue<string>(GetType(), typeof(ThirdPartyApplicationMetadataAttribute), "Name");
            Type = ReflectionUtils.GetAttributePropertyValue<EThirdPartyApplicationType>(GetType(), typeof(ThirdPartyApplicationMetadataAttribute), "Type");
            Architecture = ReflectionUtils.GetAttributePropertyValue<EThirdPartyApplicationArchitecture>(GetType(), typeof(ThirdPartyApplicationMetadataAttribute), "Architecture");
        }

        /// <summary>
        /// Runs a setup and waits for it. A setup that fails throws, so the update does not count it
        /// as installed; 0 and 3010 (installed, restart needed) are success.
        /// </summary>
        protected static void RunSetup(ProcessStartInfo startInfo)
        {
            using (Process setup = Process.Start(startInfo))
            {
                setup.WaitForExit();
                if (setup.ExitCode != 0 && setup.ExitCode != 3010)
                {
                    throw new InvalidOperationException(string.Format("{0} {1} ended with exit code {2}.", startInfo.FileName, startInfo.Arguments, setup.ExitCode));
                }
            }
        }

        /// <see cref="IThirdPartyApplication.Architecture"/>
        public EThirdPartyApplicationArchitecture Architecture { get; protected set; }

        /// <see cref="IThirdPartyApplication.Guid"/>
        public string Guid { get; protected set; }

        /// <see cref="IThirdPartyApplication.Name"/>
        public string Name { get; protected set; }

        /// <see cref="IThirdPartyApplication.Type"/>
        public EThirdPartyApplicationType Type { get; protected set; }
    }
}
