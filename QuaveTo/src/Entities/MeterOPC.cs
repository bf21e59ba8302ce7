/*
 * Exposes one meter of a field unit as OPC leaves: flow, accumulator, hardware and communication
 * failure flags, two sample triggers, and day, yesterday, week, month and year totals. The
 * constructor builds every leaf with placeholder values and registers it with the base branch.
 * LoadLeaves then reads the meter from the server, keeps it as Entity, fills each leaf with
 * unit-converted values and subscribes to field changes. UpdateValueFromField applies a pushed
 * property change to Entity and returns the leaves to publish. UpdateFromClient turns OPC writes
 * into sample requests or a saved accumulator, and both it and UpdateValueFromField need Entity
 * set by a successful LoadLeaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.OPC.Helper;
using static SYTAREX.Domain.Unit;
using SYTAREX.Common;
using TrackableEntities.Client;

namespace QuaveTo.Entities
{
    /// <summary>
    /// This class manages the access from and to an Meter item.
    /// </summary>
    class MeterOPC : BaseBranch
    {
        #region Private Members
        /// <summary>
        /// Leaf names. Each one is both the key into itemData.DataFields and the name registered
        /// with the base branch, so the two uses must stay identical. Flow and Accumulator also
        /// serve as case labels for pushed property names in UpdateValueFromField, so renaming
        /// either constant changes which pushed properties are recognised.
        /// </summary>
        private const string FlowLeaf = "Flow";
        private const string AccumulatorLeaf = "Accumulator";
        private const string HWFailureLeaf = "HWFailure";
        private const string CommFailureLeaf = "CommFailure";
        private const string SampleLeaf = "Sample";
        private const string SampleRemoteLeaf = "SampleRemote";
        private const string DailyAccLeaf = "DailyAcc";
        private const string YesterdayAccLeaf = "YesterdayAcc";
        private const string WeeklyAccLeaf = "WeeklyAcc";
        private const string MonthlyAccLeaf = "MonthlyAcc";
        private const string YearlyAccLeaf = "YearlyAcc";

        /// <summary>
        /// Server lookup entry for this meter. Its Id selects the meter that LoadLeaves reads, and
        /// a null lookup makes LoadLeaves return without loading anything.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Parent item built by CreateLeaves. Its DataFields dictionary holds one ItemData per
        /// leaf, and UpdateValueFromField writes pushed values straight into these entries.
        /// </summary>
        private ItemData itemData;
        /// <summary>
        /// Field unit id handed to SampleSync by both sample triggers.
        /// </summary>
        private int fieldUnitId;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="fieldUnitId"></param>
        /// <param name="lookup"></param>
        public MeterOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves must run before the registrations below. Until it does, itemData is
            // null and every DataFields lookup would throw.
            CreateLeaves();
            // Each leaf is registered under the same name as its dictionary key. A name missing
            // from DataFields would throw KeyNotFoundException here, during construction.
            RegisterLeaf(FlowLeaf, itemData.DataFields[FlowLeaf]);
            RegisterLeaf(AccumulatorLeaf, itemData.DataFields[AccumulatorLeaf]);
            RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
            RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
            RegisterLeaf(SampleRemoteLeaf, itemData.DataFields[SampleRemoteLeaf]);
            RegisterLeaf(DailyAccLeaf, itemData.DataFields[DailyAccLeaf]);
            RegisterLeaf(YesterdayAccLeaf, itemData.DataFields[YesterdayAccLeaf]);
            RegisterLeaf(WeeklyAccLeaf, itemData.DataFields[WeeklyAccLeaf]);
            RegisterLeaf(MonthlyAccLeaf, itemData.DataFields[MonthlyAccLeaf]);
            RegisterLeaf(YearlyAccLeaf, itemData.DataFields[YearlyAccLeaf]);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.CreateChildBranch(SYTAREX.OPC.Helper.SytarexItemData)"/>
        /// <seealso cref="BaseBranch.CreateChildBranch(SytarexItemData)"/>
        /// </summary>
        /// <param name="lookup">Sytarex object id</param>
        /// <returns>Created OPC item</returns>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            // A meter has no child branches, so every lookup yields null.
            return null;
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.CreateSubItemType(string)"/>
        /// <seealso cref="BaseBranch.CreateSubItemType(string)"/>
        /// </summary>
        /// <param name="branch">Name of the item to create</param>
        /// <returns>Created OPC item</returns>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            // No sub-item types exist under a meter, so any branch name yields null.
            return null;
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.GetSytarexItems()"/>
        /// <seealso cref="BaseBranch.GetSytarexItems()"/>
        /// </summary>
        /// <returns>Object lookup list.</returns>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            // The meter lists no server items of its own. Its data lives entirely in the leaves
            // built by CreateLeaves.
            return null;
        }

        /// <summary>
        /// Builds the parent item and all eleven leaves with placeholder values. Numeric leaves
        /// start at 0 and the flags and sample triggers at false, each with Quality.Assumed and a
        /// zero timestamp until LoadLeaves replaces them. Flow, both failure flags and the five
        /// period totals are INP signals, Accumulator is INOUT, and the two sample triggers are
        /// OUT, which matches the leaves UpdateFromClient acts on. DataFields.Add throws on a
        /// duplicate key, so every leaf name must be distinct.
        /// </summary>
        private void CreateLeaves()
        {
            itemData = new ItemData();
            // The parent item is not public and only readable. The leaves added below carry the
            // actual data.
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = (int) OpcRcw.Da.OPCACCESSRIGHTS.OPC_READABLE;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;
            // Flow: a read-only double that LoadLeaves and pushed changes fill in the meter's flow
            // unit.
            itemData.DataFields.Add(FlowLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = FlowLeaf,
                Value = 0
            });
            // Accumulator is the one INOUT leaf. A client write reaches UpdateFromClient, which
            // converts it back to liters and saves the meter.
            itemData.DataFields.Add(AccumulatorLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INOUT,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = AccumulatorLeaf,
                Value = 0
            });
            // Both failure flags are booleans taken from bits of the meter's StatusBits.
            itemData.DataFields.Add(HWFailureLeaf, new ItemData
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
                Timestamp = 0L,
                name = HWFailureLeaf,
                Value = false
            });
            itemData.DataFields.Add(CommFailureLeaf, new ItemData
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
                Timestamp = 0L,
                name = CommFailureLeaf,
                Value = false
            });
            // Sample and SampleRemote are OUT triggers. Writing either one makes UpdateFromClient
            // request a sample rather than store the written value.
            itemData.DataFields.Add(SampleLeaf, new ItemData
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
                Timestamp = 0L,
                name = SampleLeaf,
                Value = false
            });
            itemData.DataFields.Add(SampleRemoteLeaf, new ItemData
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
                Timestamp = 0L,
                name = SampleRemoteLeaf,
                Value = false
            });
            // The five period totals (day, yesterday, week, month, year) are read-only doubles
            // expressed in the meter's volume unit.
            itemData.DataFields.Add(DailyAccLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = DailyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(YesterdayAccLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = YesterdayAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(WeeklyAccLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = WeeklyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(MonthlyAccLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = MonthlyAccLeaf,
                Value = 0
            });
            itemData.DataFields.Add(YearlyAccLeaf, new ItemData
            {
                IsLoaded = false, 
                Owner = this,
                itemDefs = new ConfigDefs
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(double)),
                    dataTypeSpecified = true,
                    quality = 64,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                }, 
                Quality = Quality.Assumed,
                Timestamp = 0L,
                name = YearlyAccLeaf,
                Value = 0
            });
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.LoadLeaves()"/>
        /// <seealso cref="BaseBranch.LoadLeaves()"/>
        /// </summary>
        protected override void LoadLeaves()
        {
            // Without a lookup there is no meter id to read, so the leaves keep their placeholders
            // and stay unloaded.
            if (lookup == null)
                return;

            // The meter is fetched synchronously. On any server error the method returns before
            // Entity is set, so later pushed updates return null and client writes are ignored.
            MeterDI_SAL sal = new MeterDI_SAL();
            MeterDI meter = sal.GetSync(lookup.Id);
            if (sal.ErrorCode != SytarexServerErrorCodes.NoError)
                return;

            // Entity is set before the cache check. If the cache is missing, the meter is still
            // available to UpdateValueFromField and UpdateFromClient, but no leaf is loaded and no
            // subscription is made.
            Entity = meter;
            CacheData cache = SYTAREX.OPC.Helper.Helper.Cache;
            if (cache == null)
                return;

            // A null FlowUnit is looked up as unit 0. If the cache has no matching unit, the flow
            // leaf's properties are left untouched.
            Unit flowUnit = cache.GetUnit(meter.FlowUnit.GetValueOrDefault());
            // Each leaf below gets the read's time stamp, GOOD quality and the loaded flag,
            // replacing the Assumed placeholders from CreateLeaves.
            ItemData data = GetItemData(FlowLeaf);
            data.Owner = this;
            // Flow is stored in liters per hour; the leaf shows it in the meter's flow unit, as
            // pushed changes do.
            data.Value = UnitBL.Convert(Units.LiterPerHour, (Units)meter.FlowUnit.GetValueOrDefault(), meter.Flow);
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (flowUnit != null)
            {
                // Publishes the unit abbreviation and the IOSample normal and scaled ranges as
                // item properties. The array is replaced only when the unit is found, so without a
                // unit no range properties are set either.
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Flow Unit", flowUnit.Abbreviation),
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_HIGH_EU, "High EU", "Normal maximum range",
                        meter.IOSample.NormalMaximumRange),
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_LOW_EU, "Low EU", "Normal minimum range",
                        meter.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range",
                        meter.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range",
                        meter.IOSample.ScaledMinimumRange)
                };
            }

            // VolumeUnit is used without a null fallback. The one accUnit lookup and its
            // abbreviation serve the accumulator and all five period totals.
            Unit accUnit = cache.GetUnit(meter.VolumeUnit);
            data = GetItemData(AccumulatorLeaf);
            data.Owner = this;
            // The server stores volumes in liters. Every accumulator leaf is converted from liters
            // into the meter's volume unit before it is published.
            double val = UnitBL.Convert(Units.Liter, (Units) meter.VolumeUnit, meter.Accumulator);
            // Example: with a volume unit worth 1000 liters, a stored accumulator of 2500 is
            // published as 2.5.
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int) OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            // Each leaf receives its own one-element property array holding the unit abbreviation.
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }

            // The hardware flag is the HWFail bit of StatusBits, using the virtual meter bit
            // positions. UpdateValueFromField recomputes it the same way whenever StatusBits is
            // pushed.
            data = GetItemData(HWFailureLeaf);
            data.Owner = this;
            data.Value = Util.CheckBit(meter.StatusBits, (int)VirtualMeterBL.StatusBits.HWFail);
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;

            // The communication flag is the CommFail bit of the same StatusBits value.
            data = GetItemData(CommFailureLeaf);
            data.Owner = this;
            data.Value = Util.CheckBit(meter.StatusBits, (int)VirtualMeterBL.StatusBits.CommFail);
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;

            // The sample triggers hold no server state, so after a load they are published as
            // false.
            data = GetItemData(SampleLeaf);
            data.Owner = this;
            data.Value = false;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;

            data = GetItemData(SampleRemoteLeaf);
            data.Owner = this;
            data.Value = false;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;

            data = GetItemData(DailyAccLeaf);
            data.Owner = this;
            // Daily total, using the same liters-to-volume-unit conversion as the accumulator.
            val = UnitBL.Convert(Units.Liter, (Units) meter.VolumeUnit, meter.AccDay);
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int) OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }
            
            // Yesterday's total, converted like the others and given the same unit property.
            data = GetItemData(YesterdayAccLeaf);
            data.Owner = this;
            val = UnitBL.Convert(Units.Liter, (Units)meter.VolumeUnit, meter.AccYesterday);
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }
            
            data = GetItemData(WeeklyAccLeaf);
            data.Owner = this;

            data = GetItemData(WeeklyAccLeaf);
            data.Owner = this;
            val = UnitBL.Convert(Units.Liter, (Units) meter.VolumeUnit, meter.AccWeek);
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int) OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }
            
            // Monthly total, converted from liters like the others.
            data = GetItemData(MonthlyAccLeaf);
            data.Owner = this;
            val = UnitBL.Convert(Units.Liter, (Units) meter.VolumeUnit, meter.AccMonth);
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int) OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }

            // The yearly total is the last leaf filled. The subscription that follows is reached
            // only when both the read and the cache lookup succeeded, so a failed load leaves the
            // meter unsubscribed.
            data = GetItemData(YearlyAccLeaf);
            data.Owner = this;
            val = UnitBL.Convert(Units.Liter, (Units) meter.VolumeUnit, meter.AccYear);
            data.Value = val;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int) OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if (accUnit != null)
            {
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int) OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Pulse Unit", accUnit.Abbreviation)
                };
            }
            
            // Subscribe for changes
            SYTAREX.OPC.Helper.Helper.updater.SubscribeNotifications(meter, this, MeterBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        /// <summary>
        /// Applies one pushed property change to the meter held in Entity and returns the leaves
        /// whose values were set, each stamped with the given time stamp. It returns null when
        /// Entity is not a meter, such as before a successful LoadLeaves. It returns an empty list
        /// for an unhandled property, or for a null value in the flow and total cases. Leaf quality
        /// is not touched, so each leaf keeps the quality it was given at load.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            MeterDI meter = (Entity as MeterDI);
            if (meter == null)
                return null;

            List<ItemData> itemsToSend = new List<ItemData>();
            ItemData data;
            switch (property)
            {
                // StatusBits is stored back on the meter and both failure flags are recomputed
                // from it. One change therefore always yields two leaves, even when neither bit
                // flipped.
                case "StatusBits":
                    // The cast accepts a boxed int or null. Any other boxed type throws
                    // InvalidCastException.
                    meter.StatusBits = (int?)value;
                    bool hw = Util.CheckBit(meter.StatusBits, (int)VirtualMeterBL.StatusBits.HWFail);
                    bool comm = Util.CheckBit(meter.StatusBits, (int)VirtualMeterBL.StatusBits.CommFail);
                    // Send messages to OPC server
                    data = itemData.DataFields[HWFailureLeaf];
                    data.Value = hw;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);

                    data = itemData.DataFields[CommFailureLeaf];
                    data.Value = comm;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // This label is the Flow leaf constant, so it matches a pushed property only while
                // the constant equals the entity's property name.
                case FlowLeaf:
                    if (value == null)
                        break;

                    // A meter without a flow unit is treated as unit 0, matching the
                    // GetValueOrDefault used in LoadLeaves.
                    Units flowUnit = (Units)meter.FlowUnit.GetValueOrDefault();
                    double valueDiag = Convert.ToDouble(value);
                    // Incoming flow arrives in liters per hour, as stored, and the meter keeps it
                    // so; it is converted to the meter's flow unit before it is published.
                    meter.Flow = valueDiag;
                        // Send messages to OPC server
                    data = itemData.DataFields[FlowLeaf];
                    // Example: with a flow unit worth 1000 liters per hour, a pushed 3000 shows as
                    // 3 on the leaf while meter.Flow keeps 3000.
                    data.Value = UnitBL.Convert(Units.LiterPerHour, flowUnit, valueDiag);
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // Matched through the Accumulator leaf constant, in the same way as Flow above.
                case AccumulatorLeaf:
                    if (value == null)
                        break;

                    Units accUnit = (Units)meter.VolumeUnit;
                    double valueAcc = Convert.ToDouble(value);
                    // The stored accumulator holds the converted figure, in the meter's volume
                    // unit, not raw liters. The same holds for every period total below.
                    meter.Accumulator = UnitBL.Convert(Units.Liter, accUnit, valueAcc);
                        // Send messages to OPC server
                    data = itemData.DataFields[AccumulatorLeaf];
                    // The leaf receives exactly the converted figure just stored on the meter.
                    data.Value = meter.Accumulator;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // The period totals arrive under the entity's property names (AccDay,
                // AccYesterday, AccWeek, AccMonth, AccYear), which differ from their leaf names,
                // so each case maps its property to the right leaf explicitly.
                case "AccDay":
                    if (value == null)
                        break;

                    Units accDayUnit = (Units)meter.VolumeUnit;
                    double valueAccDay = Convert.ToDouble(value);
                    meter.AccDay = UnitBL.Convert(Units.Liter, accDayUnit, valueAccDay);
                        // Send messages to OPC server
                    data = itemData.DataFields[DailyAccLeaf];
                    data.Value = meter.AccDay;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // Yesterday's total: converted from liters, stored on the meter and published to
                // the YesterdayAcc leaf.
                case "AccYesterday":
                    if (value == null)
                        break;

                    Units accYesterdayUnit = (Units)meter.VolumeUnit;
                    double valueYesterdayAcc = Convert.ToDouble(value);
                    meter.AccYesterday = UnitBL.Convert(Units.Liter, accYesterdayUnit, valueYesterdayAcc);
                        // Send messages to OPC server
                    data = itemData.DataFields[YesterdayAccLeaf];
                    data.Value = meter.AccYesterday;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // Weekly total, handled the same way and published to WeeklyAcc.
                case "AccWeek":
                    if (value == null)
                        break;

                    Units accWeekUnit = (Units)meter.VolumeUnit;
                    double valueAccWeek = Convert.ToDouble(value);
                    meter.AccWeek = UnitBL.Convert(Units.Liter, accWeekUnit, valueAccWeek);
                        // Send messages to OPC server
                    data = itemData.DataFields[WeeklyAccLeaf];
                    data.Value = meter.AccWeek;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // Monthly total, handled the same way and published to MonthlyAcc.
                case "AccMonth":
                    if (value == null)
                        break;

                    Units accMonthUnit = (Units)meter.VolumeUnit;
                    double valueAccMonth = Convert.ToDouble(value);
                    meter.AccMonth = UnitBL.Convert(Units.Liter, accMonthUnit, valueAccMonth);
                        // Send messages to OPC server
                    data = itemData.DataFields[MonthlyAccLeaf];
                    data.Value = meter.AccMonth;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
                // Yearly total, handled the same way and published to YearlyAcc.
                case "AccYear":
                    if (value == null)
                        break;

                    Units accYearUnit = (Units)meter.VolumeUnit;
                    double valueAccYear = Convert.ToDouble(value);
                    meter.AccYear = UnitBL.Convert(Units.Liter, accYearUnit, valueAccYear);
                        // Send messages to OPC server
                    data = itemData.DataFields[YearlyAccLeaf];
                    data.Value = meter.AccYear;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
            }
            // Only handled cases append to the list, so an unmatched property returns an empty
            // list rather than null.
            return itemsToSend;
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.UpdateFromClient(ItemData, object)"/>
        /// <seealso cref="BaseBranch.UpdateFromClient(ItemData, object)"/>
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="value"></param>
        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // A new service object is created for each write. Its ErrorCode at the end decides
            // whether Entity is replaced.
            MeterDI_SAL sal = new MeterDI_SAL();
            MeterDI meter = (Entity as MeterDI);

            // Writes that arrive before a successful load find no meter and are dropped.
            if (meter == null)
                return;

            ChangeTrackingCollection<MeterDI> updater = new ChangeTrackingCollection<MeterDI>(meter);
            switch (itemData.name)
            {
                // Sample requests a sample for the field unit with id 0, while SampleRemote passes
                // this meter's id. In both cases the written value is not used.
                case SampleLeaf:
                    sal.SampleSync(fieldUnitId, 0, true);
                    break;
                case SampleRemoteLeaf:
                    sal.SampleSync(fieldUnitId, meter.Id, true);
                    break;
                case AccumulatorLeaf:
                    Units accUnit = (Units)meter.VolumeUnit;
                    double valueAcc = Convert.ToDouble(value);
                    // The conversion runs the opposite way from the read path: the client gives
                    // volume units and the server stores liters. For example, with a unit worth 10
                    // liters, a write of 5 is stored as 50.
                    meter.Accumulator = UnitBL.Convert(accUnit, Units.Liter, valueAcc);
                    // The meter returned by SaveSync replaces the local reference, and it becomes
                    // Entity only if the save reported no error.
                    meter = sal.SaveSync(meter);
                    break;
            }

            // Entity takes the meter only when the server call succeeded; after a sample it is the
            // same meter instance.
            if (sal.ErrorCode == SytarexServerErrorCodes.NoError)
                Entity = meter;
        }
        #endregion
    }
}
