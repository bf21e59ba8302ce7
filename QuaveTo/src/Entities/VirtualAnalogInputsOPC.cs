/*
 * Builds the branch that lists one field unit's virtual analog inputs. GetSytarexItems fetches
 * their lookups and copies each id, name and description into an item. CreateChildBranch makes a
 * VirtualAnalogInputOPC for each item, passing the same field unit id. There are no leaves or
 * sub-item types at this level.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class VirtualAnalogInputsOPC : BaseBranch
    {
        private int fieldUnitId;

        public VirtualAnalogInputsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            var virtualAI_SAL = new VirtualAI_SAL();
            var lookups = virtualAI_SAL.GetLookupSync(fieldUnitId);
            // A failed fetch yields null, while a successful fetch with no inputs yields an empty
            // list.
            if (virtualAI_SAL.ErrorCode != SytarexServerErrorCodes.Success)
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
            return new VirtualAnalogInputOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
