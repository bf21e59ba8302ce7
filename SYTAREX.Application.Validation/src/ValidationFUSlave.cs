/*
 * Validates a single IRRInetMSlave by checking its name, keeping Address within 1 to 8000 and
 * SiteID within the SystemConstants field unit range, and requiring a module type and a positive
 * Link. With a ValidationFUSlaves list attached, it also checks that Address and SiteID are unique
 * and that a slave used as a router by some Scorpio stays marked IsRouter. GIS data is checked
 * last, along with energy source and install date for technicians on projects that force
 * installation data.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationFUSlave : ValidationBase
    {
        /// <summary>
        /// Member names double as error keys through ToString(); EnergySource and InstallDate have
        /// no label case in GetSpecificPropertyName and get an empty one.
        /// </summary>
        public enum ValidationProperty
        {
            Address,
            SiteID,
            IOModuleTypeId,
            IsRouter,
            Link,
            EnergySource,
            InstallDate,
        }

        public override async Task CheckValidity()
        {
            IRRInetMSlave slave = Model as IRRInetMSlave;

            await CheckName(slave.Name, true);

            // The address bounds are written inline, so 0 and 8001 are rejected while 1 and 8000
            // pass.
            if (slave.Address < 1 || slave.Address > 8000)
            {
                SetErrorValidation(ValidationProperty.Address.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, 1, 8000));
            }

            if (slave.SiteID < SystemConstants.FUMinAddr || slave.SiteID > SystemConstants.FUMaxAddr)
            {
                SetErrorValidation(ValidationProperty.SiteID.ToString(), string.Format(Resources.IccDictionary.Messages_ErrorRange, SystemConstants.FUMinAddr, SystemConstants.FUMaxAddr));
            }

            if (slave.IOModuleTypeId == 0)
            {
                SetErrorValidation(ValidationProperty.IOModuleTypeId.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
            }

            if (slave.Link <= 0)
            {
                SetErrorValidation(ValidationProperty.Link.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
            }

            // validate the given address and site ID aren't already in use
            if (ValidationList != null)
            {
                // Model is passed here rather than the cast slave; both refer to the same object.
                if (!await ValidationList.IsUnique(Model, "Address"))
                {
                    SetErrorValidation(ValidationProperty.Address.ToString(), Resources.IccDictionary.Messages_ErrorDuplicateValue);
                }
                // The SiteID pool loaded by ValidationFUSlaves also holds field unit addresses, so
                // a SiteID can clash with a field unit as well as with another slave.
                if (!await ValidationList.IsUnique(Model, "SiteID"))
                {
                    SetErrorValidation(ValidationProperty.SiteID.ToString(), Resources.IccDictionary.Messages_ErrorDuplicateValue);
                }
                // IsUseAsRouter returns false until ValidationFUSlaves.Initialize has collected
                // the router ids. Once it has, a Scorpio with Router 12 makes the slave with Id 12
                // fail here if its IsRouter is cleared.
                if(((ValidationFUSlaves)ValidationList).IsUseAsRouter(((IRRInetMSlave)Model).Id) && !((IRRInetMSlave)Model).IsRouter)
                {
                    SetErrorValidation(ValidationProperty.IsRouter.ToString(), Resources.IccDictionary.Messages_UsedAsRouter);
                }
            }

            ValidateGISData(slave.Latitude, slave.Longitude, slave.Zoom);
            
            // Short-circuiting keeps the project lookup from running unless the user is a
            // technician and the slave sets ForceEnterInstallationData.
            if (isTechnician && slave.ForceEnterInstallationData && forceFillInstallationDate)
            {
                if (slave.EnergySource <= 0)
                {
                    SetErrorValidation(ValidationProperty.EnergySource.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
                }

                // Years before 1990 count as no date entered.
                if (!slave.InstallDate.HasValue || slave.InstallDate.Value.Year < 1990)
                {
                    SetErrorValidation(ValidationProperty.InstallDate.ToString(), Resources.IccDictionary.Messages_ErrorEmptyValue);
                }
            }
        }

        private bool forceFillInstallationDate
        {
            get
            {
                // Fetched on each read; a null project turns the requirement off.
                Project programPreferences = ProjectBL.GetProject();
                if (programPreferences == null) return false;
                return programPreferences.ForceEnterInstallationData;
            }
        }

        private bool isTechnician
        {
            get
            {
                if (UserBL.CurrUser != null && UserBL.CurrUser.Technician)
                {
                    return true;
                }
                return false;
            }
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty validationProperty;
            if (!System.Enum.TryParse(property, out validationProperty)) return string.Empty;

            switch (validationProperty)
            {
                case ValidationProperty.Address:
                    return Resources.IccDictionary.IRRInetMSlaveDef_Address;
                case ValidationProperty.SiteID:
                    return Resources.IccDictionary.IRRInetMSlaveDef_SiteID;
                case ValidationProperty.IOModuleTypeId:
                    return Resources.IccDictionary.IRRInetMSlaveDef_ModuleType;
                case ValidationProperty.IsRouter:
                    return Resources.IccDictionary.IRRInetMSlaveDef_IsRouter;
                case ValidationProperty.Link:
                    return Resources.IccDictionary.IRRInetMSlaveDef_Link;
                default:
                    return string.Empty;
            }
        }
    }
}
