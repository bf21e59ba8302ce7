/*
 * Exposes one main line as a branch of six boolean leaves derived from two integer fields of the
 * entity. Run reflects a bit of Status, the three alarm leaves reflect bit positions 1, 2 and 3 of
 * Alarm, and Sample and ClearAlarm are command leaves. The constructor builds and registers the
 * leaves. LoadLeaves fetches the main line by lookup id, stores it as Entity, fills the leaves and
 * subscribes to notifications. UpdateValueFromField recomputes the leaves from changed Status or
 * Alarm values, and UpdateFromClient maps client writes on Run, ClearAlarm and Sample to main line
 * commands.
 */
using SYTAREX.Application;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class MainLineOPC : BaseBranch
    {
        #region Properties
        /*Leaf names*/

        private const string RunLeaf = "Run";
        /// <summary>
        /// Leaf names serve as keys of itemData.DataFields and as the names passed to RegisterLeaf.
        /// The entity property names Status and Alarm are separate strings, matched literally in
        /// UpdateValueFromField.
        /// </summary>
        private const string UncontrolWaterAlarmLeaf = "UncontrolWaterAlarm";
        private const string UncontrolFertAlarmLeaf = "UncontrolFertAlarm";
        private const string BurstAlarmLeaf = "BurstAlarm";
        private const string SampleLeaf = "Sample";
        private const string ClearAlarmLeaf = "ClearAlarm";

        private SytarexItemData lookup;
        /// <summary>
        /// Parent container holding the six leaves in its DataFields dictionary; it is itself
        /// Public false and is not registered here.
        /// </summary>
        private ItemData itemData;

        private int fieldUnitId;
        #endregion Properties

        public MainLineOPC(int fieldUnitId, SytarexItemData lookup) : base()
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves assigns itemData, so it must run before the RegisterLeaf calls that
            // index its DataFields; a name missing from the dictionary would throw
            // KeyNotFoundException.
            CreateLeaves();

            RegisterLeaf(RunLeaf, itemData.DataFields[RunLeaf]);
            RegisterLeaf(UncontrolWaterAlarmLeaf, itemData.DataFields[UncontrolWaterAlarmLeaf]);
            RegisterLeaf(UncontrolFertAlarmLeaf, itemData.DataFields[UncontrolFertAlarmLeaf]);
            RegisterLeaf(BurstAlarmLeaf, itemData.DataFields[BurstAlarmLeaf]);
            RegisterLeaf(ClearAlarmLeaf, itemData.DataFields[ClearAlarmLeaf]);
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

            // Run is the only leaf with accRight 3. It is both driven from the Status bit and
            // writable by clients through UpdateFromClient.
            itemData.DataFields.Add(RunLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 3,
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
                name = RunLeaf,
                Value = false
            });

            // The three alarm leaves share accRight 1 and the INTERN signal type, and they are
            // written only from the entity's Alarm bits.
            itemData.DataFields.Add(UncontrolWaterAlarmLeaf, new ItemData()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = UncontrolWaterAlarmLeaf,
                Value = false
            });

            itemData.DataFields.Add(UncontrolFertAlarmLeaf, new ItemData()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = UncontrolFertAlarmLeaf,
                Value = false
            });

            itemData.DataFields.Add(BurstAlarmLeaf, new ItemData()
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
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = BurstAlarmLeaf,
                Value = false
            });

            // Sample and ClearAlarm use accRight 2 and OUT. No entity value drives them; they
            // exist only for client writes.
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

            itemData.DataFields.Add(ClearAlarmLeaf, new ItemData()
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
                name = ClearAlarmLeaf,
                Value = false
            });
        }

        protected override void LoadLeaves()
        {
            // On a missing lookup or a nonzero ErrorCode nothing changes: the leaves stay Assumed
            // and unloaded, Entity keeps its previous value, and no subscription is made.
            if (lookup == null) return;

            MainLineSAL mainLineSAL = new MainLineSAL();
            var mainLine = mainLineSAL.GetSync(lookup.Id);
            if (mainLineSAL.ErrorCode != 0) return;

            Entity = mainLine;

            ItemData itemRun = GetItemData(RunLeaf);
            itemRun.Owner = this as BaseBranch;
            // Run takes bit position 1 of Status, and the alarm leaves below take positions 1, 2
            // and 3 of Alarm. UpdateValueFromField uses the same positions, so values from loading
            // and from notifications agree.
            itemRun.Value = Util.CheckBit(mainLine.Status, 1);
            itemRun.Timestamp = mainLineSAL.TimeStamp;
            itemRun.Quality = Quality.Good;
            itemRun.IsLoaded = true;

            ItemData itemUncontrolWaterAlarm = GetItemData(UncontrolWaterAlarmLeaf);
            itemUncontrolWaterAlarm.Owner = this as BaseBranch;
            itemUncontrolWaterAlarm.Value = Util.CheckBit(mainLine.Alarm, 1);
            itemUncontrolWaterAlarm.Timestamp = mainLineSAL.TimeStamp;
            itemUncontrolWaterAlarm.Quality = Quality.Good;
            itemUncontrolWaterAlarm.IsLoaded = true;

            ItemData itemUncontrolFertAlarm = GetItemData(UncontrolFertAlarmLeaf);
            itemUncontrolFertAlarm.Owner = this as BaseBranch;
            itemUncontrolFertAlarm.Value = Util.CheckBit(mainLine.Alarm, 2);
            itemUncontrolFertAlarm.Timestamp = mainLineSAL.TimeStamp;
            itemUncontrolFertAlarm.Quality = Quality.Good;
            itemUncontrolFertAlarm.IsLoaded = true;

            ItemData itemBurstAlarm = GetItemData(BurstAlarmLeaf);
            itemBurstAlarm.Owner = this as BaseBranch;
            itemBurstAlarm.Value = Util.CheckBit(mainLine.Alarm, 3);
            itemBurstAlarm.Timestamp = mainLineSAL.TimeStamp;
            itemBurstAlarm.Quality = Quality.Good;
            itemBurstAlarm.IsLoaded = true;

            ItemData itemSample = GetItemData(SampleLeaf);
            itemSample.Owner = this as BaseBranch;
            // The command leaves are reset to false on each load because they hold no entity
            // state.
            itemSample.Value = false;
            itemSample.Timestamp = mainLineSAL.TimeStamp;
            itemSample.Quality = Quality.Good;
            itemSample.IsLoaded = true;

            ItemData itemClearAlarm = GetItemData(ClearAlarmLeaf);
            itemClearAlarm.Owner = this as BaseBranch;
            itemClearAlarm.Value = false;
            itemClearAlarm.Timestamp = mainLineSAL.TimeStamp;
            itemClearAlarm.Quality = Quality.Good;
            itemClearAlarm.IsLoaded = true;

            // The subscription is made only after Entity and every leaf are set, and it passes the
            // fetch TimeStamp.
            Helper.updater.SubscribeNotifications(mainLine, this, MainLineBL.RealtimeDatabaseProperties, mainLineSAL.TimeStamp);
        }

        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // Returns null before any successful load. Otherwise it returns the leaves whose
            // values were recomputed, which is an empty list for properties other than Status and
            // Alarm.
            var mainLine = Entity as SYTAREX.Domain.MainLine;
            if (mainLine == null) return null;
            List<ItemData> items = new List<ItemData>();

            switch (property)
            {
                case "Status":
                    // The value is unboxed as int and stored back on the entity, so the entity
                    // keeps tracking the incoming Status before the Run bit is read from it.
                    mainLine.Status = (int)value;
                    bool run = Util.CheckBit(mainLine.Status, 1);
                    ItemData itemRun = itemData.DataFields[RunLeaf];
                    itemRun.Value = run;
                    itemRun.Timestamp = timeStamp;
                    items.Add(itemRun);

                    break;
                // One Alarm change refreshes and returns all three alarm leaves, whether or not
                // each bit flipped. If only position 3 changes, for example, the water and
                // fertilizer leaves are still returned with their unchanged values and the new
                // timestamp.
                case "Alarm":
                    mainLine.Alarm = (int)value;
                    bool uncontrolWaterAlarm = Util.CheckBit(mainLine.Alarm, 1);
                    bool uncontrolFertAlarm = Util.CheckBit(mainLine.Alarm, 2);
                    bool burstAlarm = Util.CheckBit(mainLine.Alarm, 3);

                    ItemData itemUncontrolWaterAlarm = itemData.DataFields[UncontrolWaterAlarmLeaf];
                    itemUncontrolWaterAlarm.Value = uncontrolWaterAlarm;
                    itemUncontrolWaterAlarm.Timestamp = timeStamp;
                    items.Add(itemUncontrolWaterAlarm);

                    ItemData itemUncontrolFertAlarm = itemData.DataFields[UncontrolFertAlarmLeaf];
                    itemUncontrolFertAlarm.Value = uncontrolFertAlarm;
                    itemUncontrolFertAlarm.Timestamp = timeStamp;
                    items.Add(itemUncontrolFertAlarm);

                    ItemData itemBurstAlarm = itemData.DataFields[BurstAlarmLeaf];
                    itemBurstAlarm.Value = burstAlarm;
                    itemBurstAlarm.Timestamp = timeStamp;
                    items.Add(itemBurstAlarm);

                    break;
                default:
                    break;
            }
            return items;
        }

        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // Here itemData is the parameter, which hides the field; its name selects the command.
            // Writes to leaves other than Run, ClearAlarm and Sample fall through the switch and
            // are ignored.
            MainLineSAL mainLineSAL = new MainLineSAL();
            var mainLine = Entity as SYTAREX.Domain.MainLine;
            if (mainLine == null) return;
            var collection = new TrackableEntities.Client.ChangeTrackingCollection<SYTAREX.Domain.MainLine>(new List<SYTAREX.Domain.MainLine>() { mainLine });
            switch (itemData.name)
            {
                case RunLeaf:
                    // A non-bool value is dropped. True sends a run command and false sends a stop
                    // command, both keyed by the main line's Id.
                    if (!(value is bool)) return;
                    if ((bool)value) mainLineSAL.RunMainLineSync(mainLine.Id);
                    else mainLineSAL.StopMainLineSync(mainLine.Id);
                    break;
                case ClearAlarmLeaf:
                    // ClearAlarm and Sample ignore the written value. Sample is keyed by the
                    // entity's FieldUnitId rather than the fieldUnitId passed to the constructor.
                    mainLineSAL.ResetAlarmMainLineSync(mainLine.Id, true);
                    break;
                case SampleLeaf:
                    mainLineSAL.SampleSync(mainLine.FieldUnitId, true);
                    break;
            }
        }
    }
}
