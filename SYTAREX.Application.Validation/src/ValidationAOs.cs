/*
 * Holds the collection-wide data that AO validation uses for uniqueness: the names, access ids and
 * physical channel keys of stored AOs, fetched through AnalogOutputSAL. GetListValidations
 * registers the three list keys with the model properties they depend on, and
 * SetListValidationData loads the stored values for each key. GetValidationValueFromModel builds
 * the matching value from a model in the same format, so the two can be compared. The class also
 * carries the IgnoreCheckPhysicalConnection flag and the IOValidations module lookup that
 * ValidationAO reads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    public class ValidationAOs : ValidationListBase<ValidationAO>
    {
        public ValidationAOs(CompositionContainer container, ObservableCollection<AO> aoList)
            : base(container, aoList)
        {
        }

        public bool IgnoreCheckPhysicalConnection { get; set; }

        public ValidationIOChannels IOValidations { get; set; }

        /// <summary>
        /// Each stored item needs a distinct Id and a non-null Name, since Dictionary.Add and
        /// ToUpper throw otherwise. Names are uppercased and trimmed, and access ids of 0 or below
        /// are left out of the access-id data.
        /// </summary>
        public override async Task SetListValidationData()
        {
            var sal = new AnalogOutputSAL();
            List<NameAccessValidationList> validationList = await sal.GetValidationList();

            var names = new Dictionary<int, object>();
            var accessIds = new Dictionary<int, object>();
            foreach (NameAccessValidationList item in validationList)
            {
                names.Add(item.Id, item.Name.ToUpper().Trim());
                if (item.AccessId > 0)
                {
                    accessIds.Add(item.Id, item.AccessId);
                }
            }
            SetListValidationData("Name", names);
            SetListValidationData("AccessId", accessIds);

            // Keys join the connection type as a number, the module and the channel with
            // underscores, and field-unit keys put the owner id before the module. For example,
            // owner 7, module 2 and channel 3 give "4_7_2_3" under a field-unit type value of 4,
            // while the same module and channel under a type value of 1 give "1_2_3".
            var channels = new Dictionary<int, object>();
            foreach (IOChannelValidationList channel in sal.IOValidationList)
            {
                string key;
                if (channel.PhysicalConnectionType != IOPhysicalConnectionType.FieldUnit)
                {
                    key = string.Format("{0}_{1}_{2}", (byte)channel.PhysicalConnectionType, channel.ModuleId, channel.ChannelIndex);
                }
                else
                {
                    key = string.Format("{0}_{1}_{2}", (byte)channel.PhysicalConnectionType, channel.OwnerId.ToString() + "_" + channel.ModuleId.ToString(), channel.ChannelIndex);
                }
                channels.Add(channel.Id, key);
            }
            SetListValidationData("IOModuleChannel", channels);
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
            AddListValidation<int>("AccessId", new[] { "AccessId" });
            // The channel key depends on all three listed model properties.
            AddListValidation<string>("IOModuleChannel", new[] { "PhysicalConnectionType", "IOModuleChannel", "IOModuleId" });
        }

        /// <summary>
        /// Values must use the same format as SetListValidationData for duplicates to be found. The
        /// name is uppercased, and the channel key uses the nullable type's numeric value (0 when
        /// null), with FieldUnitId in the place the stored keys give to OwnerId. Unknown list keys
        /// throw.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var ao = model as AO;
            switch (listKey)
            {
                case "Name":
                    return (ao.Name ?? string.Empty).ToUpper();
                case "AccessId":
                    return ao.AccessId;
                case "IOModuleChannel":
                    if (ao.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.FieldUnit)
                    {
                        return string.Format("{0}_{1}_{2}", ao.PhysicalConnectionType.GetValueOrDefault(), ao.FieldUnitId.ToString() + "_" + ao.IOModuleId.ToString(), ao.IOModuleChannel);
                    }
                    return string.Format("{0}_{1}_{2}", ao.PhysicalConnectionType.GetValueOrDefault(), ao.IOModuleId, ao.IOModuleChannel);
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
    }
}
