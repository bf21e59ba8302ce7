/*
 * Holds list-wide uniqueness data for SensorDI validation. SetListValidationData loads existing
 * names, access ids, IO channel keys and report table keys from SensorDI_SAL into dictionaries
 * keyed by record id, and GetValidationValueFromModel builds the matching value for a model under
 * the same list key. GetListValidations registers those four keys. Each ValidationSensorDI reads
 * IgnoreCheckPhysicalConnection and IOValidations from here, both set by the caller, and calls
 * IsUnique for the IOModuleChannel and ReportTable keys.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validation class to check the values of the sensor DI list.
    /// </summary>
    public class ValidationSensorDIs : ValidationListBase<ValidationSensorDI>
    {
        #region [Constructors]

        /// <summary>
        /// Constructor of ValidationSensorDIs class.
        /// </summary>
        /// <param name="sensorDIList">List type to check validations</param>
        public ValidationSensorDIs(CompositionContainer container, ObservableCollection<SensorDI> sensorDIList) : base(container, sensorDIList)
        {
        }

        #endregion [Constructors]

        #region [Public properties]

        /// <summary>
        /// Auxiliary to ignore check physical connection type.
        /// </summary>
        public bool IgnoreCheckPhysicalConnection { get; set; }

        /// <summary>
        /// Gets or sets the io validations.
        /// </summary>
        /// <value>The io validations.</value>
        public ValidationIOChannels IOValidations { get; set; }

        #endregion [Public properties]

        #region [Public methods]

        /// <summary>
        /// Method to define all list validations needed for the sensor DI list.
        /// </summary>
        public override void GetListValidations()
        {
            // Keys here must match the switch cases in GetValidationValueFromModel, which throws
            // ArgumentOutOfRangeException for any other key, and the names passed to
            // SetListValidationData.
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
            AddListValidation<string>("IOModuleChannel", "PhysicalConnectionType", "IOModuleChannel", "IOModuleId");
            AddListValidation<string>("ReportTable", "ReportTable", "ReportTableRow");
        }

        /// <summary>
        /// Method to get the model property value to be validated by list.
        /// </summary>
        /// <param name="model">Model with property to validate.</param>
        /// <param name="listValidation">List validation to be executed on this property value.</param>
        /// <param name="listKey">Name of the list validation.</param>
        /// <returns>Value of property to be validated.</returns>
        public override object GetValidationValueFromModel(IValidatedModel model,
                                                           IListValidation listValidation,
                                                           string listKey)
        {
            SensorDI sensorDI = model as SensorDI;

            switch (listKey)
            {
                case "Name":
                    // Model names are compared uppercased, with null read as empty; stored names
                    // are uppercased in SetListValidationData.
                    return (sensorDI.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return sensorDI.AccessId;

                case "IOModuleChannel":
                    // Analogic and CANOpenExtension keys include FieldUnitId, so the same module
                    // and channel under different field units stay distinct, while other types key
                    // on type, module and channel only. With FieldUnitId 3, IOModuleId 2 and
                    // channel 5, those two types give type_3_2_5 and the others give type_2_5.
                    if (sensorDI.PhysicalConnectionType == (int)IOPhysicalConnectionType.Analogic) //IO Analogic
                    {
                        return $"{sensorDI.PhysicalConnectionType.GetValueOrDefault()}_{sensorDI.FieldUnitId.ToString() + "_" + sensorDI.IOModuleId.ToString()}_{sensorDI.IOModuleChannel}";
                    }
                    else if(sensorDI.PhysicalConnectionType == (int)IOPhysicalConnectionType.CANOpenExtension) //IO CANOpen
                    {
                        return $"{sensorDI.PhysicalConnectionType.GetValueOrDefault()}_{sensorDI.FieldUnitId.ToString() + "_" + sensorDI.IOModuleId.ToString()}_{sensorDI.IOModuleChannel}";
                    }
                    else
                    {
                        return $"{sensorDI.PhysicalConnectionType.GetValueOrDefault()}_{sensorDI.IOModuleId}_{sensorDI.IOModuleChannel}";
                    }
                case "ReportTable":
                    // The report table key is FieldUnitId, table and row, with a null table read
                    // as 0.
                    return $"{sensorDI.FieldUnitId}_{sensorDI.ReportTable.GetValueOrDefault()}_{sensorDI.ReportTableRow}";

                default:
                    throw new ArgumentOutOfRangeException("listKey");
            }
        }

        /// <summary>
        /// Method to set the data to be validated by list.
        /// </summary>
        public override async Task SetListValidationData()
        {
            // IOValidationList and ReportTableValidationList are read from this same SAL instance
            // after GetValidationList has been awaited.
            SensorDI_SAL sensorDI_SAL = new SensorDI_SAL();
            List<NameAccessValidationList> validationList = await sensorDI_SAL.GetValidationList();
            Dictionary<int, object> namesChecked  = new Dictionary<int, object>();
            Dictionary<int, object> accessIdsChecked = new Dictionary<int, object>();

            foreach (var sensorDI in validationList)
            {
                // Dictionary.Add throws on a repeated Id, so each record id must appear only once
                // in each list.
                namesChecked.Add(sensorDI.Id, sensorDI.Name.ToUpper().Trim());

                // Access ids of zero or below are left out of the uniqueness data.
                if (sensorDI.AccessId > 0)
                    accessIdsChecked.Add(sensorDI.Id, sensorDI.AccessId);
            }

            SetListValidationData("Name", namesChecked);
            SetListValidationData("AccessId", accessIdsChecked);

            Dictionary<int, object> KeyIOAssociation = new Dictionary<int, object>();
            foreach (IOChannelValidationList item in sensorDI_SAL.IOValidationList)
            {
                string keyIO;

                // These keys repeat the shapes built in GetValidationValueFromModel, with OwnerId
                // in place of FieldUnitId, so a model key equal to one of them counts as a
                // duplicate.
                if (item.PhysicalConnectionType == IOPhysicalConnectionType.Analogic)
                {
                    keyIO = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.OwnerId.ToString() + "_" + item.ModuleId.ToString(), item.ChannelIndex);
                }
                else if(item.PhysicalConnectionType == IOPhysicalConnectionType.CANOpenExtension) //IO CANOpen
                {
                    keyIO = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.OwnerId.ToString() + "_" + item.ModuleId.ToString(), item.ChannelIndex);
                }
                else
                {
                    keyIO = string.Format("{0}_{1}_{2}", (byte)item.PhysicalConnectionType, item.ModuleId, item.ChannelIndex);
                }

                // Virtual ids are moved into separate negative ranges to keep them apart from
                // plain ids in one dictionary: VirtualDigital 7 becomes -1000007 and
                // VirtualAnalogic 7 becomes -10000007. Items of any other type except
                // PulseCounting are skipped.
                int id = item.Id;
                if (item.IOType == ElementTypes.VirtualDigital)
                    id = (-1000000) - id;
                else if (item.IOType == ElementTypes.VirtualAnalogic)
                    id = (-10000000) - id;
                else if(item.IOType != ElementTypes.PulseCounting)
                    continue;
                KeyIOAssociation.Add(id, keyIO);
            }

            SetListValidationData("IOModuleChannel", KeyIOAssociation);

            Dictionary<int, object> KeyReportTableAssociation = new Dictionary<int, object>();
            foreach (IOChannelValidationList item in sensorDI_SAL.ReportTableValidationList)
            {
                // This key must line up with the model's ReportTable key, where OwnerId, ModuleId
                // and ChannelIndex here stand for FieldUnitId, ReportTable and ReportTableRow
                // there.
                string keyReportTable = string.Format("{0}_{1}_{2}", item.OwnerId, (byte)item.ModuleId, item.ChannelIndex);

                // Uses the same offsets as above plus VirtualComposite at -20000000; unlike the IO
                // list, every type is kept, and non-virtual ids stay unchanged.
                int id = item.Id;
                if (item.IOType == ElementTypes.VirtualDigital)
                    id = (-1000000) - id;
                else if (item.IOType == ElementTypes.VirtualAnalogic)
                    id = (-10000000) - id;
                else if(item.IOType == ElementTypes.VirtualComposite)
                    id = (-20000000) - id;

                KeyReportTableAssociation.Add(id, keyReportTable);
            }

            SetListValidationData("ReportTable", KeyReportTableAssociation);
        }

        #endregion [Public methods]
    }
}
