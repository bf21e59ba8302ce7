/*
 * Lists the main lines of one field unit as branch items and builds a MainLineOPC child for each
 * one. GetSytarexItems fetches lookup rows for the stored field unit id and copies Id, Name and
 * Description into SytarexItemData. CreateChildBranch passes that id and one item to each child.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class MainLinesOPC : BaseBranch
    {
        private int fieldUnitId;
        public MainLinesOPC(int fieldUnitId) : base()
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            MainLineSAL sal = new MainLineSAL();
            List<MainLineLookupData> items = sal.GetLookupSync(fieldUnitId);
            // A nonzero ErrorCode yields null rather than an empty list, so a failed fetch stays
            // distinct from a field unit that has no main lines.
            if (sal.ErrorCode != 0) return null;

            List<SytarexItemData> lookups = new List<SytarexItemData>();
            foreach (var item in items)
            {
                lookups.Add(new SytarexItemData(item.Id, item.Name, item.Description));
            }
            return lookups;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return new MainLineOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
            throw new NotImplementedException();
        }
    }
}
