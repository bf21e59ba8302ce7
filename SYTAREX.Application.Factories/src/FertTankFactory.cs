/*
 * Creates FertTank records for a field unit. The plain FillDefault sets the unit, an empty
 * Description and AccessId 0. The async path runs it, then sets Name from a prefix adjusted by the
 * field unit access id and resolved through the validation list. CopyFromOther carries over only
 * FertTypeId and MinQuantity.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FertTankFactory
    {
        public async Task<FertTank> CreateFertTank(int fieldUnitID, ValidationFertTanks validationList, int? fieldUnitAccessId)
        {
            var fertTank = new FertTank();
            await this.FillDefault(fertTank, fieldUnitID, validationList, fieldUnitAccessId);

            return fertTank;
        }

        public FertTank CreateFertTank(int fieldUnitID)
        {
            var fertTank = new FertTank();
            this.FillDefault(fertTank, fieldUnitID);

            return fertTank;
        }

        /// <summary>
        /// The target's Name, Description, FieldUnitID and AccessId are left unchanged.
        /// </summary>
        public void CopyFromOther(FertTank source, FertTank target)
        {
            target.FertTypeId = source.FertTypeId;
            target.MinQuantity = source.MinQuantity;
        }

        /// <summary>
        /// Runs the plain defaults before the name lookup; the task must be awaited before Name is
        /// read.
        /// </summary>
        public async Task FillDefault(FertTank fertTank, int fieldUnitID, ValidationFertTanks validationList, int? fieldUnitAccessId)
        {
            this.FillDefault(fertTank, fieldUnitID);
            var newName = IccDictionary.Factory_FertTankName;
            newName = ProjectBL.GetNewNameStart(fieldUnitAccessId, newName);
            fertTank.Name = await validationList.GetNextEmptyValue(nameof(fertTank.Name), newName);
        }

        public void FillDefault(FertTank fertTank, int fieldUnitID)
        {
            fertTank.Description = string.Empty;
            fertTank.FieldUnitID = fieldUnitID;
            fertTank.AccessId = 0;
        }
    }
}
