/*
 * Builds the branch that lists one field unit's virtual meters. GetSytarexItems fetches the meter
 * lookups and copies each id, name and description into an item. CreateChildBranch wraps each item
 * in a VirtualMeterOPC for the same unit. The branch has no leaves or sub-item types.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class VirtualMetersOPC : BaseBranch
    {
        private int fieldUnitId;

        public VirtualMetersOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            var vm_SAL = new VirtualMeterSAL();
            var lookups = vm_SAL.GetLookupSync(fieldUnitId);
            // A failed fetch yields null, while a successful fetch with no meters yields an empty
            // list.
            if (vm_SAL.ErrorCode != SytarexServerErrorCodes.Success)
                return null;
            var localItems = new List<SytarexItemData>();
            foreach (var lookup in lookups)
                localItems.Add(new SytarexItemData(lookup.Id, lookup.Name, lookup.Description));
            return localItems;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return new VirtualMeterOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
