/*
 * Builds the branch that lists the sensors of one field unit. GetSytarexItems fetches the sensor
 * lookups for that unit and copies each lookup's id, name and description into an item.
 * CreateChildBranch wraps each item in a SensorOPC for the same unit. The branch has no leaves or
 * sub-item types of its own.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class SensorsOPC : BaseBranch
    {
        private int fieldUnitId;

        public SensorsOPC(int fieldUnitId)
        {
            this.fieldUnitId = fieldUnitId;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            var sensorSAL = new SensorDI_SAL();
            var lookups = sensorSAL.GetLookupSync(fieldUnitId);
            // A failed fetch yields null, while a successful fetch with no sensors yields an empty
            // list.
            if (sensorSAL.ErrorCode != SytarexServerErrorCodes.Success)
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
            return new SensorOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves()
        {
        }
    }
}
