/*
 * Checks a field unit. It first checks the name and access id, then the required link and profile
 * ids, then that the address lies inside the system bounds and is unique in the list, and then GIS
 * data. When the current user is a technician and both the unit and the project demand
 * installation data, it also checks the energy source and install date. Each failure is filed
 * under a ValidationProperty key. GetSpecificPropertyName turns four of those keys into display
 * labels.
 */
using System;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application.Validation
{
    public class ValidationFU : ValidationBase
    {
        #region Public Methods

        public async override System.Threading.Tasks.Task CheckValidity()
        {
            FieldUnit fieldUnit = Model as FieldUnit;

            await CheckName(fieldUnit.Name, true);
            await CheckAccessID(fieldUnit.AccessId);

            // A link of zero counts as empty. The two profile ids below fail on zero or any
            // negative value.
            if (fieldUnit.Link == 0)
                SetErrorValidation(ValidationProperty.Link.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            if (fieldUnit.FUParametersProfileId <= 0)
                SetErrorValidation(ValidationProperty.FUParametersProfileId.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            if (fieldUnit.CommProfileId <= 0)
                SetErrorValidation(ValidationProperty.CommProfileId.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            // Both bounds are inclusive, so an address equal to FUMinAddr or FUMaxAddr passes.
            if (fieldUnit.Address < SystemConstants.FUMinAddr || fieldUnit.Address > SystemConstants.FUMaxAddr)
                SetErrorValidation(ValidationProperty.Address.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, SystemConstants.FUMinAddr, SystemConstants.FUMaxAddr));

            // The uniqueness test needs a list validator, and a unit checked alone skips it. One
            // bad address can therefore file both a range error and a duplicate error on Address.
            if (ValidationList != null)
            {
                if (!await ValidationList.IsUnique(Model, ValidationFU.ValidationProperty.Address.ToString()))
                    SetErrorValidation(ValidationProperty.Address.ToString(), SytarexDictionary.Messages_ErrorDuplicateValue);
            }

            // GIS data is checked whatever the user role. The install rules after it reject a
            // missing install date or any year before 1990, so a date in 1989 fails.
            ValidateGISData(fieldUnit.Latitude, fieldUnit.Longitude, fieldUnit.Zoom);

            //if installation data is forced, then check the values
            if ((isTechnician) && (fieldUnit.ForceEnterInstallationData) && forceFillInstallationDate)
            {
                //energy source
                if (fieldUnit.EnergySource <= 0)
                    SetErrorValidation(ValidationProperty.EnergySource.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

                //install date
                if (!fieldUnit.InstallDate.HasValue || fieldUnit.InstallDate.Value.Year < 1990)
                    SetErrorValidation(ValidationProperty.InstallDate.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);

            }
        }

        /// <summary>
        /// Reads the project-wide switch on each access. With no project loaded it returns false,
        /// which skips the install-data rules.
        /// </summary>
        bool forceFillInstallationDate
        {
            get
            {
                var p = ProjectBL.GetProject();
                if (p == null)
                    return false;
                return p.ForceEnterInstallationData;
            }
        }


        /// <summary>
        /// True only when a current user exists and that user is flagged as a technician. No
        /// current user means false.
        /// </summary>
        bool isTechnician
        {
            get
            {
                if (UserBL.CurrUser != null && UserBL.CurrUser.Technician) return true;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// These are the keys errors are filed under. EnergySource and InstallDate have no case in
        /// GetSpecificPropertyName, so they map to an empty string.
        /// </summary>
        public enum ValidationProperty
        {
            Address,
            Link,
            FUParametersProfileId,
            CommProfileId,
            EnergySource,
            InstallDate,
        }

        /// <summary>
        /// Maps a property key to its display label. Text that fails Enum.TryParse, or a parsed
        /// value with no case below, returns an empty string. A numeric string such as "3" also
        /// parses and matches CommProfileId.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            SYTAREX.Application.Validation.ValidationFU.ValidationProperty vp;
            if (!Enum.TryParse(property, out vp))
                return string.Empty;

            switch (vp)
            {
                case SYTAREX.Application.Validation.ValidationFU.ValidationProperty.Address:
                    return SytarexDictionary.FieldUnitDef_Address;
                case SYTAREX.Application.Validation.ValidationFU.ValidationProperty.CommProfileId:
                    return SytarexDictionary.FieldUnitDef_CommProfileId;
                case SYTAREX.Application.Validation.ValidationFU.ValidationProperty.FUParametersProfileId:
                    return SytarexDictionary.FieldUnitDef_FUParametersProfileId;
                case SYTAREX.Application.Validation.ValidationFU.ValidationProperty.Link:
                    return SytarexDictionary.FieldUnitDef_Link;
                default:
                    return string.Empty;
            }
        }

    }
}
