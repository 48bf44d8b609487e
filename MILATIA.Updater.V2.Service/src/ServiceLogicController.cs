/*
 * Supplies a per-machine identifier that is generated once, stored in the registry value ID, and
 * read back from there on every later call, using the CommonLogic instance it is given.
 */
using System;
using System.Management;

using MILATIA.Updater.V2.Common.DataType.Constants;
using MILATIA.Updater.V2.Common.Helper;
using MILATIA.Updater.V2.Common.Logic;
using MILATIA.Updater.V2.Common.Helper.Logging;

namespace MILATIA.Updater.V2.Service.Logic
{
    public class ServiceLogicController
    {
        CommonLogic commonLogic;

        public ServiceLogicController(CommonLogic commonLogic)
        {
            this.commonLogic = commonLogic;
        }

        public string GetPCIdentifier()
        {
            try
            {
                String key = Convert.ToString(commonLogic.UpdaterCommonController.GetRegistryValue("ID", string.Empty));
                // A blank or missing value triggers generation. After it is written, later calls
                // return the stored key, which keeps a random fallback GUID stable.
                if (string.IsNullOrWhiteSpace(key))
                {
                    key = GeneratePCIdentifier();
                    commonLogic.UpdaterCommonController.SetRegistryValue("ID", key);
                }
                return key;
            }
            catch (Exception exc)
            {
                LoggingManager.LogMessageLocal(LogMessageType.System_Failure, EParameter.ServiceApplicationID, exc);
                return string.Empty;
            }
        }

        /// <summary>
        /// Prefers the SMBIOS UUID of the first computer system product WMI returns; falls back to a random
        /// GUID, which stays stable only once written to the registry.
        /// </summary>
        private String GeneratePCIdentifier()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct");
                ManagementObjectCollection coll = searcher.Get();
                ManagementObject obj = null;
                // Only the first instance is used, so the query always yields one
                // value.
                foreach (ManagementObject tmp in coll)
                {
                    obj = tmp;
                    break;
                }

                if (obj != null)
                {
                    // A null UUID property makes ToString throw. The catch below handles that and
                    // returns a random GUID.
                    return obj["UUID"].ToString();
                }
                else
                {
                    return Guid.NewGuid().ToString();
                }
            }
            catch (Exception exc)
            {
                LoggingManager.LogMessageLocal(LogMessageType.System_Error, EParameter.ServiceApplicationID, exc);
                return Guid.NewGuid().ToString();
            }
        }
    }
}
