/*
 * Lists the filter programs of one field unit as child branches, each a FilterProgramOPC built
 * from one lookup entry; this branch has no leaves of its own.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    class FilterProgramsOPC : BaseBranch
    {
        private int fieldUnitId;
        /// <summary>
        /// Constructs a new subitem
        /// </summary>
        /// <param name="fieldUnitId"></param>
        public FilterProgramsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            // Returns null on a lookup error. Otherwise it returns one SytarexItemData per lookup
            // entry, in lookup order, carrying its Id, Name and Description; an empty lookup gives
            // an empty list.
            FilterProgramSAL sal = new FilterProgramSAL();
            List<FilterProgramLookupData> lookup = sal.GetLookupSync(fieldUnitId);
            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return null;

            List<SytarexItemData> result = new List<SytarexItemData>();

            foreach (var item in lookup)
            {
                result.Add(new SytarexItemData(item.Id, item.Name, item.Description));
            }

            return result;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            // Every child receives this branch's field unit id together with its own lookup entry.
            return new FilterProgramOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
