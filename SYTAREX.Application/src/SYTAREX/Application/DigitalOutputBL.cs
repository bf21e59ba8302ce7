/*
 * Declares the valve, pump and auxiliary runtime property lists for digital outputs, plus one
 * column-id enum for each of those three kinds. The lists and enums are plain data: each enum
 * gives the column ids for one kind, and numbers shared across the enums name the same column.
 */
using SYTAREX.Common;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public partial class DigitalOutputBL
    {
        /// <summary>
        /// Valve list: it leaves out MainLineAlarm, FilterGroupStatus and AttachedStatus.
        /// </summary>
        public static string[] DOValveRuntimeProperties = { "ChannelStatus", "PickupStatus", "MalfunctionStatus", "EventStatus", "LineAlarm", "TimeInAlarm", "LineAlarmStatus", "RequestToStopByEvent", "ScheduleStatus", "TimeToAcceptRemoteCommand", "StatusBits" };
        /// <summary>
        /// Pump list: it keeps MainLineAlarm and FilterGroupStatus, but not TimeInAlarm.
        /// </summary>
        public static string[] DOPumpRuntimeProperties = { "ChannelStatus", "MainLineAlarm", "PickupStatus", "MalfunctionStatus", "EventStatus", "LineAlarm", "LineAlarmStatus", "RequestToStopByEvent", "ScheduleStatus", "FilterGroupStatus", "TimeToAcceptRemoteCommand", "StatusBits" };
        /// <summary>
        /// Auxiliary list: it matches the pump list except that FilterGroupStatus is left out, and
        /// like the pump list it has no TimeInAlarm.
        /// </summary>
        public static string[] DOAuxiliaryRuntimeProperties = { "ChannelStatus", "MainLineAlarm", "PickupStatus", "MalfunctionStatus", "EventStatus", "LineAlarm", "LineAlarmStatus", "RequestToStopByEvent", "ScheduleStatus", "TimeToAcceptRemoteCommand", "StatusBits" };

        #region Data Access

        /// <summary>
        /// Enum values are column ids, so the same number means the same column across these enums
        /// even where the member order differs.
        /// </summary>
        public enum DOValveColumns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            RecordHistory = 5,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            BypassDelay = 20,
            ImpactNode = 25,
            ImpactCardId = 26,
            ImpactNodeChannel = 27,
            FilterGroup = 36,
            FullId = 40,
            PhysicalConnectionLookup = 44,
            /// <summary>
            /// Id 45 is also ValueText in AnalogOutputBL.Columns, so this number is not unique
            /// across business-logic classes.
            /// </summary>
            StatusBitsText = 45,
            PhysicalConnectionPreview = 46
        }
        /// <summary>
        /// The pump columns are the valve columns plus ValvesAsMainLine (17) and MainLine (18);
        /// unused numbers such as 4 and 6 have no member in any of these enums.
        /// </summary>
        public enum DOPumpColumns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            RecordHistory = 5,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            ValvesAsMainLine = 17,
            MainLine = 18,
            BypassDelay = 20,
            ImpactNode = 25,
            ImpactCardId = 26,
            ImpactNodeChannel = 27,
            FilterGroup = 36,
            FullId = 40,
            PhysicalConnectionLookup = 44,
            StatusBitsText = 45,
            PhysicalConnectionPreview = 46
        }
        /// <summary>
        /// The auxiliary columns add Type (14) and have no FilterGroup (36).
        /// </summary>
        public enum DOAuxiliaryColumns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            RecordHistory = 5,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            Type = 14,
            ImpactNode = 25,
            ImpactCardId = 26,
            ImpactNodeChannel = 27,
            /// <summary>
            /// BypassDelay keeps id 20 even though it is listed after the Impact members, because
            /// the value, not the position, identifies the column.
            /// </summary>
            BypassDelay = 20,
            FullId = 40,
            PhysicalConnectionLookup = 44,
            StatusBitsText = 45,
            PhysicalConnectionPreview = 46
        }

        #endregion Data Access
    }

}
