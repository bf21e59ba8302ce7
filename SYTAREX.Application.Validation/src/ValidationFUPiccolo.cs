/*
 * Validates a single Piccolo: its name, the address range, a secondary address for module types
 * from 2006 up, the required PIU and module type, and duplicate addresses within the entity and
 * across its owning list. It also checks GIS data, and the installation info when the current user
 * is a technician and both the entity and the project demand it. Errors are recorded through
 * SetErrorValidation under ValidationProperty names, which GetSpecificPropertyName maps to display
 * labels. Cross-list checks run only when ValidationList is set, and the primary/secondary
 * cross-checks need it to be a ValidationFUPiccolos.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using IccDict = SYTAREX.Resources.IccDictionary;
namespace SYTAREX.Application.Validation
{

    public class ValidationFUPiccolo : ValidationBase
    {

        #region Constructor

        public ValidationFUPiccolo()
        {
        }

        #endregion

        /// <summary>
        /// The member names are the keys passed to SetErrorValidation and parsed back by
        /// GetSpecificPropertyName, so renaming one changes the key on both sides.
        /// </summary>
        public enum ValidationProperty
        {
            Address,
            SecondaryAddress,
            IOModuleTypeId,
            PIUId,
            EnergySource,
            InstallDate
        }

        public override async Task CheckValidity()
        {
            // Model is cast with as, so a non-Piccolo model gives null and the name access below
            // throws.
            Piccolo entity = Model as Piccolo;

            await CheckName(entity.Name, true);

            // Both bounds are inclusive, so PiccoloMinAddr and PiccoloMaxAddr themselves pass.
            if (entity.Address < SystemConstants.PiccoloMinAddr || entity.Address > SystemConstants.PiccoloMaxAddr)
            {
                SetErrorValidation(nameof(ValidationProperty.Address), string.Format(IccDict.Messages_ErrorRange, SystemConstants.PiccoloMinAddr, SystemConstants.PiccoloMaxAddr));
            }

            bool isTwoAnalog = false;

            // Module type ids of 2006 and above are treated as two-analog. Only those types are
            // held to the secondary address rule below.
            if (entity.IOModuleTypeId >= 2006)
            {
                isTwoAnalog = true;
            }

            if (isTwoAnalog == true)
            {
                // Zero or a negative value fails, so for two-analog modules the secondary address
                // is mandatory and must not exceed PiccoloMaxAddr.
                if (entity.SecondaryAddress <= 0 || entity.SecondaryAddress > SystemConstants.PiccoloMaxAddr)
                {
                    SetErrorValidation(nameof(ValidationProperty.SecondaryAddress), string.Format(IccDict.Messages_ErrorRange, 0, SystemConstants.PiccoloMaxAddr));
                }
            }

            // An id of zero means nothing was chosen, and the same holds for IOModuleTypeId below.
            if (entity.PIUId == 0)
            {
                SetErrorValidation(nameof(ValidationProperty.PIUId), IccDict.Messages_ErrorEmptyValue);
            }

            if (entity.IOModuleTypeId == 0)
            {
                SetErrorValidation(nameof(ValidationProperty.IOModuleTypeId), IccDict.Messages_ErrorEmptyValue);
            }

            //Validate duplicate addresses only inside PiccolosGrid definition, If it is executed anywere else, it might slow down the app 
            if (entity.SecondaryAddress > 0 && entity.Address == entity.SecondaryAddress)
            {
                // Both fields are flagged, and the else branch is skipped, so no list-wide
                // uniqueness check runs for an entity that repeats its own address.
                SetErrorValidation(ValidationProperty.Address.ToString(), IccDict.Messages_ErrorDuplicateValue);
                SetErrorValidation(ValidationProperty.SecondaryAddress.ToString(), IccDict.Messages_ErrorDuplicateValue);
            }
            else if (ValidationList != null)
            {
                // The base list checks each address field against the same field of other
                // entities. The monitors below add the cross-field checks, primary against
                // secondary.
                await ValidationList.IsUnique(Model, nameof(Piccolo.Address));
                await ValidationList.IsUnique(Model, nameof(Piccolo.SecondaryAddress));
                var vl = ValidationList as ValidationFUPiccolos;
                if (vl != null)
                {
                    // Each monitor maps an address value to the ids of entities holding it. The
                    // GetEntityId results are this entity's own ids in those monitors, used to
                    // skip self-matches.
                    Dictionary<int, List<int>> addresses = vl.GetMonitor<int>(nameof(Piccolo.Address));
                    Dictionary<int, List<int>> secondary = vl.GetMonitor<int>(nameof(Piccolo.SecondaryAddress));
                    int idPrimary = vl.GetEntityId<int>(entity, nameof(Piccolo.Address));
                    int idSecondary = vl.GetEntityId<int>(entity, nameof(Piccolo.SecondaryAddress));
                    bool isDuplicatePrimary = false, isDuplicateSecondary = false;
                    // Any id other than this entity's under its primary address is a clash.
                    // Example: Address 5 maps to [3, 7] and idPrimary is 3, so 7 triggers the
                    // error and the loop stops.
                    if (addresses != null && addresses.ContainsKey(entity.Address)) //Verify primary address is unique in primary and secondary list
                    {
                        List<int> l = addresses[entity.Address];
                        if (l != null)
                        {
                            foreach (int i in l)
                            {

                                if (i != idPrimary)
                                {
                                    SetErrorValidation(ValidationProperty.Address.ToString(), IccDict.Messages_ErrorDuplicateValue);
                                    isDuplicatePrimary = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A secondary address of 0 means unset, so it is not looked up.
                    if (entity.SecondaryAddress > 0)
                    {
                        if (addresses != null && addresses.ContainsKey(entity.SecondaryAddress)) //Verify secondary address is unique in primary and secondary list
                        {
                            List<int> l = addresses[entity.SecondaryAddress];
                            if (l != null)
                            {
                                foreach (int i in l)
                                {

                                    if (i != idPrimary) //Secondary address and the Primary address are from the same entity
                                    {
                                        SetErrorValidation(ValidationProperty.SecondaryAddress.ToString(), IccDict.Messages_ErrorDuplicateValue);
                                        isDuplicateSecondary = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Skipped when the primary address is already flagged, so the same message is
                    // not set twice. This looks up the primary address among other entities'
                    // secondary addresses.
                    if (isDuplicatePrimary == false)
                    {
                        if (secondary != null && secondary.ContainsKey(entity.Address)) //Verify primary address is unique in primary and secondary list
                        {
                            List<int> l = secondary[entity.Address];
                            if (l != null)
                            {
                                foreach (int i in l)
                                {

                                    if (i != idSecondary)
                                    {
                                        SetErrorValidation(ValidationProperty.Address.ToString(), IccDict.Messages_ErrorDuplicateValue);
                                        isDuplicatePrimary = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                        // Looks up the secondary address among other entities' secondary
                        // addresses, excluding this entity's own entry.
                        if (isDuplicateSecondary == false && entity.SecondaryAddress > 0)
                        {
                            if (secondary != null && secondary.ContainsKey(entity.SecondaryAddress)) //Verify secondary address is unique in primary and secondary list
                            {
                                List<int> l = secondary[entity.SecondaryAddress];
                                if (l != null)
                                {
                                    foreach (int i in l)
                                    {

                                        if (i != idSecondary)
                                        {
                                            SetErrorValidation(ValidationProperty.SecondaryAddress.ToString(), IccDict.Messages_ErrorDuplicateValue);
                                            isDuplicateSecondary = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    
                  
                   
                }
            }


            // Runs whatever errors were found above.
            ValidateGISData(entity.Latitude, entity.Longitude, entity.Zoom);

            // Validate project's requirement to Install info for technicians
            if (isTechnician && entity.ForceEnterInstallationData && forceFillInstallationDate)
            {
                // EnergySource must be positive. InstallDate must exist with a year of 1990 or
                // later, so an unset or default date fails.
                if (entity.EnergySource <= 0)
                    SetErrorValidation(nameof(ValidationProperty.EnergySource), IccDict.Messages_ErrorEmptyValue);
                if (!entity.InstallDate.HasValue || entity.InstallDate.Value.Year < 1990)
                    SetErrorValidation(nameof(ValidationProperty.InstallDate), IccDict.Messages_ErrorEmptyValue);
            }

        }

        /// <summary>
        /// Fetches the project from ProjectBL on every read. With no project loaded it yields
        /// false, which turns the installation check off.
        /// </summary>
        private bool forceFillInstallationDate
        {
            get
            {
                Project p = ProjectBL.GetProject();
                return p == null ? false : p.ForceEnterInstallationData;
            }
        }

        /// <summary>
        /// True only when a user is logged in and that user is flagged as a technician.
        /// </summary>
        private bool isTechnician
        {
            get
            {
                var currentUser = UserBL.CurrUser;

                return currentUser != null && currentUser.Technician;
            }
        }

        /// <summary>
        /// Turns an error key into its display label. Keys that are not enum names, and
        /// EnergySource and InstallDate, give an empty string. Both address keys share the address
        /// label.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            if (!Enum.TryParse(property, out prop))
            {
                return string.Empty;
            }

            switch (prop)
            {
                case ValidationProperty.Address:
                    return (IccDict.PiccoloDef_Address);
                case ValidationProperty.SecondaryAddress:
                    return (IccDict.PiccoloDef_Address);
                case ValidationProperty.IOModuleTypeId:
                    return (IccDict.PiccoloDef_ModuleType);
                case ValidationProperty.PIUId:
                    return (IccDict.PiccoloDef_PIUId);
                default:
                    return string.Empty;
            }
        }
    }
}
