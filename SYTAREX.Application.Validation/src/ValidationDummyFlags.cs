using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validation class to check the values of the dummy flags list.
    /// </summary>
    public class ValidationDummyFlags : ValidationListBase<ValidationDummyFlag>
    {
        /// <summary>
        /// Constructor of ValidationDummyFlags class.
        /// </summary>
        /// <param name="dummyFlags">List type to check validations</param>
        public ValidationDummyFlags(ObservableCollection<DummyFlag> dummyFlags) : base(dummyFlags)
        {
        }

        /// <summary>
        /// Method to define all list validations needed for the dummy flags list.
        /// </summary>
        public override void GetListValidations()
        {
            // Names and access ids must each be unique across the dummy flag list; the two list
            // keys below must match the cases handled in GetValidationValueFromModel.
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }

        /// <summary>
        /// Method to get the model property value to be validated by list.
        /// </summary>
        /// <param name="model">Model with property to validate.</param>
        /// <param name="listValidation">List validation to be executed on this property value.</param>
        /// <param name="listKey">Name of the list validation.</param>
        /// <returns>Value of property to be validated.</returns>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            DummyFlag dummyFlag = model as DummyFlag;

            switch (listKey)
            {
                case "Name":
                    // A null name is compared as empty, and names are upper-cased so that
                    // uniqueness ignores case.
                    return (dummyFlag.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return dummyFlag.AccessId;

                default:
                    // Any list key not registered in GetListValidations lands here, so a new key
                    // needs a matching case.
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        /// <summary>
        /// Method to set the data to be validated by list.
        /// </summary>
        public override async Task SetListValidationData()
        {
            // Stored dummy flags are loaded so a new or edited flag is also compared against
            // persisted entries, keyed by their Id.
            var validationList = await new DummyFlagSAL().GetValidationList();
            var namesChecked = new Dictionary<int, object>();
            var accessIdsChecked = new Dictionary<int, object>();

            foreach (var dummyFlag in validationList)
            {
                // Stored names are trimmed here but model names are not, so a model name with
                // outer spaces will not match a stored one.
                namesChecked.Add(dummyFlag.Id, dummyFlag.Name.ToUpper().Trim());

                // An access id of zero or less is treated as unset and is left out, so several
                // flags may share it.
                if (dummyFlag.AccessId > 0 )
                    accessIdsChecked.Add(dummyFlag.Id, dummyFlag.AccessId);
            }

            SetListValidationData("Name", namesChecked);
            SetListValidationData("AccessId", accessIdsChecked);
        }
    }
}
