/*
 * Creates irrigation programs for a field unit, fills their defaults, copies selected settings
 * between programs and links a program to a group. The synchronous SetDefault sets every field
 * except the name. The async overload also sets a name from the validation list, starting from a
 * dictionary prefix that ProjectBL adjusts for the field unit access id. The async
 * CreateIrrigationProgram can reset a caller-supplied program instead of a new one.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using System;

namespace SYTAREX.Application.Factories
{
    [System.ComponentModel.Composition.Export]
    public class IrrigationProgramFactory
    {
        /// <summary>
        /// Copies only burst mode, main line and irrigation basis; the group's burst flag is copied
        /// only when both programs already have a group.
        /// </summary>
        public void CopyFromOther(IrrigationProgram source, IrrigationProgram target)
        {
            target.IsBurst = source.IsBurst;
            if (target.IrrigationGroup != null && source.IrrigationGroup != null)
            {
                target.IrrigationGroup.IsBurst = source.IrrigationGroup.IsBurst;
            }
            target.MainLineId = source.MainLineId;
            target.IrrigationBasis = source.IrrigationBasis;
        }
        public void SetDefault(IrrigationProgram irrProgram, int fuId)
        {
            irrProgram.Description = string.Empty;
            irrProgram.FieldUnitId = fuId;
            irrProgram.MainLineId = 0;
            irrProgram.WaterValvesListIndex = 0;
            irrProgram.FertValvesListIndex = 0;
            irrProgram.IrrigationBasis = (byte)1;
            irrProgram.WaterQuantity = 0;
            irrProgram.ActualWaterQuantity = 0;
            irrProgram.UserFactor = 100;
            irrProgram.PostFert = 0;
            irrProgram.ProgramStopTime = null;
            irrProgram.Active = true;
            // Burst mode is also set on the linked group when one is attached.
            irrProgram.IsBurst = true;
            if (irrProgram.IrrigationGroup != null)
            {
                irrProgram.IrrigationGroup.IsBurst = true;
            }
            irrProgram.StopIrrUnopenFert = true;
            irrProgram.SupportFertFactor = false;
            irrProgram.HighFlowPercent = 25;
            irrProgram.LowFlowPercent = 25;
            irrProgram.ControlType = 0;
            if (CommonBL.IsStandalone || CommonBL.IsTerminal)
            {
                irrProgram.ControlType = 0;
            }
            irrProgram.Program_Status = (byte)IrrigationProgram.ProgramStatuses.Ready;

        }

        public async Task SetDefault(IrrigationProgram irrProgram, int fuId, ValidationIrrigationPrograms validationList, int? fieldUnitAccessId)
        {
            SetDefault(irrProgram, fuId);
            string newName = Resources.SytarexDictionary.IrrigationProgramDef_NewName;

            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);
            irrProgram.Name = await validationList.GetNextEmptyValue("Name", newName);
        }

        /// <summary>
        /// Links the two only when both are non-null and the program has no group yet; otherwise
        /// nothing changes, so a program already in a group is never moved. On linking, the program
        /// joins the group's list and the group is set on the program, keeping both sides in step.
        /// </summary>
        public void AssignGroup(IrrigationProgram program, IrrigationGroup group)
        {
            if (group == null)
                return;

            if (program == null)
                return;

            if (program.IrrigationGroup != null)
                return;

            group.IrrigationPrograms.Add(program);
            program.IrrigationGroup = group;
        }
        public IrrigationProgram CreateIrrigationProgram(int fuId)
        {
            IrrigationProgram irrProgram = new IrrigationProgram();

            SetDefault(irrProgram, fuId);

            return irrProgram;
        }
        public async Task<IrrigationProgram> CreateIrrigationProgram(int fuId, ValidationIrrigationPrograms progValidationList, IrrigationProgram irrProgram, int? fieldUnitAccessId)
        {
            if (irrProgram == null)
            {
                irrProgram = new IrrigationProgram();
            }
            await SetDefault(irrProgram, fuId, progValidationList, fieldUnitAccessId);
            return irrProgram;
        }
    }
}
