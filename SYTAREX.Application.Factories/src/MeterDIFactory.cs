/*
 * Creates, defaults and copies MeterDI entities. Both SetDefault and CopyFromOther write through
 * meter.IOSample, so the meter must already hold an IOSample object or a NullReferenceException
 * follows. The async overloads add a generated name from the validation list. CopyFromOther
 * duplicates the sampling ranges and units, and gives the target a new data logger of its own
 * instead of a reference to the source's.
 */
using SYTAREX.Domain;
using System;
using System.ComponentModel.Composition;
using SYTAREX.Application.Validation;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class MeterDIFactory
    {
        public DefaultsId DefaultId { get; set; }
        public SYTAREX.Domain.MeterDI CreateMeterDI(int fuId)
        {
            var newEntity = new SYTAREX.Domain.MeterDI();
            SetDefault(newEntity, fuId);
            return newEntity;
        }

        /// <summary>
        /// Set target.FieldUnitId before calling this, because the new logger copies it from the
        /// target.
        /// </summary>
        public void CopyFromOther(SYTAREX.Domain.MeterDI source, SYTAREX.Domain.MeterDI target)
        {
            // When the source has no logger, target.DataLogger is left as it was.
            if (source.DataLogger != null)
            {
                DataLoggerFactory dataLoggerFactory = new DataLoggerFactory();
                MeterDataLogger meterDataLogger = new MeterDataLogger();
                // A new entity marked Added and linked back to the target, so the target gets a
                // separate logger row; the source's logger is only read from.
                meterDataLogger.TrackingState = TrackableEntities.TrackingState.Added;
                meterDataLogger.Meter = target;
                meterDataLogger.FieldUnitId = target.FieldUnitId;
                dataLoggerFactory.CopyFromOther(source.DataLogger, meterDataLogger);
            
                target.DataLogger = meterDataLogger;
            }

            target.IOSample.DecimalPlaces = source.IOSample.DecimalPlaces;
            target.IOSample.FieldUnitMaximumRange = source.IOSample.FieldUnitMaximumRange;
            target.IOSample.FieldUnitMinimumRange = source.IOSample.FieldUnitMinimumRange;
            target.IOSample.FieldUnitRangeType = source.IOSample.FieldUnitRangeType;
            target.IOSample.Hysteresis = source.IOSample.Hysteresis;
            target.IOSample.NormalMaximumRange = source.IOSample.NormalMaximumRange;
            target.IOSample.NormalMinimumRange = source.IOSample.NormalMinimumRange;
            target.IOSample.RecordHistory = source.IOSample.RecordHistory;
            target.IOSample.ScaledMaximumRange = source.IOSample.ScaledMaximumRange;
            target.IOSample.ScaledMinimumRange = source.IOSample.ScaledMinimumRange;
            target.IOSample.ValidMaximumRange = source.IOSample.ValidMaximumRange;
            target.IOSample.ValidMinimumRange = source.IOSample.ValidMinimumRange;
            target.FlowUnit = source.FlowUnit;
            target.PulseUnit = source.PulseUnit;
            target.VolumeUnit = source.VolumeUnit;
            target.VolumeDecimalPlaces= source.VolumeDecimalPlaces;
            target.IncludeInSum = source.IncludeInSum;
        }

        /// <summary>
        /// Defaults are a raw field unit range of 0 to 32000, with scaled, normal and valid ranges
        /// all 0 to 100. The accumulators and ExtraData start at 0, and IncludeInSum starts true.
        /// Name and VolumeDecimalPlaces are not set here.
        /// </summary>
        public void SetDefault(SYTAREX.Domain.MeterDI meter, int fuId)
        {
            meter.FieldUnitId = fuId;
            meter.IOSample.FieldUnitRangeType = 0;
            meter.IOSample.FieldUnitMinimumRange = 0;
            meter.IOSample.FieldUnitMaximumRange = 32000;
            meter.IOSample.Hysteresis = 0;
            meter.IOSample.RecordHistory = false;
            meter.IOSample.ScaledMinimumRange = 0;
            meter.IOSample.ScaledMaximumRange = 100;
            meter.IOSample.NormalMinimumRange = 0;
            meter.IOSample.NormalMaximumRange = 100;
            meter.IOSample.ValidMinimumRange = 0;
            meter.IOSample.ValidMaximumRange = 100;
            meter.PulseUnit = 0;
            meter.FlowUnit = 0;
            meter.VolumeUnit = 0;
            meter.IncludeInSum = true;
            meter.AccDay = 0;
            meter.AccYesterday = 0;
            meter.AccWeek = 0;
            meter.AccMonth = 0;
            meter.AccYear = 0;
            meter.ExtraData = 0;
        }

        public async Task<SYTAREX.Domain.MeterDI> CreateMeterDI(int fuId, ValidationMeterDIs validationList, int? fieldUnitAccessId)
        {
            var newEntity = new SYTAREX.Domain.MeterDI();
            await SetDefault(newEntity, fuId, validationList, fieldUnitAccessId);
            return newEntity;
        }
        public async Task SetDefault(SYTAREX.Domain.MeterDI meter, int fuId, ValidationMeterDIs validationList, int? fieldUnitAccessId)
        {
            SetDefault(meter, fuId);
            string newNameStart = SYTAREX.Resources.IccDictionary.IOConnectionDef_MeterAutoNameStart;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            // The prefix is adjusted per field unit access before GetNextEmptyValue picks an
            // unused "Name" value from the validation list.
            meter.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }
    }
}
