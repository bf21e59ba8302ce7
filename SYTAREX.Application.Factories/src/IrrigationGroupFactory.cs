/*
 * Builds irrigation groups for a field unit with default schedule and condition settings. The
 * synchronous SetDefault fills every field except the access id. The async SetDefault calls it and
 * then takes the next access id from the validation list. So the async CreateIrrigationGroup
 * yields a numbered group, while the overload without a list leaves AccessId as a new object has
 * it.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [System.ComponentModel.Composition.Export]
    public class IrrigationGroupFactory
    {
        public async Task<IrrigationGroup> CreateIrrigationGroup(int fuId, ValidationIrrigationGroups validationIrrigationGroups)
        {
            IrrigationGroup group = new IrrigationGroup();

            await SetDefault(group, fuId, validationIrrigationGroups);
            return group;
        }
        public IrrigationGroup CreateIrrigationGroup(int fuId)
        {
            IrrigationGroup irrGroup = new IrrigationGroup();

            SetDefault(irrGroup, fuId);

            return irrGroup;
        }
        public void CopyFromOther(IrrigationGroup source, IrrigationGroup target)
        {
        }
        public void SetDefault(IrrigationGroup irrGroup, int fuId)
        {
            irrGroup.Name = string.Empty;
            irrGroup.FieldUnitId = fuId;
            irrGroup.StartTime = 60;
            irrGroup.StopTime = null;
            irrGroup.StartCondElement = 0;
            // Start, stop and wait conditions each begin switched off, with element 0 and type
            // None attached.
            irrGroup.StartCondElementType = (byte)IccEntityType.None;
            irrGroup.StartCondCheck = (byte)IrrigationGroup.CondCheckTypes.Off;
            irrGroup.StopCondElement = 0;
            irrGroup.StopCondElementType = (byte)IccEntityType.None;
            irrGroup.StopCondCheck = (byte)IrrigationGroup.CondCheckTypes.Off;
            irrGroup.WaitCondElement = 0;
            irrGroup.WaitCondElementType = (byte)IccEntityType.None;
            irrGroup.WaitCondCheck = (byte)IrrigationGroup.CondCheckTypes.Off;
            // Day interval 1, one cycle with no gap between cycles, and the group starts in the
            // Waiting status.
            irrGroup.DayInterval = (byte)1;
            irrGroup.IrrigationDays = 0;
            irrGroup.NumberOfCycles = (byte)1;
            irrGroup.IntervalBetweenCycles = 0;
            irrGroup.ActionOnCommFail = (byte)1;
            irrGroup.IntervalType = (byte)1;
            irrGroup.Group_Status = (byte)IrrigationGroup.GroupStatuses.Waiting;
        }
        public async Task SetDefault(IrrigationGroup irrGroup, int fuId, ValidationIrrigationGroups validationList)
        {
            SetDefault(irrGroup, fuId);
            irrGroup.AccessId = await validationList.GetNextNumber("AccessId");
        }

    }
}
