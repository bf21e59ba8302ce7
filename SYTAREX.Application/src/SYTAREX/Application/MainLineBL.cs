using SYTAREX.Common;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    /// <summary>
    /// Business helpers for main lines: grid column ids, filter ids, real-time property lists and
    /// status and alarm display text.
    /// </summary>
    public class MainLineBL
    {
        /// <summary>
        /// Main line columns definition.
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// None
            /// </summary>
            None = 0,
            /// <summary>
            /// Name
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
            /// InternalNumber
            /// </summary>
            InternalNumber,
            /// <summary>
            /// Main line full id
            /// </summary>
            MainLineFullId,
            /// <summary>
            /// Main line status
            /// </summary>
            MainLineStatus,
            /// <summary>
            /// BurstControl
            /// </summary>
            BurstControl,
            /// <summary>
            /// FertFarmId
            /// </summary>
            FertFarmId,
            /// <summary>
            /// FertPump1
            /// </summary>
            FertPump1,
            /// <summary>
            /// FertPump2
            /// </summary>
            FertPump2,
            /// <summary>
            /// FertPump3
            /// </summary>
            FertPump3,
            /// <summary>
            /// FertPump4
            /// </summary>
            FertPump4,
            /// <summary>
            /// FilterProgramID
            /// </summary>
            FilterProgramID,
            /// <summary>
            /// IsMainStayOpen
            /// </summary>
            IsMainStayOpen,
            /// <summary>
            /// LeakControl
            /// </summary>
            LeakControl = 17,
            /// <summary>
            /// LineFillTime
            /// </summary>
            LineFillTime,
            /// <summary>
            /// MainValve
            /// </summary>
            MainValve,
            /// <summary>
            /// MeterID
            /// </summary>
            MeterID = 22,
            /// <summary>
            /// MeterType
            /// </summary>
            MeterType = 23,
            /// <summary>
            /// RemoteScanTime
            /// </summary>
            RemoteScanTime,
            /// <summary>
            /// SuspendFlowControlWhenFlushing
            /// </summary>
            SuspendFlowControlWhenFlushing,
            /// <summary>
            /// UnopenTimeout
            /// </summary>
            UnopenTimeout,
            /// <summary>
            /// MainLineValves
            /// </summary>
            MainLineValves,
            /// <summary>
            /// GraphicPreview
            /// </summary>
            GraphicPreview,
            /// <summary>
            /// _MainValve
            /// </summary>
            _MainValve = 30,
            /// <summary>
            /// MainLineValvesText
            /// </summary>
            MainLineValvesText,
            /// <summary>
            /// FertPumpsText
            /// </summary>
            FertPumpsText,
            /// <summary>
            /// MainValveText
            /// </summary>
            MainValveText,
            /// <summary>
            /// FertFarmText
            /// </summary>
            FertFarmText,
            /// <summary>
            /// FilterProgramText
            /// </summary>
            FilterProgramText,
            /// <summary>
            /// MeterText
            /// </summary>
            MeterText,
            /// <summary>
            /// Display status
            /// </summary>
            DisplayStatus = 40,
            /// <summary>
            /// Display alarm
            /// </summary>
            DisplayAlarm,
            /// <summary>
            /// LastUpdate
            /// </summary>
            LastUpdate,
            /// <summary>
            /// OperationalDomainId
            /// </summary>
            OperationalDomainId,
            /// <summary>
            /// LastSample
            /// </summary>
            LastSample = 46,
            /// <summary>
            /// Latitude
            /// </summary>
            Latitude = 55,
            /// <summary>
            /// Longitude
            /// </summary>
            Longitude = 56,
            /// <summary>
            /// Zoom
            /// </summary>
            Zoom = 57,
            /// <summary>
            /// MainValveOpenFirst
            /// </summary>
            MainValveOpenFirst = 58,
            /// <summary>
            /// MainValveCloseFirst
            /// </summary>
            MainValveCloseFirst = 59,
            /// <summary>
            /// CentralFertMainLineId
            /// </summary>
            CentralFertMainLineId = 60,
            /// <summary>
            /// IsCentralFert
            /// </summary>
            IsCentralFert = 61,
            /// <summary>
            /// MainValveOpenDelay
            /// </summary>
            MainValveOpenDelay = 62,
            /// <summary>
            /// MainValveCloseDelay
            /// </summary>
            MainValveCloseDelay = 63,

            /// <summary>
            /// GardenName
            /// </summary>
            GardenName = 65,
            /// <summary>
            /// Garden Number
            /// </summary>
            GardenNumber = 66,

            /// <summary>
            /// The meter diameter.
            /// </summary>
            MeterDiameter = 67,

            /// <summary>
            /// Region number.
            /// </summary>
            RegionNumber = 68,
            /// <summary>
            /// Column ids are stored by number, so existing values must not be renumbered; gaps and
            /// explicit values keep later ids fixed when members are added or removed.
            /// </summary>
            AssetNumber = 69
        }

        /// <summary>
        /// Filter id.
        /// </summary>
        public enum FilterId
        {
            /// <summary>
            /// Alarms
            /// </summary>
            Alarms = 1,
            /// <summary>
            /// Run
            /// </summary>
            Run,
            /// <summary>
            /// Stop
            /// </summary>
            Stop,
            /// <summary>
            /// Program Open
            /// </summary>
            ProgramOpen,
            /// <summary>
            /// Manual Open
            /// </summary>
            ManualOpen,
            /// <summary>
            /// Failure
            /// </summary>
            Failure,
            /// <summary>
            /// Communications Failure
            /// </summary>
            CommFailure,
            /// <summary>
            /// HWFailure
            /// </summary>
            HWFailure
        }

        #region Reports - Preview - Real Time - Log Mgmt.

        /// <summary>
        /// Properties updated by Realtime manager in database.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Status","ExStatus","Alarm","BurstControl","IsMainStayOpen","LastSample","LastUpdate","PendingRequest","Fertilize","FertilizeByCentral"
        };

        /// <summary>
        /// Runtime properties of Main Line.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "LastSample","LastUpdate","PendingRequest","Status","ExStatus","Alarm","Fertilize","FertilizeByCentral"
        };

        #endregion

        /// <summary>
        /// Builds the display text from raw status and alarm codes; any non-zero alarm wins over
        /// the status, so a running line with an alarm shows only the alarm text.
        /// </summary>
        public static string GetMainLineStatus(int status, int alarm)
        {
            if (alarm == 0)
            {
                // Every status other than Run, including unknown codes, is shown as Stop.
                if (status == (int)MainLine.MainLineStatuses.Run)
                {
                    return SYTAREX.Resources.IccDictionary.MainLineStatus_Run;
                }
                else
                {
                    return SYTAREX.Resources.IccDictionary.MainLineStatus_Stop;
                }
            }
            else
            {
                // A non-zero alarm that is Unknown or not one of the known alarms yields an empty
                // string, unlike GetAlarmText, which names the code.
                switch ((MainLine.MainLineAlarms)alarm)
                {
                    case MainLine.MainLineAlarms.Unknown:
                        return string.Empty;
                    case MainLine.MainLineAlarms.UncontrolWater:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledWater;
                    case MainLine.MainLineAlarms.UncontrolFert:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledFert;
                    case MainLine.MainLineAlarms.Burst:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_Burst;
                    default:
                        return string.Empty;
                };
            }
        }

        /// <summary>
        /// Gets the alarm text of the specified mainline.
        /// </summary>
        /// <param name="ml">The mainline to retrieve the text.</param>
        /// <returns>The alarm text.</returns>
        public static string GetAlarmText(MainLine ml)
        {
            // Only positive alarm codes count as an alarm; zero and negative codes give an empty
            // string.
            if (ml.Alarm > 0)
            {
                string alarm = string.Empty;
                switch ((MainLine.MainLineAlarms)ml.Alarm)
                {
                    case MainLine.MainLineAlarms.UncontrolWater:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledWater;
                        break;
                    case MainLine.MainLineAlarms.UncontrolFert:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledFert;
                        break;
                    case MainLine.MainLineAlarms.Burst:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_Burst;
                        break;
                    default:
                        // Unrecognised codes still produce text that carries the number, for
                        // example code 9 gives "Unknown Alarm 9".
                        alarm = "Unknown Alarm " + ml.Alarm;
                        break;
                }

                // RunBeforeAlarm records whether the line was running when the alarm came; when it
                // is set the text gains a suffix such as "Burst (Run)", and when it is null no
                // suffix is added.
                if (ml.RunBeforeAlarm != null)
                {
                    alarm += $" ({((bool)ml.RunBeforeAlarm ? SYTAREX.Resources.IccDictionary.MainLineStatus_Run : SYTAREX.Resources.IccDictionary.MainLineStatus_Stop)})";
                }
                return alarm;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the alarm text of the specified mainline.
        /// </summary>
        /// <param name="ml">The mainline to retrieve the text.</param>
        /// <returns>The alarm text.</returns>
        public static string GetAlarmText(MainLineLookupData ml)
        {
            // Same mapping as the MainLine overload, without the run-before-alarm suffix.
            if (ml.Alarm > 0)
            {
                string alarm = string.Empty;
                switch ((MainLine.MainLineAlarms)ml.Alarm)
                {
                    case MainLine.MainLineAlarms.UncontrolWater:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledWater;
                        break;
                    case MainLine.MainLineAlarms.UncontrolFert:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_UncontroledFert;
                        break;
                    case MainLine.MainLineAlarms.Burst:
                        alarm = SYTAREX.Resources.IccDictionary.MainLineStatus_Burst;
                        break;
                    default:
                        alarm = "Unknown Alarm " + ml.Alarm;
                        break;
                }

                return alarm;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the status text of the specified mainline.
        /// </summary>
        /// <param name="ml">The mainline to get the text.</param>
        /// <returns>The status text.</returns>
        public static string GetStatusText(MainLine ml)
        {
            // Alarm text takes priority over the status, so the grid shows the alarm whenever one
            // is active.
            if (ml.Alarm > 0)
            {
                return GetAlarmText(ml);
            }
            else
            {
                switch ((MainLine.MainLineStatuses)ml.Status)
                {
                    case MainLine.MainLineStatuses.Run:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_Run;
                    case MainLine.MainLineStatuses.Stop:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_Stop;
                    default:
                        // Unrecognised status codes show the raw number instead of falling back to
                        // Stop as GetMainLineStatus does.
                        return "Unknown Status " + ml.Status;
                }
            }
        }

        /// <summary>
        /// Gets the status text of the specified mainline.
        /// </summary>
        /// <param name="ml">The mainline to get the text.</param>
        /// <returns>The status text.</returns>
        public static string GetStatusText(MainLineLookupData ml)
        {
            // Same rules as the MainLine overload, applied to lookup data.
            if (ml.Alarm > 0)
            {
                return GetAlarmText(ml);
            }
            else
            {
                switch ((MainLine.MainLineStatuses)ml.Status)
                {
                    case MainLine.MainLineStatuses.Run:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_Run;
                    case MainLine.MainLineStatuses.Stop:
                        return SYTAREX.Resources.IccDictionary.MainLineStatus_Stop;
                    default:
                        return "Unknown Status " + ml.Status;
                }
            }
        }

        /// <summary>
        /// The errors that may be returned when moving a main line.
        /// </summary>
        public enum MoveMainLineErrors
        {
            /// <summary>
            /// Everything ok.
            /// </summary>
            Ok = 0,
            /// <summary>
            /// No piu.
            /// </summary>
            NoPiu = -1,
            /// <summary>
            /// No room for element in field unit.
            /// </summary>
            NoRoomForElementInFieldUnit = -2,
            /// <summary>
            /// Common error.
            /// </summary>
            Error = -10
        }
    }
}
