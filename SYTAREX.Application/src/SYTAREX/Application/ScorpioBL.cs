/*
 * Turns a Scorpio status bit mask into display text, tooltips, a status category and property
 * entries. In the low bits, 0x1 is comm failure, 0x2 battery low, 0x4 over current, 0x8 DC
 * failure, 0x10 VSOL not valid and 0x20 AC failure; only some methods read 0x40. GetStatus and
 * GetAlarmStatusText pick one headline text, with comm failure first, then the other failures,
 * then battery low. The tooltip methods list each set bit they know. FillScorpioHardwareStatus and
 * GetHardwareFailure first shift the value right by 16, so they read the same flags from the upper
 * half of the int.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    /// <summary>
    /// Class ScorpioBL.
    /// </summary>
    public class ScorpioBL
    {
        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="statusTooltip">The status tooltip.</param>
        /// <returns>string.</returns>
        public static string GetStatus(int? status, out string statusTooltip)
        {
            // status_out holds the headline text. statusTooltip is cleared before the null check
            // because an out parameter must be assigned on every return path.
            string status_out = string.Empty;
            statusTooltip = string.Empty;

            // A null status gives empty text and an empty tooltip, not the OK text. A status of 0
            // instead ends with the OK text.
            if (status == null)
                return string.Empty;

            // The tooltip gets one line per set bit in this fixed order: AC, battery, comm, DC,
            // over current, VSOL. Bit 0x40 is not read here. For example, 0x22 yields an AC
            // failure line followed by a battery low line.
            if ((status.GetValueOrDefault() & 0x20) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_ACFailure);
            }

            if ((status.GetValueOrDefault() & 0x2) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_BatteryLow);
            }

            if ((status.GetValueOrDefault() & 0x1) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_CommFailure);
            }

            if ((status.GetValueOrDefault() & 0x8) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_DCFailure);
            }

            if ((status.GetValueOrDefault() & 0x4) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_OverCurrent);
            }

            if ((status.GetValueOrDefault() & 0x10) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, IccDictionary.VelvetroDef_Failure_VSOLNotValid);
            }

            // The headline is chosen by priority, and bit 0x1 beats every other bit. For example,
            // 0x21 shows the comm failure text even though the AC bit is also set.
            if ((status.GetValueOrDefault() & 1) > 0)
            {
                status_out = IccDictionary.VelvetroDef_Failure_CommFailure;
            }
            else if ((status.GetValueOrDefault() & 0x20) > 0 ||
                    (status.GetValueOrDefault() & 0x8) > 0 ||
                    (status.GetValueOrDefault() & 0x4) > 0 ||
                    (status.GetValueOrDefault() & 0x10) > 0)
            {
                // If AC, DC, over current or VSOL is set without comm failure, the headline is the
                // generic module failure text rather than the specific one.
                status_out = IccDictionary.LocalModuleDef_ModuleFailure;
            }
            else
            {

                // This branch is reached only when none of 0x1, 0x4, 0x8, 0x10 or 0x20 is set, so
                // a non-empty tooltip here can only come from bit 0x2. That is why the battery low
                // text is chosen. For example, 0x2 gives battery low, while 0x40 alone leaves the
                // tooltip empty and gives OK.
                if (!string.IsNullOrEmpty(statusTooltip))
                {
                    status_out = IccDictionary.VelvetroDef_Failure_BatteryLow;
                }
                else
                {
                    status_out = SytarexDictionary.StatusOK;
                }
            }

            return status_out;
        }
        /// <summary>
        /// Gets the alarm status text.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="returnOK">if set to <c>true</c> [return ok].</param>
        /// <param name="secondary">if set to <c>true</c> [secondary].</param>
        /// <returns>string.</returns>
        public static string GetAlarmStatusText(int status, bool returnOK, bool secondary = false)
        {
            // The result starts empty whatever returnOK is. The OK text is set only at the end,
            // when nothing else matched.
            string result = string.Empty;

            // The secondary flag changes only which comm failure text is used for bit 0x1.
            if (!secondary)
                result = Utilities.SetStatusText(status, 0x1, result, IccDictionary.CommFail, IccDictionary.CommFail);
            else
                result = Utilities.SetStatusText(status, 0x1, result, IccDictionary.PiccoloDef_Failure_SecondaryCommFailure, IccDictionary.PiccoloDef_Failure_SecondaryCommFailure);
            
            // The hardware bits are examined only while result is still empty after the comm
            // check.
            if (string.IsNullOrEmpty(result))
            {
                // The bits are passed in the order AC, DC, over current, VSOL. Each call receives
                // the text built so far plus a specific text and the general hardware failure
                // text.
                result = Utilities.SetStatusText(status, 0x20, result, IccDictionary.VelvetroDef_Failure_ACFailure, IccDictionary.HardwareFailure);
                result = Utilities.SetStatusText(status, 0x8, result, IccDictionary.VelvetroDef_Failure_DCFailure, IccDictionary.HardwareFailure);
                result = Utilities.SetStatusText(status, 0x4, result, IccDictionary.VelvetroDef_Failure_OverCurrent, IccDictionary.HardwareFailure);
                result = Utilities.SetStatusText(status, 0x10, result, IccDictionary.VelvetroDef_Failure_VSOLNotValid, IccDictionary.HardwareFailure);                
            }

            // Battery low is used only when no other text was produced. The method returns here at
            // once, so returnOK has no effect. For example, status 0x2 yields the battery low text
            // even with returnOK false.
            if (string.IsNullOrEmpty(result) && (status & 0x2) > 0)
            {
                return IccDictionary.VelvetroDef_Failure_BatteryLow;
            }

            // When returnOK is false and nothing matched, the result is an empty string, for
            // example for status 0 or 0x40.
            if (string.IsNullOrEmpty(result))
            {                
                if (returnOK)
                    result = SytarexDictionary.StatusOK;
            }

            return result;
        }

        /// <summary>
        /// Determina se há falha de comunicação.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool HasCommFailure(int status)
        {
            // Only bit 0x1 counts as a comm failure.
            if ((status & 0x1) != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Determina se há falha de hardware.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static bool HasHWFailure(int status)
        {
            // Any of 0x2, 0x4, 0x8, 0x10, 0x20 or 0x40 counts as a hardware failure, including
            // battery low. The comm bit alone does not: 0x1 gives false, while 0x41 gives true.
            if ((status & 0x20) != 0)
                return true;

            if ((status & 0x40) != 0)
                return true;

            if ((status & 0x2) != 0)
                return true;

            if ((status & 0x8) != 0)
                return true;

            if ((status & 0x4) != 0)
                return true;

            if ((status & 0x10) != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Gets the alarm status tooltip.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>System.String.</returns>
        public static string GetAlarmStatusTooltip(int status)
        {
            string result = String.Empty;
            
            // The tooltip covers six bits, starting with comm failure. Bit 0x40 is not listed.
            // Each call receives the text built so far.
            result = Utilities.SetStatusTooltip(status, 0x1, result, IccDictionary.CommFail);            
            result = Utilities.SetStatusTooltip(status, 0x20, result, IccDictionary.VelvetroDef_Failure_ACFailure);
            result = Utilities.SetStatusTooltip(status, 0x8, result, IccDictionary.VelvetroDef_Failure_DCFailure);
            result = Utilities.SetStatusTooltip(status, 0x4, result, IccDictionary.VelvetroDef_Failure_OverCurrent);
            result = Utilities.SetStatusTooltip(status, 0x10, result, IccDictionary.VelvetroDef_Failure_VSOLNotValid);
            result = Utilities.SetStatusTooltip(status, 0x2, result, IccDictionary.VelvetroDef_Failure_BatteryLow);
            
            return result;
        }

        /// <summary>
        /// Gets the type of the alarm status.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>Utilities.StatusType.</returns>
        public static Utilities.StatusType GetAlarmStatusType(int status)
        {
            // The category starts as OK. Bit 0x1 maps to CommFail and every other bit read here
            // maps to HWFail. When comm and hardware bits are both set, Utilities.SetStatusType
            // decides the outcome, given this fixed call order with comm in the middle.
            Utilities.StatusType result = Utilities.StatusType.OK;
            
            result = Utilities.SetStatusType(status, 0x20, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x40, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x2, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x1, result, Utilities.StatusType.CommFail);
            result = Utilities.SetStatusType(status, 0x8, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x4, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x10, result, Utilities.StatusType.HWFail);

            return result;
        }

        /// <summary>
        /// Fills the hardware keys.
        /// </summary>
        /// <param name="epvd">The element properties view data.</param>
        /// <param name="hwStatus">The hw status.</param>
        public static void FillScorpioHardwareStatus(ElementPropertiesViewData epvd, int hwStatus)
        {
            // The flags are read from bit 16 upward. For example, 0x00210000 shifts to 0x21, which
            // sets comm failure and AC failure.
            hwStatus = hwStatus >> 16;

            bool CommFailure = (hwStatus & 0x1) != 0;
            bool ACFailure = (hwStatus & 0x20) != 0;
            bool DCFailure = (hwStatus & 0x8) != 0;
            // Unlike GetStatus, this method reads 0x40 as AC over current and shows it with the
            // FieldUnit text. Over current also uses the FieldUnit text here.
            bool ACOverCorrent = (hwStatus & 0x40) != 0;
            bool LowBattery = (hwStatus & 0x2) != 0;
            bool Overcurrent = (hwStatus & 0x4) != 0;
            bool VSOLNotValid = (hwStatus & 0x10) != 0;

            // All entries go under the Velvetro tab key, one per set bit.
            if (CommFailure)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.VelvetroDef_Failure_CommFailure);

            if (ACFailure)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.VelvetroDef_Failure_ACFailure);

            if (DCFailure)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.VelvetroDef_Failure_DCFailure);

            if (ACOverCorrent)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.FieldUnitDef_Failure_ACOverCurrent);

            if (LowBattery)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.VelvetroDef_Failure_BatteryLow);

            if (Overcurrent)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.FieldUnitDef_Failure_Overcurrent);

            if (VSOLNotValid)
                epvd.SetProperty(IccDictionary.CommProfileDef_TabVelvetro, IccDictionary.VelvetroDef_Failure_VSOLNotValid);
        }


        /// <summary>
        /// Gets the hardware keys.
        /// </summary>
        /// <param name="hwStatus">The hw status.</param>
        /// <returns>System.String.</returns>
        public static string GetHardwareFailure(int hwStatus)
        {
            // Uses the same shift by 16 as FillScorpioHardwareStatus, so the flags come from the
            // upper half of the value.
            hwStatus = hwStatus >> 16;

            bool CommFailure = (hwStatus & 0x1) != 0;
            bool ACFailure = (hwStatus & 0x20) != 0;
            bool DCFailure = (hwStatus & 0x8) != 0;
            bool ACOverCorrent = (hwStatus & 0x40) != 0;
            bool LowBattery = (hwStatus & 0x2) != 0;
            bool Overcurrent = (hwStatus & 0x4) != 0;
            bool VSOLNotValid = (hwStatus & 0x10) != 0;

            StringBuilder stringBuilder = new StringBuilder();

            // With no flag set, an empty string is returned without the Scorpio label.
            if (!CommFailure && !ACFailure && !DCFailure && !LowBattery && !Overcurrent && !ACOverCorrent && !VSOLNotValid)
                return stringBuilder.ToString();

            // Otherwise the result is the Scorpio label followed by each matching text, each
            // followed by a space, so the string ends with a trailing space. For example,
            // 0x00030000 gives the label, then comm failure, then battery low.
            stringBuilder.Append(IccDictionary.Scorpio);
            stringBuilder.Append(" ");

            if (CommFailure)
            {
                stringBuilder.Append(IccDictionary.VelvetroDef_Failure_CommFailure);
                stringBuilder.Append(" ");
            }

            if (ACFailure)
            {
                stringBuilder.Append(IccDictionary.VelvetroDef_Failure_ACFailure);
                stringBuilder.Append(" ");
            }

            if (DCFailure)
            {
                stringBuilder.Append(IccDictionary.VelvetroDef_Failure_DCFailure);
                stringBuilder.Append(" ");
            }

            if (ACOverCorrent)
            {
                stringBuilder.Append(IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
                stringBuilder.Append(" ");
            }

            if (LowBattery)
            {
                stringBuilder.Append(IccDictionary.VelvetroDef_Failure_BatteryLow);
                stringBuilder.Append(" ");
            }

            if (Overcurrent)
            {
                stringBuilder.Append(IccDictionary.FieldUnitDef_Failure_Overcurrent);
                stringBuilder.Append(" ");
            }

            if (VSOLNotValid)
            {
                stringBuilder.Append(IccDictionary.VelvetroDef_Failure_VSOLNotValid);
                stringBuilder.Append(" ");
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The rt properties
        /// </summary>
        public static List<String> RealtimeDatabaseProperties = new List<String>() { "Address", "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// Propriedades que devem ser sincronizadas durante o realtime
        /// </summary>
        public static String[] RuntimeProperties = new String[] { "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// Enum Columns
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// The none
            /// </summary>
            None = 0,
            /// <summary>
            /// The name
            /// </summary>
            Name = 1,
            /// <summary>
            /// The description
            /// </summary>
            Description = 2,
            /// <summary>
            /// The enum values are explicit and not contiguous: 6, 7 and 10 to 34 are not defined
            /// here. A new member therefore needs its own value chosen so it does not clash with
            /// the existing ones.
            /// </summary>
            ModuleType = 3,            
            Address = 4,
            RouterId = 5,
            /// <summary>
            /// The status text
            /// </summary>
            StatusText = 8,
            /// <summary>
            /// The last update
            /// </summary>
            LastUpdate = 9,
            /// <summary>
            /// Latitude, Longitude and Zoom take the values 35 to 37, after the gap that follows
            /// LastUpdate.
            /// </summary>
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }
    }
}
