/*
 * List validator for fertilizer pumps with Name and AccessId uniqueness, backed by stored values
 * from the service layer. It also carries lookup lists set by the caller, which ValidationFertPump
 * reads for its meter checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationFertPumps : ValidationListBase<ValidationFertPump>
    {
        /// <summary>
        /// Set these before validating. While IrrProgsList or MetersList is null,
        /// ValidationFertPump skips every meter check.
        /// </summary>
        public List<IrrigationProgram> IrrProgsList { get; set; }
        public Project Project { get; set; }
        public List<MeterLookupData> MetersList { get; set; }

        public ValidationFertPumps(ObservableCollection<FertPump> fertPumpList)
            : base(fertPumpList)
        {
        }


        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
            AddListValidation<int>("AccessId", new[] { "AccessId" });

        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var entity = model as FertPump;
            switch (listKey)
            {
                case "Name":
                    // A null name counts as empty, then it is upper-cased and trimmed to match the
                    // stored names.
                    return (entity.Name ?? string.Empty).ToUpper().Trim();
                case "AccessId":
                    return entity.AccessId;
                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            var eValidationList = await new FertPumpSAL().GetValidationList();
            var dictName = new Dictionary<int, object>();
            var dictAccessId = new Dictionary<int, object>();

            // Dictionary.Add throws if the service returns the same Id twice.
            foreach (var v in eValidationList)
            {
                dictName.Add(v.Id, v.Name.ToUpper().Trim());
                // Pumps with access id 0 are left out, so an unset id never clashes.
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
