/*
 * Exposes the analog inputs and outputs of one field unit as OPC branches with typed leaves.
 * AnalogInputsOPC and AnalogOutputsOPC ask the service for the sensor lookups of their field unit
 * and make one child branch per lookup. Each child builds four leaves in its constructor and fills
 * them from the service in LoadLeaves. It then registers itself with Helper.updater so later field
 * changes reach UpdateValueFromField. Client writes go the other way, through UpdateFromClient
 * into service calls. ItemData and ItemElement hold each leaf's value, quality, timestamp and a
 * handle drawn from one process-wide counter.
 */
namespace QuaveTo.Entities {
    using QuaveTo;
    using System;
    using System.Collections.Generic;
    using SYTAREX.Domain;
    using SYTAREX.Application;
    using drvtypes;
    using SYTAREX.OPC.Helper;
    using SYTAREX.Application.Helper;
    using Type = drvtypes.Type;

    /// <summary>
    /// One analog input point with the leaves Value, HWFailure, CommFailure and Sample. The leaves
    /// live in the private container itemData, and the same object references are handed to
    /// RegisterLeaf, so later writes through itemData.DataFields act on those instances.
    /// </summary>
    internal class AnalogInputOPC : BaseBranch {
        private const string ValueLeaf = "Value";
        private const string HWFailureLeaf = "HWFailure";
        private const string CommFailureLeaf = "CommFailure";
        private const string SampleLeaf = "Sample";
        /// <summary>
        /// Lookup entry from the parent collection. Its Id selects the AI record loaded in
        /// LoadLeaves, and while it is null every leaf stays unloaded.
        /// </summary>
        private SytarexItemData sytarexItemData;
        /// <summary>
        /// Private container whose DataFields map each leaf name to its ItemData. It is built once
        /// by CreateLeaves.
        /// </summary>
        private ItemData itemData;
        private int fieldUnitId;

        public AnalogInputOPC(int fieldUnitId, SytarexItemData sytarexItemData)
            : base() {
            this.fieldUnitId = fieldUnitId;
            this.sytarexItemData = sytarexItemData;
            // CreateLeaves must run before the RegisterLeaf calls, because they read the leaves
            // out of itemData.DataFields and itemData is null until then.
            CreateLeaves();
            RegisterLeaf(ValueLeaf, itemData.DataFields[ValueLeaf]);
            RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
            RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }

        /// <summary>
        /// A single input is a leaf-only branch with no children, sub-item types or lookup items,
        /// so these three overrides return null.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData sytarexItemData) {
            return null;
        }

        protected override BaseBranch CreateSubItemType(string branch) {
            return null;
        }

        protected override List<SytarexItemData> GetSytarexItems() {
            return null;
        }

        /// <summary>
        /// Builds the container and its four leaves with default values and IsLoaded false, and
        /// LoadLeaves later overwrites them. Value is a double input and the two failure flags are
        /// boolean inputs.
        /// </summary>
        private void CreateLeaves() {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;
            
            itemData.DataFields.Add(ValueLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 1,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(double)),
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
                    name = ValueLeaf,
                    Value = 0
                }
            );

            itemData.DataFields.Add(HWFailureLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 1,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                    name = HWFailureLeaf,
                    Value = false
                }
            );
            itemData.DataFields.Add(CommFailureLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 1,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                    name = CommFailureLeaf,
                    Value = false
                }
            );
            // Sample differs from the other leaves: it is declared as an OUT signal with accRight
            // 2, and UpdateFromClient treats a client write to it as a request to sample the field
            // unit.
            itemData.DataFields.Add(SampleLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 2,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                }
            );
        }

        /// <summary>
        /// Fetches the AI record by sytarexItemData.Id and copies it into the leaves. Nothing is
        /// loaded when there is no lookup or the service reports an error. If the cache is missing,
        /// Entity is already set but the leaves stay unloaded and no subscription is made. Only
        /// when every step passes does it subscribe to realtime changes, using the service
        /// timestamp as the starting point.
        /// </summary>
        protected override void LoadLeaves(){
            if (sytarexItemData == null)
                return;

            AnalogInputSAL analogInputSAL = new AnalogInputSAL();
            AI ai = analogInputSAL.GetSync(sytarexItemData.Id);

            if (analogInputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return;

            // Entity must be set before subscribing, because UpdateValueFromField and
            // UpdateFromClient read it back and do nothing while it is not an AI.
            Entity = ai;
            CacheData cache = Helper.Cache;

            if (cache == null)
                return;

            // A null Unit becomes 0 through GetValueOrDefault. If the cache has no matching unit,
            // the Value leaf gets no engineering properties.
            Unit unit = cache.GetUnit(ai.Unit.GetValueOrDefault());

            ItemData data = GetItemData(ValueLeaf);
            data.Owner = this;
            data.Value = ai.Value;
            data.Timestamp = analogInputSAL.TimeStamp;                
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;
            if (unit != null) {
                // Each PropertyDef pairs a fixed id with the name and description shown, taking
                // the unit abbreviation and the normal and scaled ranges from ai.IOSample.
                data.itemDefs.properties = new PropertyDef[]{
                    new PropertyDef(100, "Unit", "Measuring Unit", unit.Abbreviation),
                    new PropertyDef(102, "High EU", "Normal maximum range", ai.IOSample.NormalMaximumRange),
                    new PropertyDef(103, "Low EU", "Normal minimum range", ai.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range", ai.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range", ai.IOSample.ScaledMinimumRange) };                    
            }

            data = GetItemData(HWFailureLeaf);
            data.Owner = this;
            // CheckBit treats its second argument as a mask, so this tests mask 2 and the
            // CommFailure leaf below tests mask 1. StatusBits of 3 sets both flags, 2 sets only
            // HWFailure, and null sets neither.
            data.Value = Util.CheckBit(ai.StatusBits, 2);
            data.Timestamp = analogInputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            data = GetItemData(CommFailureLeaf);
            data.Owner = this;
            data.Value = Util.CheckBit(ai.StatusBits, 1);
            data.Timestamp = analogInputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            data = GetItemData(SampleLeaf);
            data.Owner = this;
            // Sample carries no field state, so it is reset to false on every load.
            data.Value = false;
            data.Timestamp = analogInputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            // Registration is keyed on the AI's runtime type and id, so later pushes for that
            // record reach this branch through the updater.
            Helper.updater.SubscribeNotifications(ai,this,AnalogInputBL.RealtimeDatabaseProperties,analogInputSAL.TimeStamp);
        }
        
        /// <summary>
        /// Applies one pushed property change to the cached AI and returns the leaves it touched,
        /// each stamped with the new timestamp. StatusBits refreshes both failure flags and "Value"
        /// refreshes the Value leaf. Any other property returns an empty list, and a missing AI
        /// entity returns null. Leaf quality is left unchanged.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(String property, object value,long timeStamp) {
            AI ai = this.Entity as AI;
            if (ai == null)
                return null;
            List<ItemData> leaves = new List<ItemData>();
            ItemData leaf;

            switch (property) {
                case "StatusBits":
                    // The value must be null or a boxed int, otherwise this cast throws. Null
                    // clears both flags.
                    ai.StatusBits = (Nullable<int>)value;
                    bool hardError = Util.CheckBit(ai.StatusBits, 2);
                    bool comError = Util.CheckBit(ai.StatusBits, 1);
                    leaf = itemData.DataFields[HWFailureLeaf];
                    leaf.Value = hardError;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);
                    leaf = itemData.DataFields[CommFailureLeaf];
                    leaf.Value = comError;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);   
                    break;
                case ValueLeaf:
                    // The value must be a boxed double; a boxed float or int makes this unboxing
                    // cast throw.
                    ai.Value = (double)value;
                    leaf = itemData.DataFields[ValueLeaf];
                    leaf.Value = ai.Value;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);
                    break;
            }
            return leaves;
        }

        /// <summary>
        /// Only a write to Sample does anything. It asks the service to sample the field unit of
        /// the loaded AI, passing true, and the written value is ignored. Writes to any other leaf,
        /// or writes made before the entity is loaded, are dropped.
        /// </summary>
        internal override void UpdateFromClient(ItemData itemData, object value) {
            AnalogInputSAL analogInputSAL = new AnalogInputSAL();
            AI ai = this.Entity as AI;
            if (ai == null)
                return;
            switch (itemData.name) {               
                case SampleLeaf:
                    analogInputSAL.SampleSync(ai.FieldUnitId,true);
                    break;                
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Collection branch listing the analog inputs of one field unit. It has no leaves of its own,
    /// which is why LoadLeaves is empty.
    /// </summary>
    internal class AnalogInputsOPC : BaseBranch {
        private int fieldUnitId;

        public AnalogInputsOPC(int fieldUnitId)
            : base() {
            this.fieldUnitId = fieldUnitId;
        }

        /// <summary>
        /// Fetches the sensor lookups for fieldUnitId and wraps each as SytarexItemData with its
        /// id, name and description. A service error yields null instead of an empty list.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems() {
            AnalogInputSAL analogInputSAL = new AnalogInputSAL();
            List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> lookups = analogInputSAL.GetLookupSync(this.fieldUnitId);
            if (analogInputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return null;
            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach (var lookup in lookups) {
                items.Add(new SytarexItemData(lookup.Id, lookup.Name, lookup.Description));
            }
            return items;
        }

        protected override BaseBranch CreateSubItemType(string branch) {
            return null;
        }

        /// <summary>
        /// Each lookup becomes an AnalogInputOPC that shares this collection's fieldUnitId.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup) {
            return new AnalogInputOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves() {
        }
    }

    /// <summary>
    /// One analog output point with the same four leaves as AnalogInputOPC. The difference is that
    /// Value is writable: it is declared as an OUT signal with accRight 3, and client writes to it
    /// are sent to the service through SetValueSync.
    /// </summary>
    internal class AnalogOutputOPC : BaseBranch {
        private const string ValueLeaf = "Value";
        private const string HWFailureLeaf = "HWFailure";
        private const string CommFailureLeaf = "CommFailure";
        private const string SampleLeaf = "Sample";
        /// <summary>
        /// Lookup entry from AnalogOutputsOPC; LoadLeaves does nothing while it is null.
        /// </summary>
        private SytarexItemData lookup;
        private ItemData itemData;
        private int fieldUnitId;

        public AnalogOutputOPC(int fieldUnitId, SytarexItemData lookup)
            : base() {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves must come before RegisterLeaf, which reads the leaves from
            // itemData.DataFields.
            CreateLeaves();
            RegisterLeaf(ValueLeaf,itemData.DataFields[ValueLeaf]);
            RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
            RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }

        /// <summary>
        /// Leaf-only branch with no children, sub-item types or lookup items.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup) {
            return null;
        }

        protected override BaseBranch CreateSubItemType(string branch) {
            return null;
        }

        protected override List<SytarexItemData> GetSytarexItems() {
            return null;
        }

        /// <summary>
        /// Same layout as the input's leaves, except that Value is an OUT signal with accRight 3
        /// instead of an INP signal with accRight 1.
        /// </summary>
        private void CreateLeaves() {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;

            itemData.DataFields.Add(ValueLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 3,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(double)),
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
                    name = ValueLeaf,
                    Value = 0
                }
            );

            itemData.DataFields.Add(HWFailureLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 1,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                    name = HWFailureLeaf,
                    Value = false
                }
            );
            itemData.DataFields.Add(CommFailureLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 1,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                    name = CommFailureLeaf,
                    Value = false
                }
            );
            itemData.DataFields.Add(SampleLeaf,
                new ItemData {
                    IsLoaded = false,
                    Owner = this,
                    itemDefs = new ConfigDefs {
                        accRight = 2,
                        accRightSpecified = true,
                        activeDef = true,
                        dataType = Type.GetQName(typeof(bool)),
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
                }
            );
        }

        /// <summary>
        /// Mirrors AnalogInputOPC.LoadLeaves for the AO record with lookup.Id. It has the same
        /// early exits, the same property list on Value when a unit is found, the same failure
        /// masks and a Sample reset, then a subscription using
        /// AnalogOutputBL.RealtimeDatabaseProperties.
        /// </summary>
        protected override void LoadLeaves() {
            if (lookup == null)
                return;

            AnalogOutputSAL analogOutputSAL = new AnalogOutputSAL();
            AO ao = analogOutputSAL.GetSync(lookup.Id);

            if (analogOutputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return;

            this.Entity = ao;

            CacheData cache = Helper.Cache;

            if (cache == null)
                return;

            Unit unit = cache.GetUnit(ao.Unit.GetValueOrDefault());

            ItemData data = GetItemData(ValueLeaf);
            data.Owner = this;
            data.Value = ao.Value;
            data.Timestamp = analogOutputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;
            if (unit != null) {
                data.itemDefs.properties = new PropertyDef[]{
                    new PropertyDef(100, "Unit", "Measuring Unit", unit.Abbreviation),
                    new PropertyDef(102, "High EU", "Normal maximum range", ao.IOSample.NormalMaximumRange),
                    new PropertyDef(103, "Low EU", "Normal minimum range", ao.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range", ao.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range", ao.IOSample.ScaledMinimumRange) };
            }
            
            data = GetItemData(HWFailureLeaf);
            data.Owner = this;
            // Mask 2 feeds HWFailure and mask 1 feeds CommFailure, as for inputs; StatusBits of 1
            // sets only CommFailure.
            data.Value = Util.CheckBit(ao.StatusBits, 2);
            data.Timestamp = analogOutputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            data = GetItemData(CommFailureLeaf);
            data.Owner = this;
            data.Value = Util.CheckBit(ao.StatusBits, 1);
            data.Timestamp = analogOutputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            data = GetItemData(SampleLeaf);
            data.Owner = this;
            data.Value = false;
            data.Timestamp = analogOutputSAL.TimeStamp;
            data.Quality = (short)OPCQuality.GOOD;
            data.IsLoaded = true;

            Helper.updater.SubscribeNotifications(ao, this, AnalogOutputBL.RealtimeDatabaseProperties, analogOutputSAL.TimeStamp);
        }

        /// <summary>
        /// Same rules as the input version: StatusBits refreshes both failure flags and "Value"
        /// refreshes the Value leaf from a boxed double. Other properties give an empty list and a
        /// missing AO gives null. Each call is written to the debug log before any change is
        /// applied.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(String property, object value, long timeStamp) {
            AO ao = this.Entity as AO;
            if (ao == null)
                return null;            

            SytarexLogging.MainLogDebugMessage(string.Format("Update AO. Property {0} = {1} at {2}",property,value,timeStamp));
            
            List<ItemData> leaves = new List<ItemData>();
            ItemData leaf;
            switch (property) {
                case "StatusBits":
                    ao.StatusBits = (Nullable<int>)value;
                    bool hardError = Util.CheckBit(ao.StatusBits, 2);
                    bool comError = Util.CheckBit(ao.StatusBits, 1);
                    leaf = itemData.DataFields[HWFailureLeaf];
                    leaf.Value = hardError;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);
                    leaf = itemData.DataFields[CommFailureLeaf];
                    leaf.Value = comError;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);    
                    break;
                case ValueLeaf:
                    ao.Value = (double)value;
                    leaf = itemData.DataFields[ValueLeaf];
                    leaf.Value = ao.Value;
                    leaf.Timestamp = timeStamp;
                    leaves.Add(leaf);
                    break;
            }
            return leaves;
        }

        /// <summary>
        /// Turns a client write into a service call. A Value write must carry a boxed double, which
        /// is narrowed to float before SetValueSync, so 1.1 is sent as the nearest float; any other
        /// type is ignored. A Sample write requests a sample of the AO's field unit, without the
        /// extra true argument used for inputs.
        /// </summary>
        internal override void UpdateFromClient(ItemData itemData, object value) {
            AnalogOutputSAL analogOutputSAL = new AnalogOutputSAL();
            AO ao = this.Entity as AO;
            if (ao == null)
                return;
            float fValue;
            switch (itemData.name) {
                case ValueLeaf:
                    if (!(value is double))
                        return;
                    // The double must be unboxed before the float conversion, because casting the
                    // object straight to float would throw.
                    fValue = (float)(double)value;
                    analogOutputSAL.SetValueSync(ao.Id, fValue);
                    break;
                case SampleLeaf:
                    analogOutputSAL.SampleSync(ao.FieldUnitId);
                    break;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Collection branch for the analog outputs of one field unit, built the same way as
    /// AnalogInputsOPC.
    /// </summary>
    internal class AnalogOutputsOPC : BaseBranch {
        private int fieldUnitId;

        public AnalogOutputsOPC(int fieldUnitId)
            : base() {
            this.fieldUnitId = fieldUnitId;
        }

        /// <summary>
        /// A service error gives null. Otherwise it returns one SytarexItemData per lookup, in the
        /// order the service returns them.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems() {
            AnalogOutputSAL analogOutputSAL = new AnalogOutputSAL();
            List<SYTAREX.Service.Interfaces.DataEntities.SensorLookupData> lookups = analogOutputSAL.GetLookupSync(this.fieldUnitId);
            if (analogOutputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return null;
            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach (var lookup in lookups) {
                items.Add(new SytarexItemData(lookup.Id, lookup.Name, lookup.Description));
            }
            return items;
        }

        protected override BaseBranch CreateSubItemType(string branch) {
            return null;
        }

        protected override BaseBranch CreateChildBranch(SytarexItemData lookup) {
            return new AnalogOutputOPC(fieldUnitId, lookup);
        }

        protected override void LoadLeaves() {
        }
    }

}

namespace QuaveTo {
    using System.Collections.Generic;
    using QuaveTo.Entities;

    /// <summary>
    /// Value, quality and timestamp of one OPC item. A branch's private container uses DataFields
    /// to hold its leaves by name and sets Public to false. Each leaf links back to its branch
    /// through Owner and stays IsLoaded false until that branch has filled it.
    /// </summary>
    public class ItemData : ItemElement {
        public int err; //Generic Error Handling                     
        public short Quality;    // bit quality fields
        public long Timestamp;   // timestamp;
        public bool isCreatedInServer;
        internal BaseBranch Owner;
        public bool IsLoaded { get; set; }
        public Dictionary<string, ItemData> DataFields = new Dictionary<string, ItemData>();
        public bool Public = true;        

        public ItemData():base(){
        }
    }

    /// <summary>
    /// Base for every item, carrying its name, value, definitions and handle.
    /// </summary>
    public class ItemElement {
        public string name;     // the item name
        public int handle;      // handle to this item for faster access   
        public ConfigDefs itemDefs; // one or more of the provided definitions to retain 
        public object Value; // the item value
        private static int nextId = 0;
        private static string lockObject = "lockObject";    // mutex use to manage multi thread access  

        /// <summary>
        /// Handles are drawn from one static counter under a lock, so concurrent constructors get
        /// distinct, increasing values starting at 0.
        /// </summary>
        public ItemElement() {            
            lock(lockObject) {
                handle = nextId++;
            }
        }
    }

}
