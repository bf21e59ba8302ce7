/*
 * Lists the pumps of one field unit and turns each one into a child FertPumpOPC branch that
 * receives that unit's id.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    class FertPumpsOPC : BaseBranch
    {
        private int fieldUnitId;
        public FertPumpsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }
        /// <summary>
        /// Returns null on a service error; otherwise it returns one item per pump carrying its Id,
        /// Name and Description, and each item is passed to CreateChildBranch.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            FertPumpSAL sal = new FertPumpSAL();
            var pumps = sal.GetLookupSync(fieldUnitId);

            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.Success)
                return null;

            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach (var item in pumps)
            {
                items.Add(new SytarexItemData(item.Id, item.Name, item.Description));
            }

            return items;
        }
        protected override BaseBranch CreateSubItemType(string branch) { return null; }
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return new FertPumpOPC(fieldUnitId, lookup);
        }
        /// <summary>
        /// This branch has no leaves of its own.
        /// </summary>
        protected override void LoadLeaves() { }
    }
}
