/*
 * Checks a collection of fert tanks for duplicate names and access IDs. GetListValidations
 * registers the Name and AccessId keys. SetListValidationData loads the stored tanks through
 * FertTank_SAL and fills one Id-keyed dictionary per key. GetValidationValueFromModel produces the
 * matching value for an in-memory tank, so the stored and in-memory sides can be compared key by
 * key.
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
    public class ValidationFertTanks : ValidationListBase<ValidationFertTank>
    {
        public Project Project { get; set; }
        public List<FertPumpLookupData> FertPumpsList { get; set; }
        public List<LookupData> FertTypesList { get; set; }
        public ValidationFertTanks(ObservableCollection<SYTAREX.Domain.FertTank> fertTankList)
            : base(fertTankList) { }
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
        }
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var fertTank = model as FertTank;
            switch (listKey)
            {
                case "Name":
                    {
                        // A null name becomes empty, then it is upper-cased and trimmed to match
                        // the stored form, so " tank a" and "TANK A" both compare as "TANK A".
                        return (fertTank.Name ?? string.Empty).ToUpper().Trim();
                    }
                case "AccessId":
                    {
                        return fertTank.AccessId;
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
        public override async Task SetListValidationData()
        {
            var sal = new FertTank_SAL();
            var data = await sal.GetValidationList();
            var names = new Dictionary<int, object>();
            var accesses = new Dictionary<int, object>();
            foreach (var item in data)
            {
                // Dictionary.Add throws if the service returns the same Id twice.
                names.Add(item.Id, item.Name.ToUpper().Trim());
                // Access ID 0 is skipped, so tanks without an access ID never take part in the
                // AccessId duplicate check.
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
