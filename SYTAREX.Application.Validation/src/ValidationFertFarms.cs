/*
 * List validator for fertilizer farms. It registers uniqueness checks on Name and AccessId and
 * loads the stored values from the service layer, keyed by farm id. For each model it supplies the
 * value in the same normalized form, so the two sides compare equal when they match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationFertFarms : ValidationListBase<ValidationFertFarm>
    {
        public ValidationFertFarms(ObservableCollection<FertFarm> fertFarmList)
            : base(fertFarmList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
            AddListValidation<int>("AccessId", new[] { "AccessId" });

        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var entity = model as FertFarm;
            switch (listKey)
            {
                case "Name":
                    // A null name counts as empty. Upper-casing and trimming match the loaded
                    // data, so "North " and "NORTH" clash.
                    return (entity.Name ?? string.Empty).ToUpper().Trim();
                case "AccessId":
                    return entity.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            var eValidationList = await new FertFarm_SAL().GetValidationList();
            var dictName = new Dictionary<int, object>();
            var dictAccessId = new Dictionary<int, object>();

            // Dictionary.Add throws if the service returns the same Id twice.
            foreach (var v in eValidationList)
            {
                dictName.Add(v.Id, v.Name.ToUpper().Trim());
                // Access id 0 is left out, so farms without an access id never count as duplicates
                // of one another.
                if (v.AccessId != 0)
                {
                    dictAccessId.Add(v.Id, v.AccessId);
                }
            }

            SetListValidationData("Name", dictName);
            SetListValidationData("AccessId", dictAccessId);
        }
    }

}
