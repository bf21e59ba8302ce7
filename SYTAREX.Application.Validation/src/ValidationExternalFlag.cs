/*
 * Validates ExternalFlag models one at a time and as a list. ValidationExternalFlag checks a
 * single flag's name, access id and location through the base class. ValidationExternalFlags
 * supplies the data for uniqueness checks. It registers Name and AccessId list validations and
 * loads the existing entries from the service. It also tells the base class how to read the same
 * two keys from a model so they can be compared.
 */
namespace SYTAREX.Application.Validation
{
    using SYTAREX.Application;
    using SYTAREX.Application.IODef;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;

    public class ValidationExternalFlag : ValidationBase
    {
        public enum ValidationProperty
        {
            Name,
            AccessId,
            Latitude,
            Longitude,
            Zoom
        }


        public override async Task CheckValidity()
        {
            // Model must be an ExternalFlag; otherwise the cast gives null and the next line
            // throws.
            var flag = Model as ExternalFlag;
            // If Id = 0, check name validity and format
            await CheckName(flag.Name, true);
            await CheckAccessID(flag.AccessId);
            ValidateGISData(flag.Latitude, flag.Longitude,flag.Zoom);
        }
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            Enum.TryParse(property, out prop);
            return string.Empty;
        }
    }

    public class ValidationExternalFlags : ValidationListBase<ValidationExternalFlag>
    {
        #region public constructors

        public ValidationExternalFlags(ObservableCollection<ExternalFlag> ExternalFlags)
            : base(ExternalFlags)
        {
        }

        #endregion

        #region Model and DB Data

        /// <summary>
        /// Method to set the different list validations this class will manage
        /// </summary>
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        /// <summary>
        /// Gets the value in the DB Model for the corresponding list validation type and key value
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            // Names are upper-cased, and a null name becomes empty. This lets the comparison with
            // the upper-cased names stored by SetListValidationData ignore letter case.
            var vm = model as ExternalFlag;

            switch (listKey)
            {
                case "Name":
                    return (vm.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return vm.AccessId;
            }

            // Any key other than the two registered in GetListValidations reaches this line and
            // throws.
            throw new ArgumentOutOfRangeException("listKey");
        }

        /// <summary>
        /// Set the validation needed data to be compared against
        /// </summary>
        /// <returns></returns>
        public override async Task SetListValidationData()
        {
            var service = new ExternalFlagSAL();
            List<NameAccessValidationList> validationsList = await service.GetValidationList();

            // Both maps are keyed by record Id, so Dictionary.Add throws if the service returns
            // the same Id twice.
            var namesList = new Dictionary<int, object>();
            var accessIDList = new Dictionary<int, object>();
            foreach (var item in validationsList)
            {
                // For example, a stored name " Pump a " is kept as "PUMP A".
                namesList.Add(item.Id, item.Name.ToUpper().Trim());
                // Access ids of zero or below are left out, so they never count as already taken.
                if (item.AccessId > 0)
                {
                    accessIDList.Add(item.Id, item.AccessId);
                }
            }

            SetListValidationData("Name", namesList);
            SetListValidationData("AccessId", accessIDList);
        }

        #endregion
    }
}
