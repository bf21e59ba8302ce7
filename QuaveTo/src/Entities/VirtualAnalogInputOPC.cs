/*
 * Represents one virtual analog input of a field unit as an OPC branch with two leaves: a readable
 * double Value and a writeable bool Sample. The constructor builds both leaves with placeholder
 * data and registers them. LoadLeaves later fetches the input by its lookup id, stores it as
 * Entity, fills the leaves and subscribes for field notifications. UpdateValueFromField pushes
 * field changes into the Value leaf, and UpdateFromClient turns a client write to Sample into a
 * sample request; both do nothing until Entity holds the fetched input.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    internal class VirtualAnalogInputOPC : BaseBranch
    {
        /// <summary>
        /// These names are the keys into itemData.DataFields, and ValueLeaf is also the field
        /// property name that UpdateValueFromField matches.
        /// </summary>
        private const string ValueLeaf = "Value";
        private const string SampleLeaf = "Sample";
        private SytarexItemData lookup;
        private int fieldUnitId;
        private ItemData itemData;

        public VirtualAnalogInputOPC(int fieldUnitId, SytarexItemData lookup) : base()
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves must run first, because itemData is null until it does and the two
            // registrations index DataFields by the names it adds.
            CreateLeaves();
            base.RegisterLeaf(ValueLeaf, itemData.DataFields[ValueLeaf]);
            base.RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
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

        /// <summary>
        /// Builds the parent item and both leaves; each leaf starts with quality LAST_KNOWN,
        /// IsLoaded false and timestamp 0 until LoadLeaves replaces them.
        /// </summary>
        private void CreateLeaves()
        {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = (short)OPCAccess.READABLE;
            itemData.itemDefs.quality = (short)OPCQuality.UNCERTAIN;
            itemData.itemDefs.scanRate = 100;
            itemData.DataFields.Add(ValueLeaf, new ItemData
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
                name = ValueLeaf,
                Value = 0
            });
            // Sample is the only writeable leaf, is marked as an output signal, and starts at
            // false.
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
        }

        protected override void LoadLeaves()
        {
            // Without a lookup, or after a fetch error below, the leaves keep their initial
            // unloaded state.
            if (lookup == null)
                return;
            var virtualAI_SAL = new VirtualAI_SAL();
            var virtualAI = virtualAI_SAL.GetSync(lookup.Id);
            if (virtualAI_SAL.ErrorCode != SytarexServerErrorCodes.Success)
                return;
            // Entity is set before the cache check, so a missing cache leaves the leaves unloaded
            // while field and client updates can still find the entity.
            Entity = virtualAI;
            var cache = Helper.Cache;
            if (cache == null)
                return;
            // A null Unit becomes 0 through GetValueOrDefault before the cache lookup.
            var unit = cache.GetUnit(virtualAI.Unit.GetValueOrDefault());
            var item = GetItemData(ValueLeaf);
            item.Owner = this;
            item.Value = virtualAI.Value;
            item.Timestamp = virtualAI_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            // The property list is replaced only when the unit resolves; otherwise whatever
            // properties the Value leaf already had stay in place.
            if (unit != null)
                item.itemDefs.properties = new PropertyDef[]
                {
                    new PropertyDef(100, "Unit", "Measuring Unit", unit.Abbreviation),
                    new PropertyDef(102, "High EU", "Normal maximum range", virtualAI.IOSample.NormalMaximumRange),
                    new PropertyDef(103, "Low EU", "Normal minimum range", virtualAI.IOSample.NormalMinimumRange),
                    new PropertyDef(104, "High Scale", "Scale maximum range", virtualAI.IOSample.ScaledMaximumRange),
                    new PropertyDef(105, "Low Scale", "Scale minimum range", virtualAI.IOSample.ScaledMinimumRange),
                };
            item = GetItemData(SampleLeaf);
            item.Owner = this;
            // Sample always reloads as false with GOOD quality, whatever it held before.
            item.Value = false;
            item.Timestamp = virtualAI_SAL.TimeStamp;
            item.Quality = (short)OPCQuality.GOOD;
            item.IsLoaded = true;
            // Subscription happens only after a successful fetch and passes the fetch timestamp
            // and the property set named by VirtualAnalogInputBL.
            Helper.updater.SubscribeNotifications(virtualAI, this, VirtualAnalogInputBL.RealtimeDatabaseProperties, virtualAI_SAL.TimeStamp);
        }

        /// <summary>
        /// Only the Value property is applied here; the Value leaf is returned as changed when it
        /// is updated.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // Returns null before a successful load, and an empty list for any property other than
            // Value.
            var virtualAI = Entity as VirtualAI;
            if (virtualAI == null)
                return null;
            var items = new List<ItemData>();
            if (property == ValueLeaf)
            {
                // The unboxing cast needs a boxed double; a boxed int or float throws
                // InvalidCastException.
                virtualAI.Value = (double)value;
                itemData.DataFields[ValueLeaf].Value = virtualAI.Value;
                itemData.DataFields[ValueLeaf].Timestamp = timeStamp;
                items.Add(itemData.DataFields[ValueLeaf]);
            }
            return items;
        }

        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            var virtualAI_SAL = new VirtualAI_SAL();
            var virtualAI = Entity as VirtualAI;
            if (virtualAI == null)
                return;
            var changes = new TrackableEntities.Client.ChangeTrackingCollection<VirtualAI> { virtualAI };
            // Only writes to the Sample leaf have an effect: they send a sample request keyed by
            // fieldUnitId with true. Writes that arrive before Entity is loaded are dropped above.
            if (itemData.name == SampleLeaf)
            {
                virtualAI_SAL.SampleSync(fieldUnitId, true);
            }
        }
    }
}
