/*
 * Lists the logic flags of one field unit as branch items and builds a LogicFlagOPC child for each
 * one. GetSytarexItems fetches lookup rows for the field unit id held since construction and
 * copies Id, Name and Description into SytarexItemData. CreateChildBranch passes that id and one
 * item on, so every child works on the same field unit.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class LogicFlagsOPC : BaseBranch
    {
        private int fieldUnitId;
        public LogicFlagsOPC(int fieldUnitId) : base()
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            LogicFlagSAL sal = new LogicFlagSAL();
            List<SYTAREX.Application.LookupData> lookups = sal.GetLookupSync(fieldUnitId);
            // A nonzero ErrorCode yields null instead of a partial or empty list; a field unit
            // with no flags gives an empty list.
            if (sal.ErrorCode != 0) return null;

            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach (var lookup in lookups)
            {
                var item = new SytarexItemData(lookup.Id, lookup.Name, lookup.Description);
                items.Add(item);
            }
            return items;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return new LogicFlagOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
            throw new NotImplementedException();
        }
    }
}
