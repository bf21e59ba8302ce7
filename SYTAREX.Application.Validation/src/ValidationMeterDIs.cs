/*
 * Gathers the stored data that MeterDI validation compares against: names, access ids, channel
 * keys split into a digital and an analog list, and report-table positions, all fetched through
 * MeterDI_SAL. GetListValidations registers each list key with the model properties it depends on,
 * and SetListValidationData loads the stored values. GetValidationValueFromModel builds the
 * model-side value in the same format. The channel and report-table rows come from several element
 * types, so ids of non-meter rows are shifted into separate negative bands before they share one
 * dictionary. Project, IrrProgsList, the ignore flag and IOValidations are exposed as settable
 * properties.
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
    public class ValidationMeterDIs : ValidationListBase<ValidationMeterDI>
    {
        public ValidationMeterDIs(CompositionContainer container, ObservableCollection<MeterDI> meterDIList)
            : base(container, meterDIList)
        {
        }

        public Project Project { get; set; }

        public List<IrrigationProgram> IrrProgsList { get; set; }

        public bool IgnoreCheckPhysicalConnection { get; set; }

        public ValidationIOChannels IOValidations { get; set; }

        /// <summary>
        /// As with names elsewhere, each item needs a distinct Id and a non-null Name, or
        /// Dictionary.Add and ToUpper throw; access ids of 0 or below are left out.
        /// </summary>
        public override async Task SetListValidationData()
        {
            var sal = new MeterDI_SAL();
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

            // Field units and remote field units key a channel by owner and module with no analog
            // flag. Every other connection adds a trailing 1 for AI and AnalogMeter rows and 0
            // otherwise, so a digital and an analog row on module 5, channel 3 under type value 1
            // give "1_5_3_0" and "1_5_3_1".
            var digitalChannels = new Dictionary<int, object>();
            var analogChannels = new Dictionary<int, object>();
            foreach (IOChannelValidationList channel in sal.IOValidationList)
            {
                string key;
                if (channel.PhysicalConnectionType == IOPhysicalConnectionType.FieldUnit)
                {
                    key = string.Format("{0}_{1}_{2}", (byte)channel.PhysicalConnectionType, channel.OwnerId.ToString() + "_" + channel.ModuleId.ToString(), channel.ChannelIndex);
                }
                else if (channel.PhysicalConnectionType == IOPhysicalConnectionType.RemoteFieldUnit)
                {
                    key = string.Format("{0}_{1}_{2}", (byte)channel.PhysicalConnectionType, channel.OwnerId.ToString() + "_" + channel.ModuleId.ToString(), channel.ChannelIndex);
                }
                else
                {
                    bool isAnalog = false;
                    if (channel.IOType == ElementTypes.AnalogMeter || channel.IOType == ElementTypes.AI)
                    {
                        isAnalog = true;
                    }
                    key = string.Format("{0}_{1}_{2}_{3}", (byte)channel.PhysicalConnectionType, channel.ModuleId, channel.ChannelIndex, isAnalog ? "1" : "0");
                }

                // Meter and AnalogMeter rows keep their own Id, while DI, Counter and AI ids move
                // into negative bands. This lets rows from different tables that share an Id get
                // distinct keys, since Dictionary.Add throws on a duplicate. With Id 42, DI gives
                // -1000042, Counter -10000042 and AI -30000042; any other element type is skipped.
                int id = channel.Id;
                if (channel.IOType != ElementTypes.Meter)
                {
                    if (channel.IOType == ElementTypes.DI)
                    {
                        id = -1000000 - id;
                    }
                    else if (channel.IOType == ElementTypes.Counter)
                    {
                        id = -10000000 - id;
                    }
                    else if (channel.IOType == ElementTypes.AI)
                    {
                        id = -30000000 - id;
                    }
                    else if (channel.IOType != ElementTypes.AnalogMeter)
                    {
                        continue;
                    }
                }

                // AI and AnalogMeter rows go to the analog list, and Meter, DI and Counter rows go
                // to the digital list, matching the set that sets the isAnalog flag above.
                if (channel.IOType == ElementTypes.AI || channel.IOType == ElementTypes.AnalogMeter)
                {
                    analogChannels.Add(id, key);
                }
                else
                {
                    digitalChannels.Add(id, key);
                }
            }
            SetListValidationData("IOModuleChannelDI", digitalChannels);
            SetListValidationData("IOModuleChannelAI", analogChannels);

            // Report-table keys join owner, module and channel index. DI and Counter ids use the
            // same negative bands as the channels, Sensor ids use -20000000 (Id 42 becomes
            // -20000042), and every other type keeps its Id, so no row is skipped here.
            var reportTables = new Dictionary<int, object>();
            foreach (IOChannelValidationList row in sal.ReportTableValidationList)
            {
                string key = string.Format("{0}_{1}_{2}", row.OwnerId, (byte)row.ModuleId, row.ChannelIndex);
                int id = row.Id;
                if (row.IOType == ElementTypes.DI)
                {
                    id = -1000000 - id;
                }
                else if (row.IOType == ElementTypes.Counter)
                {
                    id = -10000000 - id;
                }
                else if (row.IOType == ElementTypes.Sensor)
                {
                    id = -20000000 - id;
                }
                reportTables.Add(id, key);
            }
            SetListValidationData("ReportTable", reportTables);
        }

        public override void GetListValidations()
        {
            AddListValidation<string>("Name", new[] { "Name" });
            AddListValidation<int>("AccessId", new[] { "AccessId" });
            AddListValidation<string>("IOModuleChannelDI", new[] { "PhysicalConnectionType", "IOModuleChannel", "IOModuleId" });
            AddListValidation<string>("IOModuleChannelAI", new[] { "PhysicalConnectionType", "IOModuleChannel", "IOModuleId" });
            // Unlike the channel keys, this key doesn't depend on the connection type.
            AddListValidation<string>("ReportTable", new[] { "ReportTable", "ReportTableRow" });
        }

        /// <summary>
        /// Both channel keys are built the same way, taking the analog flag from the model's
        /// AnalogInput, so one model value is checked against both the digital and the analog list.
        /// A model with AnalogInput set, type value 1, module 5 and channel 3 yields "1_5_3_1",
        /// which among stored keys only AI or AnalogMeter rows produce.
        /// </summary>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var meter = model as MeterDI;
            switch (listKey)
            {
                case "Name":
                    return (meter.Name ?? string.Empty).ToUpper();
                case "AccessId":
                    return meter.AccessId;
                case "IOModuleChannelDI":
                    {
                        if (meter.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.FieldUnit)
                        {
                            return string.Format("{0}_{1}_{2}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.FieldUnitId.ToString() + "_" + meter.IOModuleId.ToString(), meter.IOModuleChannel);
                        }
                        if (meter.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.RemoteFieldUnit)
                        {
                            return string.Format("{0}_{1}_{2}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.FieldUnitId.ToString() + "_" + meter.IOModuleId.ToString(), meter.IOModuleChannel);
                        }
                        bool isAnalog = false;
                        if (meter.AnalogInput)
                        {
                            isAnalog = true;
                        }
                        return string.Format("{0}_{1}_{2}_{3}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.IOModuleId, meter.IOModuleChannel, isAnalog ? "1" : "0");
                    }
                case "IOModuleChannelAI":
                    {
                        // Field units and remote field units use the owner-based key; other
                        // connections use the module-based key with an analog flag.
                        if (meter.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.FieldUnit)
                        {
                            return string.Format("{0}_{1}_{2}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.FieldUnitId.ToString() + "_" + meter.IOModuleId.ToString(), meter.IOModuleChannel);
                        }
                        if (meter.PhysicalConnectionType.GetValueOrDefault() == (byte)IOPhysicalConnectionType.RemoteFieldUnit)
                        {
                            return string.Format("{0}_{1}_{2}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.FieldUnitId.ToString() + "_" + meter.IOModuleId.ToString(), meter.IOModuleChannel);
                        }
                        bool isAnalog = false;
                        if (meter.AnalogInput)
                        {
                            isAnalog = true;
                        }
                        return string.Format("{0}_{1}_{2}_{3}", meter.PhysicalConnectionType.GetValueOrDefault(), meter.IOModuleId, meter.IOModuleChannel, isAnalog ? "1" : "0");
                    }
                case "ReportTable":
                    // The model side uses FieldUnitId, ReportTable (0 when null) and
                    // ReportTableRow in the places the stored keys give to owner, module and
                    // channel index, so field unit 7, table 2 and row 4 give "7_2_4".
                    return string.Format("{0}_{1}_{2}", meter.FieldUnitId, meter.ReportTable.GetValueOrDefault(), meter.ReportTableRow.ToString());
                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }
    }
}
