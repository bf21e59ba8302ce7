/*
 * Exposes one backend digital input as an OPC branch with six fixed leaves. The constructor builds
 * the leaf ItemData objects inside a private container and registers the same instances with
 * BaseBranch, so base reads and the local update code share one set of objects. The first read of
 * an unloaded leaf calls LoadLeaves. It fetches the input by its lookup id, stores it as Entity,
 * fills every leaf and subscribes to field notifications. Those notifications then arrive through
 * UpdateValueFromField. Client writes reach UpdateFromClient, which either samples the field unit
 * or saves a new stability time.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using TrackableEntities.Client;

namespace QuaveTo.Entities
{
    /// <summary>
    /// One digital input: a fixed set of six leaves and no children or sub-types.
    /// </summary>
    class DigitalInputOPC : BaseBranch
    {
        /// <summary>
        /// Each constant serves as the key in the container's DataFields, as the registered leaf
        /// name and as the name matched in the client-write switch, so renaming one changes all
        /// three; RemainStabilityTime is also the notification property name handled in
        /// UpdateValueFromField.
        /// </summary>
        const string StableStatusLeaf = "StableStatus";
        const string MomentaryStatusLeaf = "MomentaryStatus";
        const string HWFailureLeaf = "HWFailure";
        const string CommFailureLeaf = "CommFailure";
        const string RemainStabilityTimeLeaf = "RemainStabilityTime";
        const string SampleLeaf = "Sample";

        /// <summary>
        /// Supplies the id for backend reads; when it is null LoadLeaves returns at once, the
        /// leaves never load, and every read calls LoadLeaves again and returns the initial
        /// defaults.
        /// </summary>
        SytarexItemData lookup;
        /// <summary>
        /// Private container whose DataFields hold the six leaf objects; it is never registered
        /// itself, so browsing lists only the six leaves.
        /// </summary>
        ItemData itemData;
        int fieldUnitId;

        public DigitalInputOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;

            // CreateLeaves must run first, because the registrations below index
            // itemData.DataFields, which does not exist until it runs. RegisterLeaf stores these
            // same instances and rewrites each name to the constant, which it already equals.
            CreateLeaves();
            RegisterLeaf(StableStatusLeaf, itemData.DataFields[StableStatusLeaf]);
            RegisterLeaf(MomentaryStatusLeaf, itemData.DataFields[MomentaryStatusLeaf]);
            RegisterLeaf(HWFailureLeaf, itemData.DataFields[HWFailureLeaf]);
            RegisterLeaf(CommFailureLeaf, itemData.DataFields[CommFailureLeaf]);
            RegisterLeaf(RemainStabilityTimeLeaf, itemData.DataFields[RemainStabilityTimeLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
        }

        /// <summary>
        /// Returning null makes any path below a child invalid; since GetSytarexItems also returns
        /// null, the base lookup stays empty and no child name resolves anyway.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return null;
        }

        /// <summary>
        /// No sub-type is ever registered here, so the base never calls this.
        /// </summary>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            return null;
        }

        /// <summary>
        /// With no backend names, every PrepareLookup call in the base finds the lookup missing,
        /// calls this twice in FillNames, and then gives up.
        /// </summary>
        protected override System.Collections.Generic.List<SytarexItemData> GetSytarexItems()
        {
            return null;
        }

        /// <summary>
        /// Leaves start unloaded with quality 0x14 until LoadLeaves sets 0xC0 from backend data.
        /// Only RemainStabilityTime and Sample accept writes.
        /// </summary>
        void CreateLeaves()
        {
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = (int)(OPCAccess.READABLE);
            itemData.itemDefs.quality = 0X40;
            itemData.itemDefs.scanRate = 100;

            // Every leaf starts unloaded with Quality.Assumed and Timestamp 0, so a read before a
            // successful backend fetch returns these defaults. The four status leaves are
            // read-only booleans.
            itemData.DataFields.Add(StableStatusLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.READABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = StableStatusLeaf,
                Value = false
            });

            itemData.DataFields.Add(MomentaryStatusLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.READABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = MomentaryStatusLeaf,
                Value = false
            });

            itemData.DataFields.Add(HWFailureLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.READABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = HWFailureLeaf,
                Value = false
            });

            itemData.DataFields.Add(CommFailureLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.READABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INP,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = CommFailureLeaf,
                Value = false
            });

            // The default is a boxed int to match the Int32 data type, and LoadLeaves and field
            // updates also store ints, so the value type of this leaf never changes.
            itemData.DataFields.Add(RemainStabilityTimeLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.READABLE | OPCAccess.WRITEABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(System.Int32)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.INTERN,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = RemainStabilityTimeLeaf,
                Value = 0
            });

            // Sample is writable but not readable and works as a command: a client write triggers
            // a sample in UpdateFromClient instead of being stored as the value.
            itemData.DataFields.Add(SampleLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = (int)(OPCAccess.WRITEABLE),
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(bool)),
                    dataTypeSpecified = true,
                    quality = 0X40,
                    qualitySpecified = true,
                    scanRate = 100,
                    scanRateSpecified = true,
                    signalType = SignalType.OUT,
                    signalTypeSpecified = true,
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = SampleLeaf,
                Value = false
            });
        }

        /// <summary>
        /// Loads all six leaves from one backend read, so reading any one leaf also fills the rest.
        /// On a backend error nothing is marked loaded and the next read retries.
        /// </summary>
        protected override void LoadLeaves()
        {
            if (lookup == null)
                return;

            // ErrorCode and TimeStamp are read from this same instance after GetSync, so the call
            // and the checks below must share it; each load creates a fresh one.
            DigitalInputSAL digitalInputSAL = new DigitalInputSAL();
            DI digitalinput = digitalInputSAL.GetSync(lookup.Id);

            if (digitalInputSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                return;

            // Entity is set only after a clean read, so UpdateFromClient and UpdateValueFromField
            // do nothing until a load has succeeded.
            Entity = digitalinput;

            // GetItemData(string) returns the instances created in CreateLeaves, so these are the
            // objects UpdateValueFromField later changes through DataFields. Every leaf gets the
            // timestamp of this one read.
            var stableStatusItemData = GetItemData(StableStatusLeaf);
            stableStatusItemData.Owner = this;
            // Status bits map as 1 stable, 2 momentary, 4 comm failure, 8 hardware failure;
            // StatusBits 0x0A gives momentary true and hardware failure true.
            stableStatusItemData.Value = Util.CheckBit(digitalinput.StatusBits, 1);
            stableStatusItemData.Timestamp = digitalInputSAL.TimeStamp;
            stableStatusItemData.Quality = Quality.Good;
            stableStatusItemData.IsLoaded = true;
            var momentaryStatusItemData = GetItemData(MomentaryStatusLeaf);
            momentaryStatusItemData.Owner = this;
            momentaryStatusItemData.Value = Util.CheckBit(digitalinput.StatusBits, 2);
            momentaryStatusItemData.Timestamp = digitalInputSAL.TimeStamp;
            momentaryStatusItemData.Quality = Quality.Good;
            momentaryStatusItemData.IsLoaded = true;
            var HWFailureItemData = GetItemData(HWFailureLeaf);
            HWFailureItemData.Owner = this;
            HWFailureItemData.Value = Util.CheckBit(digitalinput.StatusBits, 8);
            HWFailureItemData.Timestamp = digitalInputSAL.TimeStamp;
            HWFailureItemData.Quality = Quality.Good;
            HWFailureItemData.IsLoaded = true;
            var commFailureItemData = GetItemData(CommFailureLeaf);
            commFailureItemData.Owner = this;
            commFailureItemData.Value = Util.CheckBit(digitalinput.StatusBits, 4);
            commFailureItemData.Timestamp = digitalInputSAL.TimeStamp;
            commFailureItemData.Quality = Quality.Good;
            commFailureItemData.IsLoaded = true;
            var remainStabilityItemData = GetItemData(RemainStabilityTimeLeaf);
            remainStabilityItemData.Owner = this;
            remainStabilityItemData.Value = digitalinput.RemainStabilityTime ?? 0;
            remainStabilityItemData.Timestamp = digitalInputSAL.TimeStamp;
            remainStabilityItemData.Quality = Quality.Good;
            remainStabilityItemData.IsLoaded = true;
            var sampleItemData = GetItemData(SampleLeaf);
            sampleItemData.Owner = this;
            // Sample has no field value; it always reads false.
            sampleItemData.Value = false;
            sampleItemData.Timestamp = digitalInputSAL.TimeStamp;
            sampleItemData.Quality = Quality.Good;
            sampleItemData.IsLoaded = true;

            // Subscribes after the entity is set, so field notifications can be applied to it in
            // UpdateValueFromField.
            SYTAREX.OPC.Helper.Helper.updater.SubscribeNotifications(digitalinput, this, DigitalInputBL.RealtimeDatabaseProperties, digitalInputSAL.TimeStamp);
        }


        /// <summary>
        /// Called through the base UpdateFromField, which pushes each returned item to the OPC
        /// server. An unknown property name falls through the switch and returns an empty list, so
        /// nothing is pushed. Quality is left as LoadLeaves set it.
        /// </summary>
        protected override System.Collections.Generic.List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // Field updates are ignored until LoadLeaves has stored the entity.
            if (!(Entity is DI digitalInput))
                return null;

            System.Collections.Generic.List<ItemData> retval = new System.Collections.Generic.List<ItemData>();

            ItemData iData;
            switch (property)
            {
                // One StatusBits change refreshes all four bit-derived leaves together.
                case "StatusBits":
                    // A non-int value throws here; UpdateFromField swallows it.
                    digitalInput.StatusBits = (int?)value;

                    bool stableStatus = Util.CheckBit(digitalInput.StatusBits, 1);
                    bool momentaryStatus = Util.CheckBit(digitalInput.StatusBits, 2);
                    bool hwfailure = Util.CheckBit(digitalInput.StatusBits, 8);
                    bool commFailure = Util.CheckBit(digitalInput.StatusBits, 4);

                    // These are the same objects the base serves on reads, and they are already
                    // marked loaded, so a later client read sees the new values without another
                    // backend fetch.
                    iData = itemData.DataFields[StableStatusLeaf];
                    iData.Value = stableStatus;
                    iData.Timestamp = timeStamp;
                    retval.Add(iData);

                    iData = itemData.DataFields[MomentaryStatusLeaf];
                    iData.Value = momentaryStatus;
                    iData.Timestamp = timeStamp;
                    retval.Add(iData);

                    iData = itemData.DataFields[HWFailureLeaf];
                    iData.Value = hwfailure;
                    iData.Timestamp = timeStamp;
                    retval.Add(iData);

                    iData = itemData.DataFields[CommFailureLeaf];
                    iData.Value = commFailure;
                    iData.Timestamp = timeStamp;
                    retval.Add(iData);
                    break;
                case RemainStabilityTimeLeaf:
                    // A null notification clears the stability time on the entity, while the leaf
                    // still receives an int.
                    digitalInput.RemainStabilityTime = (int?)value;

                    iData = itemData.DataFields[RemainStabilityTimeLeaf];
                    // A null stability time is published as 0.
                    iData.Value = digitalInput.RemainStabilityTime ?? 0;

                    iData.Timestamp = timeStamp;
                    retval.Add(iData);
                    break;
            }

            return retval;
        }

        /// <summary>
        /// The itemData parameter hides the field of the same name, so inside this method itemData
        /// is the written leaf, not the container. Writes that arrive before a successful load are
        /// dropped because Entity is still null.
        /// </summary>
        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            var digitalInputSAL = new DigitalInputSAL();
            DI digitalInput = (Entity as DI);

            if (digitalInput == null)
                return;

            // Wraps the entity in a change-tracking collection so the edit below is recorded
            // before saving.
            var module = new ChangeTrackingCollection<DI>(new DI[] { digitalInput });

            // This match works because RegisterLeaf set each leaf's name to its constant; writes
            // to any other leaf change nothing on the entity.
            switch (itemData.name)
            {
                case SampleLeaf:
                    // Samples by field unit id, not by this input's id.
                    digitalInputSAL.SampleSync(digitalInput.FieldUnitId, true);
                    break;
                case RemainStabilityTimeLeaf:
                    // A null write clears the stability time. Otherwise Convert.ToInt32 accepts
                    // strings and other numbers: "15" becomes 15, 2.6 rounds to 3 and 2.5 rounds
                    // to the even 2, while a non-numeric string throws FormatException out of this
                    // method.
                    if (value == null)
                        digitalInput.RemainStabilityTime = null;
                    else
                        digitalInput.RemainStabilityTime = Convert.ToInt32(value);
                    // The entity returned by the save replaces the local copy, so later field
                    // updates apply to the saved state.
                    digitalInput = digitalInputSAL.SaveSync(digitalInput);
                    break;
            }

            // When the service reports an error, the previous Entity object is kept.
            if (digitalInputSAL.ErrorCode == SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                Entity = digitalInput;
        }
    }
}
