/*
 * Builds and fills LogicFlag entities for a field unit. The synchronous CreateLogicFlag and
 * SetDefault set only the field unit link, RecordHistory and RemainingStabilityTime. The async
 * pair runs those first, then takes the next free name from the validation list using a localized
 * prefix, and sets both stability times to 10. CopyFromOther copies condition and timing settings
 * between two existing flags.
 */
using SYTAREX.Domain;
using System.ComponentModel.Composition;
using SYTAREX.Application.Validation;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class LogicFlagFactory
    {
        public DefaultsId DefaultId { get; set; }

        public SYTAREX.Domain.LogicFlag CreateLogicFlag(int fuId)
        {
            var newEntity = new SYTAREX.Domain.LogicFlag();
            SetDefault(newEntity, fuId);
            return newEntity;
        }

        /// <summary>
        /// Copies configuration only: FieldUnitId and Name are not written, so the target keeps its
        /// own field unit and name.
        /// </summary>
        public void CopyFromOther(Domain.LogicFlag source, Domain.LogicFlag target)
        {
            target.Condition1Element = source.Condition1Element;
            target.Condition1Operand = source.Condition1Operand;
            target.Condition1Relation = source.Condition1Relation;
            target.Condition1StateValue = source.Condition1StateValue;
            target.Condition1Type = source.Condition1Type;
            target.Condition1Value = source.Condition1Value;

            target.Condition2Element = source.Condition2Element;
            target.Condition2Operand = source.Condition2Operand;
            target.Condition2Relation = source.Condition2Relation;
            target.Condition2StateValue = source.Condition2StateValue;
            target.Condition2Type = source.Condition2Type;
            target.Condition2Value = source.Condition2Value;

            target.Condition3Element = source.Condition3Element;
            target.Condition3Relation = source.Condition3Relation;
            target.Condition3StateValue = source.Condition3StateValue;
            target.Condition3Type = source.Condition3Type;
            target.Condition3Value = source.Condition3Value;

            target.IsBurst = source.IsBurst;
            target.OffStabilityTime = source.OffStabilityTime;
            target.OnStabilityTime = source.OnStabilityTime;
            target.RemainingStabilityTime = source.RemainingStabilityTime;
            target.RecordHistory = source.RecordHistory;
        }

        public void SetDefault(SYTAREX.Domain.LogicFlag logicFlag, int fuId)
        {
            logicFlag.FieldUnitId = fuId;
            logicFlag.RecordHistory = false;
            logicFlag.RemainingStabilityTime = 0;
        }

        public async Task<SYTAREX.Domain.LogicFlag> CreateLogicFlag(int fuId, ValidationLogicFlags validationList, int? fieldUnitAccessId)
        {
            var newEntity = new SYTAREX.Domain.LogicFlag();
            await SetDefault(newEntity, fuId, validationList, fieldUnitAccessId);
            return newEntity;
        }

        public async Task SetDefault(SYTAREX.Domain.LogicFlag logicFlag, int fuId, ValidationLogicFlags validationList, int? fieldUnitAccessId)
        {
            SetDefault(logicFlag, fuId);
            string newNameStart = SYTAREX.Resources.IccDictionary.IOConnectionDef_LogFlagAutoNameStart;
            newNameStart = ProjectBL.GetNewNameStart(fieldUnitAccessId, newNameStart);
            // The prefix is first adjusted by ProjectBL.GetNewNameStart for the given field unit
            // access. GetNextEmptyValue then supplies an unused "Name" value based on that prefix,
            // and the flag has no name assigned until this await completes.
            logicFlag.Name = await validationList.GetNextEmptyValue("Name", newNameStart);

            // Only the async path sets the stability times; flags from the synchronous
            // CreateLogicFlag keep the type's default values for these two properties.
            logicFlag.OnStabilityTime = 10;
            logicFlag.OffStabilityTime = 10;
        }
    }
}
