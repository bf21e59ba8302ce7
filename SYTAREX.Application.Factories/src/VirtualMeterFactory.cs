using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class VirtualMeterFactory
    {
        #region Properties

        public DefaultsId DefaultId { get; set; }
        #endregion

        #region LoadValues

        /// <summary>
        /// Returns a meter with defaults applied but no Name; the async overload below also assigns
        /// one.
        /// </summary>
        public VirtualMeter CreateVirtualMeter(int fuId)
        {
            VirtualMeter virtualMeter = new VirtualMeter();
            SetDefault(virtualMeter, fuId);
            return virtualMeter;
        }

        public void CopyFromOther(VirtualMeter source, VirtualMeter target)
        {
            // When the source has no data logger, the target's current DataLogger is left
            // unchanged.
            if (source.DataLogger != null)
            {
                DataLoggerFactory dataLoggerFactory = new DataLoggerFactory();
                VirtualMeterDataLogger newDataLogger = new VirtualMeterDataLogger();
                // The copy is a separate entity marked Added, so it is tracked as a new record
                // rather than shared with the source.
                newDataLogger.TrackingState = TrackableEntities.TrackingState.Added;
                newDataLogger.VirtualMeter = target;
                // Reads the target's FieldUnitId, so that value should already be set on the
                // target before this call.
                newDataLogger.FieldUnitId = target.FieldUnitId;
                dataLoggerFactory.CopyFromOther(source.DataLogger, newDataLogger);
                target.DataLogger = newDataLogger;
            }

            // Only ranges, hysteresis, history and unit settings are copied; the target's Name,
            // FieldUnitId and accumulated totals keep their current values.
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
            target.VolumeDecimalPlaces = source.VolumeDecimalPlaces;
            target.IncludeInSum = source.IncludeInSum;
        }

        #endregion

        #region Defect

        public void SetDefault(VirtualMeter virtualMeter, int fuId)
        {
            virtualMeter.FieldUnitId = fuId;
            // The raw field-unit range defaults to 0..32000, while the scaled, normal and valid
            // ranges all default to 0..100.
            virtualMeter.IOSample.FieldUnitRangeType = 0;

            virtualMeter.IOSample.FieldUnitMinimumRange = 0;
            virtualMeter.IOSample.FieldUnitMaximumRange = 32000;
            virtualMeter.IOSample.Hysteresis = 0;
            virtualMeter.IOSample.RecordHistory = false;

            virtualMeter.IOSample.ScaledMinimumRange = 0;
            virtualMeter.IOSample.ScaledMaximumRange = 100;
            virtualMeter.IOSample.NormalMinimumRange = 0;
            virtualMeter.IOSample.NormalMaximumRange = 100;
            virtualMeter.IOSample.ValidMinimumRange = 0;
            virtualMeter.IOSample.ValidMaximumRange = 100;

            virtualMeter.PulseUnit = (int)Unit.Units.Liter1;
            virtualMeter.FlowUnit = (int)Unit.Units.LiterPerSecond;
            virtualMeter.VolumeUnit = (int)Unit.Units.CubicMeter;
            virtualMeter.IncludeInSum = true;
            // Accumulated day, week, month and year totals start at zero.
            virtualMeter.AccDay = 0;
            virtualMeter.AccWeek = 0;
            virtualMeter.AccMonth = 0;
            virtualMeter.AccYear = 0;
        }

        public async Task<VirtualMeter> CreateVirtualMeter(int fuId, ValidationVirtualMeters validationList, int? fieldUnitAccessId)
        {
            var virtualMeter = new VirtualMeter();
            await SetDefault(virtualMeter, fuId, validationList, fieldUnitAccessId);
            return virtualMeter;
        }

        public async Task SetDefault(VirtualMeter virtualMeter, int fuId, ValidationVirtualMeters validationList, int? fieldUnitAccessId)
        {
            // Applies the fixed defaults first, so the Name set below is the only extra value.
            SetDefault(virtualMeter, fuId);

            var newNameStart = SytarexDictionary.IOConnectionDef_VirtualMeterAutoNameStart;
            // The dictionary prefix may be replaced by a project-specific one based on
            // fieldUnitAccessId, which may be null.
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            // Gets the first Name value built from this prefix that is not already in use; the
            // property name string selects which field the validation list checks.
            virtualMeter.Name = await validationList.GetNextEmptyValue(nameof(virtualMeter.Name), newNameStart);
        }
        #endregion
    }
}
