/*
 * Creates digital-input sensors with default sampling ranges and copies sampling settings from one
 * sensor to another. Both create overloads build a new SensorDI and run the synchronous
 * SetDefault, which assigns the field unit id, the range defaults and the Percent unit. The async
 * overload then adds a name from the validation list, using a prefix adjusted by
 * ProjectBL.GetNewNameStart. CopyFromOther gives the target its own copy of the source's data
 * logger, then transfers the IOSample ranges and the unit.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class SensorDIFactory
    {
        #region Properties
        public DefaultsId DefaultId { get; set; }
        #endregion


        public SensorDI CreateSensorDI(int fuId)
        {
            var sensor = new SensorDI();

            SetDefault(sensor, fuId);
            return sensor;
        }

        /// <summary>
        /// Name and FieldUnitId are not transferred, so the target should already belong to its
        /// field unit before the copy. With no source logger, the target's DataLogger is left as it
        /// was.
        /// </summary>
        public void CopyFromOther(SensorDI source, SensorDI target)
        {
            if (source.DataLogger != null)
            {
                // A new logger is built instead of reusing source.DataLogger, so the two sensors
                // never share one logger object. It is marked Added so it is stored as a new row,
                // and DataLoggerFactory fills in its settings.
                DataLoggerFactory factory = new DataLoggerFactory();
                SensorDataLogger dl = new SensorDataLogger();
                dl.TrackingState = TrackableEntities.TrackingState.Added;
                dl.Sensor = target;
                // The value is read from the target at this moment, so the target's FieldUnitId
                // must be set before the copy or the logger gets the unset value.
                dl.FieldUnitId = target.FieldUnitId;
                factory.CopyFromOther(source.DataLogger, dl);
                target.DataLogger = dl;
            }

            // Both IOSample objects must already exist. DecimalPlaces is copied even though
            // SetDefault never sets it.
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

            target.Unit = source.Unit;
        }

        #region Set Default

        public void SetDefault(SensorDI sensor, int fuId)
        {
            sensor.FieldUnitId = fuId;

            // Defaults are a field-unit span of 0 to 32000 and scaled, normal and valid spans of 0
            // to 100, with no hysteresis and no history recording.
            sensor.IOSample.FieldUnitRangeType = 0;
            sensor.IOSample.FieldUnitMinimumRange = 00.00;
            sensor.IOSample.FieldUnitMaximumRange = 32000;
            sensor.IOSample.Hysteresis = 0.00;
            sensor.IOSample.RecordHistory = false;
            sensor.IOSample.ScaledMinimumRange = 0.00;
            sensor.IOSample.ScaledMaximumRange = 100.00;
            sensor.IOSample.NormalMinimumRange = 0.00;
            sensor.IOSample.NormalMaximumRange = 100.00;
            sensor.IOSample.ValidMinimumRange = 0.00;
            sensor.IOSample.ValidMaximumRange = 100.00;
            // Unit is a nullable int, so the enum value is cast to int? on assignment.
            sensor.Unit = (int?)Unit.Units.Percent;
        }

        public async Task<SensorDI> CreateSensorDI(int fuId, ValidationSensorDIs validationList, int? fieldUnitAccessId)
        {
            var di = new SensorDI();
            await SetDefault(di, fuId, validationList, fieldUnitAccessId);
            return di;
        }

        /// <summary>
        /// The synchronous defaults run first; only the name lookup is awaited.
        /// </summary>
        public async Task SetDefault(SensorDI sensor, int fuId, ValidationSensorDIs validationList, int? fieldUnitAccessId)
        {
            SetDefault(sensor, fuId);
            var newNameStart = SytarexDictionary.IOConnectionDef_SensorAutoNameStart;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            sensor.Name = await validationList.GetNextEmptyValue("Name", newNameStart);
        }
        #endregion
    }
}
