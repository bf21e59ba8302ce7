/*
 * Builds and fills AO records for a field unit in the same shape as the AI factory: a plain
 * SetDefault with fixed ranges, plus async overloads that add a Name from a validation list.
 * CopyFromOther copies only IOSample settings and Unit. There are no sample counts or data logger
 * to carry over.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class AOFactory
    {
        public DefaultsId DefaultId { get; set; }

        /// <summary>
        /// Returns a defaulted AO without a Name.
        /// </summary>
        public AO CreateAO(int fuId, SlotType fieldUnitType)
        {
            var ao = new AO();
            SetDefault(ao, fuId, fieldUnitType);
            return ao;
        }

        /// <summary>
        /// The target keeps its own Name and FieldUnitId. Both IOSample objects must be non-null,
        /// because their fields are assigned directly.
        /// </summary>
        public void CopyFromOther(AO sourceEntity, AO entity)
        {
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
            entity.Unit = sourceEntity.Unit;
        }

        /// <summary>
        /// Overwrites the field unit id, ranges, hysteresis, history flag and Unit. For example,
        /// any input yields a field unit range of 800 to 4000 and scaled, normal and valid ranges
        /// of 0 to 100.
        /// </summary>
        public void SetDefault(AO ao, int fuId, SlotType fieldUnitType)
        {
            ao.FieldUnitId = fuId;
            ao.IOSample.FieldUnitRangeType = 0;

            // All three branches assign 800 and 4000, so the slot type has no effect on the range.
            switch (fieldUnitType)
            {
                case SlotType.CDP:
                case SlotType.Portable:
                case SlotType.dataLogger:
                    ao.IOSample.FieldUnitMinimumRange = 800;
                    ao.IOSample.FieldUnitMaximumRange = 4000;
                    break;
                case SlotType.PumpStation:
                case SlotType.PumpStationHQ:
                    ao.IOSample.FieldUnitMinimumRange = 800;
                    ao.IOSample.FieldUnitMaximumRange = 4000;
                    break;
                
                default:
                    ao.IOSample.FieldUnitMinimumRange = 800;
                    ao.IOSample.FieldUnitMaximumRange = 4000;
                    break;
            }
            ao.IOSample.Hysteresis = 0;
            ao.IOSample.RecordHistory = false;
            ao.IOSample.ScaledMinimumRange = 0;
            ao.IOSample.ScaledMaximumRange = 100;
            ao.IOSample.NormalMinimumRange = 0;
            ao.IOSample.NormalMaximumRange = 100;
            ao.IOSample.ValidMinimumRange = 0;
            ao.IOSample.ValidMaximumRange = 100;
            ao.Unit = 700;
        }

        public async Task<AO> CreateAO(int fuId, SlotType fieldUnitType, ValidationAOs validationList, int? fieldUnitAccessId)
        {
            var ao = new AO();
            await SetDefault(ao, fuId, fieldUnitType, validationList, fieldUnitAccessId);
            return ao;
        }

        /// <summary>
        /// The plain defaults run first, then the name prefix is adjusted by the access id, and the
        /// awaited validation list supplies Name last.
        /// </summary>
        public async Task SetDefault(AO ao, int fuId, SlotType fieldUnitType, ValidationAOs validationList, int? fieldUnitAccessId)
        {
            SetDefault(ao, fuId, fieldUnitType);
            var newName = IccDictionary.IOConnectionDef_AnalogOutputAutoNameStart;
            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);
            ao.Name = await validationList.GetNextEmptyValue(nameof(AO.Name), newName);
        }
    }
}
