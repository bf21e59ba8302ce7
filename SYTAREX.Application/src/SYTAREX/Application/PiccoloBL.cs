/*
 * Maps Piccolo status words to failure text and view properties, and answers channel counts for
 * module types. FillScorpioHardwareStatus and GetHardwareFailure decode the same eight flags from
 * the upper half of a hardware status word. The first writes them into an
 * ElementPropertiesViewData; the second builds a single string. GetAlarmStatusType tests an
 * unshifted status, and GetToolTip tests Piccolo.StatusBits masks on a Piccolo entity. All members
 * are static and keep no state beyond the two property-name lists.
 */
using System.Collections.Generic;
using SYTAREX.Common;
using static SYTAREX.Common.Utilities;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    public class PiccoloBL
    {
        /// <summary>
        /// Holds the three RuntimeProperties names plus Address.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties =
            new List<string>(new [] {"Address", "LastSample", "LastUpdate", "Status"});
        public static string[] RuntimeProperties = new[] //Must be ordered as in the change tables
        {
            "LastSample",
            "LastUpdate",
            "Status"
        };

        /// <summary>
        /// Column ids with explicit values that are not contiguous (7 and 10–34 are unused), so a
        /// column is identified by its number, not its position.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1, //Tag
            Description = 2, //Name

            ModuleType = 3,

            Address = 4,

            PIUId = 5,
            SecondaryAddress = 6,

            StatusText = 8,
            LastUpdate = 9,

            //CommonPropertyData.PropertyId
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        #region ElementPropertiesViewData extension methods

        /// <summary>
        /// For each set flag this calls SetProperty once, in a fixed order. Seven flags go under
        /// the IODef_PiccoloXR key; only the PIU failure goes under the PIU key. With no flags set,
        /// the view data is left untouched.
        /// </summary>
        public static void FillScorpioHardwareStatus(ElementPropertiesViewData epvd, int hwStatus)
        {
            // After the shift the masks test bits 16–27 of the original word: mask 1 is bit 16 and
            // mask 2048 is bit 27. Example: 0x00210000 >> 16 = 0x21, which sets masks 1 and 32, so
            // comm failure and AC failure are both written.
            hwStatus >>= 16;

            bool HWFailurePICXR = (hwStatus & 1) != 0; // Piccolo XR Comm. Failure
            bool ACFailure = (hwStatus & 32) != 0; // AC Failure
            bool DCFailure = (hwStatus & 8) != 0; // DC Failure
            bool OverCurrent = (hwStatus & 64) != 0;
            bool BatteryLow = (hwStatus & 2) != 0;
            bool OverCurrent2 = (hwStatus & 4) != 0;
            bool HWFailurePIU = (hwStatus & 2048) != 0; // PIU Failure
            bool Invalid = (hwStatus & 16) != 0;		// Vsol Invalid

            if (HWFailurePICXR)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.VelvetroDef_Failure_CommFailure);

            if (ACFailure)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.VelvetroDef_Failure_ACFailure);

            if (DCFailure)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.VelvetroDef_Failure_DCFailure);

            if (OverCurrent)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.FieldUnitDef_Failure_ACOverCurrent);

            if (BatteryLow)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.VelvetroDef_Failure_BatteryLow);

            if (OverCurrent2)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.FieldUnitDef_Failure_Overcurrent);

            if (Invalid)
                epvd.SetProperty(IccDictionary.IODef_PiccoloXR, IccDictionary.VelvetroDef_Failure_VSOLNotValid);

            if (HWFailurePIU)
                epvd.SetProperty(IccDictionary.PIU, IccDictionary.PiuDef_Failure_CommFailure);
        }

        #endregion ElementPropertiesViewData extension methods

        /// <summary>
        /// Decodes the same flags as FillScorpioHardwareStatus but concatenates dictionary text
        /// instead of setting properties. PIU text comes first and ends with ", ". Each PiccoloXR
        /// flag text is followed by a space, so a non-empty result keeps a trailing separator. A
        /// word with no flags set returns an empty string.
        /// </summary>
        public static string GetHardwareFailure(int hwStatus)
        {
            hwStatus >>= 16;

            bool HWFailurePICXR = (hwStatus & 1) != 0; // Piccolo XR Comm. Failure
            bool ACFailure = (hwStatus & 32) != 0; // AC Failure
            bool DCFailure = (hwStatus & 8) != 0; // DC Failure
            bool OverCurrent = (hwStatus & 64) != 0;
            bool BatteryLow = (hwStatus & 2) != 0;
            bool OverCurrent2 = (hwStatus & 4) != 0;
            bool HWFailurePIU = (hwStatus & 2048) != 0; // PIU Failure
            bool Invalid = (hwStatus & 16) != 0;		// Vsol Invalid

            var sb = new System.Text.StringBuilder();

            // Example: 0x08010000 shifts to 0x801, giving the PIU comm-failure text, then the
            // PiccoloXR label and its comm-failure text.
            if (HWFailurePIU)
            {
                sb.Append(IccDictionary.PIU);
                sb.Append(" ");
                sb.Append(IccDictionary.PiuDef_Failure_CommFailure);
                sb.Append(", ");
            }

            // Returning here with only the PIU part (possibly empty) keeps the PiccoloXR label
            // from appearing with no flag text after it.
            if (!HWFailurePICXR && !ACFailure && !DCFailure && !OverCurrent && !BatteryLow && !OverCurrent2 && !Invalid)
                return sb.ToString();

            sb.Append(IccDictionary.PiccoloXR);
            sb.Append(" ");

            if (HWFailurePICXR)
            {
                sb.Append(IccDictionary.VelvetroDef_Failure_CommFailure);
                sb.Append(" ");
            }

            if (ACFailure)
            {
                sb.Append(IccDictionary.VelvetroDef_Failure_ACFailure);
                sb.Append(" ");
            }

            if (DCFailure)
            {
                sb.Append(IccDictionary.VelvetroDef_Failure_DCFailure);
                sb.Append(" ");
            }

            if (OverCurrent)
            {
                sb.Append(IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
                sb.Append(" ");
            }

            if (BatteryLow)
            {
                sb.Append(IccDictionary.VelvetroDef_Failure_BatteryLow);
                sb.Append(" ");
            }

            if (OverCurrent2)
            {
                sb.Append(IccDictionary.FieldUnitDef_Failure_Overcurrent);
                sb.Append(" ");
            }

            if (Invalid)
            {
                sb.Append(IccDictionary.VelvetroDef_Failure_VSOLNotValid);
                sb.Append(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Folds eight flag checks into one StatusType by passing the running Result through
        /// SetStatusType each time, so how Alarm and Fault combine is decided there. Unlike the two
        /// methods above, status is not shifted: the masks 1 to 0x800 test its low bits directly.
        /// </summary>
        public static StatusType GetAlarmStatusType(int status)
        {
            StatusType Result = StatusType.None;
            Result = SetStatusType(status, 32, Result, StatusType.Alarm);	// AC Failure
            Result = SetStatusType(status, 64, Result, StatusType.Alarm);   // Battery Overcurrent
            Result = SetStatusType(status, 2, Result, StatusType.Alarm);	// Low Battery
            Result = SetStatusType(status, 1, Result, StatusType.Fault);	// Comm. Fail
            Result = SetStatusType(status, 8, Result, StatusType.Alarm);	// DC Failure
            Result = SetStatusType(status, 4, Result, StatusType.Alarm);	// Field Overcurrent
            Result = SetStatusType(status, 16, Result, StatusType.Alarm);	// Vsol Invalid
            Result = SetStatusType(status, 0x800, Result, StatusType.Fault);	// PIU Comm. Fail
 
            return Result;
        }

        /// <summary>
        /// Builds a newline-separated list of failure texts, one per set flag, in a fixed order. A
        /// null Status or SecondaryStatus counts as 0. The secondary status is only read when
        /// SecondaryInternalNumber is positive, so the secondary comm failure cannot show
        /// otherwise. Returns an empty string when nothing is set.
        /// </summary>
        public static string GetToolTip(Piccolo piccolo)
        {
            int status = piccolo.Status ?? 0;
            long secondaryStatus = 0;

            if (piccolo.SecondaryInternalNumber > 0)
                secondaryStatus = piccolo.SecondaryStatus ?? 0;

            string toolTip = string.Empty;
            if ((status & Piccolo.StatusBits.CommFailureLocal) > 0)
            {
                // A separator is added only once some text exists, so the result never starts with
                // a newline.
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_CommFailure;
            }
            if ((secondaryStatus & Piccolo.StatusBits.CommFailureSecondaryRemote) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_SecondaryCommFailure;
            }
            if ((status & Piccolo.StatusBits.AcFail) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_ACFailure;
            }
            if ((status & Piccolo.StatusBits.BatteryLow) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_BatteryLow;
            }
            if ((status & Piccolo.StatusBits.DcFail) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_DCFailure;
            }
            if ((status & Piccolo.StatusBits.FieldOvercurrent) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_OverCurrent;
            }
            if ((status & Piccolo.StatusBits.InvalidSolar) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PiccoloDef_Failure_VSOLNotValid;
            }
            if ((status & Piccolo.StatusBits.PiuCommFailure) > 0)
            {
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.PIUCommFailure;
            }

            return toolTip;
        }

        /// <summary>
        /// Types not listed, including unknown ids, give 0 inputs; D44 and D4 share 4, as do D6,
        /// D7B, H4 and H4B.
        /// </summary>
        public static int GetDigitalInChannelsInFirstModule(int moduleTypeId)
        {
            switch (moduleTypeId)
            {
                case PiccoloModuleType.D41:
                    return 1;
                case PiccoloModuleType.D42:
                    return 2;
                case PiccoloModuleType.D44:
                case PiccoloModuleType.D4:
                    return 4;
                case PiccoloModuleType.D71:
                    return 7;
                case PiccoloModuleType.D8:
                    return 8;
                case PiccoloModuleType.D6:
                case PiccoloModuleType.D7B:
                case PiccoloModuleType.H4:
                case PiccoloModuleType.H4B:
                    return 4;
            }
            return 0;
        }

        /// <summary>
        /// Same shape as the input lookup, but the counts differ for D71 (1 instead of 7) and D8 (0
        /// instead of 8); unknown types give 0.
        /// </summary>
        public static int GetDigitalOutChannelsInFirstModule(int moduleTypeId)
        {
            switch (moduleTypeId)
            {
                case PiccoloModuleType.D41:
                    return 1;
                case PiccoloModuleType.D42:
                    return 2;
                case PiccoloModuleType.D44:
                case PiccoloModuleType.D4:
                    return 4;
                case PiccoloModuleType.D71:
                    return 1;
                case PiccoloModuleType.D8:
                    return 0;
                case PiccoloModuleType.D6:
                case PiccoloModuleType.D7B:
                case PiccoloModuleType.H4:
                case PiccoloModuleType.H4B:
                    return 4;
            }
            return 0;
        }
    }
}
