/*
 * Holds the list-level uniqueness data for EventGroup models under two keys, Name and SytarexId.
 * SetListValidationData loads every stored group through EventGroupSAL into one Id-keyed
 * dictionary per key. GetValidationValueFromModel extracts the matching value from the model being
 * edited, so the base class can compare it with those dictionaries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;

namespace SYTAREX.Application.Validation
{
    // Validation Miscellaneous
    public class ValidationEventGroups : ValidationListBase<ValidationEventGroup> 
    {
        #region Constructors

        public ValidationEventGroups(CompositionContainer container, ObservableCollection<EventGroup> eventGroupsList)
            : base(container, eventGroupsList)
        {
        }

        #endregion

        #region List Validations

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new string[] { "Name" });
            AddListValidation<int>("SytarexId", new string[] { "SytarexId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            EventGroup modelEvent = model as EventGroup;
            switch (listKey)
            {
                case "Name":
                    // Upper-cased so that names differing only in letter case give the same value
                    // as the upper-cased stored names. A null Name makes ToUpper throw here.
                    return modelEvent.Name.ToUpper();
                case "SytarexId":
                    return modelEvent.IccId;
                default:
                    // Any key other than the two registered in GetListValidations is rejected.
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            EventGroupSAL sal = new EventGroupSAL();
            List<EventGroupValidationList> validationList = await sal.GetValidationList();
            var keyValue = new Dictionary<int, object>();
            var keyValueSytarexId = new Dictionary<int, object>();

            foreach (EventGroupValidationList sys in validationList)
            {
                // Stored names are trimmed as well as upper-cased, so " Pumps " is kept as
                // "PUMPS". Two rows with the same Id make Dictionary.Add throw.
                keyValue.Add(sys.Id, sys.Name.ToUpper().Trim());
                keyValueSytarexId.Add(sys.Id, sys.IccId);
            }

            // Set the validation dictionary
            SetListValidationData("Name", keyValue);
            SetListValidationData("SytarexId", keyValueSytarexId);
        }


        #endregion
    }
}
