/*
 * Holds list-wide uniqueness data for digital inputs, which each ValidationDI checks through
 * IsUnique. GetListValidations declares the keys, with Name, AccessId, IOModuleChannel and
 * ReportTable among them. SetListValidationData loads the existing values for each key from the
 * data service. GetValidationValueFromModel builds the value of the model under test for the same
 * keys. Model values and stored values are compared as built, so the string formats on both sides
 * must stay identical.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationDIs : ValidationListBase<ValidationDI>
    {
        /// <summary>
        /// variable para validar o no la fisica de la DI
        /// </summary>
        public bool IgnoreCheckPhysicalConnection { get; set; }

        /// <summary>
        /// Module lookup data used by ValidationDI's channel checks. When it is null, the range
        /// checks are skipped.
        /// </summary>
        public ValidationIOChannels IOValidations { get; set; }

        public ValidationDIs(CompositionContainer container, System.Collections.ObjectModel.ObservableCollection<DI> diList)
            : base(container, diList)
        {
        }

        /// <summary>
        /// Each entry pairs a key with the model properties it depends on. The composite
        /// IOModuleChannel and ReportTable keys list every property that goes into their string.
        /// </summary>
        public override void GetListValidations()
        {
            this.AddListValidation<string>("Name", "Name");
            this.AddListValidation<int>("AccessId", "AccessId");
            this.AddListValidation<string>("IOModuleChannel", "PhysicalConnectionType", "IOModuleChannel", "IOModuleId");
            this.AddListValidation<string>("ReportTable", "ReportTable", "ReportTableRow");
        }

        /// <summary>
        /// Builds the comparable value for a key. Names are upper-cased and trimmed so that case
        /// and spacing do not count. An unknown key throws.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var diModel = model as DI;

            switch (listKey)
            {
                case "Name":
                    return (diModel.Name ?? string.Empty).ToUpper().Trim();

                case "AccessId":
                    return diModel.AccessId;

                case "IOModuleChannel":

                    // DigitalLocalHART and DigitalStatus keys also include FieldUnitId, so the
                    // same module and channel under different field units do not clash. For
                    // example, type value 5, field unit 2, module 12 and channel 4 give
                    // "5_2_12_4". Other types give "5_12_4".
                    if (diModel.PhysicalConnectionType == (byte)IOPhysicalConnectionType.DigitalLocalHART)
                        return string.Format("{0}_{1}_{2}", diModel.PhysicalConnectionType.GetValueOrDefault(), diModel.FieldUnitId + "_" + diModel.IOModuleId, diModel.IOModuleChannel);

                    if (diModel.PhysicalConnectionType == (byte)IOPhysicalConnectionType.DigitalStatus)
                        return string.Format("{0}_{1}_{2}", diModel.PhysicalConnectionType.GetValueOrDefault(), diModel.FieldUnitId + "_" + diModel.IOModuleId, diModel.IOModuleChannel);

                    return string.Format("{0}_{1}_{2}", diModel.PhysicalConnectionType.GetValueOrDefault(), diModel.IOModuleId, diModel.IOModuleChannel);

                case "ReportTable":
                    // The key is field unit, table and row joined by underscores. A null table
                    // becomes 0.
                    return string.Format("{0}_{1}_{2}", diModel.FieldUnitId, diModel.ReportTable.GetValueOrDefault(), diModel.ReportTableRow.ToString());

                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        /// <summary>
        /// Fills the stored values for every key from the service. Entries are keyed by item id so
        /// that IsUnique can compare against existing items. Name and AccessId use Dictionary.Add,
        /// so a repeated item id would throw.
        /// </summary>
        public override async Task SetListValidationData()
        {
            var diService = new DigitalInputSAL();
            var results = await diService.GetValidationList();

            var channelDic = new Dictionary<int, object>();
            var accessDic = new Dictionary<int, object>();

            foreach (var item in results)
            {
                channelDic.Add(item.Id, item.Name.ToUpper().Trim());
                // Only positive access ids are stored, so zero never counts as a duplicate.
                if (item.AccessId > default(int))
                    accessDic.Add(item.Id, item.AccessId);
            }

            this.SetListValidationData("Name", channelDic);
            this.SetListValidationData("AccessId", accessDic);


            var ioChannelDic = new Dictionary<int, object>();

            foreach (var item in diService.IOValidationList)
            {
                string ioChannelValue;
                // These strings must match the formats in GetValidationValueFromModel exactly, or
                // matching channels would not be seen as duplicates.
                if (item.PhysicalConnectionType == IOPhysicalConnectionType.DigitalLocalHART)
                    ioChannelValue = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.OwnerId + "_" + item.ModuleId, item.ChannelIndex);
                else if (item.PhysicalConnectionType == IOPhysicalConnectionType.DigitalStatus)
                    ioChannelValue = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.OwnerId + "_" + item.ModuleId, item.ChannelIndex);
                else
                    ioChannelValue = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.ModuleId, item.ChannelIndex);

                var itemKey = item.Id;
                // Analog and multistate items get negative offset keys, so they cannot share a key
                // with a DI of the same id. For example, analog id 5 becomes -1000005. Virtual
                // variables and blocks are left out entirely.
                if (item.IOType == ElementTypes.AnalogVariable)
                {
                    itemKey = -1000000 - itemKey;
                }
                else if (item.IOType == ElementTypes.MultistateVariable)
                {
                    itemKey = -10000000 - itemKey;
                }
                else if (item.IOType == ElementTypes.VirtualVariable || item.IOType == ElementTypes.Block)
                {
                    continue;
                }

                // A key that is already present is ignored, so the first item with that key wins.
                if (!ioChannelDic.ContainsKey(itemKey))
                {
                    ioChannelDic.Add(itemKey, ioChannelValue);
                }
            }

            this.SetListValidationData("IOModuleChannel", ioChannelDic);


            var reportDic = new Dictionary<int, object>();

            foreach (var item in diService.ReportTableValidationList)
            {
                // The item's OwnerId, ModuleId and ChannelIndex fill the same three
                // underscore-separated positions as the model's field unit, table and row.
                var reportValue = string.Format("{0}_{1}_{2}", item.OwnerId, (byte)item.ModuleId, item.ChannelIndex);

                var itemKey = item.Id;
                if (item.IOType == ElementTypes.AnalogVariable)
                {
                    itemKey = -1000000 - itemKey;
                }
                else if (item.IOType == ElementTypes.MultistateVariable)
                {
                    itemKey = -10000000 - itemKey;
                }
                else if (item.IOType == ElementTypes.UDT)
                {
                    itemKey = -20000000 - itemKey;
                }

                // Unlike the channel dictionary, this uses Add with no ContainsKey check, so a
                // repeated key throws. UDT items get their own -20000000 offset here.
                reportDic.Add(itemKey, reportValue);
            }

            this.SetListValidationData("ReportTable", reportDic);
        }
    }
}
