/*
 * Lists the internal flags of one field unit as child branches, each an InternalFlagOPC built from
 * one lookup entry; this branch has no leaves of its own.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    class InternalFlagsOPC : BaseBranch
    {
        private int fieldUnitId;
        /// <summary>
        /// Constructs a new subitem
        /// </summary>
        /// <param name="fieldUnitId"></param>
        public InternalFlagsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            // Returns null on a lookup error. Otherwise it returns one SytarexItemData per entry,
            // in lookup order, with its Id, Name and Description; an empty lookup gives an empty
            // list.
            DummyFlagSAL sal = new DummyFlagSAL();
            List<LookupData> lookup = sal.GetLookupSync(fieldUnitId);
            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return null;

            List<SytarexItemData> result = new List<SytarexItemData>();

            foreach (var item in lookup)
            {
                SytarexItemData itemData = new SytarexItemData(item.Id, item.Name, item.Description);
                result.Add(itemData);
            }

            return result;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            // Each child shares this branch's field unit id and gets its own lookup entry.
            return new InternalFlagOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
