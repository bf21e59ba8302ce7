/*
 * Turns the integer status bits of a digital input into fault checks, a status category and
 * display text, and holds the property names and export column numbers used for digital inputs.
 * All the logic shown is static and takes raw status values, so callers need no instance. The same
 * bits recur throughout: 0x1 is read as stable on, 0x2 as momentary on, 0x4 as communication
 * failure, 0x8 as hardware failure and 0x10 as a further hardware problem. GetFaultsText adds a
 * second input, hwStatus, which is decoded by a helper chosen by physical connection type.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;
using System.Text;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class DigitalInputBL
    {

        #region Static

        public enum Properties
        {
            Status = 0,
            NumberOns = 1,
            TotalOnTime = 2
        }

        /// <summary>
        /// Holds the same eleven names, in the same order, as RuntimeProperties just below, as a
        /// List rather than an array.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "StatusBits",
            "LastUpdate" ,
            "LastSample" ,
            "RemainStabilityTime" ,
            "PendingRequest" ,
            "CountersResetDate" ,
            "HWStatus" ,
            "LastOnStarted" ,
            "NumberOns" ,
            "OwnerStatus" ,
            "TotalOnTime"
        };

        public static string[] RuntimeProperties = new string[] {
            "StatusBits",
            "LastUpdate" ,
            "LastSample" ,
            "RemainStabilityTime" ,
            "PendingRequest" ,
            "CountersResetDate" ,
            "HWStatus" ,
            "LastOnStarted" ,
            "NumberOns" ,
            "OwnerStatus" ,
            "TotalOnTime"
        };
        #endregion


        #region Filter
        public enum FilterId
        {
            On = 1,
            Off = 2,
            CommFail = 3,
            HardwareFail = 4
        }
        #endregion


        #region static variables

        // Columns to export in the list of DIs.
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            IsBurst = 4,
            RecordHistory = 5,
            StabilityTimeOn = 6,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            FullId = 10,
            TotalOnTime = 11,
            CountersSince = 12,
            OnCounter = 13,
            /// <summary>
            /// The numbers are explicit and have gaps (14, 22 to 34, 38 to 45), so anything that
            /// stores or maps columns by number must use these exact values.
            /// </summary>
            LastOn = 15,
            Status = 16,
            Faults = 17,
            RemainStabilityTime = 18,
            PhysicalConnectionLookup = 19,
            LastSample = 20,
            StabilityTimeOff = 21,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
            PhysicalConnectionPreview = 46,
        }

        /// <summary>
        /// Lookup data needs only the status bit field from the realtime database.
        /// </summary>
        public static List<string> LookupDataRealtimeDatabaseProperties = new List<string> { "StatusBits" };

        #endregion

        #region instance variables

        private DI di;

        #endregion

        #region Common Logic

        public DigitalInputBL(DI di)
        {
            this.di = di;
        }

        /// <summary>
        /// Communication failure takes precedence: status 0x0C yields CommFail, not
        /// HardwareFailure. Bit 0x10 is not checked here, so 0x10 alone yields StatusOK.
        /// </summary>
        public static string StatusText(int status)
        {
            string result = SytarexDictionary.StatusOK;

            if ((status & 0x4) > 0)
            {
                result = SytarexDictionary.CommFail;
            }
            else if ((status & 0x08) > 0)
            {
                result = SytarexDictionary.HardwareFailure;
            }

            return result;
        }

        /// <summary>
        /// Without either fault, the result is NotUpdated, not an OK value. Because HasHWProblems
        /// also tests 0x10, status 0x10 gives Malfunction, while StatusText reports it as OK.
        /// </summary>
        public static SYTAREX.Common.Utilities.StatusType GetStatusType(int status)
        {
            SYTAREX.Common.Utilities.StatusType stype = SYTAREX.Common.Utilities.StatusType.NotUpdated;
            if(HasCommFail(status))
            {
                return SYTAREX.Common.Utilities.StatusType.CommLost;
            }
            else if (HasHWProblems(status))
            {
                return SYTAREX.Common.Utilities.StatusType.Malfunction;
            }
            return stype;
        }

        /// <summary>
        /// With a null status, the lifted &amp; operator gives null and null &gt; 0 is false, so
        /// null counts as no failure.
        /// </summary>
        public static bool HasCommFail(int? status)
        {
            if ((status & 0x04) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool HasHWProblems(int? status)
        {
            // Null is treated as 0, which means no problem.
            int iStatus = status ?? 0;
            if ((iStatus & 0x10) > 0 || (iStatus & 0x08) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A null status gives false through the lifted operators, as in HasCommFail.
        /// </summary>
        public static bool IsStableOn(int? status)
        {
            if ((status & 0x1) > 0)
            {
                return true;
            }
            return false;
        }

        public static bool IsMomentaryOn(int? status)
        {
            if ((status & 0x2) > 0)
            {
                return true;
            }
            return false;
        }

        #region Faults text

        /// <summary>
        /// Builds a multi-line fault text from status bits plus a connection-specific decoding of
        /// hwStatus, where pct is an IOPhysicalConnectionType value.
        /// </summary>
        public static string GetFaultsText(int status, int hwStatus, int pct)
        {
            StringBuilder hwStatusSb = new StringBuilder();

            // For the Scorpio, Piccolo and ICX200 types, the comm-fail and 0x10 texts are held
            // back here. Comm fail is added at the end only if their decoder returns nothing.
            switch (pct)
            {
                case (int)IOPhysicalConnectionType.Scorpio8000BIO_Input7000_Out8000:
                case (int)IOPhysicalConnectionType.PiccoloOUTPUT9000:
                case (int)IOPhysicalConnectionType.ICX200:
                    break;
                default:
                    if ((status & 0x4) > 0)
                    {
                        SYTAREX.Common.Utilities.AppendToLine(hwStatusSb, SytarexDictionary.CommFail);
                    }
                    if ((status & 0x10) > 0)
                    {
                        SYTAREX.Common.Utilities.AppendToLine(hwStatusSb, SytarexDictionary.DigitalOutputHWStatus_RTUFailure);
                    }
                    break;
            }
            // Hardware failures
            if ((status & 0x8) > 0)
            {
                SYTAREX.Common.Utilities.AppendToLine(hwStatusSb, SytarexDictionary.HWFailure);
            }
            string hw = string.Empty;
            switch (pct)
            {
                case (int)IOPhysicalConnectionType.Scorpio8000BIO_Input7000_Out8000:
                    hw = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case (int)IOPhysicalConnectionType.PiccoloOUTPUT9000:
                    hw = PiccoloBL.GetHardwareFailure(hwStatus);
                    break;
                case (int)IOPhysicalConnectionType.ICX200:
                    hw = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case (int)IOPhysicalConnectionType.LocalModule:
                    // Local modules carry their alarm bits in bits 16 to 23. For example, hwStatus
                    // 0x00AB1234 becomes 0xAB before it is decoded.
                    hwStatus = hwStatus >> 16;
                    hwStatus &= 0xFF;
                    hw = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
                case (int)IOPhysicalConnectionType.VeederRoot:
                    hw = SrcDecBL.GetHardwareFailure(hwStatus);
                    break;
                // Types without a decoder leave hw empty. The fallback switch below then matches
                // none of them, so no more text is added.
                default:
                    break;
            }
            if (!String.IsNullOrEmpty(hw))
            {
                SYTAREX.Common.Utilities.AppendToLine(hwStatusSb, hw);
            }
            else
            { // Communication failures
                // For these three types, a non-empty decoded hardware message suppresses the
                // CommFail line, even when bit 0x4 is set.
                switch (pct)
                {
                    case (int)IOPhysicalConnectionType.Scorpio8000BIO_Input7000_Out8000:
                    case (int)IOPhysicalConnectionType.PiccoloOUTPUT9000:
                    case (int)IOPhysicalConnectionType.ICX200:
                        if ((status & 0x4) > 0)
                        {
                            SYTAREX.Common.Utilities.AppendToLine(hwStatusSb, SytarexDictionary.CommFail);
                        }
                        break;
                }

            }
            return hwStatusSb.ToString();
        }
        #endregion
        #region Current status

        /// <summary>
        /// Only bits 0x1 and 0x2 are read, and fault bits are ignored. With onlyStable, the
        /// momentary bit is ignored and the result is just On or Off.
        /// </summary>
        public static string GetStatusText(int status, bool onlyStable = false)
        {
            bool stableOn = ((status & 0x1) > 0);
            if (onlyStable)
            {
                if (stableOn)
                    return SytarexDictionary.On;
                else
                    return SytarexDictionary.Off;
            }
            bool momentaryOn = ((status & 0x2) > 0);
            // Status 0x3 gives On, 0x1 gives stable on with momentary off, 0x2 gives stable off
            // with momentary on, and 0 falls through to Off.
            if (stableOn && momentaryOn)
            {
                return SytarexDictionary.On;
            }
            else if (stableOn && !momentaryOn)
            {
                return SytarexDictionary.IOConnectionDef_DI_StableOn + ", " + SytarexDictionary.IOConnection_MomentaryOff;
            }
            else if (!stableOn && momentaryOn)
            {
                return SytarexDictionary.IOConnectionDef_DI_StableOff + ", " + SytarexDictionary.IOConnectionDef_MomentaryOn;
            }
            return SytarexDictionary.Off;
        }


        #endregion


        #endregion

    }

}
