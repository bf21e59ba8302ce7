/*
 * Publishes one pump as five boolean items under a branch that has no children. The constructor
 * builds the item definitions and registers them. LoadLeaves fetches the pump by the lookup's Id,
 * fills the three status items from bits of its Status, stores it as Entity and subscribes to
 * change notifications. UpdateValueFromField recomputes those items when Status changes, and
 * UpdateFromClient turns client writes to Sample or ClearAlarm into service calls. Both update
 * methods act only after LoadLeaves has set Entity; until then they return early.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using TrackableEntities.Client;

namespace QuaveTo.Entities
{
    class FertPumpOPC : BaseBranch
    {
        /// <summary>
        /// These names are the keys in itemData.DataFields, the names given to RegisterLeaf and
        /// GetItemData, and the values UpdateFromClient compares against, so each one must stay
        /// identical in all of those places.
        /// </summary>
        private const string InUseLeaf = "InUse";
        private const string UncontrolAlarmLeaf = "UncontrolAlarm";
        private const string UnopenAlarmLeaf = "UnopenAlarm";
        private const string SampleLeaf = "Sample";
        private const string ClearAlarmLeaf = "ClearAlarm";

        /// <summary>
        /// Carries the pump's Id, name and description from the parent listing; when it is null,
        /// LoadLeaves does nothing.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// The container whose DataFields dictionary holds the five leaf items; it is built once in
        /// CreateLeaves and afterwards changed in place.
        /// </summary>
        ItemData itemData;
        private int fieldUnitId;

        public FertPumpOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;

            // Must run before the RegisterLeaf calls, because they index itemData.DataFields, and
            // itemData is null until CreateLeaves assigns it.
            CreateLeaves();

            RegisterLeaf(InUseLeaf, itemData.DataFields[InUseLeaf]);
            RegisterLeaf(UncontrolAlarmLeaf, itemData.DataFields[UncontrolAlarmLeaf]);
            RegisterLeaf(UnopenAlarmLeaf, itemData.DataFields[UnopenAlarmLeaf]);
            RegisterLeaf(ClearAlarmLeaf, itemData.DataFields[ClearAlarmLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }

        /// <summary>
        /// This branch holds leaves only, so it returns null for child branches, sub-item types and
        /// item lookups.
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

        private void CreateLeaves()
        {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;

            // The three status leaves share accRight 1 and SignalType.INTERN. Every leaf starts as
            // false with Quality.Assumed and timestamp 0 until LoadLeaves overwrites it.
            itemData.DataFields.Add(InUseLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = InUseLeaf,
                Value = false,
            });

            itemData.DataFields.Add(UncontrolAlarmLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = UncontrolAlarmLeaf,
                Value = false,
            });

            itemData.DataFields.Add(UnopenAlarmLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = UnopenAlarmLeaf,
                Value = false,
            });

            // Sample and ClearAlarm differ from the status leaves only in accRight 2 and
            // SignalType.OUT; they are the items that UpdateFromClient acts on.
            itemData.DataFields.Add(SampleLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Value = false,
            });

            itemData.DataFields.Add(ClearAlarmLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                name = ClearAlarmLeaf,
                Value = false,
            });
        }

        protected override void LoadLeaves()
        {
            // Without a lookup, the leaves keep their Assumed quality and IsLoaded false, and
            // Entity stays unset.
            if (lookup == null)
                return;

            FertPumpSAL sal = new FertPumpSAL();

            FertPump pump = sal.GetSync(lookup.Id);

            // On any error code, the method returns before Entity is set, so both later update
            // methods will return without acting.
            if (sal.ErrorCode != SytarexServerErrorCodes.Success)
                return;

            // Entity is the state the two update methods read; they cast it back to FertPump.
            this.Entity = pump;

            ItemData inUseItem = GetItemData(InUseLeaf);
            inUseItem.Owner = this;
            // The status leaves use masks 1, 256 and 8 on Status. UpdateValueFromField uses the
            // same masks, so a change here must be made there too.
            inUseItem.Value = Util.CheckBit(pump.Status, 1);
            inUseItem.Timestamp = sal.TimeStamp;
            inUseItem.Quality = Quality.Good;
            inUseItem.IsLoaded = true;

            ItemData ucAlarmItem = GetItemData(UncontrolAlarmLeaf);
            ucAlarmItem.Owner = this;
            ucAlarmItem.Value = Util.CheckBit(pump.Status, 256);
            ucAlarmItem.Timestamp = sal.TimeStamp;
            ucAlarmItem.Quality = Quality.Good;
            ucAlarmItem.IsLoaded = true;

            ItemData uoAlarmItem = GetItemData(UnopenAlarmLeaf);
            uoAlarmItem.Owner = this;
            uoAlarmItem.Value = Util.CheckBit(pump.Status, 8);
            uoAlarmItem.Timestamp = sal.TimeStamp;
            uoAlarmItem.Quality = Quality.Good;
            uoAlarmItem.IsLoaded = true;

            ItemData sampleAlarmItem = GetItemData(SampleLeaf);
            sampleAlarmItem.Owner = this;
            // Sample and ClearAlarm always read false; they carry no pump state.
            sampleAlarmItem.Value = false;
            sampleAlarmItem.Timestamp = sal.TimeStamp;
            sampleAlarmItem.Quality = Quality.Good;
            sampleAlarmItem.IsLoaded = true;

            ItemData clearAlarmItem = GetItemData(ClearAlarmLeaf);
            clearAlarmItem.Owner = this;
            clearAlarmItem.Value = false;
            clearAlarmItem.Timestamp = sal.TimeStamp;
            clearAlarmItem.Quality = Quality.Good;
            clearAlarmItem.IsLoaded = true;

            // Subscription happens only after every leaf is populated, with the fetch's timestamp
            // as the starting point, for the properties listed in
            // FertPumpBL.RealtimeDatabaseProperties.
            Helper.updater.SubscribeNotifications(pump, this, FertPumpBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            FertPump pump = Entity as FertPump;

            // Returns null rather than an empty list when the pump was never loaded.
            if (pump == null)
                return null;

            List<ItemData> modifiedItems = new List<ItemData>();
            // Only Status is handled; any other property yields an empty list. The value must be a
            // boxed int, or the cast throws InvalidCastException.
            if (property == "Status")
            {
                pump.Status = (int)value;

                bool inUse = Util.CheckBit(pump.Status, 1);
                bool uncontrolAlarm = Util.CheckBit(pump.Status, 256);
                bool unopenAlarm = Util.CheckBit(pump.Status, 8);

                ItemData item;

                // All three status items are returned even if their value did not change. Only
                // Value and Timestamp are updated; Quality and IsLoaded keep what LoadLeaves set.
                item = itemData.DataFields[InUseLeaf];
                item.Value = inUse;
                item.Timestamp = timeStamp;
                modifiedItems.Add(item);

                item = itemData.DataFields[UncontrolAlarmLeaf];
                item.Value = uncontrolAlarm;
                item.Timestamp = timeStamp;
                modifiedItems.Add(item);

                item = itemData.DataFields[UnopenAlarmLeaf];
                item.Value = unopenAlarm;
                item.Timestamp = timeStamp;
                modifiedItems.Add(item);
            }

            return modifiedItems;
        }

        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            FertPumpSAL sal = new FertPumpSAL();
            var pump = Entity as FertPump;
            if (pump == null) return;

            ChangeTrackingCollection<FertPump> pumps = new ChangeTrackingCollection<FertPump> { pump };

            string leafName = itemData.name;
            // The written value is not consulted: any write to Sample calls SampleSync with true
            // for the pump's FieldUnitID, and any write to ClearAlarm resets the pump's alarm by
            // Id. Writes to other leaves do nothing, and the service results are not checked.
            if (leafName == SampleLeaf)
            {
                sal.SampleSync(pump.FieldUnitID, true);
            }
            else if (leafName == ClearAlarmLeaf)
            {
                sal.ResetAlarmFertPumpSync(pump.Id);
            }
        }
    }
}
