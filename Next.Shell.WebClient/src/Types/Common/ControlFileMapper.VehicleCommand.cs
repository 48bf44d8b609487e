/*
 * Fills a dynamic request object from the attributes of one control file command. Each attribute
 * key is matched against the bracketed constants below, and its value is written into vehicle,
 * registration, control indicator or customer members; keys that match no constant are ignored.
 * The Initialize calls run before every write into a nested member, so attributes can arrive in
 * any order. RegistrationParameter keeps the registration lookup values together in a single
 * parameter list, however many entries touch it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using TM.NutShell.Common.ControlFile;
using TM.NutShell.Common.Extensions;
using TM.NutShell.Common.Logging;

namespace Next.Shell.WebClient.Types.Common
{
    internal partial class ControlFileMapper : IDisposable
    {
        /// <summary>
        /// Attributes are handled in the order the command yields them, so a later entry with the
        /// same key overwrites the earlier value. The isNatCodeSearchEnabled flag changes only the
        /// KBANR branch.
        /// </summary>
        private void ProcessVehicleCommand(ref dynamic request, ControlFileCommand command, bool isNatCodeSearchEnabled)
        {            
            foreach (var attribute in command.Attributes)
            {
                switch (attribute.Key)
                {
                    // KTYPNR writes only the vehicle type id; this branch does not touch the type
                    // field.
                    case KTYPNR:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        request.vehicle.vehicleType.id = attribute.Value;
                        break;
                    case NTYPNR:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        request.vehicle.vehicleType.id = attribute.Value;
                        // NTYPNR differs from KTYPNR only by also setting vehicleType.type to 2.
                        request.vehicle.vehicleType.type = 2;
                        break;
                    case SELECTBY:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        InitializeControlIndicators(request);
                        // Only the RegistrationNoType parameter is set here; the number itself
                        // comes from a SELECT entry.
                        RegistrationParameter(request, "RegistrationNoType").value = attribute.Value;
                        break;
                    case SELECT:
                        InitializeVehicle(request);
                        InitializeVehicleType(request);
                        InitializeControlIndicators(request);
                        // The number written here and the type from SELECTBY end up in the same
                        // parameter list, whichever of the two comes first.
                        RegistrationParameter(request, "RegistrationNo").value = attribute.Value;
                        break;
                    case VIN:
                        InitializeVehicle(request);
                        request.vehicle.vin = attribute.Value;
                        break;
                    case EZ:
                        // If ToUtcDateTimeString returns null, the entry is skipped before any
                        // Initialize call, so an unusable date on its own adds no vehicle or
                        // registrationInformation member.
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
                        // With the flag on, the registration lookup indicator of type 14 gets
                        // RegistrationNoType "4" and the same number stored in
                        // registrationInformation, so this path does not depend on a SELECT entry.
                        if (isNatCodeSearchEnabled)
                        {
                            InitializeControlIndicators(request);
                            RegistrationParameter(request, "RegistrationNoType").value = "4";
                            RegistrationParameter(request, "RegistrationNo").value = attribute.Value;
                        }
                        break;
                    case MCODE:
                        InitializeVehicle(request);
                        request.vehicle.engineCode = attribute.Value;
                        break;
                    case K_MStand:
                        // TryParse rejects text that is not a whole number, such as "12.5", and
                        // values beyond int range, such as "99999999999"; in that case neither
                        // mileage nor mileageType is written.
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
                        // The name is split at the first space only. For example, "Ab Cd Ef" gives
                        // firstName "Ab" and lastName "Cd Ef", and " Ef" gives an empty firstName
                        // and lastName "Ef". Without a space, lastName is left untouched.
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
                    // TELEFON2 is written to the fax member, not to a second phone member.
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
        /// The parameter with the id of the one registration lookup indicator (type 14) at index
        /// 0; SELECTBY, SELECT and KBANR in any order fill the same indicator, and a later entry
        /// overwrites the value of an earlier one.
        /// </summary>
        private static dynamic RegistrationParameter(dynamic request, string id)
        {
            // The type 14 indicator is created only when the list is empty; if the list already
            // holds an entry, index 0 is used whatever its type. Each shown caller runs
            // InitializeControlIndicators before calling this method.
            if (request.controlIndicators.Count == 0)
            {
                request.controlIndicators.Add(new ExpandoObject());
                // The type is stored as the string "14", not as a number.
                request.controlIndicators[0].type = "14";
                request.controlIndicators[0].parameters = new List<ExpandoObject>();
            }

            // The search is linear and matches the id exactly. The first match is returned, so
            // this method never adds a second parameter with the same id.
            foreach (dynamic parameter in request.controlIndicators[0].parameters)
            {
                if (parameter.id == id)
                    return parameter;
            }

            // A new parameter gets only its id; the caller then sets its value.
            dynamic added = new ExpandoObject();
            added.id = id;
            request.controlIndicators[0].parameters.Add(added);
            return added;
        }

        /// <summary>
        /// The switch matches these customer keys by exact, case-sensitive comparison, brackets
        /// included, so "[kdname]" would not match.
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

        /// <summary>
        /// These are the vehicle and registration keys. The switch compares the string values, not
        /// the constant names; for example, K_MStand matches "[KMStand]".
        /// </summary>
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
