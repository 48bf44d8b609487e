/*
 * Turns the commands of a control file into properties on a dynamic request object, with one
 * branch per command key. ProcessCommands first installs one-shot initializer delegates. The
 * private handlers call these delegates so that each nested object or list on the request is
 * created once and then reused. Vehicle, article and type commands set IgnoreTcdBestLoading. A
 * later [BESTPATH] command is then skipped. Otherwise it may read an XML file into the request and
 * set IsTcdBest3Aw3Load.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using TM.NutShell.Common.Configuration;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Logging;

namespace Next.Shell.WebClient.Types.Common
{
    internal partial class ControlFileMapper : IDisposable
    {
        #region TCD TecBest PF01-3/PF01-3 Column 9 Fields Mapping Property
        /// <summary>
        /// Becomes true only after a [BESTPATH] LOAD command has found its XML file and copied its
        /// text into the request.
        /// </summary>
        public bool IsTcdBest3Aw3Load { get; private set; }
        #endregion

        #region Control File Mapper Properties
        /// <summary>
        /// Each initializer takes the request and adds one member to it. ProcessCommands assigns
        /// them, so they are null before it runs and after Dispose.
        /// </summary>
        public Action<dynamic> InitializeVehicle { get; set; }
        public Action<dynamic> InitializeVehicleRegistrationInfo { get; set; }
        public Action<dynamic> InitializeVehicleType { get; set; }
        public Action<dynamic> InitializeParts { get; set; }
        public Action<dynamic> InitializeControlIndicators { get; set; }
        public Action<dynamic> InitializeCustomer { get; set; }
        public Action<dynamic> InitializeCustomerGeneralAddress { get; set; }
        /// <summary>
        /// Set by any vehicle, article or type command. It is not reset here, so it also holds for
        /// later ProcessCommands calls on the same instance.
        /// </summary>
        private bool IgnoreTcdBestLoading { get; set; }
        #endregion

        #region Constructor/Destructor
        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue guard makes a second Dispose call do nothing.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    InitializeCustomer = null;
                    InitializeCustomerGeneralAddress = null;
                    InitializeParts = null;
                    InitializeVehicle = null;
                    InitializeVehicleRegistrationInfo = null;
                    InitializeVehicleType = null;
                }

                this.disposedValue = true;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// This method processes commands in ControlFile
        /// </summary>
        public bool ProcessCommands(ref object request, ControlFile controlFile, bool isNatCodeSearchEnabled)
        {
            // Each initializer creates its member and then replaces itself with an empty lambda.
            // The first call creates the object, and later calls keep the object already filled.
            // Calling ProcessCommands again installs fresh delegates.
            InitializeVehicle = (dynamic dynamicParameter) =>
            {
                dynamicParameter.vehicle = new ExpandoObject();
                InitializeVehicle = (dynamic parameter) =>
                {
                };
            };

            // This one and the registration initializer write into request.vehicle, so
            // InitializeVehicle must run before them.
            InitializeVehicleType = (dynamic dynamicParameter) =>
            {
                dynamicParameter.vehicle.vehicleType = new ExpandoObject();
                InitializeVehicleType = (dynamic parameter) =>
                {
                };
            };

            InitializeVehicleRegistrationInfo = (dynamic dynamicParameter) =>
            {
                dynamicParameter.vehicle.registrationInformation = new ExpandoObject();
                InitializeVehicleRegistrationInfo = (dynamic parameter) =>
                {
                };
            };

            InitializeParts = (dynamic dynamicParameter) =>
            {
                dynamicParameter.parts = new List<ExpandoObject>();
                InitializeParts = (dynamic parameter) =>
                {
                };
            };

            InitializeCustomer = (dynamic dynamicParameter) =>
            {
                dynamicParameter.customer = new ExpandoObject();
                InitializeCustomer = (dynamic parameter) =>
                {
                };
            };

            InitializeControlIndicators = (dynamic dynamicParameter) =>
            {
                dynamicParameter.controlIndicators = new List<ExpandoObject>();
                InitializeControlIndicators = (dynamic parameter) =>
                {
                };
            };

            // Writes into request.customer, so InitializeCustomer must run first.
            InitializeCustomerGeneralAddress = (dynamic dynamicParameter) =>
            {
                dynamicParameter.customer.generalAddress = new ExpandoObject();
                InitializeCustomerGeneralAddress = (dynamic parameter) =>
                {
                };
            };

            // Commands are handled in file order, so a [BESTPATH] placed before any vehicle,
            // article or type command can still load.
            foreach (ControlFileCommand command in controlFile.GetControlFileCommands())
            {
                switch (command.Key)
                {
                    case "[PKW]":
                    case "[NKW]":
                    case "[KBANR]":
                        IgnoreTcdBestLoading = true;
                        this.ProcessVehicleCommand(ref request, command, isNatCodeSearchEnabled);
                        break;
                    case "[ARTIKEL]":
                        IgnoreTcdBestLoading = true;
                        this.ProcessArticleCommand(ref request, command);
                        break;
                    case "[TYPART]":
                        IgnoreTcdBestLoading = true;
                        this.ProcessTypeArtCommand(ref request, command);
                        break;
                    // Loads only when the configured CatalogId equals 27 and no earlier command
                    // has set IgnoreTcdBestLoading. Any other key is ignored.
                    case "[BESTPATH]" when NextShellConfig.Factory.Create(true).CatalogId == 27 && !IgnoreTcdBestLoading:
                        this.ProcessTcdBestXmlCommand(ref request, command);
                        break;
                }
            }

            // Returns true on every path that completes.
            return true;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Collects the path, file name and command attributes, then reads
        /// "&lt;path&gt;/&lt;filename&gt;.xml" into request.TcdBest3Aw3Xml if the command is LOAD.
        /// </summary>
        private void ProcessTcdBestXmlCommand(ref dynamic request, ControlFileCommand command)
        {
            string path = null;
            string filename = null;
            bool isLoading = false;

            foreach (ControlFileAttribute attribute in command.Attributes)
            {
                switch (attribute.Key)
                {
                    case "[PATH]":
                        path = attribute.Value;
                        break;

                    case "[FILEN]":
                        filename = attribute.Value;
                        break;

                    case "[COMMAND]":
                        // Only an exact "LOAD" counts, and a later [COMMAND] attribute overrides
                        // an earlier one.
                        isLoading = attribute.Value == "LOAD";
                        break;
                }
            }


            if (isLoading)
            {
                // Null parts become empty, so PATH "C:\data" with FILEN "best" gives
                // "C:\data\best.xml", and neither attribute gives ".xml".
                string filePath = Path.Combine(path ?? string.Empty, filename ?? string.Empty) + ".xml";

                // If the file is missing, the request and IsTcdBest3Aw3Load stay unchanged.
                if (File.Exists(filePath))
                {
                    request.TcdBest3Aw3Xml = File.ReadAllText(filePath);
                    IsTcdBest3Aw3Load = true;
                }
            }
        }

        /// <summary>
        /// Sets request.vehicle.vehicleType.type from each [TYPART] attribute. Other attribute keys
        /// are ignored.
        /// </summary>
        private void ProcessTypeArtCommand(ref dynamic request, ControlFileCommand command)
        {
            foreach (ControlFileAttribute attribute in command.Attributes)
            {
                switch (attribute.Key)
                {
                    case "[TYPART]":
                        // Both calls are needed in this order. The vehicle and its vehicleType are
                        // created even when the value matches neither case.
                        this.InitializeVehicle(request);
                        this.InitializeVehicleType(request);

                        // The value is compared after lowercasing, so "PKW" gives 1 and "Nkw"
                        // gives 2. Any other value leaves type unset.
                        switch (attribute.Value.ToLower())
                        {
                            case "pkw":
                                request.vehicle.vehicleType.type = 1;
                                break;

                            case "nkw":
                                request.vehicle.vehicleType.type = 2;
                                break;
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        #endregion
    }
}
