/*
 * Builds and fills AI records for a field unit. The plain path sets fixed defaults. The async path
 * first runs those same defaults and then asks a validation list for a Name. CopyFromOther carries
 * sampling, range and unit settings from one AI onto another, and gives the target its own new
 * data logger when the source has one. Because the async SetDefault always calls the plain one
 * first, both creation paths start from identical values.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    /// <summary>
    /// [Export] lets MEF composition supply this factory to classes that import it.
    /// </summary>
    [Export]
    public class AIFactory
    {
        public DefaultsId DefaultId { get; set; }

        /// <summary>
        /// Returns a defaulted AI with no Name; the async overload is the one that fills Name from
        /// the validation list.
        /// </summary>
        public AI CreateAI(int fuId, SlotType fieldUnitType)
        {
            var ai = new AI();
            SetDefault(ai, fuId, fieldUnitType);
            return ai;
        }

        /// <summary>
        /// Copies settings from sourceEntity onto entity but leaves entity's Name and FieldUnitId
        /// alone. Both IOSample objects must be non-null. entity.FieldUnitId should already be set,
        /// because the new logger takes its value.
        /// </summary>
        public void CopyFromOther(AI sourceEntity, AI entity)
        {
            // When the source has no logger, the target keeps whatever DataLogger it already had.
            if (sourceEntity.DataLogger != null)
            {
                var factoryDL = new DataLoggerFactory();
                var dl = new AIDataLogger();
                // The logger is a new object marked Added for TrackableEntities, so saving inserts
                // it instead of sharing or updating the source's logger.
                dl.TrackingState = TrackableEntities.TrackingState.Added;
                dl.AI = entity;
                dl.FieldUnitId = entity.FieldUnitId;
                // The links are set before DataLoggerFactory fills the settings, so the logger
                // already points at its AI and field unit while it is filled.
                factoryDL.CopyFromOther(sourceEntity.DataLogger, dl);
                entity.DataLogger = dl;
            }
            entity.IOSample.DecimalPlaces = sourceEntity.IOSample.DecimalPlaces;
            entity.IOSample.FieldUnitMaximumRange = sourceEntity.IOSample.FieldUnitMaximumRange;
            entity.IOSample.FieldUnitMinimumRange = sourceEntity.IOSample.FieldUnitMinimumRange;
            entity.IOSample.FieldUnitRangeType = sourceEntity.IOSample.FieldUnitRangeType;
            entity.IOSample.Hysteresis = sourceEntity.IOSample.Hysteresis;
            entity.IOSample.NormalMaximumRange = sourceEntity.IOSample.NormalMaximumRange;
            entity.IOSample.NormalMinimumRange = sourceEntity.IOSample.NormalMinimumRange;
            entity.IOSample.RecordHistory = sourceEntity.IOSample.RecordHistory;
            entity.IOSample.ScaledMaximumRange = sourceEntity.IOSample.ScaledMaximumRange;
            entity.IOSample.ScaledMinimumRange = sourceEntity.IOSample.ScaledMinimumRange;
            entity.IOSample.ValidMaximumRange = sourceEntity.IOSample.ValidMaximumRange;
            entity.IOSample.ValidMinimumRange = sourceEntity.IOSample.ValidMinimumRange;
            entity.SampleNumber = sourceEntity.SampleNumber;
            entity.SamplesDelay = sourceEntity.SamplesDelay;
            entity.Unit = sourceEntity.Unit;
        }

        /// <summary>
        /// Overwrites the unit id, sample counts, ranges, Unit and the other fields assigned below,
        /// whatever they held before; Name is not touched. For any input, the field unit range
        /// becomes 800 to 4000, and the scaled, normal and valid ranges become 0 to 100.
        /// </summary>
        public void SetDefault(AI ai, int fuId, SlotType fieldUnitType)
        {
            ai.FieldUnitId = fuId;
            ai.SampleNumber = 3;
            ai.SamplesDelay = 15;
            ai.IOSample.FieldUnitRangeType = 0;
            // Every branch assigns the same 800 to 4000 field unit range, so the slot type does
            // not change the result.
            switch (fieldUnitType)
            {
                case SlotType.CDP:
                case SlotType.Portable:
                case SlotType.dataLogger:
                    ai.IOSample.FieldUnitMinimumRange = 800;
                    ai.IOSample.FieldUnitMaximumRange = 4000;
                    break;
                
                case SlotType.PumpStation:
                case SlotType.PumpStationHQ:
                    ai.IOSample.FieldUnitMinimumRange = 800;
                    ai.IOSample.FieldUnitMaximumRange = 4000;
                    break;
                
                default:
                    ai.IOSample.FieldUnitMinimumRange = 800;
                    ai.IOSample.FieldUnitMaximumRange = 4000;
                    break;
            }
            ai.IOSample.Hysteresis = 0;
            ai.IOSample.RecordHistory = false;
            ai.IOSample.ScaledMinimumRange = 0;
            ai.IOSample.ScaledMaximumRange = 100;
            ai.IOSample.NormalMinimumRange = 0;
            ai.IOSample.NormalMaximumRange = 100;
            ai.IOSample.ValidMinimumRange = 0;
            ai.IOSample.ValidMaximumRange = 100;
            ai.Unit = 700;
        }


        public async Task<AI> CreateAI(int fuId, SlotType fieldUnitType, ValidationAIs validationList, int? fieldUnitAccessId)
        {
            var ai = new AI();
            await SetDefault(ai, fuId, fieldUnitType, validationList, fieldUnitAccessId);
            return ai;
        }

        /// <summary>
        /// Order matters here. The plain defaults run first, then the resource prefix is adjusted
        /// with the access id, and finally the awaited validation list supplies Name. Callers must
        /// await before reading Name.
        /// </summary>
        public async Task SetDefault(AI ai, int fuId, SlotType fieldUnitType, ValidationAIs validationList, int? fieldUnitAccessId)
        {
            SetDefault(ai, fuId, fieldUnitType);
            var newName = IccDictionary.IOConnectionDef_AnalogInputAutoNameStart;
            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);
            ai.Name = await validationList.GetNextEmptyValue(nameof(AI.Name), newName);
        }
    }
}
