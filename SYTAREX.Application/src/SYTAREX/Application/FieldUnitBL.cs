/*
 * Turns the state of a field unit and related numeric codes into display texts and yes/no checks.
 * GetFaults builds a multi-line fault text from flags on a FieldUnit, while HasMajorIssue and the
 * two HasHWFailure overloads answer yes or no from an overlapping set of those flags. The caption
 * methods map download stages, upload stages, hardware module statuses, IO connection types,
 * battery statuses, user-table module ids and version codes to IccDictionary or SytarexDictionary
 * texts. GetFieldUnitsIds uses GetFieldUnitId to collect the distinct field unit ids behind a list
 * of entities. The class keeps no instance state; the two property-name collections are public
 * static and shared by every caller.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SYTAREX.Application
{
    /// <summary>
    /// Every method except FieldUnitStatusDesc is static. The class declares no constructor and no
    /// instance fields, so a plain new FieldUnitBL() is enough to call that one method.
    /// </summary>
    public class FieldUnitBL
    {
        public enum Columns
        {
            /// <summary>
            /// Values run implicitly from Name = 1 through SCCommLinkInfo = 31, then jump to the
            /// explicit 35–37 and 51–58. A member inserted anywhere before SCCommLinkInfo shifts
            /// every later implicit value by one, while the explicitly numbered members keep their
            /// numbers.
            /// </summary>
            None = 0,
            /// <summary>
            /// Field Unit Name
            /// </summary>
            Name,
            /// <summary>
            /// Description
            /// </summary>
            Description,
            /// <summary>
            /// AccessId
            /// </summary>
            AccessId,
            /// <summary>
            /// Link
            /// </summary>
            Link,
            /// <summary>
            /// Address
            /// </summary>
            Address,
            /// <summary>
            /// Alarm Output
            /// </summary>
            AlarmOutput,
            /// <summary>
            /// Field Unit Type ID
            /// </summary>
            FieldUnitTypeId,
            /// <summary>
            /// Communication Profile ID
            /// </summary>
            CommProfileId,
            /// <summary>
            /// Sample Profile ID
            /// </summary>
            SampleProfileId,
            /// <summary>
            /// Field Unit Parameters Profile ID
            /// </summary>
            FUParametersProfileId,
            /// <summary>
            /// Applicatin Version
            /// </summary>
            ApplicationVersion,
            /// <summary>
            /// CData Version
            /// </summary>
            CDataVersion,
            /// <summary>
            /// FieldUnitTime
            /// </summary>
            FieldUnitTime,
            /// <summary>
            /// WeekNumber
            /// </summary>
            WeekNumber,
            /// <summary>
            /// Last sample date time of the field unit
            /// </summary>
            SampleTimeDateTime,
            /// <summary>
            /// System Version
            /// </summary>
            SystemVersion,
            /// <summary>
            /// PIU Link
            /// </summary>
            PIULink,
            /// <summary>
            /// Scorpio system address
            /// </summary>
            ScorpioSystemAddress,

            /// <summary>
            /// Takes the implicit value 19, between ScorpioSystemAddress (18) and FullId (20).
            /// </summary>
            UseDefaultScorpioSystemAddress,
            /// <summary>
            /// Full ID
            /// </summary>
            FullId,
            /// <summary>
            /// Field Unit Status
            /// </summary>
            FieldUnitStatus,
            /// <summary>
            /// Faults
            /// </summary>
            Faults,
            /// <summary>
            /// Connection Info
            /// </summary>
            ConnectionInfo,
            /// <summary>
            /// PIU Link Info
            /// </summary>
            PIULinkInfo,
            /// <summary>
            /// FU Type Info
            /// </summary>
            FieldUnitTypeInfo,
            /// <summary>
            /// Require Upload or Download operation
            /// </summary>
            RequireUploadDownload,
            /// <summary>
            /// Pause irrigation
            /// </summary>
            PauseIrrigation,

            /// <summary>
            /// Takes the implicit value 28; StatusAccessId, SCCommLink and SCCommLinkInfo follow as
            /// 29, 30 and 31.
            /// </summary>
            OperationalDomainId,

            /// <summary>
            /// Status accessId
            /// </summary>
            StatusAccessId,

            /// <summary>
            /// SCCommLink
            /// </summary>
            SCCommLink,

            /// <summary>
            /// SCCommLinkInfo
            /// </summary>
            SCCommLinkInfo,

            /// <summary>
            /// Programmer Latitude
            /// </summary>
            Latitude = 35,

            /// <summary>
            /// Programmer Longitude
            /// </summary>
            Longitude = 36,
            /// <summary>
            /// Programmer Zoom for google maps
            /// </summary>
            Zoom = 37,

            /// <summary>
            /// Max alarm day 
            /// </summary>
            MaxDayAlarmLevel = 51,
            /// <summary>
            /// Max alarm week 
            /// </summary>
            MaxWeekAlarmLevel = 52,
            /// <summary>
            /// Max alarm month 
            /// </summary>
            MaxMonthAlarmLevel = 53,
            /// <summary>
            /// Max alarm year 
            /// </summary>
            MaxYearAlarmLevel = 54,

            /// <summary>
            /// Min alarm day 
            /// </summary>
            MinDayAlarmLevel = 55,
            /// <summary>
            /// Min alarm week 
            /// </summary>
            MinWeekAlarmLevel = 56,
            /// <summary>
            /// Min alarm month 
            /// </summary>
            MinMonthAlarmLevel = 57,
            /// <summary>
            /// Min alarm year 
            /// </summary>
            MinYearAlarmLevel = 58

        }

        /// <summary>
        /// Every member has an explicit value. Unknown = 0 is therefore what an unassigned field or
        /// default(EnergySourceType) reads as.
        /// </summary>
        public enum EnergySourceType
        {
            Unknown = 0,
            MainOutlet = 1,
            SolarPanel = 2,
            Lamppost = 3,
            Battery = 4,
            Other = 5
        }

        /// <summary>
        /// Builds one line per active fault, in a fixed order: comm failure, paused irrigation,
        /// suspended communication, download/upload needed, AC failure, AC over-current. A unit
        /// with none of these set gives an empty string.
        /// </summary>
        public static string GetFaults(FieldUnit fieldUnit)
        {
            // A null unit gives an empty string rather than null, so the result can be shown or
            // concatenated without a check.
            if (fieldUnit == null)
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            /// Comm Failure
            if (fieldUnit.CommFailureSince?.Year > 2010)
            {
                // CommFailureSince?.Year is null when there is no timestamp, and null > 2010 is
                // false, so only a timestamp whose year is after 2010 gets here. The local offset
                // is taken for that moment rather than for now, so a failure time on the other
                // side of a daylight-saving change gets its own offset. TotalMinutes is cast to
                // int, so an offset of +2 h becomes 120.
                var utcOffset = (int)(TimeZoneInfo.Local.GetUtcOffset(fieldUnit.CommFailureSince.Value).TotalMinutes);
                // The failure time and the minute offset go to Utilities.FromUTC. Its result is
                // appended after the caption and a single space.
                var time = Utilities.FromUTC(fieldUnit.CommFailureSince, utcOffset);
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitDef_Failure_CommFailureSince + " " + time);
            }
            /// Pause Irrigation
            if (fieldUnit.PauseIrrigation)
            {
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitDef_LongPowerFailureIrrigationSuspened);
            }
            /// Suspend Communication
            if (fieldUnit.SuspendCommunication)
            {
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitActionCenterView_CommSuspened);
            }
            //F. Download/Upload request flag
            if (fieldUnit.LogicNotEquel || fieldUnit.FullDownloadOrUploadRequire)
            {
                // Either flag alone gives this line, and both together still give it only once.
                // LogicNotEquel also counts as a hardware failure in HasHWFailure.
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitDef_FullDownloadOrUploadRequire);
            }
            // Only a value equal to true adds the line. The same test is repeated for
            // AcOverCurrent below.
            if (fieldUnit.ACFailure == true)
            {
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitDef_Failure_ACFailure);
            }
            if (fieldUnit.AcOverCurrent == true)
            {
                Utilities.AppendToLine(sb, IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
            }
            // Lines appear in the order of the checks above. No battery status is reported here,
            // although HasHWFailure counts Battery2Status.
            return sb.ToString();
        }
        /// <summary>
        /// Returns the caption for the current transfer direction and, through tooltip, the detail
        /// for a download stage. Unlike the rest of the class this is an instance method.
        /// </summary>
        public string FieldUnitStatusDesc(int? fieldUnitStatus, int? downloadState, out string tooltip)
        {
            // The out parameter is assigned before any branch, so every return path leaves it at
            // least empty.
            tooltip = string.Empty;
            // With int? operands the & and > operators are lifted: a null status yields null, null
            // > 0 is false, and the method falls through to the empty result. Bit 2 is tested
            // before bit 4, so status 6 (both bits) with a download stage returns the download
            // caption. With bit 2 set but no downloadState, control moves on to the bit-4 test.
            if ((fieldUnitStatus & 2L) > 0 && downloadState != null)
            {
                tooltip += (!string.IsNullOrWhiteSpace(tooltip) ? "\n" : String.Empty);
                // Stages missing from this switch leave tooltip empty, but the download caption is
                // still returned. The stage set here is narrower than in DownloadStageCaption, and
                // the first sample stage gets a different text here than there.
                switch ((FieldUnit.DownloadState)downloadState)
                {
                    case FieldUnit.DownloadState.AfterReset:
                        tooltip += IccDictionary.DownloadState_AfterReset;
                        break;
                    case FieldUnit.DownloadState.DownloadAnalogInputs:
                        tooltip += IccDictionary.DownloadState_DownloadAnalogInputs;
                        break;
                    case FieldUnit.DownloadState.DownloadAnalogOutputs:
                        tooltip += IccDictionary.DownloadState_DownloadAnalogOutputs;
                        break;
                    case FieldUnit.DownloadState.DownloadApplData:
                        tooltip += IccDictionary.DownloadState_DownloadFieldUnitGeneralData;
                        break;
                    case FieldUnit.DownloadState.DownloadDigitalInputs:
                        tooltip += IccDictionary.DownloadState_DownloadDigitalInputs;
                        break;
                    case FieldUnit.DownloadState.DownloadDigitalOutputs:
                        tooltip += IccDictionary.DownloadState_DownloadDigitalOutputs;
                        break;
                    case FieldUnit.DownloadState.DownloadExternals:
                        tooltip += IccDictionary.DownloadState_DownloadExternalFlags;
                        break;
                    case FieldUnit.DownloadState.DownloadImpacts:
                        tooltip += IccDictionary.DownloadState_DownloadImpacts;
                        break;
                    case FieldUnit.DownloadState.DownloadInternals:
                        tooltip += IccDictionary.DownloadState_DownloadInternalFlags;
                        break;
                    case FieldUnit.DownloadState.DownloadLogicConditions:
                        tooltip += IccDictionary.DownloadState_DownloadLogicFlags;
                        break;
                    case FieldUnit.DownloadState.DownloadMeters:
                        tooltip += IccDictionary.DownloadState_DownloadMeters;
                        break;
                    case FieldUnit.DownloadState.DownloadScorpios:
                        tooltip += IccDictionary.DownloadState_DownloadScorpios;
                        break;
                    case FieldUnit.DownloadState.DownloadSensors:
                        tooltip += IccDictionary.DownloadState_DownloadSensors;
                        break;
                    case FieldUnit.DownloadState.DownloadVirtualAIs:
                        tooltip += IccDictionary.DownloadState_DownloadVirtualAI;
                        break;
                    case FieldUnit.DownloadState.DownloadVirtualMeters:
                        tooltip += IccDictionary.DownloadState_DownloadVirtualMeters;
                        break;
                    case FieldUnit.DownloadState.Resetting:
                        tooltip += IccDictionary.DownloadState_Resetting;
                        break;
                    case FieldUnit.DownloadState.PrepareToDownload:
                        tooltip += IccDictionary.DownloadState_SampleBeforeReset;
                        break;
                    case FieldUnit.DownloadState.SampleBeforeDownload:
                        tooltip += IccDictionary.DownloadState_SampleBeforeReset;
                        break;
                    case FieldUnit.DownloadState.SendClock:
                        tooltip += IccDictionary.DownloadState_SendClock;
                        break;
                    case FieldUnit.DownloadState.WaitCloseAllValves:
                        tooltip += IccDictionary.DownloadState_WaitCloseAllValves;
                        break;
                    case FieldUnit.DownloadState.SendPreDownloadCommand:
                        tooltip += IccDictionary.DownloadState_PreReset;
                        break;
                    case FieldUnit.DownloadState.WaitForColdRestartEvent:
                        tooltip += IccDictionary.DownloadState_WaitForColdRestart;
                        break;
                }
                // The download caption is returned whether or not the stage matched a case; only
                // tooltip depends on the stage.
                return IccDictionary.FieldUnitDef_DownloadToFieldUnit;
            }
            else if ((fieldUnitStatus & 4L) > 0)
            {
                tooltip += (!string.IsNullOrWhiteSpace(tooltip) ? "\n" : String.Empty);
                return IccDictionary.FieldUnitDef_UploadFromFieldUnit;
            }
            // A null status, or one with neither bit 2 nor bit 4 set, gives an empty caption and
            // an empty tooltip.
            return string.Empty;
        }

        /// <summary>
        /// True as soon as any one check matches, tested in order: hardware failure, suspended or
        /// failed communication, paused irrigation, then a pending full download or upload. A null
        /// unit counts as having no issue.
        /// </summary>
        public static bool HasMajorIssue(FieldUnit fieldUnit)
        {
            if (fieldUnit == null)
                return false;

            // Through HasHWFailure this also covers LogicNotEquel and any Battery2Status above
            // zero.
            if (HasHWFailure(fieldUnit))
                return true;

            // Uses the same year-after-2010 test as GetFaults, so a null or older CommFailureSince
            // does not count.
            if (fieldUnit.SuspendCommunication || fieldUnit.CommFailureSince?.Year > 2010)
                return true;

            if (fieldUnit.PauseIrrigation)
                return true;

            if (fieldUnit.FullDownloadOrUploadRequire)
                return true;

            return false;
        }

        /// <summary>
        /// Starts from NORMAL and passes the running result through three Utilities.SetStatusType
        /// calls, one per mask value, each with its candidate status. Mask 16 goes with CRITICAL, 4
        /// and 2 with WARNING. The result of each call feeds the next, so how a later call treats
        /// an earlier result is decided inside SetStatusType.
        /// </summary>
        public static Utilities.StatusType GetStatusType(int status)
        {
            var statusType = Utilities.StatusType.NORMAL;
            statusType = Utilities.SetStatusType(status, 16, statusType, Utilities.StatusType.CRITICAL);
            statusType = Utilities.SetStatusType(status, 4, statusType, Utilities.StatusType.WARNING);
            statusType = Utilities.SetStatusType(status, 2, statusType, Utilities.StatusType.WARNING);
            return statusType;
        }

        /// <summary>
        /// Scorpio, REMOTEC and REMOTES share the ScorpioBL text, called with the fixed flags true
        /// and false; LocalModule uses LocalModuleBL. Any other module type gives an empty string.
        /// </summary>
        public static string HWModuleStatusText(int hwStatus, IccEntityType moduleType)
        {
            switch (moduleType)
            {
                case IccEntityType.Scorpio:
                case IccEntityType.REMOTEC:
                case IccEntityType.REMOTES:
                    return ScorpioBL.GetAlarmStatusText(hwStatus, true, false);
                case IccEntityType.LocalModule:
                    return LocalModuleBL.GetAlarmStatusText(hwStatus, true);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same dispatch as HWModuleStatusText. Any module type without a case gives
        /// StatusType.NONE rather than NORMAL.
        /// </summary>
        public static Utilities.StatusType HWModuleStatusType(int hwStatus, IccEntityType moduleType)
        {
            switch (moduleType)
            {
                case IccEntityType.Scorpio:
                case IccEntityType.REMOTEC:
                case IccEntityType.REMOTES:
                    return ScorpioBL.GetAlarmStatusType(hwStatus);
                case IccEntityType.LocalModule:
                    return LocalModuleBL.GetAlarmStatusType(hwStatus);
            }
            return Utilities.StatusType.NONE;
        }

        /// <summary>
        /// Maps each listed physical connection type to its caption. Intracs and IRRInetMSlave take
        /// their text from HardwareDef_ keys, the rest from IODef_ keys. A type with no case gives
        /// an empty string.
        /// </summary>
        public static string GetIOTypeText(IOPhysicalConnectionType physicalConnectionType)
        {
            switch (physicalConnectionType)
            {
                case IOPhysicalConnectionType.Local:
                    return IccDictionary.IODef_Local;
                case IOPhysicalConnectionType.Impact:
                    return IccDictionary.IODef_Impact;
                case IOPhysicalConnectionType.Intracs:
                    return IccDictionary.HardwareDef_Intracs;
                case IOPhysicalConnectionType.PiccoloXR:
                    return IccDictionary.IODef_PiccoloXR;
                case IOPhysicalConnectionType.Usertable:
                    return IccDictionary.IODef_UserTable;
                case IOPhysicalConnectionType.IRRInetMSlave:
                    return IccDictionary.HardwareDef_IRRInetMSlaves;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same dispatch as HWModuleStatusText, returning the tooltip instead; unlisted module
        /// types give an empty string.
        /// </summary>
        public static string HWModuleStatusTooltip(int hwStatus, IccEntityType moduleType)
        {
            switch (moduleType)
            {
                case IccEntityType.Scorpio:
                case IccEntityType.REMOTEC:
                case IccEntityType.REMOTES:
                    return ScorpioBL.GetAlarmStatusTooltip(hwStatus);
                case IccEntityType.LocalModule:
                    return LocalModuleBL.GetAlarmStatusTooltip(hwStatus);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the field unit bubble preview (name, description and address).
        /// </summary>
        /// <param name="fieldUnit">The field unit.</param>
        /// <returns></returns>
        public static string GetFieldUnitPreview(FieldUnit fieldUnit)
        {
            // A null unit gives a fixed caption instead of an empty string.
            if (fieldUnit == null)
                return SYTAREX.Resources.IccDictionary.FieldUnitPreview_UnknownFieldUnit;

            string name = fieldUnit.Name;
            string description = fieldUnit.Description ?? String.Empty;
            // Address is formatted with its own ToString.
            string address = fieldUnit.Address.ToString();
            // The format text receives name, description and address as arguments 0, 1 and 2.
            // String.Format renders a null Name as an empty string, so a nameless unit still
            // formats.
            return String.Format(SYTAREX.Resources.IccDictionary.FieldUnitPreview,name,description,address);
        }


        /// <summary>
        /// Several pre-reset stages share the SampleBeforeReset caption on purpose. Only the first
        /// sample stage reads as "prepare to download". the completed stage shows the general OK text.
        /// </summary>
        public static string DownloadStageCaption(int downloadStage)
        {
            // Starts empty, but every path through the switch, including default, assigns text
            // before it is returned.
            string text = String.Empty;
            // Casting an int to the enum never throws; a number with no matching case reaches
            // default.
            switch ((FieldUnit.DownloadState)downloadStage)
            {
                case FieldUnit.DownloadState.PrepareToDownload: 
                    text = IccDictionary.DownloadState_PrepareToDownload; 
                    break;  
                case FieldUnit.DownloadState.SampleBeforeDownload: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.SampleModules: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.SampleApplDataCrc: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.SampleIrrigationProgramFertsStatus: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.SampleIrrigationProgramsStatus: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.CloseAllValves: 
                    text = IccDictionary.DownloadState_SampleBeforeReset; 
                    break;  
                case FieldUnit.DownloadState.WaitCloseAllValves: 
                    text = IccDictionary.DownloadState_WaitCloseAllValves; 
                    break;  
                case FieldUnit.DownloadState.SendPreDownloadCommand: 
                    text = IccDictionary.DownloadState_PreReset; 
                    break;  
                case FieldUnit.DownloadState.Resetting: 
                    text = IccDictionary.DownloadState_Resetting; 
                    break;  
                case FieldUnit.DownloadState.WaitForColdRestartEvent: 
                    text = IccDictionary.DownloadState_WaitForColdRestart; 
                    break;  
                case FieldUnit.DownloadState.AfterReset: 
                    text = IccDictionary.DownloadState_AfterReset; 
                    break;  
                case FieldUnit.DownloadState.SendClock: 
                    text = IccDictionary.DownloadState_SendClock; 
                    break;  
                case FieldUnit.DownloadState.DownloadApplData: 
                    text = IccDictionary.DownloadState_DownloadFieldUnitGeneralData; 
                    break;  
                case FieldUnit.DownloadState.DownloadLocalModules: 
                    text = IccDictionary.DownloadState_DownloadLocalModules; 
                    break;  
                case FieldUnit.DownloadState.DownloadScorpios: 
                    text = IccDictionary.DownloadState_DownloadScorpios; 
                    break;  
                case FieldUnit.DownloadState.DownloadImpacts: 
                    text = IccDictionary.DownloadState_DownloadImpacts; 
                    break;  
                case FieldUnit.DownloadState.DownloadDigitalOutputs: 
                    text = IccDictionary.DownloadState_DownloadDigitalOutputs; 
                    break;  
                case FieldUnit.DownloadState.DownloadDigitalInputs: 
                    text = IccDictionary.DownloadState_DownloadDigitalInputs; 
                    break;  
                case FieldUnit.DownloadState.DownloadAnalogInputs: 
                    text = IccDictionary.DownloadState_DownloadAnalogInputs; 
                    break;  
                case FieldUnit.DownloadState.DownloadAnalogOutputs: 
                    text = IccDictionary.DownloadState_DownloadAnalogOutputs; 
                    break;  
                case FieldUnit.DownloadState.DownloadMeters: 
                    text = IccDictionary.DownloadState_DownloadMeters; 
                    break;  
                case FieldUnit.DownloadState.DownloadVirtualMeters: 
                    text = IccDictionary.DownloadState_DownloadVirtualMeters; 
                    break;  
                case FieldUnit.DownloadState.DownloadInternals: 
                    text = IccDictionary.DownloadState_DownloadInternalFlags; 
                    break;  
                case FieldUnit.DownloadState.DownloadExternals: 
                    text = IccDictionary.DownloadState_DownloadExternalFlags; 
                    break;  
                case FieldUnit.DownloadState.DownloadLogicConditions: 
                    text = IccDictionary.DownloadState_DownloadLogicFlags; 
                    break;  
                case FieldUnit.DownloadState.DownloadVirtualAIs: 
                    text = IccDictionary.DownloadState_DownloadVirtualAI; 
                    break;  
                case FieldUnit.DownloadState.DownloadDataLoggers: 
                    text = IccDictionary.DownloadState_DownloadDataLoggers; 
                    break;  
                case FieldUnit.DownloadState.DownloadFertPumps: 
                    text = IccDictionary.DownloadState_DownloadFertPumps; 
                    break;  
                case FieldUnit.DownloadState.DownloadFilterPrograms: 
                    text = IccDictionary.DownloadState_DownloadFilterPrograms; 
                    break;  
                case FieldUnit.DownloadState.DownloadMainLines: 
                    text = IccDictionary.DownloadState_DownloadMainLines; 
                    break;  
                case FieldUnit.DownloadState.DownloadIrrigationPrograms: 
                    text = IccDictionary.DownloadState_DownloadIrrigationPrograms; 
                    break;  
                case FieldUnit.DownloadState.DownloadValveAccumulation: 
                    text = IccDictionary.DownloadState_DownloadValveAccumulations; 
                    break;  
                case FieldUnit.DownloadState.ManualOpenValves: 
                    text = IccDictionary.DownloadState_ManualOpenValves; 
                    break;  
                case FieldUnit.DownloadState.StartMainLines: 
                    text = IccDictionary.DownloadState_StartMainLines; 
                    break;  
                case FieldUnit.DownloadState.RestartIrrigation: 
                    text = IccDictionary.DownloadState_RestartIrrigation; 
                    break;  
                // DownloadCRCs reuses the general-data caption of DownloadApplData, so the two
                // stages look the same on screen.
                case FieldUnit.DownloadState.DownloadCRCs: 
                    text = IccDictionary.DownloadState_DownloadFieldUnitGeneralData; 
                    break;  
                case FieldUnit.DownloadState.DownloadCompleteOk: 
                    text = SytarexDictionary.StatusOK; 
                    break; 
                default:
                    // The fallback text is not taken from the dictionaries and keeps the raw
                    // number. For example, a stage number with no case renders as "Unknown
                    // Download State " followed by that number.
                    text = string.Format("Unknown Download State {0}", downloadStage);
                    break;
            }
            return text;
        }

        /// <summary>
        /// Upload stages and UploadError_* results share one numeric space, so the same number can
        /// be either a stage or an error cause. the completed upload also shows the OK
        /// text.
        /// </summary>
        public static string UploadStageCaption(int uploadStage)
        {
            // Every case and the default assign text, so the empty start value is never returned.
            string text = string.Empty;
            switch ((FieldUnit.UploadState)uploadStage)
            {
                case FieldUnit.UploadState.PrepareToUpload: text = IccDictionary.UploadState_PrepareToUpload; break;
                case FieldUnit.UploadState.SampleBeforeUpload : text = IccDictionary.UploadState_SampleBeforeUpload; break;
                // UploadApplData shows the general-parameters sampling text, not an upload text.
                case FieldUnit.UploadState.UploadApplData: text = IccDictionary.UploadState_SampleGeneralParameters; break;
                case FieldUnit.UploadState.UploadAnalogInputs: text = IccDictionary.UploadState_UploadAnalogInputs; break;
                case FieldUnit.UploadState.UploadAnalogOutputs: text = IccDictionary.UploadState_UploadAnalogOutputs; break;
                case FieldUnit.UploadState.UploadDigitalInputs: text = IccDictionary.UploadState_UploadDigitalInputs; break;
                case FieldUnit.UploadState.UploadDigitalOutputs: text = IccDictionary.UploadState_UploadDigitalOutputs; break;
                case FieldUnit.UploadState.UploadExternals: text = IccDictionary.UploadState_UploadExternalFlags; break;
                case FieldUnit.UploadState.UploadFertPumps: text = IccDictionary.UploadState_UploadFertPumps; break;
                case FieldUnit.UploadState.UploadFilterPrograms: text = IccDictionary.UploadState_UploadFilterPrograms; break;
                case FieldUnit.UploadState.UploadImpacts: text = IccDictionary.UploadState_UploadImpacts; break;
                case FieldUnit.UploadState.UploadInternals: text = IccDictionary.UploadState_UploadInternalFlags; break;
                case FieldUnit.UploadState.UploadIrrigationPrograms: text = IccDictionary.UploadState_UploadIrrigationPrograms; break;
                case FieldUnit.UploadState.UploadLocalModules: text = IccDictionary.UploadState_UploadLocalModules; break;
                case FieldUnit.UploadState.UploadLogicConditions: text = IccDictionary.UploadState_UploadLogicalFlags; break;
                // LogicConditions and LogicConditionDetails share one caption. UploadScorpios
                // below uses the remote-modules text.
                case FieldUnit.UploadState.UploadLogicConditionDetails: text = IccDictionary.UploadState_UploadLogicalFlags; break;
                case FieldUnit.UploadState.UploadMainLines: text = IccDictionary.UploadState_UploadMainLines; break;
                case FieldUnit.UploadState.UploadMeters: text = IccDictionary.UploadState_UploadMeters; break;
                case FieldUnit.UploadState.UploadScorpios: text = IccDictionary.UploadState_UploadRemoteModules; break;
                case FieldUnit.UploadState.UploadVirtualAIs: text = IccDictionary.UploadState_UploadVirtualAIs; break;
                case FieldUnit.UploadState.UploadVirtualMeters: text = IccDictionary.UploadState_UploadVirtualMeters; break;
                case FieldUnit.UploadState.UploadCompleteOk: text = SytarexDictionary.StatusOK; break;
                case FieldUnit.UploadState.UpdateDatabase: text = IccDictionary.UploadState_UpdateDatabase; break;
                case FieldUnit.UploadState.UploadValveAccumulation: text = IccDictionary.UploadState_ValveAccumulation; break;
                case FieldUnit.UploadState.SendClock: text = IccDictionary.UploadState_SendClock; break;
                case FieldUnit.UploadState.UploadDataLoggers: text = IccDictionary.UploadState_DataLoggers; break;
                // From here on the cases are error results; they read from UploadState_Err_ and
                // UploadFailure_ keys instead of UploadState_ stage keys.
                case FieldUnit.UploadState.ErrFieldUnitTypeIncompatible: 
                    text = IccDictionary.UploadState_Err_FieldUnitTypeMismatch; 
                    break;
                case FieldUnit.UploadState.ErrFieldUnitVersionIncompatible: 
                    text = IccDictionary.UploadState_Err_FieldUnitVersionMismatch; 
                    break;
                case FieldUnit.UploadState.UnexpectedFailure: 
                    text = IccDictionary.UploadFailure_Unexpected; 
                    break;
                case FieldUnit.UploadState.ErrApplDataNotExists: 
                    text = IccDictionary.UploadFailure_ApplDataNotExists; 
                    break;
                case FieldUnit.UploadState.ErrCommFailure: 
                    text = IccDictionary.UploadFailure_FieldUnitCommFail; 
                    break;
                case FieldUnit.UploadState.ErrFieldUnitCDataMismatch: 
                    text = IccDictionary.UploadFailure_FieldUnitCDataVersionIncompatible; 
                    break;
                case FieldUnit.UploadState.ErrFieldUnitNotFound: 
                    text = IccDictionary.UploadFailure_FieldUnitNotFound; 
                    break;
                case FieldUnit.UploadState.ErrSpecialRowNotExists: 
                    text = IccDictionary.UploadFailure_SpecialRowNotExists; 
                    break;
                case FieldUnit.UploadState.FieldUnitEmpty: 
                    text = IccDictionary.UploadFailure_FieldUnitEmpty; 
                    break;
                default:
                    // As in DownloadStageCaption, the fallback is a fixed non-dictionary text that
                    // carries the raw number.
                    text = string.Format("Unknown Upload State {0}", uploadStage);
                    break;
            }
            return text;
        }

        #region Public Methods

        /// <summary>
        /// True for an AC failure, an AC over-current, LogicNotEquel, or a Battery2Status above
        /// zero. A null unit gives false.
        /// </summary>
        public static bool HasHWFailure(FieldUnit fu)
        {
            if (fu == null)
                return false;

            if (fu.ACFailure == true)
                return true;

            if (fu.AcOverCurrent == true)
                return true;

            // Any positive Battery2Status counts, whatever its value; zero and negative values do
            // not.
            if (fu.LogicNotEquel || fu.Battery2Status > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Applies the same four checks as the FieldUnit overload to the view lookup row, where the
        /// flag is spelled LogicNotEqual. Both overloads must change together to keep their results
        /// equal.
        /// </summary>
        public static bool HasHWFailure(FldUnitViewLookupData fu)
        {
            if (fu == null)
                return false;

            if (fu.ACFailure == true)
                return true;

            if (fu.AcOverCurrent == true)
                return true;

            if (fu.LogicNotEqual || fu.Battery2Status > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Ids 3001 to 3008 map in pairs to digital inputs, digital outputs, analog inputs and
        /// analog outputs, numbered 1 and 2. Any other id gives an empty string.
        /// </summary>
        public static string GetUserTableModuleName(int moduleId)
        {
            switch (moduleId)
            {
                case 3001: return IccDictionary.IOConnectionDef_UserTable_DI_1;
                case 3002: return IccDictionary.IOConnectionDef_UserTable_DI_2;
                case 3003: return IccDictionary.IOConnectionDef_UserTable_DO_1;
                case 3004: return IccDictionary.IOConnectionDef_UserTable_DO_2;
                case 3005: return IccDictionary.IOConnectionDef_UserTable_AI_1;
                case 3006: return IccDictionary.IOConnectionDef_UserTable_AI_2;
                case 3007: return IccDictionary.IOConnectionDef_UserTable_AO_1;
                case 3008: return IccDictionary.IOConnectionDef_UserTable_AO_2;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The object is cast with as to the class that goes with iccType, so an object of the
        /// wrong class gives null rather than an exception. An entity type with no case gives 0
        /// rather than null.
        /// </summary>
        public static int? GetFieldUnitId(IccEntityType iccType, object o)
        {
            switch (iccType)
            {
                // The ?. operator turns a failed cast or a null object into a null id.
                case IccEntityType.AnalogInput: return (o as AI)?.FieldUnitId;
                case IccEntityType.AnalogOutput: return (o as AO)?.FieldUnitId;
                case IccEntityType.DigitalInput: return (o as DI)?.FieldUnitId;
                case IccEntityType.DigitalOutput: return (o as DOValve)?.FieldUnitId;
                case IccEntityType.ExternalFlag: return (o as ExternalFlag)?.FieldUnitId;
                case IccEntityType.DummyFlag: return (o as DummyFlag)?.FieldUnitId;
                case IccEntityType.LogicFlag: return (o as LogicFlag)?.FieldUnitId;
                case IccEntityType.MeterDI:  return (o as MeterDI)?.FieldUnitId;
                case IccEntityType.SensorDI: return (o as SensorDI)?.FieldUnitId;
                case IccEntityType.VirtualAI: return (o as VirtualAI)?.FieldUnitId;
                case IccEntityType.VirtualMeter: return (o as VirtualMeter)?.FieldUnitId;  
                
                case IccEntityType.IrrigationProgram: return (o as IrrigationProgram)?.FieldUnitId;
                case IccEntityType.MainLine: return (o as MainLine)?.FieldUnitId;
                // The fert and filter classes expose the id as FieldUnitID, so their four cases
                // use that spelling.
                case IccEntityType.FertFarm: return (o as FertFarm)?.FieldUnitID;
                case IccEntityType.FertPump: return (o as FertPump)?.FieldUnitID;
                case IccEntityType.FertTank: return (o as FertTank)?.FieldUnitID;
                case IccEntityType.FilterProgram: return (o as FilterProgram)?.FieldUnitID;
                // All three remote module types are read as Scorpio objects.
                case IccEntityType.Scorpio:
                case IccEntityType.REMOTEC:
                case IccEntityType.REMOTES: return (o as Scorpio)?.FieldUnitId;
                case IccEntityType.IRRInetMSlave: return (o as IRRInetMSlave)?.FieldUnitId;
                case IccEntityType.PiccoloXR: return (o as Piccolo)?.FieldUnitId;
                case IccEntityType.PIU: return (o as PIU)?.FieldUnitId;  
                
                default:
                    // Callers get 0 here, not null. GetFieldUnitsIds folds null into 0 as well.
                    return 0;
            }
        }

        /// <summary>
        /// Turns a support level into a version or version-range text. fuType only matters for
        /// level 0; its default is the SlotType member whose value is 0.
        /// </summary>
        public static string GetIrrivVersionText(int supportIrriv, SlotType fuType = 0)
        {
            switch (supportIrriv)
            {
                // At level 0 the four 4Plus/8Plus slot types give "5.70"; every other slot type,
                // including uAce, uEdge, uUnknown and uExtendedXL, gives "7.20". For example,
                // level 0 with u8PlusV returns "5.70".
                case 0:
                    if (fuType == SlotType.uAce)
                        return "7.20";
                    else if ((fuType == SlotType.uUnknown) || (fuType == SlotType.uExtendedXL))
                        return "7.20";
                    else if ((fuType == SlotType.u4PlusVM) || (fuType == SlotType.u4PlusV))
                        return "5.70";
                    else if ((fuType == SlotType.u8PlusVM) || (fuType == SlotType.u8PlusV))
                        return "5.70";
                    else if (fuType == SlotType.uEdge)
                        return "7.20";
                    else
                        return "7.20";
                // Levels 1 to 7 give a fixed range text whatever the slot type; for example, level
                // 3 returns "7.73 - 8.09".
                case 1:
                    return "7.60 - 7.69";
                case 2:
                    return "7.70 - 7.72";
                case 3:
                    return "7.73 - 8.09";
                case 4:
                    return "8.10 - 8.19";
                case 5:
                    return "8.20 - 8.29";
                case 6:
                    return "8.50 - 8.59";
                case 7:
                    return "8.60 - 8.69";
                // Negative levels and levels above 7 fall back to "7.20", the same as level 0 for
                // most slot types.
                default:
                    return "7.20";
            }
        }

        /// <summary>
        /// Maps a battery status number to a failure or warning text. Any status without a case,
        /// including an OK status, gives an empty string.
        /// </summary>
        public static string GetBatteryErrorMessage(int batStat)
        {
            string desc = string.Empty;
            switch (batStat)
            {
                // The enum members are cast to int so they can serve as constant case labels
                // against the raw int.
                case ((int)FieldUnit.BatteryStatus.bstLowBattery):
                    desc = IccDictionary.FieldUnitDef_Failure_BatteryLow;
                    break;

                case ((int)FieldUnit.BatteryStatus.bstLowLithiumBattery):
                    desc = IccDictionary.FieldUnitDef_Failure_LithiumBatteryLow;
                    break;

                // Only LowBattery gives the warning text. bstLowBattery and VeryLowBattery share
                // the failure text, and bstLowLithiumBattery has its own.
                case ((int)FieldUnit.BatteryStatus.LowBattery):
                    desc = IccDictionary.FieldUnitDef_Warning_BatteryLow;
                    break;

                case ((int)FieldUnit.BatteryStatus.VeryLowBattery):
                    desc = IccDictionary.FieldUnitDef_Failure_BatteryLow;
                    break;
            }
            return desc;
        }
        #endregion

        //list of properties which are necessary to be reloaded from realtime database after command sending
        public static List<string> RealtimeDatabaseProperties = new List<string>()
        {
            "ApplicationVersion",
            "CDataVersion",
            "DownloadStage",
            "FieldUnitTime",
            "FullDownloadOrUploadRequire",
            "LastSample",
            "LastUpdate",
            "LogicNotEquel",
            "Status",
            "SuspendCommunication",
            "SystemVersion",
            "UploadStage",
            "WeekNumber",
            "Battery1Status",
            "Battery2Status",
            "AcOverCurrent",
            "PauseIrrigation",
            "SampleTimeDateTime",
            "CommFailureSince",
            "HasCommFail",
            "HasHardwareFail",
            "HasMainLineAlarm",
            "HasManualOpenValve",
            "HasProgramAlarm",
            "HasProgramOpenValve",
            "HasStopLine",
		    "SCCommStatus",
		    "SCCommMembersStatus",
		    "MinDayAlarmLevel",
		    "MaxDayAlarmLevel",
		    "MinWeekAlarmLevel",
		    "MaxWeekAlarmLevel",
		    "MinMonthAlarmLevel",
		    "MaxMonthAlarmLevel",
		    "MinYearAlarmLevel",
            "MaxYearAlarmLevel",
        };

        /// <summary>
        /// Holds the same 36 property names as RealtimeDatabaseProperties, with the day alarm
        /// levels placed before the SCComm entries instead of after them. The names are plain
        /// strings, so renaming a property does not update them. Both collections are public static
        /// and mutable, so a change by any caller is seen by all.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "ApplicationVersion",
            "CDataVersion",
            "DownloadStage",
            "FieldUnitTime",
            "FullDownloadOrUploadRequire",
            "LastSample",
            "LastUpdate",
            "LogicNotEquel",
            "Status",
            "SuspendCommunication",
            "SystemVersion",
            "UploadStage",
            "WeekNumber",
            "Battery1Status",
            "Battery2Status",
            "AcOverCurrent",
            "PauseIrrigation",
            "SampleTimeDateTime",
            "CommFailureSince",
            "HasCommFail",
            "HasHardwareFail",
            "HasMainLineAlarm",
            "HasManualOpenValve",
            "HasProgramAlarm",
            "HasProgramOpenValve",
            "HasStopLine",
            "MinDayAlarmLevel",
            "MaxDayAlarmLevel",
            "SCCommStatus",
		    "SCCommMembersStatus",
            "MinWeekAlarmLevel",
		    "MaxWeekAlarmLevel",
		    "MinMonthAlarmLevel",
		    "MaxMonthAlarmLevel",
		    "MinYearAlarmLevel",
            "MaxYearAlarmLevel",
        };

        /// <summary>
        /// Each member has an explicit value from 1 to 11. FU_Type_EDGE = 11 comes after
        /// UploadDownloadNeeded, and adding a member cannot renumber the others.
        /// </summary>
        public enum FilterId
        {
            OK = 1,
            CommFail = 2,
            HardwareFail = 3,
            CommPaused = 4,
            IrrigationPaused = 5,
            FU_Type_Ace = 6,
            FU_Type_M = 7,
            FU_Type_XL = 8,
            FU_Type_XM = 9,
            UploadDownloadNeeded = 10,
            FU_Type_EDGE = 11
        }

        /// <summary>
        /// Collects the distinct field unit ids behind a list of entities of one entity type, using
        /// GetFieldUnitId for each element.
        /// </summary>
        public static List<int> GetFieldUnitsIds<T>(IccEntityType iccType, List<T> elements) where T : IValidatedModel
        {
            // Only the keys are used; the bool values are placeholders, and the dictionary serves
            // purely to drop duplicate ids.
            Dictionary<int, bool> list = new Dictionary<int, bool>();
            foreach (var o in elements)
            {
                var fuId = GetFieldUnitId(iccType, o);

                // GetValueOrDefault turns a null id into 0. A wrong-class element, a null element
                // and an unhandled entity type therefore all share key 0 with any real id of 0.
                if (!list.ContainsKey(fuId.GetValueOrDefault()))
                {
                    list.Add(fuId.GetValueOrDefault(), false);
                }
            }

            // Each id appears once; for example, elements with ids 5, 5 and null give the keys 5
            // and 0. An empty list gives an empty result.
            return list.Keys.ToList();
        }

        /// <summary>
        /// Formats a status reading in tenths of a volt. A missing value gives an empty string.
        /// </summary>
        public static string GetBatteryVoltage(int? battery1Status)
        {
            if (!battery1Status.HasValue)
                return string.Empty;

            // The explicit cast reads the value already known to be present.
            int battStat = (int)battery1Status;
            // Dividing by 10d keeps the tenths; "#0.0" forces at least one integer digit and
            // exactly one decimal. For example, 125 becomes "12.5V", 5 becomes "0.5V" and 0
            // becomes "0.0V".
            return string.Format("{0:#0.0}V", (battStat / 10d));
        }
    }
}
