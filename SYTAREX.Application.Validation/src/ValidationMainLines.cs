/*
 * List validator for main lines. It checks Name and AccessId uniqueness against stored values from
 * the service layer, keyed by main line id. It also carries lookup lists set by the caller, which
 * ValidationMainLine reads for its main valve and meter checks.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    public class ValidationMainLines : ValidationListBase<ValidationMainLine>
    {
        /// <summary>
        /// Must be assigned before validation. While IrrProgsList, MetersList or VirtualMetersList
        /// is null, ValidationMainLine skips its main valve and meter checks.
        /// </summary>
        public List<IrrProgViewLookupData> IrrProgsList { get; set; }
        public List<MeterLookupData> MetersList { get; set; }
        public List<MeterLookupData> VirtualMetersList { get; set; }
        public List<int> CentralFertMainLineList { get; set; }
        public Project Project { get; set; }
        /// <summary>
        /// Ids of valves used in irrigation programs. A main line whose main valve appears here is
        /// rejected.
        /// </summary>
        public List<int> ValvesInIrrProg { get; set; }
        public List<MainLine> MainLineList { get; set; }
        public ValidationMainLines(CompositionContainer container, ObservableCollection<MainLine> mainLineList)
            : base(container, mainLineList)
        {
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
            AddListValidation<int>("AccessId", new[] { "AccessId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var entity = model as MainLine;
            switch (listKey)
            {
                case "Name":
                    // A null name counts as empty. Unlike the loaded names, it is not upper-cased
                    // or trimmed here.
                    return entity.Name ?? string.Empty;
                case "AccessId":
                    return entity.AccessId;

                default:
                    throw new ArgumentOutOfRangeException(nameof(listKey));
            }
        }

        public async override Task SetListValidationData()
        {
            var eValidationList = await new MainLineSAL().GetValidationList();
            var dictName = new Dictionary<int, object>();
            var dictAccessId = new Dictionary<int, object>();

            // Dictionary.Add throws if the service returns the same Id twice.
            foreach (var v in eValidationList)
            {
                dictName.Add(v.Id, v.Name.ToUpper().Trim());
                // Access id 0 means unset, so it is left out and never produces a duplicate.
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
