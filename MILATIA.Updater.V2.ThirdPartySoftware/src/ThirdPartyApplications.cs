using System;
using System.Collections.Generic;
using System.Reflection;

using MILATIA.Updater.V2.ThirdPartySoftware.Enums;
using MILATIA.Updater.V2.ThirdPartySoftware.Interfaces;
using MILATIA.Updater.V2.ThirdPartySoftware.Software;

using MILATIA.Utils;

namespace MILATIA.Updater.V2.ThirdPartySoftware
{
    public static class ThirdPartyApplications
    {
        /// <summary>
        /// An so far loaded list of all applications defined here
        /// </summary>
        private static Dictionary<string, IThirdPartyApplication> items;

        static ThirdPartyApplications()
        {
            items = new Dictionary<string, IThirdPartyApplication>();

            // Only attributed types in the namespace of AccessDatabaseEngine2010X64 are loaded,
            // and each needs a public parameterless constructor for Activator.
            foreach (var type in ReflectionUtils.GetTypesWithAttribute(Assembly.GetExecutingAssembly(), typeof(ThirdPartyApplicationMetadataAttribute), typeof(AccessDatabaseEngine2010X64).Namespace))
            {
                var item = Activator.CreateInstance(type) as IThirdPartyApplication;

                // Types that do not implement IThirdPartyApplication are skipped silently.
                if (item != null)
                {
                    // A repeated Guid makes Add throw, which fails the type initializer.
                    items.Add(item.Guid, item);
                }
            }
        }

        public static bool DoesThirdPartyApplicationMeetRequirements(string thirdPartySoftwareID)
        {
            var currentArchitecture = Environment.Is64BitOperatingSystem ? EThirdPartyApplicationArchitecture.X64 : EThirdPartyApplicationArchitecture.X86;

            var application = GetThirdPartyApplication(thirdPartySoftwareID);

            // Unknown IDs, already installed applications and wrong-architecture applications all
            // yield false.
            return application != null
                && !application.IsAlreadyInstalled()
                && (application.Architecture == EThirdPartyApplicationArchitecture.Both || application.Architecture == currentArchitecture);
        }

        public static IThirdPartyApplication GetThirdPartyApplication(string thirdPartySoftwareID)
        {
            if (items != null && items.ContainsKey(thirdPartySoftwareID))
            {
                return items[thirdPartySoftwareID];
            }

            return null;
        }
    }
}
