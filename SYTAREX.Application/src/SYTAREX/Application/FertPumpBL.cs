/*
 * Turns fertilizer pump status bit masks into status levels, display text and alarm or defect
 * flags, and holds the column, filter and property names that other code uses for this entity.
 * Each method tests single bits of FertPump.FertPumpStatuses against an int status. Text comes
 * from the IccDictionary and SytarexDictionary resources, so the output follows their current
 * values. The methods share no state; the public static lists can be changed by any caller.
 */
using System.Collections.Generic;
using System.Text;
using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Domain;

namespace SYTAREX.Application
{
    public class FertPumpBL
    {
        /// <summary>
        /// Each call gets the result so far, and its return replaces it. The checks run in a fixed
        /// order: InUse can give Warning, then UncontrolPump and UnopenPump can give Fail. With no
        /// bits set, the result stays at its starting value of Ok.
        /// </summary>
        public static Utilities.StatusType GetStatusType(int status)
        {
            var statusType = Utilities.StatusType.Ok;
            statusType = Utilities.SetStatusType(status, (int)FertPump.FertPumpStatuses.InUse, statusType, Utilities.StatusType.Warning);
            statusType = Utilities.SetStatusType(status, (int)FertPump.FertPumpStatuses.UncontrolPump, statusType, Utilities.StatusType.Fail);
            statusType = Utilities.SetStatusType(status, (int)FertPump.FertPumpStatuses.UnopenPump, statusType, Utilities.StatusType.Fail);
            return statusType;
        }

        /// <summary>
        /// Adds one dictionary line for each status bit that is set, always in the order below. If
        /// no bit is set, it returns an empty string.
        /// </summary>
        public static string GetStatus(int status)
        {
            var sb = new StringBuilder();

            if ((status & (int)FertPump.FertPumpStatuses.UncontrolPump) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_Uncontroled);     

            if ((status & ( int)FertPump.FertPumpStatuses.UnopenPump) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_Unopen);      

            if ((status & (int)FertPump.FertPumpStatuses.ACFailed) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_ACFailed);    

            if ((status & (int)FertPump.FertPumpStatuses.ACOverCurrent) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_ACOverCurrent);

            if ((status & (int)FertPump.FertPumpStatuses.InUse) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_InUse);

            if ((status & (int)FertPump.FertPumpStatuses.MeterCommFail) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_MeterCommFail);

            if ((status & (int)FertPump.FertPumpStatuses.MeterHWDefective) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_MeterHWDefective);

            if ((status & (int)FertPump.FertPumpStatuses.OutputCommFail) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_OutputCommFail);

            if ((status & (int)FertPump.FertPumpStatuses.OutputHWDefective) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FertPumpStatus_OutputHWDefective);

            return sb.ToString();
        }

        /// <summary>
        /// Gets the user friendly text for the FertPump and Main Line status.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns></returns>
        public static string GetStatusText(FertPump entity)
        {
            if (entity == null)
                return string.Empty;

            string alarm = string.Empty;
            string status = string.Empty;
            string text = string.Empty;

            // This text is added even when an alarm is shown.
            if (entity.Fertilize)
            {
                text = IccDictionary.FertPump_PumpOpenned;
            }

            // A communication failure takes priority over an alarm. The Run or OK status is chosen
            // only when neither applies, so the result never holds both an alarm and a status.
            if (entity.FertPumpAlarm.CommFail)
            {
                alarm = entity.FertPumpAlarm.CommFailToolTip;
            }
            else
                if (entity.FertPumpAlarm.InAlarm)
                {
                    alarm = entity.FertPumpAlarm.InAlarmToolTip;
                }
                else
                    if ((entity.Status & (int)MainLine.MainLineStatuses.Run) > 0)
                    {
                        status = IccDictionary.FertPump_PumpInUse;
                    }
                    else
                        status = SytarexDictionary.StatusOK;

            // The parts are joined with "; " in the order alarm, text, status. For example, a pump
            // with Fertilize set, no alarm and the Run bit clear gives the pump-opened text, then
            // "; ", then the OK text.
            string res = string.Empty;

            if (!string.IsNullOrEmpty(alarm))
            {
                res = alarm;
            }

            if (!string.IsNullOrEmpty(text))
            {
                if (!string.IsNullOrEmpty(res))
                {
                    res += "; ";
                }
                res += text;
            }

            if (!string.IsNullOrEmpty(status))
            {
                if (!string.IsNullOrEmpty(res))
                {
                    res += "; ";
                }
                res += status;
            }

            return res;
        }


        /// <summary>
        /// Gets the status text for fert pump lookup data object.
        /// </summary>
        /// <param name="fp">The fert pump lookup data object.</param>
        /// <returns></returns>
        public static string GetStatusText(FertPumpLookupData fp)
        {
            if (fp == null)
                return string.Empty;
            string res = string.Empty;
            // Each set bit adds its text plus a trailing space. The in-use text is added last and
            // gets no space. If no bit is set, the result is an empty string.
            if ((fp.Status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                res += IccDictionary.FertPump_UncontrolPump + " ";
            if ((fp.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                res += IccDictionary.FertPump_UnOpenPump + " ";

            if ((fp.Status & (int)FertPump.FertPumpStatuses.OutputHWDefective) != 0)
                res += IccDictionary.FertPumpStatus_OutputHWDefective + " ";
            if ((fp.Status & (int)FertPump.FertPumpStatuses.MeterHWDefective) != 0)
                res += IccDictionary.FertPumpStatus_MeterHWDefective + " ";

            if ((fp.Status & (int)FertPump.FertPumpStatuses.MeterCommFail) != 0)
                res += IccDictionary.FertPump_MeterCommFail + " ";
            if ((fp.Status & (int)FertPump.FertPumpStatuses.OutputCommFail) > 0)
                res += IccDictionary.FertPump_PumpCommFail + " ";

            if ((fp.Status & (int)FertPump.FertPumpStatuses.InUse) > 0)
                res += IccDictionary.FertPump_PumpInUse;

            return res;
        }

        /// <summary>
        /// Indicates if the fert pump is in alarm (uncontrol or unopen).
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static bool IsAlarm(int status)
        {
            // Only the two control bits count; communication and hardware bits return false.
            if ((status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                return true;
            if ((status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Counts the two alarm bits plus the meter and output communication bits. The
        /// hardware-defective bits are not checked here.
        /// </summary>
        public static bool IsDefective(int status)
        {
            if ((status & (int)FertPump.FertPumpStatuses.UncontrolPump) != 0)
                return true;
            if ((status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                return true;
            if ((status & (int)FertPump.FertPumpStatuses.MeterCommFail) != 0)
                return true;
            if ((status & (int)FertPump.FertPumpStatuses.OutputCommFail) != 0)
                return true;

            return false;
        }


        /// <summary>
        /// The numbers are not contiguous (for example, 14 and 21–24 are unused), so code that
        /// relies on these values must keep them as they are.
        /// </summary>
        public enum Columns
        {
            None = 0,  
            
            // Group 1
            Name = 1,
            Description = 2,
            AccessId = 3,
            FertPumpFullId = 4, 
            MeterID = 5,
            OutputID = 6,
            FertFarmID = 7,
            IsBurst = 8,
            CloseWhenFiltering = 9,
            FertPumpStatus = 10,                   // Groupe safety status
            MinimumPulsesPerInterval = 11,         //sec
            MinimumTimePerInterval = 12,           //sec 
            AnalogOutputId = 13,
            RemoteScanTime = 15,
            LeakControl = 16,
            UnopenTimeout = 17,
            MaxFertWaterRatio = 18,
            MaxFertPerArea = 19,
            DisplayStatus = 20,

            GraphicPreview = 25,

            OutputText = 26,
            FertFarmText = 27,
            MeterText = 28,

            AnalogOutputText = 38,
            
            LastSample = 29,
            
            Latitude = 35, 
            Longitude = 36,
            Zoom = 37
        }
        
        public enum PauseStates
        {
            Run         = 0,
            Pause       = 1,
            Stopped     = 2,
        }

        public enum FilterId
        {
            Alarms = 1,
            ProgramOpen = 2,
            ManualOpen = 3,
            Closed = 4,
            InUse = 5,
            Stop = 6,
        }

        public enum Properties
        {
            InUseStatus,
            DefectiveStatus,
        }

        /// <summary>
        /// Holds the same eight names in the same order as RuntimeProperties below; a change to one
        /// list is not carried over to the other.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>()
        {
          "Status", 
          "RemainingPrefert", 
          "RemainingFert", 
          "FertFlow",
          "LastSample", 
          "LastUpdate",
          "PauseStatus",
          "ResumeTime"
        };

        public static string[] RuntimeProperties =       // for export names, event code filter ...
        {
            "Status", 
            "RemainingPrefert", 
            "RemainingFert", 
            "FertFlow",
            "LastSample", 
            "LastUpdate",
              "PauseStatus",
              "ResumeTime"
        };

    }
}
