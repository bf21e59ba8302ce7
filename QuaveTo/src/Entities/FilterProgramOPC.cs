/*
 * Exposes a single filter program as an OPC branch with seven leaves and keeps those leaves in
 * step with the program entity in both directions. The constructor builds every leaf with
 * placeholder values and registers it. LoadLeaves then fetches the program by the lookup id, fills
 * the leaves, stores the entity in Entity and subscribes for change notifications.
 * UpdateValueFromField applies field-side changes to Entity and to the matching leaf, while
 * UpdateFromClient writes client changes back through FilterProgramSAL. Both update paths first
 * cast Entity to FilterProgram and return early when that fails, so they do nothing until
 * LoadLeaves has succeeded.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.Generic;
using System.Linq;
using System;
using drvtypes;
using Type = drvtypes.Type;

namespace QuaveTo.Entities
{
    /// <summary>
    /// Leaf-only branch: it creates no child branches, and its set of leaves is fixed when the
    /// object is constructed.
    /// </summary>
    class FilterProgramOPC : BaseBranch
    {
        /// <summary>
        /// Each name has several roles that must stay identical: the key in itemData.DataFields,
        /// the name given to RegisterLeaf, GetItemData and ItemData.name, and a case label in the
        /// update switches. If one of them is renamed without the others, a leaf becomes
        /// unreachable or the constructor throws KeyNotFoundException.
        /// </summary>
        private const string FlushingCounterLeaf = "FlushingCounter";
        private const string FlushingCounterResetTimeLeaf = "FlushingCounterResetTime";
        private const string RemainingDelayBeforeStartFlushingLeaf = "RemainingDelayBeforeStartFlushing";
        private const string RemainingDelayBetweenFilterValvesLeaf = "RemainingDelayBetweenFilterValves";
        private const string RemainingFlushingTimeLeaf = "RemainingFlushingTime";
        private const string RemainingIntervalBetweenFlushesLeaf = "RemainingIntervalBetweenFlushes";
        private const string SampleLeaf = "Sample";

        /// <summary>
        /// Lookup entry whose Id selects the program to fetch; when it is null, LoadLeaves returns
        /// at once and every leaf keeps its placeholder value.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Container built by CreateLeaves; its DataFields dictionary holds the ItemData of each
        /// leaf, and UpdateValueFromField writes new values into these entries.
        /// </summary>
        private ItemData itemData;
        /// <summary>
        /// Field unit id handed down by FilterProgramsOPC when it creates this branch.
        /// </summary>
        private int fieldUnitId;

        /// <summary>
        /// Constructs a new subitem
        /// </summary>
        /// <param name="lookup"></param>
        public FilterProgramOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves has to run before the RegisterLeaf calls below, because they read
            // itemData.DataFields; in the other order itemData would still be null and the
            // constructor would throw.
            CreateLeaves();

            // The seven registrations mirror the seven entries added in CreateLeaves; a key
            // missing there would throw KeyNotFoundException here.
            RegisterLeaf(FlushingCounterLeaf, itemData.DataFields[FlushingCounterLeaf]);
            RegisterLeaf(FlushingCounterResetTimeLeaf, itemData.DataFields[FlushingCounterResetTimeLeaf]);
            RegisterLeaf(RemainingDelayBeforeStartFlushingLeaf, itemData.DataFields[RemainingDelayBeforeStartFlushingLeaf]);
            RegisterLeaf(RemainingDelayBetweenFilterValvesLeaf, itemData.DataFields[RemainingDelayBetweenFilterValvesLeaf]);
            RegisterLeaf(RemainingFlushingTimeLeaf, itemData.DataFields[RemainingFlushingTimeLeaf]);
            RegisterLeaf(RemainingIntervalBetweenFlushesLeaf, itemData.DataFields[RemainingIntervalBetweenFlushesLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }


        /// <summary>
        /// A single filter program has no child branches, so no child is built from a lookup entry.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return null;
        }

        /// <summary>
        /// No sub-item branches exist below a filter program.
        /// </summary>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        /// <summary>
        /// No lookup list is produced at this level; the program's own lookup entry arrives through
        /// the constructor instead.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            return null;
        }

        /// <summary>
        /// Creates the item data sctructure for each leaf
        /// </summary>
        private void CreateLeaves()
        {
            // The container itself is not public and stays unloaded, carrying readable,
            // uncertain-quality defaults with a scan rate of 100; only its DataFields entries are
            // registered as leaves.
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;

            itemData.itemDefs = new Settings.ConfigDefs();
            itemData.itemDefs.accRight = OPCAccessRight.readable;
            itemData.itemDefs.quality = DrvQuality.QUALITY_UNCERTAIN;
            itemData.itemDefs.scanRate = 100;

            // Every leaf starts unloaded with Quality.Assumed, timestamp 0 and a placeholder of
            // its own data type, so clients see a defined value before LoadLeaves runs. The
            // flushing counter is an int and readable only.
            itemData.DataFields.Add(FlushingCounterLeaf, new ItemData  { 
                                                                        IsLoaded = false,
                                                                        Owner = this,
                                                                        itemDefs = new Settings.ConfigDefs
                                                                        {
                                                                            accRight = OPCAccessRight.readable, accRightSpecified=true,
                                                                            activeDef = true, 
                                                                            dataType = Type.GetQName( typeof(int) ), dataTypeSpecified=true,
                                                                            quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified=true, 
                                                                            scanRate = 100, scanRateSpecified=true, 
                                                                            signalType = SignalType.INTERN, signalTypeSpecified=true
                                                                        },
                                                                        Quality = Quality.Assumed,
                                                                        Timestamp = 0,
                                                                        name = FlushingCounterLeaf, Value = 0});
            // The reset time is readable only and typed DateTime, so its placeholder is
            // DateTime.MaxValue instead of 0.
            itemData.DataFields.Add(FlushingCounterResetTimeLeaf, new ItemData
                                                                        {
                                                                            IsLoaded = false,
                                                                            Owner = this,
                                                                            itemDefs = new Settings.ConfigDefs
                                                                            {
                                                                                accRight = OPCAccessRight.readable, accRightSpecified = true,
                                                                                activeDef = true,
                                                                                dataType = Type.GetQName(typeof(DateTime)), dataTypeSpecified = true,
                                                                                quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                                scanRate = 100, scanRateSpecified = true,
                                                                                signalType = SignalType.INTERN, signalTypeSpecified = true
                                                                            },
                                                                            Quality = Quality.Assumed,
                                                                            Timestamp = 0,
                                                                            name = FlushingCounterResetTimeLeaf, Value = DateTime.MaxValue
            });
            // The four remaining-time leaves differ from the counter only in being readable and
            // writeable, which lets clients send values that UpdateFromClient saves; each is an
            // int starting at 0.
            itemData.DataFields.Add(RemainingDelayBeforeStartFlushingLeaf, new ItemData
                                                                                {
                                                                                    IsLoaded = false,
                                                                                    Owner = this,
                                                                                    itemDefs = new Settings.ConfigDefs
                                                                                    {
                                                                                        accRight = OPCAccessRight.readable | OPCAccessRight.writeable, accRightSpecified = true,
                                                                                        activeDef = true,
                                                                                        dataType = Type.GetQName(typeof(int)), dataTypeSpecified = true,
                                                                                        quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                                        scanRate = 100, scanRateSpecified = true,
                                                                                        signalType = SignalType.INTERN, signalTypeSpecified = true
                                                                                    },
                                                                                    Quality = Quality.Assumed,
                                                                                    Timestamp = 0,
                                                                                    name = RemainingDelayBeforeStartFlushingLeaf,
                                                                                    Value = 0
            });
            itemData.DataFields.Add(RemainingDelayBetweenFilterValvesLeaf, new ItemData
                                                                                {
                                                                                    IsLoaded = false,
                                                                                    Owner = this,
                                                                                    itemDefs = new Settings.ConfigDefs
                                                                                    {
                                                                                        accRight = OPCAccessRight.readable | OPCAccessRight.writeable, accRightSpecified = true,
                                                                                        activeDef = true,
                                                                                        dataType = Type.GetQName(typeof(int)), dataTypeSpecified = true,
                                                                                        quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                                        scanRate = 100, scanRateSpecified = true,
                                                                                        signalType = SignalType.INTERN, signalTypeSpecified = true
                                                                                    },
                                                                                    Quality = Quality.Assumed,
                                                                                    Timestamp = 0,
                                                                                    name = RemainingDelayBetweenFilterValvesLeaf,
                                                                                    Value = 0
            });
            itemData.DataFields.Add(RemainingFlushingTimeLeaf, new ItemData
                                                                    {
                                                                        IsLoaded = false,
                                                                        Owner = this,
                                                                        itemDefs = new Settings.ConfigDefs
                                                                        {
                                                                            accRight = OPCAccessRight.readable | OPCAccessRight.writeable, accRightSpecified = true,
                                                                            activeDef = true,
                                                                            dataType = Type.GetQName(typeof(int)), dataTypeSpecified = true,
                                                                            quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                            scanRate = 100, scanRateSpecified = true,
                                                                            signalType = SignalType.INTERN, signalTypeSpecified = true
                                                                        },
                                                                        Quality = Quality.Assumed,
                                                                        Timestamp = 0,
                                                                        name = RemainingFlushingTimeLeaf,
                                                                        Value = 0
            });
            itemData.DataFields.Add(RemainingIntervalBetweenFlushesLeaf, new ItemData
                                                                            {
                                                                                IsLoaded = false,
                                                                                Owner = this,
                                                                                itemDefs = new Settings.ConfigDefs
                                                                                {
                                                                                    accRight = OPCAccessRight.readable | OPCAccessRight.writeable, accRightSpecified = true,
                                                                                    activeDef = true,
                                                                                    dataType = Type.GetQName(typeof(int)), dataTypeSpecified = true,
                                                                                    quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                                    scanRate = 100, scanRateSpecified = true,
                                                                                    signalType = SignalType.INTERN, signalTypeSpecified = true
                                                                                },
                                                                                Quality = Quality.Assumed,
                                                                                Timestamp = 0,
                                                                                name = RemainingIntervalBetweenFlushesLeaf,
                                                                                Value = 0
            });
            // Sample is a write-only bool with signal type OUT. UpdateFromClient reacts to a write
            // by calling SampleSync and ignores the value written, and LoadLeaves sets the leaf
            // back to false.
            itemData.DataFields.Add(SampleLeaf, new ItemData { 
                                                                            IsLoaded = false,
                                                                            Owner = this,
                                                                            itemDefs = new Settings.ConfigDefs
                                                                            {
                                                                                accRight = OPCAccessRight.writeable, accRightSpecified = true,
                                                                                activeDef = true,
                                                                                dataType = Type.GetQName(typeof(bool)), dataTypeSpecified = true,
                                                                                quality = DrvQuality.QUALITY_UNCERTAIN, qualitySpecified = true,
                                                                                scanRate = 100, scanRateSpecified = true,
                                                                                signalType = SignalType.OUT, signalTypeSpecified = true
                                                                            },
                                                                            Quality = Quality.Assumed,
                                                                            Timestamp = 0,
                                                                            name = SampleLeaf,
                                                                            Value = false});
        }

        protected override void LoadLeaves()
        {
            // Without a lookup entry there is no id to fetch, so the leaves stay unloaded with
            // their placeholders and no subscription is made.
            if (lookup == null)
                return;

            // Failure is read from sal.ErrorCode after the call; on any error the method returns
            // before touching the leaves, and Entity keeps whatever it held before.
            FilterProgramSAL sal = new FilterProgramSAL();
            var value = sal.GetSync(lookup.Id);
            if (sal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return;

            // Entity is set before the leaves because UpdateValueFromField and UpdateFromClient
            // work only on a FilterProgram held there.
            Entity = value;
            // This local hides the itemData field. Each block fetches a leaf by name through
            // GetItemData, copies one entity property into it, stamps it with sal.TimeStamp and
            // marks it good and loaded, so all seven leaves carry the time of this one fetch.
            var itemData = GetItemData(FlushingCounterLeaf);
            itemData.Owner = this;
            itemData.Value = value.FlushingCounter;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;
            
            itemData = GetItemData(FlushingCounterResetTimeLeaf);
            itemData.Owner = this;
            // The entity property is FlushingCounterReset, while the leaf is named
            // FlushingCounterResetTime.
            itemData.Value = value.FlushingCounterReset;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;
            
            itemData = GetItemData(RemainingDelayBeforeStartFlushingLeaf);
            itemData.Owner = this;
            itemData.Value = value.RemainingDelayBeforeStartFlushing;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;
            
            itemData = GetItemData(RemainingDelayBetweenFilterValvesLeaf);
            itemData.Owner = this;
            itemData.Value = value.RemainingDelayBetweenFilterValves;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;

            itemData = GetItemData(RemainingFlushingTimeLeaf);
            itemData.Owner = this;
            itemData.Value = value.RemainingFlushingTime;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;

            itemData = GetItemData(RemainingIntervalBetweenFlushesLeaf);
            itemData.Owner = this;
            itemData.Value = value.RemainingIntervalBetweenFlushes;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;

            // Sample has no entity property behind it; it is set back to false on every load.
            itemData = GetItemData(SampleLeaf);
            itemData.Owner = this;
            itemData.Value = false;
            itemData.Timestamp = sal.TimeStamp;
            itemData.Quality = DrvQuality.QUALITY_GOOD;
            itemData.IsLoaded = true;

            // Subscribing comes last, after every leaf holds the fetched values, and it uses the
            // same fetch timestamp that was just written to the leaves.
            Helper.updater.SubscribeNotifications(value, this, FilterProgramBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        /// <summary>
        /// Returns null when no FilterProgram is loaded, an empty list when the property matches no
        /// case (Sample included), and otherwise a one-element list with the changed leaf. Each
        /// case writes the value into the entity first and then copies it from the entity into the
        /// leaf, so both agree. The leaf timestamp takes timeStamp, while Quality and IsLoaded are
        /// left unchanged. Example: property RemainingFlushingTime with a boxed 30 sets the entity
        /// property and the leaf to 30 and returns that one leaf.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            FilterProgram filterProgram = Entity as FilterProgram;
            if (filterProgram == null)
                return null;

            List<ItemData> updatedItems = new List<ItemData>();

            // property is matched against entity property names; these equal the leaf names except
            // for the reset time.
            switch (property)
            {
                case FlushingCounterLeaf:
                    // The unboxing casts here and below need value boxed as exactly int (DateTime
                    // for the reset case); a long or a string throws InvalidCastException before
                    // anything changes.
                    filterProgram.FlushingCounter = (int)value;
                    ItemData counterItemData = itemData.DataFields[FlushingCounterLeaf];
                    counterItemData.Value = filterProgram.FlushingCounter;
                    counterItemData.Timestamp = timeStamp;
                    updatedItems.Add(counterItemData);
                    break;
                // The entity property name FlushingCounterReset is mapped here onto the leaf
                // FlushingCounterResetTime.
                case "FlushingCounterReset":
                    filterProgram.FlushingCounterReset = (DateTime)value;
                    ItemData counterResetItemData = itemData.DataFields[FlushingCounterResetTimeLeaf];
                    counterResetItemData.Value = filterProgram.FlushingCounterReset;
                    counterResetItemData.Timestamp = timeStamp;
                    updatedItems.Add(counterResetItemData);
                    break;
                case RemainingDelayBeforeStartFlushingLeaf:
                    filterProgram.RemainingDelayBeforeStartFlushing = (int)value;
                    ItemData delayBeforeItemData = itemData.DataFields[RemainingDelayBeforeStartFlushingLeaf];
                    delayBeforeItemData.Value = filterProgram.RemainingDelayBeforeStartFlushing;
                    delayBeforeItemData.Timestamp = timeStamp;
                    updatedItems.Add(delayBeforeItemData);
                    break;
                case RemainingDelayBetweenFilterValvesLeaf:
                    filterProgram.RemainingDelayBetweenFilterValves = (int)value;
                    ItemData delayBetweenItemData = itemData.DataFields[RemainingDelayBetweenFilterValvesLeaf];
                    delayBetweenItemData.Value = filterProgram.RemainingDelayBetweenFilterValves;
                    delayBetweenItemData.Timestamp = timeStamp;
                    updatedItems.Add(delayBetweenItemData);
                    break;
                case RemainingFlushingTimeLeaf:
                    filterProgram.RemainingFlushingTime = (int)value;
                    ItemData flushingItemData = itemData.DataFields[RemainingFlushingTimeLeaf];
                    flushingItemData.Value = filterProgram.RemainingFlushingTime;
                    flushingItemData.Timestamp = timeStamp;
                    updatedItems.Add(flushingItemData);
                    break;
                case RemainingIntervalBetweenFlushesLeaf:
                    filterProgram.RemainingIntervalBetweenFlushes = (int)value;
                    ItemData flusingBetweenItemData = itemData.DataFields[RemainingIntervalBetweenFlushesLeaf];
                    flusingBetweenItemData.Value = filterProgram.RemainingIntervalBetweenFlushes;
                    flusingBetweenItemData.Timestamp = timeStamp;
                    updatedItems.Add(flusingBetweenItemData);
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
            // Each handled leaf other than Sample sets one entity property and saves the program
            // synchronously. The object SaveSync returns replaces filterProgram and becomes Entity
            // only when ErrorCode afterwards is NoError. On failure Entity is not replaced,
            // although the property set before SaveSync already sits on that same object.
            FilterProgramSAL sal = new FilterProgramSAL();
            FilterProgram filterProgram = Entity as FilterProgram;
            if (filterProgram == null)
                return;

            var entitycollection = new TrackableEntities.Client.ChangeTrackingCollection<FilterProgram>(new[] { filterProgram });

            // Leaf names without a case here, such as FlushingCounter, make no service call.
            switch (itemData.name)
            {
                // The value sent by the client is ignored; any write to this leaf stamps the reset
                // time with the current UTC time.
                case FlushingCounterResetTimeLeaf:
                    filterProgram.FlushingCounterReset = DateTime.UtcNow;
                    filterProgram = sal.SaveSync(filterProgram);
                    break;
                case RemainingDelayBeforeStartFlushingLeaf:
                    // The client value must be boxed as an int; any other type throws
                    // InvalidCastException before anything is saved.
                    filterProgram.RemainingDelayBeforeStartFlushing = (int)value;
                    filterProgram = sal.SaveSync(filterProgram);
                    break;
                case RemainingDelayBetweenFilterValvesLeaf:
                    filterProgram.RemainingDelayBetweenFilterValves = (int)value;
                    filterProgram = sal.SaveSync(filterProgram);
                    break;
                case RemainingFlushingTimeLeaf:
                    filterProgram.RemainingFlushingTime = (int)value;
                    filterProgram = sal.SaveSync(filterProgram);
                    break;
                case RemainingIntervalBetweenFlushesLeaf:
                    filterProgram.RemainingIntervalBetweenFlushes = (int)value;
                    filterProgram = sal.SaveSync(filterProgram);
                    break;
                // Sample neither changes nor saves the entity; it requests a sample for the
                // program's FieldUnitID, passing true and ignoring the value written. If no error
                // is reported, Entity is then assigned the same object again.
                case SampleLeaf:
                    sal.SampleSync(filterProgram.FieldUnitID, true);
                    break;
            }

            if (sal.ErrorCode == SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                Entity = filterProgram;
        }
    }
}
