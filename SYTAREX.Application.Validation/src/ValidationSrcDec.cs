/*
 * Validates one SrcDec module. CheckValidity runs the shared name check and reports a zero adapter
 * or module type as empty. It then asks the attached validation list whether the address is
 * unique, checks the GIS coordinates, and, for technicians on projects that force installation
 * data, requires an install date. The two private properties read the current project and user
 * from ProjectBL and UserBL on every access. GetSpecificPropertyName maps the enum-named
 * properties to display labels.
 */
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;
using System;
namespace SYTAREX.Application.Validation
{
    public class ValidationSrcDec : ValidationBase
    {
        #region Enums
        public enum ValidationProperty
        {
            Address,
            IOModuleTypeId,
            AdapterId,
            InstallDate
        }
        #endregion Enums
        #region ValidationBase
        public override async Task CheckValidity()
        {
            var model = Model as SrcDec;
            
            await CheckName(model.Name);
            // Zero is treated as unset and reported with the empty-value message, not a range
            // message.
            if (model.AdapterId == 0)
            {
                SetErrorValidation(ValidationProperty.AdapterId.ToString(), IccDictionary.Messages_ErrorEmptyValue);
            }
            if (model.IOModuleTypeId == 0)
            {
                SetErrorValidation(ValidationProperty.IOModuleTypeId.ToString(), IccDictionary.Messages_ErrorEmptyValue);
            }

            // Address uniqueness is checked only when a validation list is attached. IsUnique
            // compares the Address key, which ValidationSrcDecs registers as a uint.
            if (ValidationList != null)
            {
                if (!await ValidationList.IsUnique(model, "Address"))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), IccDictionary.Messages_ErrorDuplicateValue);
                }
            }
            ValidateGISData(model.Latitude, model.Longitude, model.Zoom);

            // All three must hold: the user is a technician, the module's own
            // ForceEnterInstallationData flag is set, and the current project's flag is set.
            if (isTechnician && model.ForceEnterInstallationData && forceFillInstallationDate)
            {
                // A missing date, or one whose year is before 1990 such as 1989, is reported as
                // empty.
                if (!model.InstallDate.HasValue || model.InstallDate.Value.Year < 1990)
                {
                    SetErrorValidation(ValidationProperty.InstallDate.ToString(), IccDictionary.Messages_ErrorEmptyValue);
                }
            }
        }

        /// <summary>
        /// Read from ProjectBL on each access. Without a current project it is false, which turns
        /// the install-date requirement off.
        /// </summary>
        private bool forceFillInstallationDate
        {
            get
            {
                var project = ProjectBL.GetProject();
                if (project == null) return false;

                return project.ForceEnterInstallationData;
            }
        }

        /// <summary>
        /// False when UserBL has no current user, so the install-date requirement then never
        /// applies.
        /// </summary>
        private bool isTechnician
        {
            get
            {
                if (UserBL.CurrUser == null)
                    return false;

                return UserBL.CurrUser.Technician;
            }
        }
        /// <summary>
        /// InstallDate has no case here and falls to the default, giving an empty string just like
        /// names outside the enum.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty item;
            if (!System.Enum.TryParse<ValidationProperty>(property, out item))
            {
                return string.Empty;
            }
            switch (item)
            {
                case ValidationProperty.Address:
                    {
                        return IccDictionary.PiccoloDef_Address;
                    }
                case ValidationProperty.IOModuleTypeId:
                    {
                        return IccDictionary.PiccoloDef_ModuleType;
                    }
                case ValidationProperty.AdapterId:
                    {
                        return SytarexDictionary.SrcDecAdapter;
                    }
                default:
                    {
                        return string.Empty;
                    }
            }
        }
        #endregion ValidationBase
    }
}
