/*
 * Turns the integer status bit fields of digital output valves into status text, tooltips, fault
 * lists and a severity, and tests single bits for the open, manual-open and failure states. Every
 * helper is static and stateless: each takes the raw status integer and tests fixed masks.
 * StatusText, StatusTooltip, HasHWProblems and GetFaultsText test the same set of hardware bits,
 * so a change to one bit's meaning has to be made in each of them. GetFaultsText also merges in
 * the owner's status and a decode of the hardware word that depends on the connection type.
 * ConnectAccumulation links a new, tracked accumulation record to a valve.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using static SYTAREX.Common.Utilities;
using SYTAREX.Resources;
using System.Collections.Generic;
using System.Text;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Application
{
    public partial class DigitalOutputBL
    {
        /// <summary>
        /// Values start at 1 and then count up by one, so ManualOpen is 2 and FilterValve is 10.
        /// </summary>
        public enum FilterId
        {
            AutoOpen = 1,
            ManualOpen,
            Close,
            CommFail,
            HardwareFail,
            MainValve,
            MainLineValve,
            FreeValve,
            FertValve,
            FilterValve
        }

        /// <summary>
        /// These have no explicit values, so they number from 0 in declaration order, and inserting
        /// a member shifts every later value.
        /// </summary>
        public enum Properties
        {
            Status,
            AccTime,
            AccQuantity,
            AccFert1Time,
            AccFert1Quantity,
            AccFert2Time,
            AccFert2Quantity,
            AccFert3Time,
            AccFert3Quantity,
            AccFert4Time,
            AccFert4Quantity
        };

        /// <summary>
        /// Values are explicit and leave gaps (6, 19, 24 to 34, 40 to 49 and 60 are unused), so a
        /// new column needs its number written out explicitly.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            IsBurst = 4,
            RecordHistory = 5,
            IOType = 7,
            ModuleId = 8,
            Channel = 9,
            FullId = 10,
            PhysicalConnectionPreview = 11,
            NominalFlow = 12,
            FlowUnit = 13,
            FlowDecimalPlaces = 14,
            GroundArea = 15,
            GroundAreaUnit = 16,
            GroundAreaDecimalPlaces = 17,
            Efficiency = 18,
            Status = 20,
            Faults = 21,
            PhysicalConnectionLookup = 22,
            LastSample = 23,
            Latitude = 35,
            Longitude = 36,
            Zoom = 37,
            // Valve status properties
            RemainingManualOpen = 38,
            TargetManualCloseTime = 39,
            // Accumulator
            Acc_WaterTime = 50,
            Acc_WaterQuantity = 51,
            Acc_Fert1Time = 52,
            Acc_Fert2Time = 53,
            Acc_Fert3Time = 54,
            Acc_Fert4Time = 55,
            Acc_Fert1Quantity = 56,
            Acc_Fert2Quantity = 57,
            Acc_Fert3Quantity = 58,
            Acc_Fert4Quantity = 59,
            CropTypeId = 61,
            OperationalDomainId = 62,
        }

        /// <summary>
        /// Names of the valve's live properties, held as strings, in the same order as
        /// RuntimeProperties.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "StatusBits",
            "HWStatus",
            "LastUpdate",
            "LastSample",
            "OwnerStatus",
            "PendingRequest",
            "ProgramStatus",
            "TargetManualCloseTime",
            "RemainingManualOpen"
        };

        /// <summary>
        /// Same names as RealtimeDatabaseProperties, exposed as an array.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "StatusBits",
            "HWStatus",
            "LastUpdate",
            "LastSample",
            "OwnerStatus",
            "PendingRequest",
            "ProgramStatus",
            "TargetManualCloseTime",
            "RemainingManualOpen"
        };

        /// <summary>
        /// Holds the valve given to the constructor, stored as passed with no null check.
        /// </summary>
        private SYTAREX.Domain.DOValve valve;

        /// <summary>
        /// Does nothing for a null valve or one that already has an accumulation, so repeated calls
        /// never attach a second record.
        /// </summary>
        public static void ConnectAccumulation(SYTAREX.Domain.DOValve valve)
        {
            if (valve == null)
                return;
            if (valve.ValveAccumulation != null)
                return;
            SYTAREX.Domain.ValveAccumulation accumulator = new SYTAREX.Domain.ValveAccumulation();
            // Marking the record Added lets TrackableEntities change tracking treat it as a new
            // row, and both sides of the link are set so that either entity reaches the other.
            accumulator.TrackingState = TrackingState.Added;
            accumulator.DOValve = valve;
            valve.ValveAccumulation = accumulator;
        }

        public DigitalOutputBL(SYTAREX.Domain.DOValve valve)
        {
            this.valve = valve;
        }

        /// <summary>
        /// Builds a one-line summary by counting the failure bits that are set. With no failure it
        /// returns the program alarm text or OK. With one failure it returns that failure's text,
        /// followed by the alarm after a space. With two or more it returns the generic HWFailure
        /// text, again followed by any alarm.
        /// </summary>
        public static string StatusText(int status, byte programAlarm = 0)
        {
            string failureText = string.Empty;
            int failureCount = 0;
            // HasCommFail tests bit 0x10, so this counts the communication failure alongside the
            // hardware bits.
            if (DigitalOutputBL.HasCommFail(status))
            {
                failureCount++;
                failureText = IccDictionary.CommFail;
            }

            // Each set bit overwrites failureText, so failureText only matters when failureCount
            // ends at 1.
            if ((status & 0x80000) > 0) // AC Failure
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_ACFailure;
            }
            if ((status & 0x4000) > 0) // Overflow Module
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_ModuleOverflowFailure;
            }
            if ((status & 0x10000) > 0) // Over Current
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_OverCurrent;
            }
            if ((status & 0x2000) > 0) // Overflow Valve
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_OverflowFailure;
            }

            // Bit 0x20 is counted only when 0x8 is clear, so both bits together add one to
            // failureCount, not two.
            if ((status & 0x8) > 0)
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_RTUFailure;
            }
            else if ((status & 0x20) > 0)
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_HWFailure;
            }

            if ((status & 0x40000) > 0) // Solenoid Mech Failure
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem;
            }
            if ((status & 0x20000) > 0) // Solenoid Not Connected
            {
                failureCount++;
                failureText = IccDictionary.DigitalOutputHWStatus_SolenoidNotConnected;
            }

            string programStatus = string.Empty;
            // Program alarm text is produced only when IsAlarmStatus accepts the byte, and it is
            // always rendered with the group status Stop. The default programAlarm of 0 therefore
            // adds text only if 0 is itself an alarm status.
            if (IrrigationProgramBL.IsAlarmStatus(programAlarm))
                programStatus = IrrigationProgramBL.GetProgramStatus((SYTAREX.Domain.IrrigationProgram.ProgramStatuses)programAlarm, SYTAREX.Domain.IrrigationGroup.GroupStatuses.Stop);

            // Example: status 0x10 | 0x80000 gives failureCount 2, so the result is the generic
            // HWFailure text and not CommFail or AC failure.
            if (failureCount == 0)
            {
                if (!string.IsNullOrEmpty(programStatus))
                    return programStatus;
                return SytarexDictionary.StatusOK;
            }
            // Example: status 0x40000 alone gives failureCount 1, so the result is the solenoid
            // mechanical text on its own, or that text plus the alarm text.
            if (failureCount == 1)
            {
                if (!string.IsNullOrEmpty(programStatus))
                    return failureText + " " + programStatus;
                return failureText;
            }

            if (!string.IsNullOrEmpty(programStatus))
                return IccDictionary.HWFailure + " " + programStatus;

            return IccDictionary.HWFailure;
        }

        /// <summary>
        /// Puts one line per set fault bit, joined with "\n", in a fixed order that differs from
        /// StatusText, with the communication failure (0x10) last. The result is empty when no bit
        /// is set, and unlike StatusText it never includes program alarms.
        /// </summary>
        public static string StatusTooltip(int status)
        {
            string text = string.Empty;

            if ((status & 0x80000) > 0) // AC Failure
            {
                // The separator is added only once the text holds something, so the first line has
                // no leading newline.
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_ACFailure;
            }
            if ((status & 0x4000) > 0) // Overflow Module
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_ModuleOverflowFailure;
            }

            // As in StatusText, 0x20 contributes a line only when 0x8 is clear.
            if ((status & 0x8) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_RTUFailure;
            }
            else if ((status & 0x20) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_HWFailure;
            }

            if ((status & 0x10000) > 0) // Over Current
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_OverCurrent;
            }
            if ((status & 0x2000) > 0) // Overflow Valve
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_OverflowFailure;
            }
            if ((status & 0x40000) > 0) // Solenoid Mech Failure
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem;
            }
            if ((status & 0x20000) > 0) // Solenoid Not Connected
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.DigitalOutputHWStatus_SolenoidNotConnected;
            }

            // Example: status 0x10 | 0x2000 gives the overflow text, a newline, then the CommFail
            // text.
            if ((status & 0x10) > 0)
            {
                text += !string.IsNullOrWhiteSpace(text) ? "\n" : string.Empty;
                text += IccDictionary.CommFail;
            }
            return text;
        }

        /// <summary>
        /// The checks run in order, so a communication-related bit outranks hardware bits.
        /// HasHWProblems also tests 0x8, but 0x8 is caught here first, so status 0x8 gives
        /// ErrorWarning and only 0x20 alone gives Error.
        /// </summary>
        public static StatusType GetStatusType(int status)
        {
            if (DigitalOutputBL.HasCommFail(status))
                return StatusType.ErrorWarning;
            if (DigitalOutputBL.HasRTUCommFail(status))
                return StatusType.ErrorWarning;
            if (DigitalOutputBL.HasHWProblems(status))
                return StatusType.Error;
            else
                return StatusType.OK;
        }

        /// <summary>
        /// Manual-open is bit 2. With checkOpenBit set, open bit 0x4 must also be set. Example: 0x2
        /// gives true, or false with checkOpenBit; 0x6 gives true either way. A null status counts
        /// as 0 and gives false.
        /// </summary>
        public static bool IsManualOpen(int? status, bool checkOpenBit = false)
        {
            bool ret = ((status.GetValueOrDefault() & 2) > 0);
            if (checkOpenBit && !((status.GetValueOrDefault() & 0x4) > 0))
                ret = false;
            return ret;
        }

        /// <summary>
        /// True only when open bit 0x4 is set and manual bit 2 is clear. Example: 0x4 gives true
        /// and 0x6 gives false; null gives false.
        /// </summary>
        public static bool IsProgramOpen(int? status)
        {
            return ( status.GetValueOrDefault() != 0 && DigitalOutputBL.IsOpen(status) && !IsManualOpen(status));
       }
        /// <summary>
        /// Tests open bit 0x4 only; null counts as 0 and gives false.
        /// </summary>
        public static bool IsOpen(int? status)
        {
            return ((status.GetValueOrDefault() & 0x4) > 0);
        }

        /// <summary>
        /// True if any one of eight masks is set. Unlike the counting in StatusText, 0x8 and 0x20
        /// each count here on their own. Bit 0x10 is not tested, and null gives false.
        /// </summary>
        public static bool HasHWProblems(int? status)
        {
            int val = status.GetValueOrDefault();

            if ((val & 0x80000) > 0) // AC Failure
                return true;
            if ((val & 0x4000) > 0) // Overflow Module
                return true;
            if ((val & 0x10000) > 0) // Over Current
                return true;
            if ((val & 0x2000) > 0) // Overflow Valve
                return true;

            // Both 0x8 and 0x20 are tested independently here, with no else-if between them.
            if ((val & 0x8) > 0)
                return true;
            if ((val & 0x20) > 0)
                return true;
            if ((val & 0x40000) > 0) // Solenoid Mech Failure
                return true;
            if ((val & 0x20000) > 0) // Solenoid Not Connected
                return true;

            return false;

        }

        /// <summary>
        /// Communication failure is bit 0x10; null counts as 0.
        /// </summary>
        public static bool HasCommFail(int? status)
        {
            if ((status.GetValueOrDefault() & 0x10) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Bit 0x8; GetStatusType uses it to report ErrorWarning instead of Error.
        /// </summary>
        public static bool HasRTUCommFail(int? status)
        {
            if ((status.GetValueOrDefault() & 0x8) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Builds a multi-line fault list with AppendToLine in a fixed order: the program alarm,
        /// the main line status, the fert pump status, the communication failure for most
        /// connection types, the valve hardware bits, and the hardware decode for the connection
        /// type. An unknown pct value takes the default branches, so it shows CommFail and no
        /// hardware decode.
        /// </summary>
        public static string GetFaultsText(int status, int hwStatus, int pct, int programStatus, IccEntityType ownerType, int ownerStatus)
        {
            StringBuilder str = new StringBuilder();
            // programStatus is cast to byte, which keeps only its low 8 bits; for example 0x1FF
            // becomes 0xFF.
            if (ownerType == IccEntityType.IrrigationProgram || ownerType == IccEntityType.MainLine)
            {
                if (IrrigationProgramBL.IsAlarmStatus((byte)programStatus))
                {
                    str.AppendToLine(IrrigationProgramBL.GetProgramStatus((SYTAREX.Domain.IrrigationProgram.ProgramStatuses)(byte)programStatus, SYTAREX.Domain.IrrigationGroup.GroupStatuses.Stop));
                }
            }

            if (ownerType == IccEntityType.MainLine)
            {
                // The main line status is taken from the upper 16 bits of ownerStatus; for example
                // 0x00030000 gives 3. The shift is arithmetic, so a negative ownerStatus gives a
                // nonzero, negative value.
                int mainlineStatus = ownerStatus >> 0x10;
                if (mainlineStatus != 0)
                {
                    str.AppendToLine(MainLineBL.GetMainLineStatus(0, mainlineStatus));
                }
            }

            if (ownerType == IccEntityType.FertPump)
            {
                // The fert pump text is added only when bit 0x100 or bit 0x8 is set in
                // ownerStatus.
                if ((ownerStatus & 0x100) != 0 || (ownerStatus & 0x8) != 0)
                    str.AppendToLine(FertPumpBL.GetStatus(ownerStatus));
            }

            // For Scorpio, RTU and Piccolo the CommFail line is held back until the end, where it
            // appears only if the hardware decode returns nothing.
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.Scorpio:
                case IOPhysicalConnectionType.RTU:
                case IOPhysicalConnectionType.Piccolo:
                    break;
                default:
                    if ((status & 0x10) > 0)
                    {
                        str.AppendToLine(IccDictionary.CommFail);
                    }
                    break;
            }

            // These tests match StatusText, including the rule that 0x20 is reported only when 0x8
            // is clear.
            if ((status & 0x80000) > 0) // AC Failure
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_ACFailure);
            }
            if ((status & 0x4000) > 0) // Overflow Module
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_ModuleOverflowFailure);
            }
            if ((status & 0x10000) > 0) // Over Current
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_OverCurrent);
            }
            if ((status & 0x2000) > 0) // Overflow Valve
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_OverflowFailure);
            }

            if ((status & 0x8) > 0)
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_RTUFailure);
            }
            else if ((status & 0x20) > 0)
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_HWFailure);
            }
            if ((status & 0x40000) > 0) // Solenoid Mech Failure
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem);
            }
            if ((status & 0x20000) > 0) // Solenoid Not Connected
            {
                str.AppendToLine(IccDictionary.DigitalOutputHWStatus_SolenoidNotConnected);
            }
            // RTU is decoded with the Scorpio decoder, and other connection types get no decode.
            string hardwareFailure = string.Empty;
            switch ((IOPhysicalConnectionType)pct)
            {
                case IOPhysicalConnectionType.Scorpio:
                    hardwareFailure = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.Piccolo:
                    hardwareFailure = PiccoloBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.RTU:
                    hardwareFailure = ScorpioBL.GetHardwareFailure(hwStatus);
                    break;
                case IOPhysicalConnectionType.LocalModule:
                    // A local module uses bits 16 to 23 of hwStatus; for example 0x00120000
                    // becomes 0x12, which is 18.
                    hwStatus = (hwStatus >> 0x10) & 255;
                    hardwareFailure = LocalModuleBL.GetAlarmStatusText(hwStatus, false);
                    break;
                case IOPhysicalConnectionType.SRC:
                    hardwareFailure = SrcDecBL.GetHardwareFailure(hwStatus);
                    break;
                default:
                    break;
            }
            // When the hardware decode gives text, that text replaces the held-back CommFail line
            // for Scorpio, RTU and Piccolo.
            if (!string.IsNullOrEmpty(hardwareFailure))
            {
                str.AppendToLine(hardwareFailure);
            }
            else
            {
                switch ((IOPhysicalConnectionType)pct)
                {
                    case IOPhysicalConnectionType.Scorpio:
                    case IOPhysicalConnectionType.RTU:
                    case IOPhysicalConnectionType.Piccolo:
                        if ((status & 0x10) > 0)
                        {
                            str.AppendToLine(IccDictionary.CommFail);
                        }
                        break;
                }
            }

            return str.ToString();
        }

        /// <summary>
        /// Only bits 1 and 2 are read; open bit 0x4 plays no part. Example: 3 gives ManualAutoOpen,
        /// 2 gives ManualOpen, 1 gives AutoOpen, and 0 or any value without these bits gives
        /// Closed.
        /// </summary>
        public static string GetStatusText(int status)
        {
            if ((status & 2) > 0 && (status & 1) > 0)
                return IccDictionary.DigitalOutputStatus_ManualAutoOpen;
            else if ((status & 2) > 0)
                return IccDictionary.DigitalOutputStatus_ManualOpen;
            else if ((status & 1) > 0)
                return IccDictionary.DigitalOutputStatus_AutoOpen;
            else
                return IccDictionary.DigitalOutputStatus_Closed;
        }

        
    }
}
