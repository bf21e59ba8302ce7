/*
 * Lists the irrigation programs of one field unit as branch items and builds an
 * IrrigationProgramOPC child for each one. GetSytarexItems fetches lookup rows for the field unit
 * id given to the constructor and copies Id, Name and Description into SytarexItemData.
 * CreateChildBranch hands that same field unit id and one item to each child.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class IrrigationProgramsOPC : BaseBranch
    {
        private int fieldUnitId;
        public IrrigationProgramsOPC(int fieldUnitId) : base()
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            IrrigationProgram_SAL sal = new IrrigationProgram_SAL();
            List<IrrProgLookupData> items = sal.GetLookupByFieldUnitSync(fieldUnitId);
            // A nonzero ErrorCode yields null rather than an empty list, so a failed fetch can be
            // told apart from a field unit with no programs.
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
            return new IrrigationProgramOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
            throw new NotImplementedException();
        }
    }
}
