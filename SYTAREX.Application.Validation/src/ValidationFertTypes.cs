/*
 * Checks a collection of fert types for duplicate names and access IDs. Stored types come from
 * FertType_SAL in SetListValidationData and are keyed by Id in one dictionary per registered key.
 * GetValidationValueFromModel returns the in-memory counterpart for the key being compared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
namespace SYTAREX.Application.Validation
{
    public class ValidationFertTypes : ValidationListBase<ValidationFertType>
    {
        public ValidationFertTypes(ObservableCollection<SYTAREX.Domain.FertType> fertTypeList)
            : base(fertTypeList) { }
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var fertType = model as FertType;
            switch (listKey)
            {
                case "Name":
                    {
                        // Null becomes empty, and the value is upper-cased and trimmed like the
                        // stored names, so "Urea " and "UREA" count as the same name.
                        return (fertType.Name ?? string.Empty).ToUpper().Trim();
                    }
                case "AccessId":
                    {
                        return fertType.AccessId;
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new FertType_SAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var accesses = new Dictionary<int, object>();
            foreach (var item in data)
            {
                // Add throws if the returned list repeats an Id.
                names.Add(item.Id, item.Name.ToUpper().Trim());
                // Records with access ID 0 stay out of the AccessId dictionary, so a zero access
                // ID is never reported as a duplicate.
                if (item.AccessId != 0)
                {
                    accesses.Add(item.Id, item.AccessId);
                }
            }
            SetListValidationData("Name", names);
            SetListValidationData("AccessId", accesses);
        }
    }
}
