/*
 * Exposes one sensor of a field unit as five OPC leaves: a measured value, hardware and
 * communication failure flags, and two sample triggers. The constructor builds and registers the
 * leaves. LoadLeaves reads the sensor from the server, keeps it as Entity, fills the leaves and
 * subscribes to field changes, and UpdateValueFromField maps pushed changes back onto the leaves.
 * UpdateFromClient handles only the two sample triggers, and the value is published as read, with
 * no unit conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.OPC.Helper;
using OpcRcw.Da;
using TrackableEntities.Client;

namespace QuaveTo.Entities
{
    /// <summary>
    /// This class manages the access from and to an Sensor item.
    /// </summary>
    class SensorOPC : BaseBranch
    {
        #region Private Members
        /// <summary>
        /// Leaf names, used both as DataFields keys and as registered leaf names. Value also acts
        /// as the case label for the pushed property of the same name.
        /// </summary>
        private const string ValueLeaf = "Value";
        private const string HWFailureLeaf = "HWFailure";
        private const string CommFailureLeaf = "CommFailure";
        private const string SampleLeaf = "Sample";
        private const string SampleRemoteLeaf = "SampleRemote";
        
        /// <summary>
        /// Lookup entry whose Id selects the sensor to read. A null lookup makes LoadLeaves do
        /// nothing.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Parent item whose DataFields hold the five leaves. Pushed updates write straight into
        /// these entries.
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
        public SensorOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // Must run before the registrations, which read from itemData.DataFields and would
            // throw while itemData is null.
            CreateLeaves();
            RegisterLeaf(ValueLeaf, itemData.DataFields[ValueLeaf]);
            RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
            RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
            RegisterLeaf(SampleRemoteLeaf, itemData.DataFields[SampleRemoteLeaf]);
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
            // A sensor has no child branches, so null is returned.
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
            // No sub-item types exist under a sensor, so any branch name yields null.
            return null;
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.GetSytarexItems"/>
        /// <seealso cref="BaseBranch.GetSytarexItems"/>
        /// </summary>
        /// <returns>Object lookup list.</returns>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            // The sensor lists no server items of its own.
            return null;
        }

        /// <summary>
        /// Builds the parent item and five leaves with placeholders: Value at 0 and the flags and
        /// triggers at false, all with Quality.Assumed and a zero timestamp until LoadLeaves fills
        /// them. Value and both flags are INP signals, and the two sample triggers are OUT.
        /// </summary>
        private void CreateLeaves()
        {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = (int) OpcRcw.Da.OPCACCESSRIGHTS.OPC_READABLE;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;
            itemData.DataFields.Add(ValueLeaf, new ItemData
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
                name = ValueLeaf,
                Value = 0
            });
            // The failure flags are booleans derived from the sensor's StatusBits.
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
            // Sample triggers are OUT leaves. A write reaches UpdateFromClient as a sample
            // request.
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
        }

        /// <summary>
        /// Description copied from base class <see cref="BaseBranch.LoadLeaves()"/>
        /// <seealso cref="BaseBranch.LoadLeaves()"/>
        /// </summary>
        protected override void LoadLeaves()
        {
            // Without a lookup there is no read, so the leaves keep their placeholders.
            if (lookup == null)
                return;

            // On a server error the method returns before Entity is set. Pushed updates then
            // return null and client writes are ignored.
            SensorDI_SAL sal = new SensorDI_SAL();
            SensorDI sensor = sal.GetSync(lookup.Id);
            if (sal.ErrorCode != SytarexServerErrorCodes.NoError)
                return;

            // Entity is kept even when the cache is missing. In that case no leaf is loaded and no
            // subscription is made.
            Entity = sensor;
            CacheData cache = SYTAREX.OPC.Helper.Helper.Cache;
            if (cache == null)
                return;

            // A null Unit is looked up as 0. When no unit is found, the value leaf gets no unit or
            // range properties.
            Unit unit = cache.GetUnit(sensor.Unit.GetValueOrDefault());
            ItemData data = GetItemData(ValueLeaf);
            data.Owner = this;
            // Published without conversion, in whatever unit the server holds the value.
            data.Value = sensor.Value;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            if(unit != null)
            {
                // Publishes the unit abbreviation and the IOSample normal and scaled ranges as
                // item properties.
                data.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef((int)OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_EU_UNITS, "Unit", "Measurement Unit", unit.Abbreviation),
                    new PropertyDef((int)OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_HIGH_EU, "High EU", "Normal maximum range", sensor.IOSample.NormalMaximumRange),
                    new PropertyDef((int)OpcRcw.Da.OPCPROPERTYID.OPC_PROPERTY_LOW_EU, "Low EU", "Normal minimum range", sensor.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range", sensor.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range", sensor.IOSample.ScaledMinimumRange)
                };
            }
            
            data = GetItemData(HWFailureLeaf);
            data.Owner = this;
            // The failure flags use the virtual meter status bit positions on the sensor's
            // StatusBits.
            data.Value = Util.CheckBit(sensor.StatusBits, (int)VirtualMeterBL.StatusBits.HWFail);
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;

            data = GetItemData(CommFailureLeaf);
            data.Owner = this;
            data.Value = Util.CheckBit(sensor.StatusBits, (int)VirtualMeterBL.StatusBits.CommFail);
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            
            // The triggers carry no server state and are published as false.
            data = GetItemData(SampleLeaf);
            data.Owner = this;
            data.Value = false;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            
            // Last leaf filled. The subscription below is reached only after a successful read
            // with a cache present.
            data = GetItemData(SampleRemoteLeaf);
            data.Owner = this;
            data.Value = false;
            data.Timestamp = sal.TimeStamp;
            data.Quality = (int)OpcRcw.Da.OPCQUALITY.OPC_QUALITY_GOOD;
            data.IsLoaded = true;
            
            // Subscribe for changes
            SYTAREX.OPC.Helper.Helper.updater.SubscribeNotifications(sensor, this, SensorBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        /// <summary>
        /// Applies one pushed change to the sensor in Entity and returns the leaves to publish. It
        /// returns null if Entity is not a sensor, and an empty list for any property other than
        /// StatusBits or Value. Leaf quality is left as it was at load.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            SensorDI sensor = (Entity as SensorDI);
            if (sensor == null)
                return null;

            List<ItemData> itemsToSend = new List<ItemData>();
            ItemData data;
            switch (property)
            {
                // A StatusBits change always yields both failure leaves, recomputed from the
                // stored bits.
                case "StatusBits":
                    // The cast accepts a boxed int or null. Any other boxed type throws
                    // InvalidCastException.
                    sensor.StatusBits = (int?)value;
                    bool hw = Util.CheckBit(sensor.StatusBits, (int)VirtualMeterBL.StatusBits.HWFail);
                    bool comm = Util.CheckBit(sensor.StatusBits, (int)VirtualMeterBL.StatusBits.CommFail);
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
                case ValueLeaf:
                    // The unboxing cast requires a boxed double. A boxed int, a float or null
                    // throws instead of converting.
                    sensor.Value = (double)value;
                        // Send messages to OPC server
                    data = itemData.DataFields[ValueLeaf];
                    data.Value = sensor.Value;
                    data.Timestamp = timeStamp;
                    itemsToSend.Add(data);
                    break;
            }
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
            // Only the two sample triggers are acted on, and writes to any other leaf do nothing.
            // Entity is not replaced after a write.
            SensorDI_SAL sal = new SensorDI_SAL();
            SensorDI sensor = (Entity as SensorDI);
            // Writes before a successful load are dropped.
            if (sensor == null)
                return;

            ChangeTrackingCollection<SensorDI> updater = new ChangeTrackingCollection<SensorDI>(sensor);
            switch (itemData.name)
            {
                // Sample passes id 0 with the field unit, while SampleRemote passes this sensor's
                // id. The written value is not used.
                case SampleLeaf:
                    sal.SampleSync(fieldUnitId, 0, true);
                    break;
                case SampleRemoteLeaf:
                    sal.SampleSync(fieldUnitId, sensor.Id, true);
                    break;
            }
        }
        #endregion
    }
}
