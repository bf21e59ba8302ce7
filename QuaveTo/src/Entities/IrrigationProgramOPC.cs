/*
 * Exposes one irrigation program as an OPC branch of data points and keeps those points in step
 * with the server in both directions. The constructor builds each point with defaults and
 * registers it by name. LoadLeaves then fetches the program, fills the points from it and
 * subscribes to realtime notifications for the program and its irrigation group.
 * UpdateValueFromField applies each pushed property change to the cached Entity and returns the
 * points it rewrote. UpdateFromClient turns client writes into service commands or saves. Both
 * update paths return early unless Entity holds an IrrigationProgram, and LoadLeaves is what
 * stores one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Domain;
using SYTAREX.OPC.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

namespace QuaveTo.Entities
{
    /// <summary>
    /// Derives from BaseBranch and fills its overridable hooks. The child-branch, sub-item and
    /// item-list hooks return null. Leaf loading and the two update paths carry all the behaviour.
    /// </summary>
    internal class IrrigationProgramOPC : BaseBranch
    {
        /// <summary>
        /// Each leaf name has three roles: it is the key in itemData.DataFields, the name passed to
        /// RegisterLeaf, and the name UpdateFromClient switches on. Some of these constants are
        /// also case labels in UpdateValueFromField, where their text must equal the server
        /// property name. Renaming one therefore changes which notification it matches.
        /// </summary>
        private const string IrrigateTodayLeaf = "IrrigateToday";
        private const string IrrigateNowLeaf = "IrrigateNow";
        private const string IrrigateTodaySelectedLeaf = "IrrigateTodaySelected";
        private const string IrrigateNowSelectedLeaf = "IrrigateNowSelected";
        private const string IrrigateTodaySelectedDebtLeaf = "IrrigateTodaySelectedDebt";
        private const string IrrigateNowSelectedDebtLeaf = "IrrigateNowSelectedDebt";
        private const string ActiveLeaf = "Active";
        private const string ActivateLeaf = "Activate";
        private const string SuspendLeaf = "Suspend";
        private const string SuspendedLeaf = "Suspended";
        private const string SampleLeaf = "Sample";
        private const string ClearAlarmLeaf = "ClearAlarm";
        private const string RefreshLeaf = "Refresh";
        private const string LowFlowAlarmLeaf = "LowFlowAlarm";
        private const string UnopenAlarmLeaf = "UnopenAlarm";
        private const string HighFlowAlarmLeaf = "HighFlowAlarm";
        private const string StartTimeLeaf = "StartTime";
        private const string StopTimeLeaf = "StopTime";
        private const string DaysIntervalLeaf = "DaysInterval";
        private const string IrrigationDaysLeaf = "IrrigationDays";
        private const string IrrigateByDaysIntervalLeaf = "IrrigateByDaysInterval";
        private const string IrrigateByWeekDaysLeaf = "IrrigateByWeekDays";
        private const string CyclesInDayLeaf = "CyclesInDay";
        private const string RemainingCyclesInDayLeaf = "RemainingCyclesInDay";
        private const string RemainingDaysIntervalLeaf = "RemainingDaysInterval";
        private const string IrrigationBasisLeaf = "IrrigationBasis";
        private const string WateringQuantityLeaf = "WateringQuantity";
        private const string RemainingWateringQuantityLeaf = "RemainingWateringQuantity";
        private const string ExpectedFlowLeaf = "ExpectedFlow";
        private const string ActualFlowLeaf = "ActualFlow";
        /// <summary>
        /// Supplies the program id through lookup.Id. Only the constructor sets it, and a null
        /// value makes LoadLeaves return before any server call.
        /// </summary>
        private SytarexItemData lookup;
        /// <summary>
        /// Root item whose DataFields hold every point by leaf name. CreateLeaves creates it and
        /// all other methods reach points through it. In UpdateFromClient a parameter of the same
        /// name hides it, which is why the field is written there as this.itemData.
        /// </summary>
        private ItemData itemData;
        /// <summary>
        /// Stored from the constructor argument. Sampling uses the loaded entity's own FieldUnitId
        /// instead.
        /// </summary>
        private int fieldUnitId;
        /// <summary>
        /// The meter found for the main line by the most recent load that matched a main line, or
        /// null. Both update paths rebuild the volume and flow units from it on each call instead
        /// of keeping Unit objects.
        /// </summary>
        private MeterLookupData meterData;

        /// <summary>
        /// One OPC branch for a single irrigation program. The points must be created before they
        /// are registered, because registration reads them by name from DataFields.
        /// </summary>
        public IrrigationProgramOPC(int fieldUnitId, SytarexItemData lookup)
        {
            this.fieldUnitId = fieldUnitId;
            this.lookup = lookup;
            // CreateLeaves must run first. Each RegisterLeaf call below indexes DataFields by
            // name, and that lookup would fail for a name not yet added.
            CreateLeaves();
            // Registration order follows this list, not the order in which CreateLeaves adds the
            // points. Each name added there is registered here once.
            RegisterLeaf(IrrigateTodayLeaf, itemData.DataFields[IrrigateTodayLeaf]);
            RegisterLeaf(IrrigateNowLeaf, itemData.DataFields[IrrigateNowLeaf]);
            RegisterLeaf(IrrigateTodaySelectedLeaf, itemData.DataFields[IrrigateTodaySelectedLeaf]);
            RegisterLeaf(IrrigateNowSelectedLeaf, itemData.DataFields[IrrigateNowSelectedLeaf]);
            RegisterLeaf(IrrigateTodaySelectedDebtLeaf, itemData.DataFields[IrrigateTodaySelectedDebtLeaf]);
            RegisterLeaf(IrrigateNowSelectedDebtLeaf, itemData.DataFields[IrrigateNowSelectedDebtLeaf]);
            RegisterLeaf(ActivateLeaf, itemData.DataFields[ActivateLeaf]);
            RegisterLeaf(ActiveLeaf, itemData.DataFields[ActiveLeaf]);
            RegisterLeaf(SuspendLeaf, itemData.DataFields[SuspendLeaf]);
            RegisterLeaf(SuspendedLeaf, itemData.DataFields[SuspendedLeaf]);
            RegisterLeaf(LowFlowAlarmLeaf, itemData.DataFields[LowFlowAlarmLeaf]);
            RegisterLeaf(UnopenAlarmLeaf, itemData.DataFields[UnopenAlarmLeaf]);
            RegisterLeaf(HighFlowAlarmLeaf, itemData.DataFields[HighFlowAlarmLeaf]);
            RegisterLeaf(SampleLeaf, itemData.DataFields[SampleLeaf]);
            RegisterLeaf(RefreshLeaf, itemData.DataFields[RefreshLeaf]);
            RegisterLeaf(ClearAlarmLeaf, itemData.DataFields[ClearAlarmLeaf]);
            RegisterLeaf(StartTimeLeaf, itemData.DataFields[StartTimeLeaf]);
            RegisterLeaf(StopTimeLeaf, itemData.DataFields[StopTimeLeaf]);
            RegisterLeaf(DaysIntervalLeaf, itemData.DataFields[DaysIntervalLeaf]);
            RegisterLeaf(IrrigationDaysLeaf, itemData.DataFields[IrrigationDaysLeaf]);
            RegisterLeaf(IrrigateByDaysIntervalLeaf, itemData.DataFields[IrrigateByDaysIntervalLeaf]);
            RegisterLeaf(IrrigateByWeekDaysLeaf, itemData.DataFields[IrrigateByWeekDaysLeaf]);
            RegisterLeaf(CyclesInDayLeaf, itemData.DataFields[CyclesInDayLeaf]);
            RegisterLeaf(RemainingCyclesInDayLeaf, itemData.DataFields[RemainingCyclesInDayLeaf]);
            RegisterLeaf(RemainingDaysIntervalLeaf, itemData.DataFields[RemainingDaysIntervalLeaf]);
            RegisterLeaf(IrrigationBasisLeaf, itemData.DataFields[IrrigationBasisLeaf]);
            RegisterLeaf(WateringQuantityLeaf, itemData.DataFields[WateringQuantityLeaf]);
            RegisterLeaf(RemainingWateringQuantityLeaf, itemData.DataFields[RemainingWateringQuantityLeaf]);
            RegisterLeaf(ExpectedFlowLeaf, itemData.DataFields[ExpectedFlowLeaf]);
            RegisterLeaf(ActualFlowLeaf, itemData.DataFields[ActualFlowLeaf]);
        }

        /// <summary>
        /// A program is a leaf-only branch with no child branches or sub-items.
        /// </summary>
        protected override BaseBranch CreateChildBranch(SytarexItemData lookup)
        {
            return null;
        }

        protected override BaseBranch CreateSubItemType(string branch)
        {
            // A program has no sub-item types, so any branch name yields null.
            return null;
        }

        protected override List<SytarexItemData> GetSytarexItems()
        {
            // No server item list is returned. This branch fetches its values in LoadLeaves
            // instead.
            return null;
        }

        /// <summary>
        /// Builds every data point with defaults, before any server data is loaded. Points with
        /// access right 2 are command triggers written by clients, those with 1 are read-only
        /// state, and those with 3 are settings that can be both read and written.
        /// </summary>
        private void CreateLeaves()
        {
            // A fresh root replaces any earlier one, so running this again would drop all points
            // and their values.
            itemData = new ItemData();
            itemData.Public = false;
            itemData.IsLoaded = false;
            itemData.itemDefs = new ConfigDefs();
            // The root gets access 1 and the same quality and scan rate settings as its points. It
            // carries no value of its own here.
            itemData.itemDefs.accRight = 1;
            itemData.itemDefs.quality = 64;
            itemData.itemDefs.scanRate = 100;
            // The four plain irrigate commands use signal type INTERN, and every point added after
            // them uses OUT. All command points start as Boolean false with quality Assumed and
            // timestamp 0 until LoadLeaves marks them Good.
            itemData.DataFields.Add(IrrigateTodayLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateTodayLeaf,
                Value = false
            });
            itemData.DataFields.Add(IrrigateNowLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateNowLeaf,
                Value = false
            });
            itemData.DataFields.Add(IrrigateTodaySelectedLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateTodaySelectedLeaf,
                Value = false
            });
            itemData.DataFields.Add(IrrigateNowSelectedLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateNowSelectedLeaf,
                Value = false
            });
            // The two debt points mirror IrrigateNowSelected and IrrigateTodaySelected. A true
            // write sends the separate IrrigateNowDebts or IrrigateTodayDebts command.
            itemData.DataFields.Add(IrrigateTodaySelectedDebtLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateTodaySelectedDebtLeaf,
                Value = false
            });
            itemData.DataFields.Add(IrrigateNowSelectedDebtLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateNowSelectedDebtLeaf,
                Value = false
            });
            // Activate is the write side of activation: a true write activates the program and a
            // false write deactivates it. Its partner Active, added next, is read-only and mirrors
            // the entity.
            itemData.DataFields.Add(ActivateLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = ActivateLeaf,
                Value = false
            });
            // Active has access 1, so clients only read it. It is set from the entity's Active
            // flag at load and from the Active notification.
            itemData.DataFields.Add(ActiveLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = ActiveLeaf,
                Value = false
            });
            // Suspend addresses the irrigation group, not the program. Suspended, added next, is
            // the read-only mirror of the group's GroupSuspend flag.
            itemData.DataFields.Add(SuspendLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = SuspendLeaf,
                Value = false
            });
            itemData.DataFields.Add(SuspendedLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = SuspendedLeaf,
                Value = false
            });
            // The three alarm points are read-only. All of them are derived from the single
            // Program_Status code and are never written one by one.
            itemData.DataFields.Add(LowFlowAlarmLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = LowFlowAlarmLeaf,
                Value = false
            });
            itemData.DataFields.Add(HighFlowAlarmLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = HighFlowAlarmLeaf,
                Value = false
            });
            itemData.DataFields.Add(UnopenAlarmLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = UnopenAlarmLeaf,
                Value = false
            });
            // Sample, Refresh and ClearAlarm are triggers. Only a true Boolean write does
            // anything, and each load sets their value back to false.
            itemData.DataFields.Add(SampleLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
            itemData.DataFields.Add(RefreshLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = RefreshLeaf,
                Value = false
            });
            itemData.DataFields.Add(ClearAlarmLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 2,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
            // Time, day and cycle settings declare narrow types (UInt16, Byte), and the write
            // handlers clamp to matching ranges.
            itemData.DataFields.Add(StartTimeLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (UInt16)),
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
                name = StartTimeLeaf,
                Value = 0
            });
            itemData.DataFields.Add(StopTimeLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (UInt16)),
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
                name = StopTimeLeaf,
                Value = 0
            });
            // DaysInterval and the IrrigationDays point that follows are two views of the same
            // group IrrigationDays field: a Byte for interval mode and a UInt16 for week-day mode.
            itemData.DataFields.Add(DaysIntervalLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Byte)),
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
                name = DaysIntervalLeaf,
                Value = 0
            });
            itemData.DataFields.Add(IrrigationDaysLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (UInt16)),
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
                name = IrrigationDaysLeaf,
                Value = 0
            });
            // IrrigateByDaysInterval and IrrigateByWeekDays, added next, form a radio pair derived
            // from the group's DayInterval. A write of 1 selects a mode.
            itemData.DataFields.Add(IrrigateByDaysIntervalLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateByDaysIntervalLeaf,
                Value = false
            });
            itemData.DataFields.Add(IrrigateByWeekDaysLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Boolean)),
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
                name = IrrigateByWeekDaysLeaf,
                Value = false
            });
            // CyclesInDay and RemainingCyclesInDay are Byte points, and writes to either are
            // capped at 99.
            itemData.DataFields.Add(CyclesInDayLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Byte)),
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
                name = CyclesInDayLeaf,
                Value = 0
            });
            itemData.DataFields.Add(RemainingCyclesInDayLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Byte)),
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
                name = RemainingCyclesInDayLeaf,
                Value = 0
            });
            // RemainingDaysInterval is declared Byte. Writes are clamped to 0..60, the same range
            // as the interval itself.
            itemData.DataFields.Add(RemainingDaysIntervalLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Byte)),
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
                name = RemainingDaysIntervalLeaf,
                Value = 0
            });
            // IrrigationBasis is a Byte holding an IrrigationBasisTypes value. It decides whether
            // the two watering amounts are unit-converted on read and write.
            itemData.DataFields.Add(IrrigationBasisLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Byte)),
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
                name = IrrigationBasisLeaf,
                Value = 0
            });
            // The four Double points hold amounts and flows. Their default 0 is an int literal,
            // which LoadLeaves replaces with values taken from the entity.
            itemData.DataFields.Add(WateringQuantityLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Double)),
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
                name = WateringQuantityLeaf,
                Value = 0
            });
            itemData.DataFields.Add(RemainingWateringQuantityLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Double)),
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
                name = RemainingWateringQuantityLeaf,
                Value = 0
            });
            itemData.DataFields.Add(ExpectedFlowLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 3,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Double)),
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
                name = ExpectedFlowLeaf,
                Value = 0
            });
            // ActualFlow is the only Double point with access 1. It has no case in
            // UpdateFromClient and changes only through load and notifications.
            itemData.DataFields.Add(ActualFlowLeaf, new ItemData()
            {
                IsLoaded = false,
                Owner = this,
                itemDefs = new ConfigDefs()
                {
                    accRight = 1,
                    accRightSpecified = true,
                    activeDef = true,
                    dataType = drvtypes.Type.GetQName(typeof (Double)),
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
                name = ActualFlowLeaf,
                Value = 0
            });
        }

        /// <summary>
        /// Loads the program once from the server, resolves the meter units of its main line, fills
        /// every data point, and subscribes to realtime changes for the program and its group. If
        /// there is no lookup, a service error, or anything other than exactly one result, it
        /// returns with all points left as they are.
        /// </summary>
        protected override void LoadLeaves()
        {
            if (lookup == null)
                return;
            // Each load uses its own service object. The error code, the timestamp and the main
            // line and meter lists read below all come from this instance after the fetch.
            IrrigationProgram_SAL sal = new IrrigationProgram_SAL();

            List<IrrigationProgram> list = sal.GetByProgramIdsSync(new List<int> { lookup.Id }, true, true);
            // Any failure here leaves the points at their previous values and quality. Entity,
            // meterData and the subscriptions also stay as they were.
            if (sal.ErrorCode != SytarexServerErrorCodes.NoError ||
                list == null ||
                list.Count != 1)
                return;

            // The program stays in a local until the meter search ends, so Entity is replaced only
            // once its units are resolved.
            IrrigationProgram entityTmp = list[0];

            Unit unitVolume = null;
            Unit unitFlow = null;
            // The flow and volume units come from the meter on the program's main line. A virtual
            // meter is looked up in the virtual meter list and any other type in the physical
            // meter list. With no main line or no matching meter, the units stay null.
            if (entityTmp.MainLineId > 0)
            {
                // The search stops at the first main line with the program's MainLineId. If none
                // matches, or MainLineId is 0 or less, meterData keeps whatever an earlier load
                // stored, while the local units used by this load stay null.
                foreach (MainLineLookupData mainLine in sal.MainLine_Lookup)
                {
                    if (mainLine.Id == entityTmp.MainLineId)
                    {
                        MeterLookupData meter = null;
                        // MeterType is compared as a byte against the VirtualMeter entity type.
                        // Every other meter type uses the physical meter list.
                        if (mainLine.MeterType == (byte)IccEntityType.VirtualMeter)
                        {
                            if (sal.VirtualMeter_Lookup != null)
                            {
                                // Each meter list is scanned for the first entry whose Id equals
                                // the main line's MeterID. A null list or no match leaves meter
                                // null.
                                foreach (MeterLookupData tmpMeter in sal.VirtualMeter_Lookup)
                                {
                                    if (tmpMeter.Id == mainLine.MeterID)
                                    {
                                        meter = tmpMeter;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (sal.Meter_Lookup != null)
                            {
                                foreach (MeterLookupData tmpMeter in sal.Meter_Lookup)
                                {
                                    if (tmpMeter.Id == mainLine.MeterID)
                                    {
                                        meter = tmpMeter;
                                        break;
                                    }
                                }
                            }
                        }
                        if (meter != null)
                        {
                            // Both units come from the shared cache by the meter's unit ids. They
                            // are used right away for the flow and amount points below.
                            unitFlow = Cache.GetUnit(meter.FlowUnit);
                            unitVolume = Cache.GetUnit(meter.VolumeUnit);
                        }
                        // The meter is kept so that later server and client updates convert with
                        // the same units without repeating this lookup. It is stored even when it
                        // is null.
                        meterData = meter;
                        break;
                    }
                }
            }
            // Entity is set before the points are filled and subscriptions start, so updates that
            // arrive afterwards find the entity.
            Entity = entityTmp;

            // Conversions go from these fixed units to the meter's units: Liter1 for amounts and
            // LiterPerHour for flows. Client writes go the other way.
            Unit unitSecond = Cache.GetUnit((int)Unit.Units.Liter1);
            Unit unitHour = Cache.GetUnit((int)Unit.Units.LiterPerHour);

            // One local per point. Each is fetched by name and then gets this branch as owner, a
            // value, the load timestamp, Good quality and IsLoaded. None of these assignments
            // depends on another point.
            ItemData activateValueData;
            ItemData irrigationBasisData;
            ItemData programActive;
            ItemData expectedFlowValueData;
            ItemData actualFlowValueData;
            ItemData wateringQuantityData;
            ItemData remainingWateringQuantityData;
            ItemData cyclesInDayData;
            ItemData irrigationDaysIntervalData;
            ItemData irrigationDaysData;
            ItemData remainingCyclesInDayData;
            ItemData remainingDaysIntervalData;
            ItemData programAlarmHighFlowData;
            ItemData programAlarmLowFlowData;
            ItemData programAlarmUnopenData;
            ItemData irrigateByDaysIntervalRadioData;
            ItemData irrigateByWeekDaysRadioData;
            ItemData irrigateNowData;
            ItemData irrigateTodayData;
            ItemData irrigateNowDebtData;
            ItemData irrigateNowSelectedData;
            ItemData irrigateTodayDebtData;
            ItemData irrigateTodaySelectedData;
            ItemData programStartTimeData;
            ItemData programStopTimeData;
            ItemData programSampleData;
            ItemData refreshData;
            ItemData clearAlarmData;
            ItemData programTimerBreakData;

            activateValueData = GetItemData(ActivateLeaf);
            activateValueData.Owner = this;
            // Command and trigger points always load as false. They act only as write triggers and
            // do not reflect server state.
            activateValueData.Value = false;
            // Every point takes sal.TimeStamp, the same value later passed as the subscription
            // start, so loaded values and the first notifications line up in time.
            activateValueData.Timestamp = sal.TimeStamp;
            activateValueData.Quality = Quality.Good;
            activateValueData.IsLoaded = true;

            programActive = GetItemData(ActiveLeaf);
            programActive.Owner = this;
            // Active is copied straight from the entity with no conversion.
            programActive.Value = entityTmp.Active;
            programActive.Timestamp = sal.TimeStamp;
            programActive.Quality = Quality.Good;
            programActive.IsLoaded = true;

            actualFlowValueData = GetItemData(ActualFlowLeaf);
            actualFlowValueData.Owner = this;
            // Flow is stored per hour and shown in the meter's flow unit.
            actualFlowValueData.Value = UnitBL.Convert(unitHour, unitFlow, entityTmp.ActualFlow);
            actualFlowValueData.Timestamp = sal.TimeStamp;
            actualFlowValueData.Quality = Quality.Good;
            actualFlowValueData.IsLoaded = true;

            expectedFlowValueData = GetItemData(ExpectedFlowLeaf);
            expectedFlowValueData.Owner = this;
            expectedFlowValueData.Value = UnitBL.Convert(unitHour, unitFlow, entityTmp.ExpectedFlow);
            expectedFlowValueData.Timestamp = sal.TimeStamp;
            expectedFlowValueData.Quality = Quality.Good;
            expectedFlowValueData.IsLoaded = true;


            // At load this point shows ActualWaterQuantity. The WaterQuantity notification and
            // client writes use WaterQuantity instead, so after the first such update the point
            // can reflect a different entity field.
            wateringQuantityData = GetItemData(WateringQuantityLeaf);
            wateringQuantityData.Owner = this;
            // Only a volume basis converts the amount into the meter's volume unit. Time-based
            // amounts are shown as stored. A null actual quantity appears as 0.
            if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                wateringQuantityData.Value = UnitBL.Convert(unitSecond, unitVolume, entityTmp.ActualWaterQuantity.GetValueOrDefault());
            }
            else
            {
                wateringQuantityData.Value = entityTmp.ActualWaterQuantity.GetValueOrDefault();
            }
            wateringQuantityData.Timestamp = sal.TimeStamp;
            wateringQuantityData.Quality = Quality.Good;
            wateringQuantityData.IsLoaded = true;

            remainingWateringQuantityData = GetItemData(RemainingWateringQuantityLeaf);
            remainingWateringQuantityData.Owner = this;
            // Remaining water follows the same basis rule as the watering quantity, but reads
            // RemainingWater directly rather than through GetValueOrDefault.
            if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
            {
                remainingWateringQuantityData.Value = UnitBL.Convert(unitSecond, unitVolume, entityTmp.RemainingWater);
            }
            else
            {
                remainingWateringQuantityData.Value = entityTmp.RemainingWater;
            }
            remainingWateringQuantityData.Timestamp = sal.TimeStamp;
            remainingWateringQuantityData.Quality = Quality.Good;
            remainingWateringQuantityData.IsLoaded = true;

            cyclesInDayData = GetItemData(CyclesInDayLeaf);
            cyclesInDayData.Owner = this;
            // These reads use IrrigationGroup without a null check, although the subscription
            // below does check it.
            cyclesInDayData.Value = entityTmp.IrrigationGroup.NumberOfCycles;
            cyclesInDayData.Timestamp = sal.TimeStamp;
            cyclesInDayData.Quality = Quality.Good;
            cyclesInDayData.IsLoaded = true;

            // At load the interval point and the week-day point both receive the group's
            // IrrigationDays, whatever the mode. Notifications later zero the point of the
            // inactive mode. For example, in interval mode with IrrigationDays 7, both points show
            // 7 after load, but a later IrrigationDays notification of 7 leaves DaysInterval at 7
            // and sets IrrigationDays to 0.
            irrigationDaysIntervalData = GetItemData(DaysIntervalLeaf);
            irrigationDaysIntervalData.Owner = this;
            irrigationDaysIntervalData.Value = entityTmp.IrrigationGroup.IrrigationDays;
            irrigationDaysIntervalData.Timestamp = sal.TimeStamp;
            irrigationDaysIntervalData.Quality = Quality.Good;
            irrigationDaysIntervalData.IsLoaded = true;

            irrigationDaysData = GetItemData(IrrigationDaysLeaf);
            irrigationDaysData.Owner = this;
            irrigationDaysData.Value = entityTmp.IrrigationGroup.IrrigationDays;
            irrigationDaysData.Timestamp = sal.TimeStamp;
            irrigationDaysData.Quality = Quality.Good;
            irrigationDaysData.IsLoaded = true;

            remainingCyclesInDayData = GetItemData(RemainingCyclesInDayLeaf);
            remainingCyclesInDayData.Owner = this;
            // Remaining cycles and remaining days are read from the irrigation group, not from the
            // program itself.
            remainingCyclesInDayData.Value = entityTmp.IrrigationGroup.RemainingCycles;
            remainingCyclesInDayData.Timestamp = sal.TimeStamp;
            remainingCyclesInDayData.Quality = Quality.Good;
            remainingCyclesInDayData.IsLoaded = true;

            remainingDaysIntervalData = GetItemData(RemainingDaysIntervalLeaf);
            remainingDaysIntervalData.Owner = this;
            remainingDaysIntervalData.Value = entityTmp.IrrigationGroup.RemainingDays;
            remainingDaysIntervalData.Timestamp = sal.TimeStamp;
            remainingDaysIntervalData.Quality = Quality.Good;
            remainingDaysIntervalData.IsLoaded = true;

            irrigationBasisData = GetItemData(IrrigationBasisLeaf);
            irrigationBasisData.Owner = this;
            // The basis is copied as stored. The same byte selects the conversion for the two
            // watering amounts above.
            irrigationBasisData.Value = entityTmp.IrrigationBasis;
            irrigationBasisData.Timestamp = sal.TimeStamp;
            irrigationBasisData.Quality = Quality.Good;
            irrigationBasisData.IsLoaded = true;

            programAlarmHighFlowData = GetItemData(HighFlowAlarmLeaf);
            programAlarmHighFlowData.Owner = this;
            // Program_Status codes 131, 132 and 133 map to the high-flow, low-flow and unopened
            // alarms. Any other status clears all three.
            programAlarmHighFlowData.Value = (entityTmp.Program_Status == 131);
            programAlarmHighFlowData.Timestamp = sal.TimeStamp;
            programAlarmHighFlowData.Quality = Quality.Good;
            programAlarmHighFlowData.IsLoaded = true;

            programAlarmLowFlowData = GetItemData(LowFlowAlarmLeaf);
            programAlarmLowFlowData.Owner = this;
            programAlarmLowFlowData.Value = (entityTmp.Program_Status == 132);
            programAlarmLowFlowData.Timestamp = sal.TimeStamp;
            programAlarmLowFlowData.Quality = Quality.Good;
            programAlarmLowFlowData.IsLoaded = true;

            programAlarmUnopenData = GetItemData(UnopenAlarmLeaf);
            programAlarmUnopenData.Owner = this;
            programAlarmUnopenData.Value = (entityTmp.Program_Status == 133);
            programAlarmUnopenData.Timestamp = sal.TimeStamp;
            programAlarmUnopenData.Quality = Quality.Good;
            programAlarmUnopenData.IsLoaded = true;

            // If DayInterval matches neither Interval nor WeekDays, both radio points load false.
            irrigateByDaysIntervalRadioData = GetItemData(IrrigateByDaysIntervalLeaf);
            irrigateByDaysIntervalRadioData.Owner = this;
            irrigateByDaysIntervalRadioData.Value = entityTmp.IrrigationGroup.DayInterval == (byte)IrrigationProgramBL.IrrigationDaysType.Interval;
            irrigateByDaysIntervalRadioData.Timestamp = sal.TimeStamp;
            irrigateByDaysIntervalRadioData.Quality = Quality.Good;
            irrigateByDaysIntervalRadioData.IsLoaded = true;

            irrigateByWeekDaysRadioData = GetItemData(IrrigateByWeekDaysLeaf);
            irrigateByWeekDaysRadioData.Owner = this;
            irrigateByWeekDaysRadioData.Value = entityTmp.IrrigationGroup.DayInterval == (byte)IrrigationProgramBL.IrrigationDaysType.WeekDays;
            irrigateByWeekDaysRadioData.Timestamp = sal.TimeStamp;
            irrigateByWeekDaysRadioData.Quality = Quality.Good;
            irrigateByWeekDaysRadioData.IsLoaded = true;

            irrigateNowData = GetItemData(IrrigateNowLeaf);
            irrigateNowData.Owner = this;
            irrigateNowData.Value = false;
            irrigateNowData.Timestamp = sal.TimeStamp;
            irrigateNowData.Quality = Quality.Good;
            irrigateNowData.IsLoaded = true;

            irrigateTodayData = GetItemData(IrrigateTodayLeaf);
            irrigateTodayData.Owner = this;
            irrigateTodayData.Value = false;
            irrigateTodayData.Timestamp = sal.TimeStamp;
            irrigateTodayData.Quality = Quality.Good;
            irrigateTodayData.IsLoaded = true;

            // The debt and selected triggers load false like the other commands. They act on the
            // server only when a client writes true.
            irrigateNowDebtData = GetItemData(IrrigateNowSelectedDebtLeaf);
            irrigateNowDebtData.Owner = this;
            irrigateNowDebtData.Value = false;
            irrigateNowDebtData.Timestamp = sal.TimeStamp;
            irrigateNowDebtData.Quality = Quality.Good;
            irrigateNowDebtData.IsLoaded = true;

            irrigateNowSelectedData = GetItemData(IrrigateNowSelectedLeaf);
            irrigateNowSelectedData.Owner = this;
            irrigateNowSelectedData.Value = false;
            irrigateNowSelectedData.Timestamp = sal.TimeStamp;
            irrigateNowSelectedData.Quality = Quality.Good;
            irrigateNowSelectedData.IsLoaded = true;

            irrigateTodayDebtData = GetItemData(IrrigateTodaySelectedDebtLeaf);
            irrigateTodayDebtData.Owner = this;
            irrigateTodayDebtData.Value = false;
            irrigateTodayDebtData.Timestamp = sal.TimeStamp;
            irrigateTodayDebtData.Quality = Quality.Good;
            irrigateTodayDebtData.IsLoaded = true;

            irrigateTodaySelectedData = GetItemData(IrrigateTodaySelectedLeaf);
            irrigateTodaySelectedData.Owner = this;
            irrigateTodaySelectedData.Value = false;
            irrigateTodaySelectedData.Timestamp = sal.TimeStamp;
            irrigateTodaySelectedData.Quality = Quality.Good;
            irrigateTodaySelectedData.IsLoaded = true;

            programStartTimeData = GetItemData(StartTimeLeaf);
            programStartTimeData.Owner = this;
            // Start and stop times come from the group. StopTime may be null, since the
            // notification path unboxes it as int?, so this point can load with a null value.
            programStartTimeData.Value = entityTmp.IrrigationGroup.StartTime;
            programStartTimeData.Timestamp = sal.TimeStamp;
            programStartTimeData.Quality = Quality.Good;
            programStartTimeData.IsLoaded = true;

            programStopTimeData = GetItemData(StopTimeLeaf);
            programStopTimeData.Owner = this;
            programStopTimeData.Value = entityTmp.IrrigationGroup.StopTime;
            programStopTimeData.Timestamp = sal.TimeStamp;
            programStopTimeData.Quality = Quality.Good;
            programStopTimeData.IsLoaded = true;

            programSampleData = GetItemData(SampleLeaf);
            programSampleData.Owner = this;
            programSampleData.Value = false;
            programSampleData.Timestamp = sal.TimeStamp;
            programSampleData.Quality = Quality.Good;
            programSampleData.IsLoaded = true;

            refreshData = GetItemData(RefreshLeaf);
            refreshData.Owner = this;
            refreshData.Value = false;
            refreshData.Timestamp = sal.TimeStamp;
            refreshData.Quality = Quality.Good;
            refreshData.IsLoaded = true;

            clearAlarmData = GetItemData(ClearAlarmLeaf);
            clearAlarmData.Owner = this;
            clearAlarmData.Value = false;
            clearAlarmData.Timestamp = sal.TimeStamp;
            clearAlarmData.Quality = Quality.Good;
            clearAlarmData.IsLoaded = true;

            programTimerBreakData = GetItemData(SuspendedLeaf);
            programTimerBreakData.Owner = this;
            // The Suspended point reads GroupSuspend from the group, which matches the group id
            // that the Suspend command addresses.
            programTimerBreakData.Value = entityTmp.IrrigationGroup.GroupSuspend;
            programTimerBreakData.Timestamp = sal.TimeStamp;
            programTimerBreakData.Quality = Quality.Good;
            programTimerBreakData.IsLoaded = true;

            // The subscription starts from the load timestamp, so the server can skip changes that
            // happened before the values above were read.
            Helper.updater.SubscribeNotifications(
                entityTmp, this,
                IrrigationProgramBL.RealtimeDatabaseProperties, sal.TimeStamp);
            // The group gets its own subscription with its own property list. Group-level cases in
            // UpdateValueFromField, such as StartTime, NumberOfCycles or GroupSuspend, write onto
            // the entity's IrrigationGroup.
            if (entityTmp.IrrigationGroup != null)
            {
                Helper.updater.SubscribeNotifications(
                    entityTmp.IrrigationGroup, this,
                    IrrigationGroupBL.RealtimeDatabaseProperties, sal.TimeStamp);
            }
        }

        /// <summary>
        /// Applies one realtime change pushed from the server to the cached entity and returns the
        /// data points whose values changed. The property names come from the subscribed program
        /// and group property lists. An unlisted property returns an empty list. A missing entity
        /// returns null.
        /// </summary>
        protected override List<ItemData> UpdateValueFromField(
            string property, object value, long timeStamp)
        {
            IrrigationProgram entityTmp = Entity as IrrigationProgram;
            // In this class Entity is assigned only by LoadLeaves and UpdateFromClient. A
            // notification handled before a successful load therefore gets a null result.
            if (entityTmp == null)
                return null;

            Unit unitSecond = Cache.GetUnit((int)Unit.Units.Liter1);
            Unit unitHour = Cache.GetUnit((int)Unit.Units.LiterPerHour);

            // The units come from the meter found at load. With no meter, both stay null, and the
            // same conversion as at load is used.
            Unit unitVolume = null;
            Unit unitFlow = null;
            if (meterData != null)
            {
                unitVolume = Cache.GetUnit(meterData.VolumeUnit);
                unitFlow = Cache.GetUnit(meterData.FlowUnit);
            }

            // The returned points are the same objects held in DataFields, already changed in
            // place. Only Value and Timestamp are set, so each point keeps its existing Quality.
            List<ItemData> retValues = new List<ItemData>();
            ItemData itemDataTmp;

            // Labels are compared to the property name as exact, case-sensitive strings. Some
            // labels are leaf constants whose text equals the property name. The rest are literals
            // because the property and the leaf differ, as with NumberOfCycles feeding
            // CyclesInDay.
            switch (property)
            {
                case "StartTime":
                    {
                        // These casts assume the notification carries the exact boxed type. A
                        // different numeric type throws an InvalidCastException.
                        entityTmp.IrrigationGroup.StartTime = (int)value;

                        // The entity field is written first and the point reads it back, so the
                        // cached entity and the point hold the same value at the end of each case.
                        itemDataTmp = this.itemData.DataFields[StartTimeLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.StartTime;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        break;
                    }
                case "StopTime":
                    {
                        // Unboxing to int? accepts both a boxed int and null, so a cleared stop
                        // time arrives as a null point value.
                        entityTmp.IrrigationGroup.StopTime = (int?)value;

                        itemDataTmp = this.itemData.DataFields[StopTimeLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.StopTime;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        break;
                    }
                // A mode change rewrites both radio points and both day points. The days value is
                // shown only on the point that matches the new mode, and the other point is set to
                // 0. Clients therefore never see a value under both modes.
                case "DayInterval":
                    {
                        // Example: a change to WeekDays with IrrigationDays 127 sets
                        // IrrigateByWeekDays true, IrrigateByDaysInterval false, IrrigationDays
                        // 127 and DaysInterval 0. A change to Interval with IrrigationDays 7 gives
                        // DaysInterval 7 and IrrigationDays 0. A value matching neither type takes
                        // the interval branch, and both radio points become false.
                        entityTmp.IrrigationGroup.DayInterval = (byte)value;

                        IrrigationProgramBL.IrrigationDaysType type =
                            (IrrigationProgramBL.IrrigationDaysType)entityTmp.IrrigationGroup.DayInterval;

                        itemDataTmp = this.itemData.DataFields[IrrigateByDaysIntervalLeaf];
                        itemDataTmp.Value = type == IrrigationProgramBL.IrrigationDaysType.Interval;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        itemDataTmp = this.itemData.DataFields[IrrigateByWeekDaysLeaf];
                        itemDataTmp.Value = type == IrrigationProgramBL.IrrigationDaysType.WeekDays;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        if (type == IrrigationProgramBL.IrrigationDaysType.WeekDays)
                        {
                            itemDataTmp = this.itemData.DataFields[IrrigationDaysLeaf];
                            itemDataTmp.Value = entityTmp.IrrigationGroup.IrrigationDays;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);

                            itemDataTmp = this.itemData.DataFields[DaysIntervalLeaf];
                            // The interval zero is boxed as a byte to match the Byte point, while
                            // the week-day zero in the other branch is an int.
                            itemDataTmp.Value = (byte)0;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);
                        }
                        else
                        {
                            itemDataTmp = this.itemData.DataFields[IrrigationDaysLeaf];
                            itemDataTmp.Value = 0;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);

                            itemDataTmp = this.itemData.DataFields[DaysIntervalLeaf];
                            // The days value is narrowed to a byte because the interval point is
                            // declared as Byte. Values above 255 wrap.
                            itemDataTmp.Value = (byte)entityTmp.IrrigationGroup.IrrigationDays;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);
                        }

                        break;
                    }
                // Same split as the mode change, based on the mode already stored on the group.
                case IrrigationDaysLeaf:
                    {
                        // The split uses the mode already cached. A days change that arrives
                        // before its mode change is shown under the old mode until the DayInterval
                        // case rewrites both points. Example: in interval mode a value of 300
                        // shows as DaysInterval 44 and IrrigationDays 0.
                        entityTmp.IrrigationGroup.IrrigationDays = (int)value;

                        if (entityTmp.IrrigationGroup.DayInterval == (byte)IrrigationProgramBL.IrrigationDaysType.WeekDays)
                        {
                            itemDataTmp = this.itemData.DataFields[IrrigationDaysLeaf];
                            itemDataTmp.Value = entityTmp.IrrigationGroup.IrrigationDays;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);

                            itemDataTmp = this.itemData.DataFields[DaysIntervalLeaf];
                            itemDataTmp.Value = (byte)0;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);
                        }
                        else
                        {
                            itemDataTmp = this.itemData.DataFields[IrrigationDaysLeaf];
                            itemDataTmp.Value = 0;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);

                            itemDataTmp = this.itemData.DataFields[DaysIntervalLeaf];
                            itemDataTmp.Value = (byte)entityTmp.IrrigationGroup.IrrigationDays;
                            itemDataTmp.Timestamp = timeStamp;
                            retValues.Add(itemDataTmp);
                        }
                        break;
                    }
                case "NumberOfCycles":
                    {
                        // The server property is NumberOfCycles but the point is CyclesInDay,
                        // which is why the label above is a literal rather than the leaf constant.
                        entityTmp.IrrigationGroup.NumberOfCycles = (byte)value;

                        itemDataTmp = this.itemData.DataFields[CyclesInDayLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.NumberOfCycles;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "RemainingCycles":
                    {
                        entityTmp.IrrigationGroup.RemainingCycles = (byte)value;

                        itemDataTmp = this.itemData.DataFields[RemainingCyclesInDayLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.RemainingCycles;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "RemainingDays":
                    {
                        // RemainingDays unboxes as int and goes onto the point unchanged, without
                        // the byte narrowing the interval point gets, even though the point is
                        // declared Byte.
                        entityTmp.IrrigationGroup.RemainingDays = (int)value;

                        itemDataTmp = this.itemData.DataFields[RemainingDaysIntervalLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.RemainingDays;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case IrrigationBasisLeaf:
                    {
                        // Only the basis point changes here. The two watering amounts keep the
                        // values converted under the old basis until their own notifications
                        // arrive.
                        entityTmp.IrrigationBasis = (byte)value;

                        itemDataTmp = this.itemData.DataFields[IrrigationBasisLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationBasis;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "WaterQuantity":
                    {
                        // The cast unboxes, so the value must be a boxed double. A boxed int or
                        // float throws InvalidCastException.
                        entityTmp.WaterQuantity = (double)value;

                        itemDataTmp = this.itemData.DataFields[WateringQuantityLeaf];
                        Double val;
                        // The conversion depends on the basis at the time of the change. A
                        // quantity that arrives before a basis change is converted under the old
                        // basis.
                        if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            val = UnitBL.Convert(unitSecond, unitVolume, entityTmp.WaterQuantity);
                        }
                        else
                        {
                            val = entityTmp.WaterQuantity;
                        }
                        itemDataTmp.Value = val;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "RemainingWater":
                    {
                        // Same basis rule as WaterQuantity, applied to the remaining amount.
                        entityTmp.RemainingWater = (double)value;

                        itemDataTmp = this.itemData.DataFields[RemainingWateringQuantityLeaf];
                        Double val;
                        if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            val = UnitBL.Convert(unitSecond, unitVolume, entityTmp.RemainingWater);
                        }
                        else
                        {
                            val = entityTmp.RemainingWater;
                        }
                        itemDataTmp.Value = val;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case ExpectedFlowLeaf:
                    {
                        // Flows always convert from LiterPerHour to the meter's flow unit,
                        // whatever the basis. With no meter, unitFlow is null here just as it was
                        // at load.
                        entityTmp.ExpectedFlow = (double)value;

                        itemDataTmp = this.itemData.DataFields[ExpectedFlowLeaf];
                        itemDataTmp.Value = UnitBL.Convert(unitHour, unitFlow, entityTmp.ExpectedFlow);
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case ActualFlowLeaf:
                    {
                        entityTmp.ActualFlow = (double)value;

                        itemDataTmp = this.itemData.DataFields[ActualFlowLeaf];
                        itemDataTmp.Value = UnitBL.Convert(unitHour, unitFlow, entityTmp.ActualFlow);
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "Program_Status":
                    {
                        // Each status code raises at most one of the three alarm points, and all
                        // three are refreshed on every status change. For example, 132 sets only
                        // the low-flow alarm and clears the other two.
                        entityTmp.Program_Status = (byte)value;

                        itemDataTmp = this.itemData.DataFields[LowFlowAlarmLeaf];
                        itemDataTmp.Value = entityTmp.Program_Status == 132;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        itemDataTmp = this.itemData.DataFields[HighFlowAlarmLeaf];
                        itemDataTmp.Value = entityTmp.Program_Status == 131;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);

                        itemDataTmp = this.itemData.DataFields[UnopenAlarmLeaf];
                        itemDataTmp.Value = entityTmp.Program_Status == 133;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case ActiveLeaf:
                    {
                        entityTmp.Active = (bool)value;
                        itemDataTmp = this.itemData.DataFields[ActiveLeaf];
                        itemDataTmp.Value = entityTmp.Active;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
                case "GroupSuspend":
                    {
                        // GroupSuspend is a group property and feeds the Suspended point. This
                        // matches the group id used by the Suspend command.
                        entityTmp.IrrigationGroup.GroupSuspend = (bool)value;

                        itemDataTmp = this.itemData.DataFields[SuspendedLeaf];
                        itemDataTmp.Value = entityTmp.IrrigationGroup.GroupSuspend;
                        itemDataTmp.Timestamp = timeStamp;
                        retValues.Add(itemDataTmp);
                        break;
                    }
            }
            // An unmatched property leaves retValues empty, which is different from the null
            // returned when no program is cached.
            return retValues;
        }

        /// <summary>
        /// Handles a client write to one data point. Command points (irrigate, clear alarm, sample,
        /// refresh) act only on a true bool. False or a non-bool value returns before anything is
        /// sent. Setting points change the cached entity, clamp the value where shown, and save it
        /// through the service layer. The saved result then becomes the cached entity.
        /// </summary>
        internal override void UpdateFromClient(ItemData itemData, object value)
        {
            // A new service object is created for each write. Its ErrorCode after the switch
            // decides whether entityTmp becomes the cached Entity.
            IrrigationProgram_SAL sal = new IrrigationProgram_SAL();

            // Without a loaded program every write is ignored, commands included.
            IrrigationProgram entityTmp = Entity as IrrigationProgram;
            if (entityTmp == null)
                return;

            // The change-tracking collection wraps the cached entity before any property is
            // changed, so each assignment below is recorded as a modification for the save.
            var changeTracking = new TrackableEntities.Client.ChangeTrackingCollection<IrrigationProgram>(new List<IrrigationProgram> { entityTmp });

            // The units are rebuilt from meterData just as for notifications, so a written value
            // is converted with the same meter units that reads use.
            Unit unitSecond = Cache.GetUnit((int)Unit.Units.Liter1);
            Unit unitHour = Cache.GetUnit((int)Unit.Units.LiterPerHour);

            Unit unitVolume = null;
            Unit unitFlow = null;
            if (meterData != null)
            {
                unitVolume = Cache.GetUnit(meterData.VolumeUnit);
                unitFlow = Cache.GetUnit(meterData.FlowUnit);
            }

            // Entity is set before the switch and again after it, so an early return still leaves
            // the cached entity in place.
            Entity = entityTmp;
            // Dispatch is on the written point's name, which CreateLeaves set equal to its leaf
            // constant. Points with no case, such as Active, Suspended, the three alarms and
            // ActualFlow, skip the switch and reach only the final error check.
            switch (itemData.name)
            {
                case IrrigateNowLeaf:
                    {
                        // The type test runs before the cast, so a string or number leaves the
                        // method at once without an exception.
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateNow);
                        else
                            return;

                        break;
                    }
                case IrrigateTodayLeaf:
                    {
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateToday);
                        else
                            return;

                        break;
                    }
                case IrrigateNowSelectedDebtLeaf:
                    {
                        if (!(value is bool))
                            return;

                        // The Selected and SelectedDebt points differ only in the
                        // IrrigationCommandType they send. All six irrigate commands address the
                        // program id.
                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateNowDebts);
                        else
                            return;

                        break;
                    }
                case IrrigateTodaySelectedDebtLeaf:
                    {
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateTodayDebts);
                        else
                            return;

                        break;
                    }
                case IrrigateNowSelectedLeaf:
                    {
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateNowSelected);
                        else
                            return;

                        break;
                    }
                case IrrigateTodaySelectedLeaf:
                    {
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.IrrigateSync(entityTmp.Id, IrrigationGroup.IrrigationCommandType.IrrigateTodaySelected);
                        else
                            return;

                        break;
                    }
                case ActivateLeaf:
                    {
                        // Unlike the command points, this cast has no type check, so a non-bool
                        // value throws here. True activates the program and false deactivates it,
                        // so both values cause a server call.
                        bool val = (bool)value;
                        if (val)
                            sal.ActivateSync(entityTmp.Id);
                        else
                            sal.DeActivateSync(entityTmp.Id);
                        break;
                    }
                case SuspendLeaf:
                    {
                        // Suspend and resume are addressed by the irrigation group's id, not the
                        // program id. This case also casts without a type check.
                        bool val = (bool)value;
                        if (val)
                            sal.SuspendSync(entityTmp.IrrigationGroup.Id);
                        else
                            sal.ResumeSync(entityTmp.IrrigationGroup.Id);
                        break;
                    }
                case ClearAlarmLeaf:
                    {
                        if (!(value is bool))
                            return;

                        if ((bool)value)
                            sal.ResetAlarmSync(entityTmp.Id);
                        else
                            return;

                        break;
                    }
                case SampleLeaf:
                    {
                        if (!(value is bool))
                            return;

                        // Sampling is requested for the whole field unit that owns the program,
                        // not for the program alone.
                        if ((bool)value)
                            sal.SampleSync(entityTmp.FieldUnitId, true);
                        else
                            return;

                        break;
                    }
                case RefreshLeaf:
                    {
                        if (!(value is bool))
                            return;

                        // A true write reloads every leaf from the server and subscribes to
                        // notifications again, the same as the initial load.
                        if ((bool)value)
                            LoadLeaves();
                        else
                            return;

                        break;
                    }
                case WateringQuantityLeaf:
                    {
                        // On a volume basis the client writes in the meter's volume unit. The
                        // value is converted to the unit stored on the entity before saving. This
                        // is the reverse of the read-side conversion, so a value read and written
                        // back round-trips.
                        if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            // The cast unboxes, so the client must write a Double. An integer
                            // value throws InvalidCastException before any save.
                            entityTmp.WaterQuantity = UnitBL.Convert(unitVolume, unitSecond, (double)value);
                        }
                        else
                        {
                            entityTmp.WaterQuantity = (double)value;
                        }

                        // The entity the save returns replaces the local reference and, on success,
                        // is stored back into Entity at the end of the method.
                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case IrrigationBasisLeaf:
                    {
                        // When the basis changes, both water amounts are reset to zero. This keeps
                        // a quantity stored in one basis from being read in the other. The zeroed
                        // points are pushed to OPC clients right away, before the save.
                        int val = Convert.ToInt32(value);
                        // Example: with the basis at Quantity, a write of the Time value zeroes
                        // both amounts, sets Time, pushes 0.0 for both watering points and saves.
                        // With the basis already at Time, a write of Time skips both branches and
                        // only saves.
                        if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity &&
                            val != (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            //clean the volume data
                            entityTmp.WaterQuantity = 0;
                            entityTmp.RemainingWater = 0;
                            // The basis flips to the other of the two values, not to the written
                            // value. Writing the basis the program already has changes nothing
                            // except the save that follows.
                            entityTmp.IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Time;

                            ItemData tmp = this.itemData.DataFields[WateringQuantityLeaf];
                            // The value is set as a double 0.0 to match the Double point type. The
                            // point's own Timestamp is left as it was, and only the pushed update
                            // carries the new time.
                            tmp.Value = 0.0;
                            // The new value is sent to OPC clients with the current UTC time and
                            // the item's existing quality, rather than waiting for a server
                            // notification.
                            Helper.OpcUpdater.SetItemValue(tmp.handle, tmp.Value, tmp.Quality, DateTime.UtcNow);

                            tmp = this.itemData.DataFields[RemainingWateringQuantityLeaf];
                            tmp.Value = 0.0;
                            Helper.OpcUpdater.SetItemValue(tmp.handle, tmp.Value, tmp.Quality, DateTime.UtcNow);
                        }
                        else if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Time &&
                            val != (byte)IrrigationProgram.IrrigationBasisTypes.Time)
                        {
                            //clean the time data
                            entityTmp.WaterQuantity = 0;
                            entityTmp.RemainingWater = 0;
                            // The reverse flip, from Time to Quantity, with the same reset and
                            // push of both amounts.
                            entityTmp.IrrigationBasis = (byte)IrrigationProgram.IrrigationBasisTypes.Quantity;

                            ItemData tmp = this.itemData.DataFields[WateringQuantityLeaf];
                            tmp.Value = 0.0;
                            Helper.OpcUpdater.SetItemValue(tmp.handle, tmp.Value, tmp.Quality, DateTime.UtcNow);

                            tmp = this.itemData.DataFields[RemainingWateringQuantityLeaf];
                            tmp.Value = 0.0;
                            Helper.OpcUpdater.SetItemValue(tmp.handle, tmp.Value, tmp.Quality, DateTime.UtcNow);
                        }

                        // This save runs even when the written basis equals the current one.
                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case RemainingWateringQuantityLeaf:
                    {
                        if (entityTmp.IrrigationBasis == (byte)IrrigationProgram.IrrigationBasisTypes.Quantity)
                        {
                            // Same volume-unit conversion as the watering quantity, so remaining
                            // water is also stored in the entity's own unit.
                            entityTmp.RemainingWater = UnitBL.Convert(unitVolume, unitSecond, (double)value);
                        }
                        else
                        {
                            entityTmp.RemainingWater = (double)value;
                        }

                        // Each setting case ends with SaveSync on the whole program entity, and
                        // its result replaces entityTmp. The command cases above never save.
                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case CyclesInDayLeaf:
                    {
                        // Every schedule setting lives on the irrigation group. Without a group,
                        // the write is ignored and nothing is saved.
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        // Convert.ToByte throws for values outside 0..255, so only 100..255 reach
                        // the cap of 99.
                        byte val = Convert.ToByte(value);
                        if (val > 99)
                            val = 99;

                        entityTmp.IrrigationGroup.NumberOfCycles = val;

                        // Remaining cycles are left as they are when the daily cycle count
                        // changes.
                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case StartTimeLeaf:
                    {
                        // Convert.ToInt32 rounds a fractional value to the nearest integer, with
                        // halves going to the even neighbour, before the clamp. For example, 120.5
                        // becomes 120.
                        if (entityTmp.IrrigationGroup == null)
                            break;
                        // Start time is clamped to 60..86340. Assuming the value counts seconds,
                        // 86340 is 23:59 (23*3600 + 59*60). A write of 0 becomes 60 and a write of
                        // 90000 becomes 86340.
                        entityTmp.IrrigationGroup.StartTime =
                            Math.Min(Math.Max(Convert.ToInt32(value), 60), 86340);

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case StopTimeLeaf:
                    {
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        // A null write clears the stop time. Any other value is clamped to
                        // 0..86340, so unlike the start time, 0 is allowed.
                        if (value == null)
                        {
                            entityTmp.IrrigationGroup.StopTime = null;
                        }
                        else
                        {
                            // Example: -5 is stored as 0 and 90000 as 86340, while 3600 passes
                            // unchanged.
                            entityTmp.IrrigationGroup.StopTime = Math.Min(Math.Max(Convert.ToInt32(value), 0), 86340);
                        }

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case DaysIntervalLeaf:
                    {
                        // Example: a write of 45 stays 45 and a write of 200 is stored as 60.
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        // The interval is clamped to 0..60 days. The lower bound has no effect on
                        // a byte, and Convert.ToByte throws for values above 255 before the clamp
                        // runs.
                        entityTmp.IrrigationGroup.IrrigationDays = Math.Min(Math.Max(Convert.ToByte(value), (byte)0), (byte)60);

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case IrrigationDaysLeaf:
                    {
                        // Example: 70000 is stored as 65535 and -3 as 0.
                        if (entityTmp.IrrigationGroup == null)
                            break;
                        // Week-day mode stores its value in the same IrrigationDays field as the
                        // interval, with a range up to the UInt16 maximum.
                        entityTmp.IrrigationGroup.IrrigationDays = Math.Min(Math.Max(Convert.ToInt32(value), 0), 65535);

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case IrrigateByDaysIntervalLeaf:
                    {
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        // These two points act like radio buttons. Only a write of 1 while the
                        // other mode is active switches the mode. Any other value, or re-selecting
                        // the current mode, does nothing. The days value is reset to 0 because it
                        // means something different in each mode.
                        byte val = (byte)IrrigationProgramBL.IrrigationDaysType.Interval;

                        // Convert.ToByte turns a Boolean true into 1, so a client writing true
                        // selects the mode and false does nothing. Only DayInterval and
                        // IrrigationDays change. The radio and day points are rewritten only when
                        // a DayInterval change reaches UpdateValueFromField.
                        if (Convert.ToByte(value) != (byte)1 ||
                            entityTmp.IrrigationGroup.DayInterval == val)
                            break;

                        entityTmp.IrrigationGroup.DayInterval = val;
                        // Resetting IrrigationDays to 0 is part of the same save, so the new mode
                        // starts with no days set.
                        entityTmp.IrrigationGroup.IrrigationDays = 0;

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case IrrigateByWeekDaysLeaf:
                    {
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        byte val = (byte)IrrigationProgramBL.IrrigationDaysType.WeekDays;

                        // Same rule for week-day mode: a write of 1 or true while interval mode is
                        // active switches to week days and clears the days value.
                        if (Convert.ToByte(value) != (byte)1 ||
                            entityTmp.IrrigationGroup.DayInterval == val)
                            break;
                        entityTmp.IrrigationGroup.DayInterval = val;
                        entityTmp.IrrigationGroup.IrrigationDays = 0;

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case RemainingDaysIntervalLeaf:
                    {
                        // Example: a write of 75 is stored as 60 and a write of 12 stays 12.
                        if (entityTmp.IrrigationGroup == null)
                            break;
                        // Remaining days are clamped to 0..60, the same range as the interval.
                        // Values above 255 throw in Convert.ToByte.
                        entityTmp.IrrigationGroup.RemainingDays = Math.Min(Math.Max(Convert.ToByte(value), (byte)0), (byte)60);

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case RemainingCyclesInDayLeaf:
                    {
                        if (entityTmp.IrrigationGroup == null)
                            break;

                        // Remaining cycles are capped at 99, the same as cycles in day.
                        byte val = Convert.ToByte(value);
                        // Example: a write of 120 is stored as 99.
                        if (val > 99)
                            val = 99;
                        entityTmp.IrrigationGroup.RemainingCycles = val;

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
                case ExpectedFlowLeaf:
                    {
                        // The client writes flow in the meter's flow unit. It is converted to the
                        // unit the entity stores before saving. If no meter was found at load, the
                        // flow unit is null.
                        entityTmp.ExpectedFlow = UnitBL.Convert(unitFlow, unitHour, (double)value);

                        entityTmp = sal.SaveSync(entityTmp);
                        break;
                    }
            }
            // For command cases entityTmp is still the cached object, so this only stores it
            // again. For setting cases it is the entity SaveSync returned. On an error the cached
            // Entity keeps the object that was changed locally before the save.
            if (sal.ErrorCode == SytarexServerErrorCodes.NoError)
                Entity = entityTmp;
        }

        /// <summary>
        /// Static, so one value is shared by all program branches. It starts at DateTime.MinValue.
        /// </summary>
        private static DateTime lastFetchProjectTime = DateTime.MinValue;
    }
}
