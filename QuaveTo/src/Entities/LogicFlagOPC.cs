/*
 * Exposes one logic flag as a branch with two boolean leaves: Status mirrors the flag's status,
 * and Sample is a command leaf. The constructor builds both leaves in CreateLeaves and registers
 * them. LoadLeaves later fetches the flag by the lookup id, stores it as Entity, fills the leaves
 * and subscribes to notifications. UpdateValueFromField applies those notifications to Entity and
 * the Status leaf. UpdateFromClient turns a client write to Sample into a sample request for the
 * field unit. Both update methods do nothing until LoadLeaves has set Entity.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class LogicFlagOPC : BaseBranch
    {
        #region Properties

        private const string StatusLeaf = "Status";
        private const string SampleLeaf = "Sample";

        private SytarexItemData lookup;
        /// <summary>
        /// Parent container whose DataFields dictionary holds the leaves keyed by leaf name;
        /// UpdateValueFromField reads leaves from it directly.
        /// </summary>
        private ItemData itemData;

        private int fieldUnitId;
        #endregion Properties

        public LogicFlagOPC(int fieldUnitId, SytarexItemData lookup) : base()
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves must run first because it assigns itemData; registering before it would
            // dereference a null field.
            CreateLeaves();

            RegisterLeaf(StatusLeaf, itemData.DataFields[StatusLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return null;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            return null;
        }

        private void CreateLeaves()
        {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;

            // Status and Sample differ only in accRight (1 versus 2) and signal type (INP versus
            // OUT). Both start as false with Quality.Assumed, timestamp 0 and IsLoaded false until
            // LoadLeaves succeeds.
            itemData.DataFields.Add(StatusLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = StatusLeaf,
                Value = false
            });

            itemData.DataFields.Add(SampleLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.OUT,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = SampleLeaf,
                Value = false
            });
        }

        protected override void LoadLeaves()
        {
            // Without a lookup, or after a failed fetch, the method returns before touching
            // anything, so the leaves keep the Assumed quality and IsLoaded false set in
            // CreateLeaves and no subscription is made.
            if (lookup == null) return;

            LogicFlagSAL logicFlagSAL = new LogicFlagSAL();
            var logicFlag = logicFlagSAL.GetSync(lookup.Id);
            if (logicFlagSAL.ErrorCode != 0) return;

            Entity = logicFlag;

            ItemData itemDriverCurrent = GetItemData(StatusLeaf);
            itemDriverCurrent.Owner = this as BaseBranch;
            itemDriverCurrent.Value = logicFlag.Status;
            itemDriverCurrent.Timestamp = logicFlagSAL.TimeStamp;
            itemDriverCurrent.Quality = Quality.Good;
            itemDriverCurrent.IsLoaded = true;

            ItemData itemValveStatus = GetItemData(SampleLeaf);
            itemValveStatus.Owner = this as BaseBranch;
            // Sample carries no state from the flag; it is reset to false on every load and
            // matters only when a client writes it.
            itemValveStatus.Value = false;
            itemValveStatus.Timestamp = logicFlagSAL.TimeStamp;
            itemValveStatus.Quality = Quality.Good;
            itemValveStatus.IsLoaded = true;

            // The subscription is made only after a successful fetch, using the same TimeStamp
            // given to both leaves.
            Helper.updater.SubscribeNotifications(logicFlag, this, LogicFlagBL.RealtimeDatabaseProperties, logicFlagSAL.TimeStamp);
        }

        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // Returns null when no entity is loaded, an empty list for any property other than
            // Status, and otherwise the Status leaf after updating both the entity and the leaf;
            // the leaf's Quality is left as LoadLeaves set it.
            var logicFlag = Entity as SYTAREX.Domain.LogicFlag;
            if (logicFlag == null) return null;
            List<ItemData> items = new List<ItemData>();

            switch (property)
            {
                case StatusLeaf:
                    logicFlag.Status = (bool)value;

                    ItemData itemStatus = itemData.DataFields[StatusLeaf];
                    itemStatus.Value = logicFlag.Status;
                    itemStatus.Timestamp = timeStamp;

                    items.Add(itemStatus);
                    break;
                default:
                    break;
            }
            return items;
        }

        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // The parameter itemData hides the field of the same name, so itemData.name here is
            // the leaf the client wrote. A write to Sample requests a sample for the constructor's
            // fieldUnitId whatever value was written; writes to Status are ignored.
            LogicFlagSAL logicFlagSAL = new LogicFlagSAL();
            var logicFlag = Entity as SYTAREX.Domain.LogicFlag;
            if (logicFlag == null) return;
            var collection = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.LogicFlag>(new List<SYTAREX.Domain.LogicFlag>() { logicFlag });

            switch (itemData.name)
            {
                case SampleLeaf:
                    logicFlagSAL.SampleSync(fieldUnitId, true);
                    break;
                default:
                    break;
            }
        }
    }
}
