using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;
using TM.NutShell.Common.Messages;
using TM.NutShell.Common.Messages.InputMessages;
using TM.NutShell.Common.Messages.OutputMessages;
using TM.NutShell.Common.Messages.Types;
using TM.NutShell.Common.Messages.Types.Address.AddressCategory;
using TM.NutShell.Common.Messages.Types.Customer;
using TM.NutShell.Common.Messages.Types.Customer.AddressInformation;
using TM.NutShell.Common.Messages.Types.Customer.CustomerCategory;
using TM.NutShell.Common.Messages.Types.Customer.GeneralAddresses;
using TM.NutShell.Common.Messages.Types.Customer.KindOfUsage;
using TM.NutShell.Common.Messages.Types.Customer.NotAnimated;
using TM.NutShell.Common.Messages.Types.Vehicle.RegistrationInformation;
using TM.NutShell.Common.Messages.Types.Vehicle.RegistrationInformation.Enums;
using TM.NutShell.Common.Messages.Types.Vehicle.VehicleCategory;
using UpdateAddressReference = TM.NutShell.Common.Messages.Provider.InputMessages.V2.UpdateAddressReference;
using AddVehicleReference = TM.NutShell.Common.Messages.Provider.InputMessages.V2.AddVehicleReference;

namespace Next.Shell.WebClient.Types.Common
{
    internal partial class ControlFileMapper : IDisposable
    {
        /// <summary>
        /// Maps each control-file attribute onto the dynamic request. Attributes are handled in the
        /// order they appear, so later entries can overwrite earlier ones, and some cases depend on
        /// data set by earlier ones. Unknown keys are ignored.
        /// </summary>
        private void ProcessVehicleCommand(ref dynamic request, ControlFileCommand command, bool isNatCodeSearchEnabled)
        {            
            foreach (var attribute in command.Attributes)
            {
                switch (attribute.Key)
                {
                    case KTYPNR:
                        // The Initialize calls run before each assignment so every nested object
                        // exists before a member is written to it.
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        request.vehicle.vehicleType.id = attribute.Value;
                        break;
                    case NTYPNR:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        request.vehicle.vehicleType.id = attribute.Value;
                        // The id shares the field used by KTYPNR and is told apart only by type 2.
                        // Whichever of the two entries comes last wins.
                        request.vehicle.vehicleType.type = 2;
                        break;
                    case SELECTBY:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        InitializeControlIndicators(request);
                        // The indicator parameters are always addressed at index 0 after this Add.
                        // Only the type and the RegistrationNoType parameter are set here; the
                        // number itself comes from a later SELECT entry.
                        request.controlIndicators.Add(new ExpandoObject());
                        request.controlIndicators[0].type = "14";
                        request.controlIndicators[0].parameters = new List<ExpandoObject> { new ExpandoObject() };
                        request.controlIndicators[0].parameters[0].id = "RegistrationNoType";
                        request.controlIndicators[0].parameters[0].value = attribute.Value;
                        break;
                    case SELECT:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        InitializeControlIndicators(request);
                        // This case does not create the indicator or its parameter list. It relies
                        // on an earlier SELECTBY or KBANR entry having added controlIndicators[0]
                        // with its first parameter, so the registration number lands at index 1.
                        request.controlIndicators[0].parameters.Add(new ExpandoObject());
                        request.controlIndicators[0].parameters[1].id = "RegistrationNo";
                        request.controlIndicators[0].parameters[1].value = attribute.Value;
                        break;
                    case VIN:
                        InitializeVehicle(request);
                        request.vehicle.vin = attribute.Value;
                        break;
                    case EZ:
                        // An unparsable date yields null, and then the entry is dropped without
                        // creating the vehicle or its registration information.
                        var dateTimeString = attribute.Value.ToUtcDateTimeString();
                        if (dateTimeString == null)
                        {
                            break;
                        }
                        InitializeVehicle(request);
                        InitializeVehicleRegistrationInfo(request);
                        request.vehicle.registrationInformation.registrationDate = dateTimeString;
                        break;
                    case KBANR:
                        InitializeVehicle(request);
                        InitializeVehicleRegistrationInfo(request);
                        request.vehicle.registrationInformation.registrationNo = attribute.Value;
                        // With the flag on, a full registration lookup indicator of type 14 is
                        // built in one step. It carries RegistrationNoType "4" and the same number
                        // stored in registrationInformation.
                        if (isNatCodeSearchEnabled)
                        {
                            InitializeControlIndicators(request);
                            request.controlIndicators.Add(new ExpandoObject());
                            request.controlIndicators[0].type = "14";
                            // Both parameters are created together here, so this path does not
                            // depend on a following SELECT entry.
                            request.controlIndicators[0].parameters = new List<ExpandoObject> { new ExpandoObject(), new ExpandoObject() };
                            request.controlIndicators[0].parameters[0].id = "RegistrationNoType";
                            request.controlIndicators[0].parameters[0].value = "4";
                            request.controlIndicators[0].parameters[1].id = "RegistrationNo";
                            request.controlIndicators[0].parameters[1].value = attribute.Value;
                        }
                        break;
                    case MCODE:
                        InitializeVehicle(request);
                        request.vehicle.engineCode = attribute.Value;
                        break;
                    case K_MStand:
                        // Only whole numbers are accepted. A value such as "12.500" or an empty
                        // string fails TryParse, and neither mileage nor mileageType is set.
                        if (int.TryParse(attribute.Value, out int mileage))
                        {
                            InitializeVehicle(request);
                            request.vehicle.mileage = mileage;
                            request.vehicle.mileageType = 1;
                        }
                        break;
                    case KZN:
                        InitializeVehicle(request);
                        InitializeVehicleRegistrationInfo(request);
                        request.vehicle.registrationInformation.plateId = attribute.Value;
                        break;
                    case KDNAME:
                        InitializeCustomer(request);
                        // The name is split at the first space only. For example, "Anna Maria
                        // Berg" gives firstName "Anna" and lastName "Maria Berg". A value without
                        // a space goes entirely into firstName and leaves lastName unset.
                        if (attribute.Value.Contains(" "))
                        {
                            request.customer.firstName = attribute.Value.Substring(0, attribute.Value.IndexOf(" "));
                            request.customer.lastName = attribute.Value.Substring(attribute.Value.IndexOf(" ") + 1);
                        }
                        else
                        {
                            request.customer.firstName = attribute.Value;
                        }
                        break;
                    case LKZ:
                        InitializeCustomer(request);
                        InitializeCustomerGeneralAddress(request);
                        request.customer.generalAddress.country = attribute.Value;
                        break;
                    case PLZ:
                        InitializeCustomer(request);
                        InitializeCustomerGeneralAddress(request);
                        request.customer.generalAddress.zip = attribute.Value;
                        break;
                    case ORT:
                        InitializeCustomer(request);
                        InitializeCustomerGeneralAddress(request);
                        request.customer.generalAddress.city = attribute.Value;
                        break;
                    case STRASSE:
                        InitializeCustomer(request);
                        InitializeCustomerGeneralAddress(request);
                        request.customer.generalAddress.street = attribute.Value;
                        break;
                    case EMAIL:
                        InitializeCustomer(request);
                        request.customer.email = attribute.Value;
                        break;
                    case TELEFON1:
                        InitializeCustomer(request);
                        request.customer.phone = attribute.Value;
                        break;
                    case TELEFON2:
                        InitializeCustomer(request);
                        request.customer.fax = attribute.Value;
                        break;
                    case MOBIL:
                        InitializeCustomer(request);
                        request.customer.mobile = attribute.Value;
                        break;
                }
            }
        }


        /// <summary>
        /// Keys include the square brackets exactly as they appear in the control file, and
        /// matching is case-sensitive.
        /// </summary>
        private const string KDNAME = "[KDName]";
        private const string LKZ = "[LKZ]";
        private const string PLZ = "[PLZ]";
        private const string ORT = "[ORT]";
        private const string STRASSE = "[STRASSE]";
        private const string EMAIL = "[EMAIL]";
        private const string TELEFON1 = "[TELEFON1]";
        private const string TELEFON2 = "[TELEFON2]";
        private const string MOBIL = "[MOBIL]";

        private const string KTYPNR = "[KTYPNR]";
        private const string NTYPNR = "[NTYPNR]";
        private const string SELECTBY = "[SELECTBY]";
        private const string SELECT = "[SELECT]";
        private const string VIN = "[VIN]";
        private const string EZ = "[EZ]";
        private const string KBANR = "[KBANR]";
        private const string MCODE = "[MCODE]";
        private const string K_MStand = "[KMStand]";
        private const string KZN = "[KZN]";
    }
}
