/*
 * Holds the collection-wide data used to validate AIs against each other. It declares the list
 * keys Name, AccessId and IOModuleChannel, derives each key's value from an AI, and loads existing
 * values from AnalogInputSAL so ValidationAI can test uniqueness. IOValidations and
 * IgnoreCheckPhysicalConnection are set by the caller and read by each ValidationAI during its
 * checks.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    public class ValidationAIs : ValidationListBase<ValidationAI>
    {
        /// <summary>
        /// Module lookup used by ValidationAI.CheckChannelValidation; when it is left null, the
        /// module and channel-range checks are skipped.
        /// </summary>
        public ValidationIOChannels IOValidations;

        public bool IgnoreCheckPhysicalConnection { get; set; }

        public ValidationAIs(CompositionContainer container, ObservableCollection<AI> aiList)
            : base(container, aiList)
        {

        }

        public override void GetListValidations()
        {
            this.AddListValidation<string>("Name", new[] { "Name" });
            this.AddListValidation<int>("AccessId", new[] { "AccessId" });
            // The channel key depends on three properties, so all three are listed.
            this.AddListValidation<string>("IOModuleChannel", new[] { "PhysicalConnectionType", "IOModuleChannel", "IOModuleId" });
        }

        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var vsiEntity = model as AI;

            switch (listKey)
            {
                case "Name":
                    // Names are compared upper-cased and trimmed, matching how stored names are
                    // loaded, so "pump " and "PUMP" count as the same name.
                    return (vsiEntity.Name ?? string.Empty).ToUpper().Trim();
                case "AccessId":
                    return vsiEntity.AccessId;
                case "IOModuleChannel":
                    // OwnPLC keys insert the field unit before the module, giving
                    // type_fieldUnit_module_channel; for example, FieldUnitId 3, module 7 and
                    // channel 4 yield T_3_7_4, where T is the type byte. Other types give
                    // type_module_channel. These formats must match the strings built in
                    // SetListValidationData.
                    if (vsiEntity.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.OwnPLC)
                    {
                        return string.Format("{0}_{1}_{2}", vsiEntity.PhysicalConnectionType.GetValueOrDefault(), vsiEntity.FieldUnitId.ToString() + "_" + vsiEntity.IOModuleId.ToString(), vsiEntity.IOModuleChannel);
                    }
                    else
                    {
                        return string.Format("{0}_{1}_{2}", vsiEntity.PhysicalConnectionType.GetValueOrDefault(), vsiEntity.IOModuleId, vsiEntity.IOModuleChannel);
                    }
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        public override async Task SetListValidationData()
        {
            var sal = new AnalogInputSAL();
            var data = await sal.GetValidationList();
            Dictionary<int, object> nameList = new Dictionary<int, object>();
            Dictionary<int, object> accessIdList = new Dictionary<int, object>();
            foreach (var n in data)
            {
                nameList.Add(n.Id, (n.Name ?? string.Empty).ToUpper().Trim());
                // Access ids that are null, zero or negative are left out, so they never count as
                // duplicates. Dictionary.Add throws if the data holds the same Id twice.
                if (n.AccessId != null && n.AccessId > 0)
                {
                    accessIdList.Add(n.Id, n.AccessId);
                }
            }
            this.SetListValidationData("Name", nameList);
            this.SetListValidationData("AccessId", accessIdList);

            Dictionary<int, object> channelList = new Dictionary<int, object>();
            foreach (var n in sal.IOValidationList)
            {
                string data2;
                if (n.PhysicalConnectionType != IOPhysicalConnectionType.OwnPLC)
                {
                    data2 = string.Format("{0}_{1}_{2}", (byte)n.PhysicalConnectionType, n.ModuleId, n.ChannelIndex);
                }
                else
                {
                    // OwnerId fills the slot that FieldUnitId fills in
                    // GetValidationValueFromModel, so both sides produce equal strings.
                    data2 = string.Format("{0}_{1}_{2}", (byte)n.PhysicalConnectionType, n.OwnerId + "_" + n.ModuleId, n.ChannelIndex);
                }
                var key = n.Id;
                // AI base and virtual AI entries get keys offset into separate negative ranges, so
                // Id 5 becomes -1000005 or -10000005. This keeps them from colliding with each
                // other or with the plain Ids of other types.
                if (n.IOType == ElementTypes.IOAI_Base_Object)
                {
                    key = -1000000 - key;
                }
                else if (n.IOType == ElementTypes.IOVirtualAI_Object)
                {
                    key = -10000000 - key;
                }
                channelList.Add(key, data2);
            }
            this.SetListValidationData("IOModuleChannel", channelList);
        }

    }
}
