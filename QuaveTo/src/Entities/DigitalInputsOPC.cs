/*
 * Lists the digital inputs of one field unit as child branches, each built as a DigitalInputOPC
 * for the same field unit; this branch has no sub-types and no leaves.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    class DigitalInputsOPC : BaseBranch
    {
        int fieldUnitId;
        public DigitalInputsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            DigitalInputSAL digitalInputSAL = new DigitalInputSAL();
            var digitalInputs = digitalInputSAL.GetLookupDIsInFieldUnitSync(fieldUnitId);

            // Any service error returns null, so BaseBranch retries once and then treats the
            // lookup as unavailable.
            if (digitalInputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return null;

            var list = new List<SytarexItemData>();
            foreach (var DIData in digitalInputs)
            {
                list.Add(new SytarexItemData(DIData.Id, DIData.Name, DIData.Description));
            }

            return list;
        }

        /// <summary>
        /// Returning null means a registered sub-type could never be entered.
        /// </summary>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return new DigitalInputOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
