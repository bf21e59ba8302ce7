/*
 * Exposes one backend virtual meter as an OPC branch with seven leaves, converting its values
 * between the stored units and the meter's own units. The constructor builds the leaves in a
 * private container and registers them with the base branch. LoadLeaves reads the meter once,
 * stores it in Entity, fills every leaf, attaches unit properties and then subscribes for pushed
 * changes. UpdateValueFromField applies those pushed changes to Entity and to the leaves, and
 * UpdateFromClient handles client writes to Sample and Accumulator. Both update paths depend on
 * Entity holding a VirtualMeter, so LoadLeaves must succeed first; until then they return early.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    /// <summary>
    /// Branch for one virtual meter: flow, a writable accumulator, a sample trigger and four period
    /// accumulators.
    /// </summary>
    internal class VirtualMeterOPC : BaseBranch
    {
        /// <summary>
        /// Each constant is used as the DataFields key, as the name given to RegisterLeaf and as
        /// the name UpdateFromClient matches. Flow and Accumulator also match pushed property names
        /// in UpdateValueFromField; the four period leaves do not.
        /// </summary>
        private const string FlowLeaf = "Flow";
        private const string AccumulatorLeaf = "Accumulator";
        private const string SampleLeaf = "Sample";
        private const string DailyAccLeaf = "DailyAcc";
        private const string WeeklyAccLeaf = "WeeklyAcc";
        private const string MonthlyAccLeaf = "MonthlyAcc";
        private const string YearlyAccLeaf = "YearlyAcc";
        /// <summary>
        /// Its Id picks the meter fetched by LoadLeaves; when it is null, LoadLeaves does nothing
        /// and every leaf stays unloaded.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Not used for loading; it is passed only to the sampling request in UpdateFromClient.
        /// </summary>
        private int fieldUnitId;
        /// <summary>
        /// The container built by CreateLeaves; UpdateValueFromField writes pushed values straight
        /// into its DataFields entries.
        /// </summary>
        private ItemData itemData;

        /// <summary>
        /// No backend call happens here; every leaf starts unloaded, with quality LAST_KNOWN and
        /// timestamp 0, until LoadLeaves runs.
        /// </summary>
        public VirtualMeterOPC(int fieldUnitId, SytarexItemData lookup) : base()
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // Leaves must exist before registration, since each RegisterLeaf call indexes
            // DataFields by the same name.
            CreateLeaves();
            base.RegisterLeaf(FlowLeaf, itemData.DataFields[FlowLeaf]);
            base.RegisterLeaf(AccumulatorLeaf, itemData.DataFields[AccumulatorLeaf]);
            base.RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
            base.RegisterLeaf(DailyAccLeaf, itemData.DataFields[DailyAccLeaf]);
            base.RegisterLeaf(WeeklyAccLeaf, itemData.DataFields[WeeklyAccLeaf]);
            base.RegisterLeaf(MonthlyAccLeaf, itemData.DataFields[MonthlyAccLeaf]);
            base.RegisterLeaf(YearlyAccLeaf, itemData.DataFields[YearlyAccLeaf]);
        }

        /// <summary>
        /// All three child-producing overrides return null; the meter's content comes only from the
        /// leaves registered in the constructor.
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
        /// The leaves differ only in name, access right, data type, signal type and initial value:
        /// Flow and the four period totals are readable doubles, Accumulator is a read-write double
        /// and Sample is a write-only bool.
        /// </summary>
        private void CreateLeaves()
        {
            // The container gets its own ConfigDefs, with no Specified flags set, unlike the
            // leaves.
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = (short)OPCAccess.READABLE;
            itemData.itemDefs.quality = (short)OPCQuality.UNCERTAIN;
            itemData.itemDefs.scanRate = 100;
            // Each leaf gets a fresh ConfigDefs instance, so when LoadLeaves later assigns
            // properties to one leaf, no other leaf is affected.
            itemData.DataFields.Add(FlowLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = FlowLeaf,
                Value = 0
            });
            // The accumulator is the only read-write leaf; client writes to it are saved back to
            // the backend.
            itemData.DataFields.Add(AccumulatorLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READWRITEABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INOUT,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = AccumulatorLeaf,
                Value = 0
            });
            // Sample is a trigger: LoadLeaves resets its value to false, and a client write starts
            // sampling without storing the written value.
            itemData.DataFields.Add(SampleLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.WRITEABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.OUT,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = SampleLeaf,
                Value = false
            });
            // The four period leaves share one layout, and LoadLeaves fills each with the same
            // unit conversion as the accumulator.
            itemData.DataFields.Add(DailyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = DailyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(WeeklyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = WeeklyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(MonthlyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = MonthlyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(YearlyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs {
                    accRight = (short)OPCAccess.READABLE,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = (short)OPCQuality.UNCERTAIN,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = (short)OPCQuality.LAST_KNOWN,
                Timestamp = 0,
                name = YearlyAccLeaf,
                Value = 0
            });
        }

        /// <summary>
        /// Loads the meter and fills every leaf; an error or a missing cache leaves all leaves
        /// unloaded.
        /// </summary>
        protected override void LoadLeaves()
        {
           // With no lookup there is no id to fetch, so the leaves keep their unloaded defaults.
           if (lookup == null)
                return;
            // A new service object per load, so the ErrorCode and TimeStamp read below belong to
            // this GetSync call; that one TimeStamp stamps every leaf and the subscription.
            var vm_SAL = new VirtualMeterSAL();
            var vm = vm_SAL.GetSync(lookup.Id);
            // On any code other than Success the method returns before Entity is set, so Entity
            // keeps whatever it held before.
            if (vm_SAL.ErrorCode != SytarexServerErrorCodes.Success)
                return;
            // Set before the cache check, so the update paths can work with the meter even when no
            // cache is available and the leaves stay unloaded.
            Entity = vm;
            var cache = Helper.Cache;
            if (cache == null)
                return;
            // A missing flow unit id maps to 0 via GetValueOrDefault; the properties are set only
            // when the cache resolves the unit.
            var unit = cache.GetUnit(vm.FlowUnit.GetValueOrDefault());
            // GetItemData is called with the same key that the constructor registered.
            var item = GetItemData(FlowLeaf);
            item.Owner = this;
            // Flow is stored in liters per second; the leaf shows it in the meter's flow unit, as
            // pushed changes do.
            item.Value = UnitBL.Convert(Unit.Units.LiterPerSecond, (Unit.Units)vm.FlowUnit.GetValueOrDefault(), vm.Flow);
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            // When the unit is not resolved, properties is not reassigned, so a leaf keeps any
            // properties array set by an earlier load.
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Flow Unit", unit.Abbreviation),
                    new PropertyDef(102, "High EU", "Normal maximum range", vm.IOSample.NormalMaximumRange),
                    new PropertyDef(103, "Low EU", "Normal minimum range", vm.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range", vm.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range", vm.IOSample.ScaledMinimumRange),
                };
            // From here on, unit holds the pulse unit and is used for the accumulator leaf and
            // every period leaf.
            unit = cache.GetUnit(vm.PulseUnit.GetValueOrDefault());
            // The accumulator and the four period totals all take the unit pair read into
            // sourceUnit and destUnit below.
            item = GetItemData(AccumulatorLeaf);
            item.Owner = this;
            // Volumes on load are passed to UnitBL.Convert with liters first and the meter's
            // volume unit second; the same order is used for pushed updates.
            Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
            Unit.Units destUnit = Unit.Units.Liter;
            // The value is copied into a local variable, so converting it does not write back to
            // the entity.
            var distance = vm.Accumulator;
            // The converted value goes to the leaf, while vm.Accumulator keeps the backend value.
            distance = UnitBL.Convert(destUnit, sourceUnit, distance);
            item.Value = distance;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            // Accumulator and period leaves publish only property 100; no range properties are
            // attached to them.
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation),
                };
            // Reset to false on every load, so a reload always shows the trigger as idle.
            item = GetItemData(SampleLeaf);
            item.Owner = this;
            item.Value = false;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            // Period totals come from AccDay, AccWeek, AccMonth and AccYear on the entity and,
            // unlike the accumulator, get no separate client write path.
            item = GetItemData(DailyAccLeaf);
            item.Owner = this;
            // Daily, weekly, monthly and yearly totals use the same unit pair as the accumulator,
            // so all period leaves share one unit.
            distance = vm.AccDay;
            distance = UnitBL.Convert(destUnit, sourceUnit, distance);
            item.Value = distance;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation),
                };
            item = GetItemData(WeeklyAccLeaf);
            item.Owner = this;
            item = GetItemData(WeeklyAccLeaf);
            item.Owner = this;
            // Weekly total, converted with the same unit pair as the daily one.
            distance = vm.AccWeek;
            distance = UnitBL.Convert(destUnit, sourceUnit, distance);
            item.Value = distance;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation),
                };
            item = GetItemData(MonthlyAccLeaf);
            item.Owner = this;
            distance = vm.AccMonth;
            distance = UnitBL.Convert(destUnit, sourceUnit, distance);
            item.Value = distance;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation),
                };
            // The yearly total is the last leaf filled before the subscription.
            item = GetItemData(YearlyAccLeaf);
            item.Owner = this;
            distance = vm.AccYear;
            distance = UnitBL.Convert(destUnit, sourceUnit, distance);
            item.Value = distance;
            item.Timestamp = vm_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Pulse Unit", unit.Abbreviation),
                };
            // Subscription comes after all leaves are loaded, so pushed changes never race an
            // unloaded leaf.
            Helper.updater.SubscribeNotifications(vm, this, VirtualMeterBL.RealtimeDatabaseProperties, vm_SAL.TimeStamp);
        }

        /// <summary>
        /// Applies a pushed property change, converts it, stores it on both the entity and the
        /// leaf (Flow: the entity keeps the stored value), and returns the changed leaves.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // A null result here, when no meter is loaded, differs from the empty list returned
            // when nothing matched.
            var vm = Entity as VirtualMeter;
            if (vm == null)
                return null;
            // Stays empty when the property is not handled below or its value is null.
            var items = new List<ItemData>();
            // Matching is exact and case-sensitive; any other property name falls through and
            // returns an empty list. For example, property "AccDay" with a boxed 12.5 converts
            // 12.5, stores the result in vm.AccDay and in the DailyAcc leaf, and returns a list of
            // one item.
            switch (property)
            {
                // A null value is skipped, so a pushed null never clears a leaf.
                case FlowLeaf:
                    if (value != null)
                    {
                        // Same unit pair as on load: liters per second to the meter's flow unit.
                        Unit.Units sourceUnit = (Unit.Units)vm.FlowUnit.GetValueOrDefault();
                        Unit.Units destUnit = Unit.Units.LiterPerSecond;
                        var distance = Convert.ToDouble(value);
                        // The entity keeps the stored value; only the leaf gets the converted one.
                        vm.Flow = distance;
                        // The local itemData shadows the field, which is why the field is reached
                        // through this.itemData.
                        var itemData = this.itemData.DataFields[FlowLeaf];
                        itemData.Value = UnitBL.Convert(destUnit, sourceUnit, distance);
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
                // Unlike Flow, the accumulator case stores the converted value on the entity as
                // well as on the leaf.
                case AccumulatorLeaf:
                    if (value != null)
                    {
                        Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                        Unit.Units destUnit = Unit.Units.Liter;
                        var distance = Convert.ToDouble(value);
                        // Here the entity field receives the converted value, unlike LoadLeaves,
                        // where vm.Accumulator stays raw.
                        vm.Accumulator = UnitBL.Convert(destUnit, sourceUnit, distance);
                        var itemData = this.itemData.DataFields[AccumulatorLeaf];
                        itemData.Value = vm.Accumulator;
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
                // Period cases match the backend property names AccDay to AccYear, not the leaf
                // names, then write to the matching leaf.
                case "AccDay":
                    if (value != null)
                    {
                        Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                        Unit.Units destUnit = Unit.Units.Liter;
                        var distance = Convert.ToDouble(value);
                        vm.AccDay = UnitBL.Convert(destUnit, sourceUnit, distance);
                        var itemData = this.itemData.DataFields[DailyAccLeaf];
                        itemData.Value = vm.AccDay;
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
                case "AccWeek":
                    if (value != null)
                    {
                        Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                        Unit.Units destUnit = Unit.Units.Liter;
                        var distance = Convert.ToDouble(value);
                        vm.AccWeek = UnitBL.Convert(destUnit, sourceUnit, distance);
                        var itemData = this.itemData.DataFields[WeeklyAccLeaf];
                        itemData.Value = vm.AccWeek;
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
                case "AccMonth":
                    if (value != null)
                    {
                        Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                        Unit.Units destUnit = Unit.Units.Liter;
                        var distance = Convert.ToDouble(value);
                        vm.AccMonth = UnitBL.Convert(destUnit, sourceUnit, distance);
                        var itemData = this.itemData.DataFields[MonthlyAccLeaf];
                        itemData.Value = vm.AccMonth;
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
                case "AccYear":
                    if (value != null)
                    {
                        Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                        Unit.Units destUnit = Unit.Units.Liter;
                        var distance = Convert.ToDouble(value);
                        vm.AccYear = UnitBL.Convert(destUnit, sourceUnit, distance);
                        var itemData = this.itemData.DataFields[YearlyAccLeaf];
                        itemData.Value = vm.AccYear;
                        itemData.Timestamp = timeStamp;
                        items.Add(itemData);
                    }
                    break;
            }
            // Only the leaves changed in this call are returned, at most one per call.
            return items;
        }

        /// <summary>
        /// Handles client writes: Sample triggers backend sampling; Accumulator converts and saves
        /// the meter.
        /// </summary>
        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // Only one of the two service objects is used on each path: MeterDI_SAL for Sample and
            // VirtualMeterSAL for Accumulator.
            var vm_SAL = new VirtualMeterSAL();
            var meterDI_SAL = new MeterDI_SAL();
            var vm = Entity as VirtualMeter;
            if (vm == null)
                return;
            var vmChanges = new TrackableEntities.Client.ChangeTrackingCollection<VirtualMeter> { vm };
            // The switch reads the name of the written leaf, not the field container; writes to
            // any other leaf change nothing but still reach the final check.
            switch (itemData.name)
            {
                case SampleLeaf:
                    // Sampling goes through the meter service for the whole field unit; the
                    // written value is ignored.
                    meterDI_SAL.SampleSync(fieldUnitId, 0, true);
                    break;
                case AccumulatorLeaf:
                    Unit.Units sourceUnit = (Unit.Units)vm.VolumeUnit;
                    Unit.Units destUnit = Unit.Units.Liter;
                    var distance = Convert.ToDouble(value);
                    // The argument order here is the reverse of the load path, so a client value
                    // is converted back toward the meter's volume unit before saving.
                    vm.Accumulator = UnitBL.Convert(sourceUnit, destUnit, distance);
                    // SaveSync's result replaces the local entity, which Entity then takes below on success.
                    vm = vm_SAL.SaveSync(vm);
                    break;
            }
            // On the Sample path vm is still the object read from Entity, so this assignment, when
            // taken, leaves Entity unchanged; after a save it adopts the object SaveSync returned.
            if (vm_SAL.ErrorCode == SytarexServerErrorCodes.NoError)
                Entity = vm;
        }
    }
}
