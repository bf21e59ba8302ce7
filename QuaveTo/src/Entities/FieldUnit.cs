/*
 * Presents field units as branches of an OPC item tree. FieldUnitsOPC asks the server for the unit
 * lookup list and turns each entry into a FieldUnitOPC child. Each FieldUnitOPC builds its eleven
 * leaves with default values and Assumed quality in its constructor, then registers them and
 * fifteen sub-branch names. LoadLeaves later fetches the FieldUnit and its SubSystemSummary, fills
 * the leaves with Good quality and subscribes to change notifications. UpdateValueFromField writes
 * each notified change into the cached entity and the matching leaf. The constructor must run
 * first, because both later methods depend on the leaves it creates.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using TrackableEntities.Client;

namespace QuaveTo.Entities
{
    /// <summary>
    /// One field unit as a branch. It has leaves for controller version, download or upload
    /// required, comm failure, and water and fertilizer totals, and a fixed set of sub-branches for
    /// its I/O and programs. Values come from two entities: the FieldUnit and its SubSystemSummary
    /// dashboard.
    /// </summary>
    class FieldUnitOPC : BaseBranch
    {
        /// <summary>
        /// Each leaf name is used as its DataFields key and as its registration name.
        /// ApplicationVersion and FullDownloadOrUploadRequire are also matched as entity property
        /// names in UpdateValueFromField, so renaming either one changes which notifications update
        /// that leaf.
        /// </summary>
        private const string ApplicationVersionLeaf = "ApplicationVersion";
        private const string FullDownloadOrUploadRequireLeaf = "FullDownloadOrUploadRequire";
        private const string CommFailLeaf = "CommFail";
        private const string DailyAccLeaf = "DailyAcc";
        private const string WeeklyAccLeaf = "WeeklyAcc";
        private const string MonthlyAccLeaf = "MonthlyAcc";
        private const string YearlyAccLeaf = "YearlyAcc";
        private const string DailyFertAccLeaf = "DailyFertAcc";
        private const string WeeklyFertAccLeaf = "WeeklyFertAcc";
        private const string MonthlyFertAccLeaf = "MonthlyFertAcc";
        private const string YearlyFertAccLeaf = "YearlyFertAcc";

        /// <summary>
        /// These names are passed to RegisterSubType and matched again in the switch in
        /// CreateSubItemType. A name added here but not to that switch is registered, yet its
        /// branch comes back as null.
        /// </summary>
        private const string DigitalInputsBranch = "DigitalInputs";
        private const string DigitalOutputsBranch = "DigitalOutputs";
        private const string AnalogInputsBranch = "AnalogInputs";
        private const string AnalogOutputsBranch = "AnalogOutputs";
        private const string MetersBranch = "Meters";
        private const string SensorsBranch = "Sensors";
        private const string VirtualMetersBranch = "VirtualMeters";
        private const string VirtualAnalogInputsBranch = "VirtualAnalogInputs";
        private const string InternalFlagsBranch = "InternalFlags";
        private const string ExternalFlagsBranch = "ExternalFlags";
        private const string LogicFlagsBranch = "LogicFlags";
        private const string MainLinesBranch = "MainLines";
        private const string FertPumpsBranch = "FertPumps";
        private const string FilterProgramsBranch = "FilterPrograms";
        private const string IrrigationProgramsBranch = "IrrigationPrograms";

        /// <summary>
        /// This may stay null if the unit has no summary. In that case the eight total leaves never
        /// load, and total notifications fall through to the FieldUnit handling.
        /// </summary>
        private SubSystemSummary fuDashboard;

        /// <summary>
        /// This is the lookup entry that FieldUnitsOPC.CreateChildBranch passes in. Its Id selects
        /// the unit in LoadLeaves and is handed to every sub-branch. Nothing here guards it against
        /// null except LoadLeaves.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Holds the leaves in its DataFields dictionary. CreateLeaves fills it, and the
        /// constructor and UpdateValueFromField index it directly by leaf name. An indexer lookup
        /// with a key that CreateLeaves did not add throws KeyNotFoundException.
        /// </summary>
        ItemData itemData;
        /// <summary>
        /// No server call happens here. The leaves keep their defaults and Assumed quality until
        /// LoadLeaves runs.
        /// </summary>
        public FieldUnitOPC(SytarexItemData lookup)
        {
            this.lookup = lookup;

            // CreateLeaves must run before registration, because RegisterLeaf reads each leaf from
            // DataFields by key.
            CreateLeaves();

            // The ItemData objects registered here are the same ones that LoadLeaves and
            // UpdateValueFromField later change in place.
            RegisterLeaf(ApplicationVersionLeaf, itemData.DataFields[ApplicationVersionLeaf]);
            RegisterLeaf(FullDownloadOrUploadRequireLeaf, itemData.DataFields[FullDownloadOrUploadRequireLeaf]);
            RegisterLeaf(CommFailLeaf, itemData.DataFields[CommFailLeaf]);
            RegisterLeaf(DailyAccLeaf, itemData.DataFields[DailyAccLeaf]);
            RegisterLeaf(WeeklyAccLeaf, itemData.DataFields[WeeklyAccLeaf]);
            RegisterLeaf(MonthlyAccLeaf, itemData.DataFields[MonthlyAccLeaf]);
            RegisterLeaf(YearlyAccLeaf, itemData.DataFields[YearlyAccLeaf]);
            RegisterLeaf(DailyFertAccLeaf, itemData.DataFields[DailyFertAccLeaf]);
            RegisterLeaf(WeeklyFertAccLeaf, itemData.DataFields[WeeklyFertAccLeaf]);
            RegisterLeaf(MonthlyFertAccLeaf, itemData.DataFields[MonthlyFertAccLeaf]);
            RegisterLeaf(YearlyFertAccLeaf, itemData.DataFields[YearlyFertAccLeaf]);

            // Only names are registered here. The branch objects themselves are produced by
            // CreateSubItemType.
            RegisterSubType(DigitalInputsBranch);
            RegisterSubType(DigitalOutputsBranch);
            RegisterSubType(AnalogInputsBranch);
            RegisterSubType(AnalogOutputsBranch);
            RegisterSubType(MetersBranch);
            RegisterSubType(SensorsBranch);
            RegisterSubType(VirtualMetersBranch);
            RegisterSubType(VirtualAnalogInputsBranch);
            RegisterSubType(InternalFlagsBranch);
            RegisterSubType(ExternalFlagsBranch);
            RegisterSubType(LogicFlagsBranch);
            RegisterSubType(MainLinesBranch);
            RegisterSubType(FertPumpsBranch);
            RegisterSubType(FilterProgramsBranch);
            RegisterSubType(IrrigationProgramsBranch);
        }

        /// <summary>
        /// A unit has no children built from a lookup list. Its tree below it comes only from the
        /// registered sub-types, which matches GetSytarexItems returning null.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return null;
        }

        /// <summary>
        /// Maps a registered sub-type name to its branch, passing this unit's Id down. It
        /// dereferences lookup, so it needs a non-null lookup. Unknown names return null.
        /// </summary>
        protected override BaseBranch CreateSubItemType(string branch)
        {
            // The switch compares exact, case-sensitive strings against the branch constants, so
            // the name GetSubTypeName returns must match a constant character for character.
            string branchTypeName = GetSubTypeName(branch);

            switch (branchTypeName)
            {
                case DigitalInputsBranch:
                    // Each sub-branch receives only the unit's Id, not this branch or its
                    // entities.
                    return new DigitalInputsOPC(this.lookup.Id);
                case DigitalOutputsBranch:
                    return new DigitalOutputsOPC(this.lookup.Id);
                case AnalogInputsBranch:
                    return new AnalogInputsOPC(this.lookup.Id);
                case AnalogOutputsBranch:
                    return new AnalogOutputsOPC(this.lookup.Id);
                case MetersBranch:
                    return new MetersOPC(this.lookup.Id);
                case SensorsBranch:
                    return new SensorsOPC(this.lookup.Id);
                case VirtualMetersBranch:
                    return new VirtualMetersOPC(this.lookup.Id);
                case VirtualAnalogInputsBranch:
                    return new VirtualAnalogInputsOPC(this.lookup.Id);
                case InternalFlagsBranch:
                    return new InternalFlagsOPC(this.lookup.Id);
                case ExternalFlagsBranch:
                    return new ExternalFlagsOPC(this.lookup.Id);
                case LogicFlagsBranch:
                    return new LogicFlagsOPC(this.lookup.Id);
                case MainLinesBranch:
                    return new MainLinesOPC(this.lookup.Id);
                case FertPumpsBranch:
                    return new FertPumpsOPC(this.lookup.Id);
                case FilterProgramsBranch:
                    return new FilterProgramsOPC(this.lookup.Id);
                case IrrigationProgramsBranch:
                    return new IrrigationProgramsOPC(this.lookup.Id);

                // Any name outside the fifteen registered constants ends here.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null because a unit lists no child items of its own. Its children are the fixed
        /// sub-types.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            return null;
        }

        /// <summary>
        /// The version leaf is typed decimal and the total leaves are typed double, but all of them
        /// start from a boxed int 0 until they are loaded.
        /// </summary>
        private void CreateLeaves()
        {
            // The container ItemData is never made public or marked loaded. It only carries the
            // same access right, quality and scan-rate settings that each leaf repeats below.
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;

            // Owner = this lets Helper.UpdateFromClient route a client write on this leaf back to
            // this branch. The Timestamp of 0 is kept until LoadLeaves stamps it with the server
            // time.
            itemData.DataFields.Add(ApplicationVersionLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof(decimal)),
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
                name = ApplicationVersionLeaf,
                Value = 0,
            });

            // The bool leaves start at false rather than null, so before loading a client reads
            // false with Assumed quality.
            itemData.DataFields.Add(FullDownloadOrUploadRequireLeaf, new ItemData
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
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = FullDownloadOrUploadRequireLeaf,
                Value = false,
            });

            // The default of false means "no comm failure" until LoadLeaves checks
            // CommFailureSince.
            itemData.DataFields.Add(CommFailLeaf, new ItemData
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
                    signalType = SignalType.INP,
                    signalTypeSpecified = true
                },
                Quality = Quality.Assumed,
                Timestamp = 0,
                name = CommFailLeaf,
                Value = false,
            });

            // The eight total leaves share identical settings and differ only in name. Each one is
            // filled from a matching SubSystemSummary property.
            itemData.DataFields.Add(DailyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = DailyAccLeaf,
                Value = 0,
            });

            // This leaf is filled from AccWeek.
            itemData.DataFields.Add(WeeklyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = WeeklyAccLeaf,
                Value = 0,
            });

            // This leaf is filled from AccMonth.
            itemData.DataFields.Add(MonthlyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = MonthlyAccLeaf,
                Value = 0,
            });

            // This leaf is filled from AccYear.
            itemData.DataFields.Add(YearlyAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = YearlyAccLeaf,
                Value = 0,
            });

            // The four fertilizer totals follow the same pattern, filled from AccFertDay through
            // AccFertYear.
            itemData.DataFields.Add(DailyFertAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = DailyFertAccLeaf,
                Value = 0,
            });

            itemData.DataFields.Add(WeeklyFertAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = WeeklyFertAccLeaf,
                Value = 0,
            });

            itemData.DataFields.Add(MonthlyFertAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = MonthlyFertAccLeaf,
                Value = 0,
            });

            // This is the last leaf the constructor registers, so it must exist here before that
            // registration runs.
            itemData.DataFields.Add(YearlyFertAccLeaf, new ItemData
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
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
                Timestamp = 0,
                name = YearlyFertAccLeaf,
                Value = 0,
            });
        }

        /// <summary>
        /// Loads the FieldUnit and its summary, fills the leaves and subscribes to both. If the
        /// unit fetch fails, no leaf is loaded and Entity stays unset.
        /// </summary>
        protected override void LoadLeaves()
        {
            // Without a lookup entry, every leaf keeps its default value and Assumed quality, and
            // nothing is subscribed.
            if (lookup == null)
                return;

            // ErrorCode and TimeStamp are read back from this same instance after the fetch, so
            // the fetch and those checks must use one object.
            FieldUnitSAL sal = new FieldUnitSAL();

            FieldUnit fu = sal.GetByIdSync(lookup.Id, false, false);

            // On failure the summary is not fetched either. Entity and fuDashboard keep their
            // earlier values, which stay null if the unit was never loaded.
            if (sal.ErrorCode != SytarexServerErrorCodes.Success)
                return;

            SubSystemSummarySAL summarySal = new SubSystemSummarySAL();
            // The summary call's error code is not checked. Only a null result skips the total
            // leaves and their subscription.
            var resultDashboard = summarySal.GetByFieldUnitIdSync(fu.Id);

            // Both references are stored before any leaf is filled and before the subscriptions
            // start, so UpdateValueFromField can find them when a notification arrives.
            this.Entity = fu;
            this.fuDashboard = resultDashboard;

            // All three unit leaves take sal.TimeStamp, the time reported by the unit fetch.
            ItemData avItem = GetItemData(ApplicationVersionLeaf);
            avItem.Owner = this;
            // A null version is published as 0, so the leaf never carries a null.
            avItem.Value = fu.ApplicationVersion ?? 0;
            avItem.Timestamp = sal.TimeStamp;
            avItem.Quality = Quality.Good;
            avItem.IsLoaded = true;

            ItemData fdItem = GetItemData(FullDownloadOrUploadRequireLeaf);
            fdItem.Owner = this;
            fdItem.Value = fu.FullDownloadOrUploadRequire;
            fdItem.Timestamp = sal.TimeStamp;
            fdItem.Quality = Quality.Good;
            fdItem.IsLoaded = true;

            ItemData cfItem = GetItemData(CommFailLeaf);
            cfItem.Owner = this;
            // Comm failure is derived from whether CommFailureSince holds a date, not from its
            // value.
            cfItem.Value = (fu.CommFailureSince != null);
            cfItem.Timestamp = sal.TimeStamp;
            cfItem.Quality = Quality.Good;
            cfItem.IsLoaded = true;

            // With no summary, the eight total leaves stay at int 0 with Assumed quality.
            if (resultDashboard != null)
            {
                ItemData dailyAccItem = GetItemData(DailyAccLeaf);
                dailyAccItem.Owner = this;
                dailyAccItem.Value = resultDashboard.AccDay;
                // The total leaves are also stamped with the unit fetch's time (sal.TimeStamp),
                // not a time from summarySal.
                dailyAccItem.Timestamp = sal.TimeStamp;
                dailyAccItem.Quality = Quality.Good;
                dailyAccItem.IsLoaded = true;

                ItemData weeklyAccItem = GetItemData(WeeklyAccLeaf);
                weeklyAccItem.Owner = this;
                weeklyAccItem.Value = resultDashboard.AccWeek;
                weeklyAccItem.Timestamp = sal.TimeStamp;
                weeklyAccItem.Quality = Quality.Good;
                weeklyAccItem.IsLoaded = true;

                ItemData monthlyAccItem = GetItemData(MonthlyAccLeaf);
                monthlyAccItem.Owner = this;
                monthlyAccItem.Value = resultDashboard.AccMonth;
                monthlyAccItem.Timestamp = sal.TimeStamp;
                monthlyAccItem.Quality = Quality.Good;
                monthlyAccItem.IsLoaded = true;

                ItemData yearlyAccItem = GetItemData(YearlyAccLeaf);
                yearlyAccItem.Owner = this;
                yearlyAccItem.Value = resultDashboard.AccYear;
                yearlyAccItem.Timestamp = sal.TimeStamp;
                yearlyAccItem.Quality = Quality.Good;
                yearlyAccItem.IsLoaded = true;

                ItemData dailyFertAccItem = GetItemData(DailyFertAccLeaf);
                dailyFertAccItem.Owner = this;
                dailyFertAccItem.Value = resultDashboard.AccFertDay;
                dailyFertAccItem.Timestamp = sal.TimeStamp;
                dailyFertAccItem.Quality = Quality.Good;
                dailyFertAccItem.IsLoaded = true;

                ItemData weeklyFertAccItem = GetItemData(WeeklyFertAccLeaf);
                weeklyFertAccItem.Owner = this;
                weeklyFertAccItem.Value = resultDashboard.AccFertWeek;
                weeklyFertAccItem.Timestamp = sal.TimeStamp;
                weeklyFertAccItem.Quality = Quality.Good;
                weeklyFertAccItem.IsLoaded = true;

                ItemData monthlyFertAccItem = GetItemData(MonthlyFertAccLeaf);
                monthlyFertAccItem.Owner = this;
                monthlyFertAccItem.Value = resultDashboard.AccFertMonth;
                monthlyFertAccItem.Timestamp = sal.TimeStamp;
                monthlyFertAccItem.Quality = Quality.Good;
                monthlyFertAccItem.IsLoaded = true;

                ItemData yearlyFertAccItem = GetItemData(YearlyFertAccLeaf);
                yearlyFertAccItem.Owner = this;
                yearlyFertAccItem.Value = resultDashboard.AccFertYear;
                yearlyFertAccItem.Timestamp = sal.TimeStamp;
                yearlyFertAccItem.Quality = Quality.Good;
                yearlyFertAccItem.IsLoaded = true;

                // Summary changes arrive under the summary's property names, such as "AccDay".
                // UpdateValueFromField tries those names before the FieldUnit ones.
                Helper.updater.SubscribeNotifications(resultDashboard, this, SubSystemSummaryBL.RuntimeProperties.ToList(), sal.TimeStamp);
            }

            // The unit is subscribed whether or not a summary exists. Both subscriptions start
            // from the unit fetch's timestamp.
            Helper.updater.SubscribeNotifications(fu, this, FieldUnitBL.RealtimeDatabaseProperties, sal.TimeStamp);
        }

        /// <summary>
        /// The summary is tried first, and the method returns as soon as one total matched.
        /// Otherwise it falls through to the FieldUnit properties. An unknown property gives an
        /// empty list, and it gives null if the unit was never loaded.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            // The caller sees three outcomes: a list with one item when a property matched, an
            // empty list when nothing matched, or null when no unit is loaded.
            List<ItemData> modifiedItems = new List<ItemData>();
            ItemData item = null;

            // The field is copied to a local once, so the whole summary switch works on one
            // summary reference.
            SubSystemSummary resumeF = fuDashboard;
            
            if (resumeF != null)
            {
                ChangeTrackingCollection<SubSystemSummary> fuSetResume = new ChangeTrackingCollection<SubSystemSummary> { resumeF };

                // Each case updates the summary entity first and then reads the leaf value back
                // from it, so the entity and the leaf hold the same number.
                switch (property)
                {
                    case "AccDay":
                        // These casts assume the notified value is a boxed double. An int or float
                        // box would throw InvalidCastException.
                        resumeF.AccDay = (double)value;
                        // The leaf is fetched by key from DataFields, which is the same object the
                        // constructor registered, so clients see the change.
                        item = itemData.DataFields[DailyAccLeaf];
                        item.Value = resumeF.AccDay ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccWeek":
                        resumeF.AccWeek = (double)value;
                        item = itemData.DataFields[WeeklyAccLeaf];
                        item.Value = resumeF.AccWeek ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccMonth":
                        resumeF.AccMonth = (double)value;
                        item = itemData.DataFields[MonthlyAccLeaf];
                        item.Value = resumeF.AccMonth ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccYear":
                        resumeF.AccYear = (double)value;
                        item = itemData.DataFields[YearlyAccLeaf];
                        item.Value = resumeF.AccYear ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccFertDay":
                        resumeF.AccFertDay = (double)value;
                        item = itemData.DataFields[DailyFertAccLeaf];
                        item.Value = resumeF.AccFertDay ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccFertWeek":
                        resumeF.AccFertWeek = (double)value;
                        item = itemData.DataFields[WeeklyFertAccLeaf];
                        item.Value = resumeF.AccFertWeek ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccFertMonth":
                        resumeF.AccFertMonth = (double)value;
                        item = itemData.DataFields[MonthlyFertAccLeaf];
                        item.Value = resumeF.AccFertMonth ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                    case "AccFertYear":
                        resumeF.AccFertYear = (double)value;
                        item = itemData.DataFields[YearlyFertAccLeaf];
                        item.Value = resumeF.AccFertYear ;
                        item.Timestamp = timeStamp;
                        item.Quality = Quality.Good;
                        modifiedItems.Add(item);
                        break;
                }

                // Example: with a summary loaded, "CommFailureSince" matches no case here. The
                // count stays 0, and the unit switch below handles it.
                if (modifiedItems.Count > 0)
                    return modifiedItems;
            }

            // This is null when LoadLeaves never reached the point of setting Entity, or when
            // Entity holds something other than a FieldUnit.
            FieldUnit fu = Entity as FieldUnit;

            if (fu == null)
                return null;

            ChangeTrackingCollection<FieldUnit> fuSet = new ChangeTrackingCollection<FieldUnit> { fu };

            // At most one case matches, so the returned list holds no more than one item.
            switch (property)
            {
                // These cases match on the leaf constant values, so they only fire when the entity
                // property name equals the leaf name. Comm failure instead uses the property name
                // "CommFailureSince".
                case ApplicationVersionLeaf:
                    // This cast accepts null or a boxed decimal. A null is stored on the entity
                    // but published as 0.
                    fu.ApplicationVersion = (decimal?)value;
                    item = itemData.DataFields[ApplicationVersionLeaf];
                    item.Value = fu.ApplicationVersion ?? 0;
                    item.Timestamp = timeStamp;
                    item.Quality = Quality.Good;
                    modifiedItems.Add(item);
                    break;
                case FullDownloadOrUploadRequireLeaf:
                    // A null value here throws, because the cast is to a non-nullable bool.
                    fu.FullDownloadOrUploadRequire = (bool)value;
                    item = itemData.DataFields[FullDownloadOrUploadRequireLeaf];
                    item.Value = fu.FullDownloadOrUploadRequire;
                    item.Timestamp = timeStamp;
                    item.Quality = Quality.Good;
                    modifiedItems.Add(item);
                    break;
                case "CommFailureSince":
                    // The cast accepts null or a boxed DateTime. A date makes the leaf true, and
                    // null makes it false.
                    fu.CommFailureSince = (DateTime?)value;
                    item = itemData.DataFields[CommFailLeaf];
                    item.Value = (fu.CommFailureSince != null);
                    item.Timestamp = timeStamp;
                    item.Quality = Quality.Good;
                    modifiedItems.Add(item);
                    break;
            }

            // An empty list here means that neither entity had a matching property.
            return modifiedItems;
        }
    }

    /// <summary>
    /// The root list of all field units. Each lookup entry becomes a FieldUnitOPC child, and this
    /// branch has no leaves. A failed server call returns null, so no units are listed.
    /// </summary>
    class FieldUnitsOPC : BaseBranch
    {
        /// <summary>
        /// Helper keeps a single static instance of this class as the root of the tree.
        /// </summary>
        public FieldUnitsOPC() { }

        /// <summary>
        /// Each call asks the server again. The result is one item per lookup entry, in the order
        /// the server returns them.
        /// </summary>
        protected override List<SytarexItemData> GetSytarexItems()
        {
            FieldUnitSAL sal = new FieldUnitSAL();
            var fus = sal.GetLookupSync();

            if (sal.ErrorCode != SytarexServerErrorCodes.Success)
                return null;

            List<SytarexItemData> items = new List<SytarexItemData>();
            foreach (LookupData fu in fus)
            {
                // Id, Name and Description are copied as they are, and FieldUnitOPC later uses the
                // Id to fetch the unit.
                SytarexItemData item = new SytarexItemData(fu.Id, fu.Name, fu.Description);
                items.Add(item);
            }

            return items;
        }
        /// <summary>
        /// The root registers no sub-types, so every name gives null.
        /// </summary>
        protected override BaseBranch CreateSubItemType(string branch) { return null; }
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            // Each child is created with its own lookup entry, and that entry is where its Id
            // comes from.
            return new FieldUnitOPC(lookup);
        }
        /// <summary>
        /// The root has no leaves to load, so it never calls the server here.
        /// </summary>
        protected override void LoadLeaves() { }
    }
}
