/*
 * Exposes a single internal flag, fetched as a DummyFlag, as an OPC branch with a read-only Status
 * leaf and a write-only Sample leaf. The constructor builds and registers both leaves with
 * placeholders. LoadLeaves fetches the flag by the lookup id, fills the leaves, keeps the flag in
 * Entity and subscribes for notifications. UpdateValueFromField carries Status changes from the
 * field into Entity and the leaf, and UpdateFromClient turns a Sample write into a SampleSync
 * call.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using System.Collections.Generic;
using System.Linq;
using System;
using drvtypes;
using Type = drvtypes.Type;

namespace QuaveTo.Entities
{
    class InternalFlagOPC : BaseBranch
    {
        /// <summary>
        /// Each name is both a DataFields key and a case label; the two uses must match for lookups
        /// and updates to reach a leaf.
        /// </summary>
        private const string StatusLeaf = "Status";
        private const string SampleLeaf = "Sample";

        /// <summary>
        /// Lookup entry whose Id selects the flag; when it is null, LoadLeaves does nothing.
        /// </summary>
        private SytarexItemData lookup;
        private ItemData itemData;
        private int fieldUnitId;

        /// <summary>
        /// Constructs a new subitem
        /// </summary>
        /// <param name="lookup"></param>
        public InternalFlagOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves has to run before RegisterLeaf reads itemData.DataFields, otherwise
            // itemData is still null.
            CreateLeaves();

            RegisterLeaf(StatusLeaf, itemData.DataFields[StatusLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }


        /// <summary>
        /// The flag has no child branches; this override and the two below return null.
        /// </summary>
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

        /// <summary>
        /// Creates the item data sctructure for each leaf
        /// </summary>
        private void CreateLeaves()
        {
            // The container is not public and stays unloaded; only its DataFields entries become
            // leaves.
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;

            itemData.itemDefs = new Settings.ConfigDefs();
            itemData.itemDefs.accRight = OPCAccessRight.readable;
            itemData.itemDefs.quality = DrvQuality.QUALITY_UNCERTAIN;
            itemData.itemDefs.scanRate = 100;

            // Both leaves start unloaded with Quality.Assumed, timestamp 0 and the value false.
            // This Sample has signal type INTERN, unlike the filter program's Sample.
            itemData.DataFields.Add(StatusLeaf, new ItemData  
            {   IsLoaded = false,
                Owner = this,
                itemDefs = new Settings.ConfigDefs
                {
                    accRight = OPCAccessRight.readable, accRightSpecified=true,
                    activeDef = true, 
                    dataType = Type.GetQName(typeof(bool)), dataTypeSpecified=true,
                    quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified=true, 
                    scanRate = 100, scanRateSpecified=true, 
                    signalType = SignalType.INTERN, signalTypeSpecified=true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = StatusLeaf, 
                Value = false});
            itemData.DataFields.Add(SampleLeaf, new ItemData { 
                IsLoaded = false,
                Owner = this,
                itemDefs = new Settings.ConfigDefs
                {
                    accRight = OPCAccessRight.writeable, accRightSpecified=true,
                    activeDef = true, 
                    dataType = Type.GetQName(typeof(bool)), dataTypeSpecified=true,
                    quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified=true, 
                    scanRate = 100, scanRateSpecified=true,
                    signalType = SignalType.INTERN, signalTypeSpecified=true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = SampleLeaf, 
                Value = false});
        }

        protected override void LoadLeaves()
        {
            // Without a lookup entry the leaves keep their placeholders and no subscription is
            // made.
            if (lookup == null)
                return;

            DummyFlagSAL sal = new DummyFlagSAL();
            var value = sal.GetSync(lookup.Id);
            // On a service error nothing is changed and Entity keeps its previous value.
            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return;

            Entity = value;
            var itemData = GetItemData(StatusLeaf);
            itemData.Owner = this;
            itemData.Value = value.Status;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;
            
            // Sample is not backed by the entity and is set back to false on every load.
            itemData = GetItemData(SampleLeaf);
            itemData.Owner = this;
            itemData.Value = false;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;
            
            Helper.updater.SubscribeNotifications(value, this, DummyFlagBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        /// <summary>
        /// Returns null when no DummyFlag is loaded and an empty list for any property other than
        /// Status. For Status, value must be boxed as a bool, otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            DummyFlag dummyFlag = Entity as DummyFlag;
            if (dummyFlag == null)
                return null;

            List<ItemData> updatedItems = new List<ItemData>();

            switch (property)
            {
                case StatusLeaf:
                    dummyFlag.Status = (bool)value;
                    var statusItemData = itemData.DataFields[StatusLeaf];
                    statusItemData.Value = dummyFlag.Status;
                    statusItemData.Timestamp = timeStamp;
                    updatedItems.Add(statusItemData);
                    break;
                default:
                    break;
            }

            return updatedItems;
        }

        /// <summary>
        /// Processes the changes requested from the client
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="value"></param>
        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // Only a write to Sample has an effect: the value written is ignored, and SampleSync
            // is called with the flag's FieldUnitId and true. Entity is not reassigned here.
            DummyFlagSAL sal = new DummyFlagSAL();
            DummyFlag dummyFlag = Entity as DummyFlag;
            if (dummyFlag == null)
                return;

            var entitycollection = new TrackableEntities.Client.ChangeTrackingCollection<DummyFlag>(new[] { dummyFlag });

            switch (itemData.name)
            {
                case SampleLeaf:
                    sal.SampleSync(dummyFlag.FieldUnitId, true);
                    break;
                default:
                    break;
            }
        }
    }
}
