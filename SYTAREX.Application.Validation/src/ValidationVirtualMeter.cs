/*
 * Validates VirtualMeter models together with the list that owns them. ValidationVirtualMeter
 * checks name and access id, the pulse and volume units, the sample ranges and decimal places. It
 * then checks that at least one inlet meter exists and that irrigation programs on the same main
 * line stay within the pulse limit. Last come the optional data logger, report-table uniqueness
 * and location. It depends on its ValidationList being a ValidationVirtualMeters, which provides
 * the irrigation programs and uniqueness data. That list registers Name, AccessId and ReportTable
 * checks and loads existing values from the service, in the same three-part form it reads from a
 * model.
 */
namespace SYTAREX.Application.Validation
{
    using SYTAREX.Application;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Resources;
    using SYTAREX.Service.Interfaces;
    using SYTAREX.Service.Interfaces.DataEntities;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using SYTAREX.Application.Validation.IODef;

    public class ValidationVirtualMeter : ValidationBase
    {
        #region public enums

        public enum ValidationProperty
        {
            PulseUnit,
            FieldUnitRange,
            ScaledRange,
            NormalRange,
            ValidRange,
            DecimalPlaces,
            VolumeUnit,
            InOutList,
            DataLogger,
        }
        #endregion

        public override async Task CheckValidity()
        {
            // If Id = 0, check name validity and format
            var virtualMeter = Model as VirtualMeter;
            await CheckName(virtualMeter.Name, true);
            await CheckAccessID(virtualMeter.AccessId);

            // A null PulseUnit is looked up as unit 0. A unit the cache cannot find is reported as
            // an empty value.
            var unitPulse = CacheData.Cache.GetUnit(virtualMeter.PulseUnit ?? 0);
            if (unitPulse == null)
            {
                SetErrorValidation(ValidationProperty.PulseUnit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }

            var unitVolume = CacheData.Cache.GetUnit(virtualMeter.VolumeUnit);
            if (unitVolume == null)
            {
                SetErrorValidation(ValidationProperty.VolumeUnit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
            }

            // Check field and scale unit ranges
            if (virtualMeter.IOSample.ScaledMinimumRange >= virtualMeter.IOSample.ScaledMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ScaledRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            // Check field and normal ranges
            if (virtualMeter.IOSample.NormalMinimumRange >= virtualMeter.IOSample.NormalMaximumRange)
            {
                SetErrorValidation(ValidationProperty.NormalRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            // Check field and valid ranges
            if (virtualMeter.IOSample.ValidMinimumRange >= virtualMeter.IOSample.ValidMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ValidRange.ToString(), SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            CheckDataLoggerRanges(
                virtualMeter.IOSample.NormalMinimumRange, virtualMeter.IOSample.NormalMaximumRange,
                virtualMeter.IOSample.ValidMinimumRange, virtualMeter.IOSample.ValidMaximumRange,
                virtualMeter.IOSample.ScaledMinimumRange, virtualMeter.IOSample.ScaledMaximumRange);

            // Decimal Places        
            if (virtualMeter.IOSample.DecimalPlaces < 0 || virtualMeter.IOSample.DecimalPlaces > 15)
            {
                SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(), string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));
            }

            // Check IO properties
            var existInlet = false;
            // At least one entry must be an inlet. An empty collection, or one with only outlets,
            // gives the InOutList error.
            foreach (var inoutmeter in virtualMeter.VirtualMeterInletOutletMeters)
            {
                if (inoutmeter.IsInlet)
                {
                    existInlet = true;
                }
            }

            if (existInlet == false)
            {
                SetErrorValidation(ValidationProperty.InOutList.ToString(), SytarexDictionary.IODef_NotValid);
            }

            // This is a hard cast: the validator must be owned by a ValidationVirtualMeters, or it
            // throws InvalidCastException. A null ValidationList leaves list null, and the next
            // check then throws.
            var list = (ValidationVirtualMeters)ValidationList;
            // Check that IP's can handle this flow range
            if (unitPulse != null && unitVolume != null && list.IrrProgsList != null)
            {
                // The flow-range check runs only for meters owned by a main line, and only when
                // both units resolved and the list holds programs.
                if (virtualMeter.OwnerType == (int)IccEntityType.MainLine)
                {
                    var mlid = virtualMeter.OwnerID;
                    // Program quantities are converted from the unit with id 6 into the pulse
                    // unit.
                    var irrigunit = CacheData.Cache.GetUnit(6);
                    foreach (var ip in list.IrrProgsList)
                    {
                        if (mlid > 0 && ip.MainLineId == mlid && ip.IrrigationBasis == (int)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            // The converted pulse count is truncated to int and must not exceed
                            // 65535. For example, a program needing 70000 pulses fails. The
                            // message then gives 65535 pulses, converted into the volume unit, as
                            // the largest allowed quantity.
                            var quant = (int)UnitBL.Convert(irrigunit, unitPulse, ip.ActualWaterQuantity ?? 0);
                            if (quant > 65535)
                            {
                                var maxvolumeprogram = UnitBL.Convert(unitPulse, unitVolume,
                                        65535d);
                                SetErrorValidation(ValidationProperty.PulseUnit.ToString(),
                                        string.Format(SytarexDictionary.IrrigationProgramDef_WaterQuantityRangeProblem, ip.Name, maxvolumeprogram, unitVolume.Abbreviation));
                                // Stops at the first offending program, so at most one such error
                                // is added per meter.
                                break;
                            }
                        }
                    }
                }
            }

            if (virtualMeter.DataLogger != null)
            {
                Dictionary<string, string> sampleErrors;
                // The data logger is checked against FlowUnit rather than the pulse or volume
                // unit, with null passed as 0.
                bool validateDataLogger = ValidationDatalogger.Validate(virtualMeter.DataLogger, virtualMeter.IOSample,
                  virtualMeter.FlowUnit ?? 0, out sampleErrors);
                if (!validateDataLogger)
                {
                    // Each logger error is added under DataLogger and again under DataLogger_
                    // followed by the field key.
                    foreach (var element in sampleErrors.Keys)
                    {
                        var msg = sampleErrors[element];
                        SetErrorValidation(ValidationProperty.DataLogger.ToString(), msg);
                        SetErrorValidation("DataLogger_" + element, msg);
                    }
                }
            }

            // Only a positive report table is checked. IsUnique compares the key that
            // GetValidationValueFromModel builds; for example, FieldUnitId 4, ReportTable 2 and
            // row 5 give "4_2_5".
            if ((virtualMeter.ReportTable ?? 0) > 0)
            {
                if (!await list.IsUnique(Model, "ReportTable"))
                {
                    SetErrorValidation("ReportTable", SytarexDictionary.Messages_ErrorDuplicateValue);
                }
            }

            ValidateGISData(virtualMeter.Latitude, virtualMeter.Longitude, virtualMeter.Zoom);
        }

        /// <summary>
        /// Registers the inlet/outlet collection by name with the base class's monitoring.
        /// </summary>
        public override void SetPropertiesToMonitor()
        {
            RegisterPropertiesToMonitor("VirtualMeterInletOutletMeters");
        }

        /// <summary>
        /// Maps error keys to display labels. InOutList, DataLogger, ReportTable and unparsable
        /// strings give an empty string.
        /// </summary>
        protected override string GetSpecificPropertyName(string property)
        {
            ValidationProperty prop;
            if (Enum.TryParse(property, out prop))
            {
                switch (prop)
                {
                    case ValidationProperty.PulseUnit:
                        return SytarexDictionary.PulseUnit;

                    case ValidationProperty.FieldUnitRange:
                        return SytarexDictionary.FieldUnitRange;

                    case ValidationProperty.ScaledRange:
                        return SytarexDictionary.ScaleRange;

                    case ValidationProperty.NormalRange:
                        return SytarexDictionary.NormalRange;

                    case ValidationProperty.ValidRange:
                        return SytarexDictionary.ValidRange;

                    case ValidationProperty.DecimalPlaces:
                        return SytarexDictionary.DecimalPlaces;

                    case ValidationProperty.VolumeUnit:
                        return SytarexDictionary.VolumeUnit;
                }
            }
            return string.Empty;
        }
    }

    public class ValidationVirtualMeters : ValidationListBase<ValidationVirtualMeter>
    {
        #region public constructors

        public ValidationVirtualMeters(CompositionContainer container, ObservableCollection<VirtualMeter> VirtualMeters)
            : base(container, VirtualMeters)
        {
        }

        #endregion

        /// <summary>
        /// Holds the irrigation programs used by the flow-range check in ValidationVirtualMeter. If
        /// left null, that check is skipped.
        /// </summary>
        public List<IrrigationProgram> IrrProgsList { get; set; }

        #region Model and DB Data

        public Project Project { get; set; }

        /// <summary>
        /// Method to set the different list validations this class will manage
        /// </summary>
        public override void GetListValidations()
        {
            AddListValidation<string>("Name", "Name");
            AddListValidation<int>("AccessId", "AccessId");
            // ReportTable is registered together with ReportTableRow, the row that forms the last
            // part of its key.
            AddListValidation<string>("ReportTable", "ReportTable", "ReportTableRow");
        }

        /// <summary>
        /// Gets the value in the DB Model for the corresponding list validation type and key value
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public override object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var vm = model as VirtualMeter;

            switch (listKey)
            {
                case "Name":
                    return (vm.Name ?? string.Empty).ToUpper();

                case "AccessId":
                    return vm.AccessId;

                case "ReportTable":
                    // A null report table becomes 0 in the key, so FieldUnitId 4 and row 5 give
                    // "4_0_5".
                    return string.Format("{0}_{1}_{2}", vm.FieldUnitId, vm.ReportTable ?? 0, vm.ReportTableRow);
            }

            throw new ArgumentOutOfRangeException("listKey");
        }

        /// <summary>
        /// Set the validation needed data to be compared against
        /// </summary>
        /// <returns></returns>
        public override async Task SetListValidationData()
        {
            var service = new VirtualMeterSAL();
            List<NameAccessValidationList> validationsList = await service.GetValidationList();

            var namesList = new Dictionary<int, object>();
            var accessIDList = new Dictionary<int, object>();
            foreach (var item in validationsList)
            {
                // Entries are keyed by record Id, with names upper-cased and trimmed.
                // Dictionary.Add throws on a repeated Id.
                namesList.Add(item.Id, item.Name.ToUpper().Trim());
                if (item.AccessId > 0)
                {
                    // Zero or negative access ids are not stored, so they never count as used.
                    accessIDList.Add(item.Id, item.AccessId);
                }
            }

            SetListValidationData("Name", namesList);
            SetListValidationData("AccessId", accessIDList);

            var reportTableList = new Dictionary<int, object>();
            foreach (var validationItem in service.ReportTableValidationList)
            {
                // Each stored entry becomes OwnerId_ModuleId_ChannelIndex, with the module id cast
                // to byte before formatting.
                var cht = string.Format("{0}_{1}_{2}", validationItem.OwnerId, (byte)validationItem.ModuleId, validationItem.ChannelIndex);
                var id = validationItem.Id;
                // Ids of three IO types are moved into negative ranges, so they cannot equal a
                // positive id of another type in the same map. For example, id 12 becomes -1000012
                // for a basic stations module, -10000012 for an Ethernet gateway and -20000012 for
                // an informer module. Other types keep 12.
                if (validationItem.IOType == ElementTypes.BasicStationsModule)
                {
                    id = -1000000 - id;
                }
                else if (validationItem.IOType == ElementTypes.EthernetGateway)
                {
                    id = -10000000 - id;
                }
                else if (validationItem.IOType == ElementTypes.InformerModule)
                {
                    id = -20000000 - id;
                }
                // Dictionary.Add throws if two entries end up with the same id.
                reportTableList.Add(id, cht);
            }
            SetListValidationData("ReportTable", reportTableList);
        }

        #endregion
    }
}
