/*
 * Turns the status bit fields of an IRRInet M slave module into display text, and lists its
 * runtime property names and report columns. GetStatus reads failure bits from a nullable status.
 * FillScorpioHardwareStatus and GetHardwareFailure both read the same seven flags from the upper
 * 16 bits of a hardware status word: the first writes each failure into an
 * ElementPropertiesViewData, and the second joins them into one line. All members are static and
 * keep no state between calls.
 */
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.Text;

namespace SYTAREX.Application
{
    public class IRRInetMSlaveBL
    {
        #region external to element.

        /// <summary>
        /// Returns one summary text and, through statusTooltip, one line per set failure bit; a
        /// null status gives empty strings for both. Only bits 1, 2, 4, 8, 16 and 32 are tested, so
        /// any other bit is ignored in both outputs.
        /// </summary>
        public static string GetStatus(int? status, out string statusTooltip)
        {
            string sts = string.Empty;

            statusTooltip = string.Empty;
            if(!status.HasValue)
            {
                return string.Empty;
            }

            // Tooltip lines are added in the order of these checks, bits 1, 32, 2, 8, 4, 16, not
            // in bit order.
            if ((status & 1) > 0)
            {
                // Strings are immutable, so the return value of StringAddLine is assigned back
                // to statusTooltip by these calls.
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_CommFailure);
            }
            if ((status & 32) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_ACFailure);
            }
            if ((status & 2) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_BatteryLow);
            }
            if ((status & 8) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_DCFailure);
            }
            if ((status & 4) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_OverCurrent);
            }
            if ((status & 16) > 0)
            {
                statusTooltip = StringUtils.StringAddLine(statusTooltip, Resources.IccDictionary.IRRInetMSlaveDef_Failure_VSOLNotValid);
            }
            
            // The summary picks one text by priority: bit 1 comes first, then bits 32, 8, 4 and 16
            // share the module failure text, and bit 2 is reached only through the else branch.
            // For status 34 (32 plus 2) the tooltip holds the AC failure and battery low lines and
            // the summary is the module failure text.
            if ((status & 1) > 0)
            {
                sts = Resources.IccDictionary.VelvetroDef_Failure_CommFailure;
            }
            else if ((status & 32) > 0)
            {
                sts = Resources.IccDictionary.LocalModuleDef_ModuleFailure;
            }
            else if ((status & 8) > 0)
            {
                sts = Resources.IccDictionary.LocalModuleDef_ModuleFailure;
            }
            else if ((status & 4) > 0)
            {
                sts = Resources.IccDictionary.LocalModuleDef_ModuleFailure;
            }
            else if ((status & 16) > 0)
            {
                sts = Resources.IccDictionary.LocalModuleDef_ModuleFailure;
            }
            else
            {
                // At this point only bit 2 can have added a tooltip line, so a non-empty tooltip
                // gives the battery low text; status 0 or 64 leaves the tooltip empty and gives
                // the OK text.
                if (!string.IsNullOrEmpty(statusTooltip))
                {
                    sts = Resources.IccDictionary.VelvetroDef_Failure_BatteryLow;
                }
                else
                {
                    sts = Resources.SytarexDictionary.StatusOK;
                }
            }
            return sts;
        }
        /// <summary>
        /// Fills the scorpio hardware status.
        /// </summary>
        /// <param name="epvd">The epvd.</param>
        /// <param name="hwStatus">The hw status.</param>
        public static void FillScorpioHardwareStatus(ElementPropertiesViewData epvd, int hwStatus)
        {
            // Only bits 16 and up of hwStatus carry these flags; after the shift, 0x00210000
            // becomes 0x21, which sets the communication and AC failure flags. An arithmetic shift
            // of a negative value fills the top with ones, but the masks test only bits 0 to 6.
            hwStatus = hwStatus >> 16;

            bool bCommFailure = ((hwStatus & 0x1) != 0);
            bool bACFailure = ((hwStatus & 0x20) != 0);
            bool bDCFailure = ((hwStatus & 0x8) != 0);
            bool bFuseFailure = ((hwStatus & 0x40) != 0);
            bool bBatteryLow = ((hwStatus & 0x2) != 0);
            bool bCurrentOver = ((hwStatus & 0x4) != 0);
            bool bSolarCharge = ((hwStatus & 0x10) != 0);

            // Each set flag makes one SetProperty call under the same property name, in the order
            // communication, AC, DC, fuse, battery, overcurrent, solar.
            if (bCommFailure)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_CommFailure);
            }
            if (bACFailure)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_ACFailure);
            }
            if (bDCFailure)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_DCFailure);
            }
            if (bFuseFailure)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
            }
            if (bBatteryLow)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_BatteryLow);
            }
            if (bCurrentOver)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.FieldUnitDef_Failure_Overcurrent);
            }
            if (bSolarCharge)
            {
                epvd.SetProperty(SYTAREX.Resources.IccDictionary.IODef_IRRInetMSlave, SYTAREX.Resources.IccDictionary.VelvetroDef_Failure_VSOLNotValid);
            }
        }
        /// <summary>
        /// Gets the hardware failure.
        /// </summary>
        /// <param name="hwStatus">The hw status.</param>
        /// <returns>The hardware failure text.</returns>
        public static string GetHardwareFailure(int hwStatus)
        {
            // Decodes the same seven flags as FillScorpioHardwareStatus from bits 16 and up.
            hwStatus = hwStatus >> 16;

            bool bCommFailure = ((hwStatus & 0x1) != 0);
            bool bACFailure = ((hwStatus & 0x20) != 0);
            bool bDCFailure = ((hwStatus & 0x8) != 0);
            bool bFuseFailure = ((hwStatus & 0x40) != 0);
            bool bBatteryLow = ((hwStatus & 0x2) != 0);
            bool bCurrentOver = ((hwStatus & 0x4) != 0);
            bool bSolarCharge = ((hwStatus & 0x10) != 0);

            System.Text.StringBuilder text = new System.Text.StringBuilder();
            // With no flag set the result is an empty string, without the module prefix.
            if (!(bCommFailure || bACFailure || bDCFailure || bFuseFailure || bBatteryLow || bCurrentOver || bSolarCharge))
            {
                return text.ToString();
            }

            // Every part, the prefix included, is followed by one space, so the text ends with a
            // space. For example, 0x00020000 gives the module name, a space, the battery low text
            // and a trailing space.
            text.Append(Resources.IccDictionary.IRRInetMSlaveMdlc);
            text.Append(" ");

            if (bCommFailure)
            {
                text.Append(Resources.IccDictionary.VelvetroDef_Failure_CommFailure);
                text.Append(" ");
            }
            if (bACFailure)
            {
                text.Append(Resources.IccDictionary.VelvetroDef_Failure_ACFailure);
                text.Append(" ");
            }
            if (bDCFailure)
            {
                text.Append(Resources.IccDictionary.VelvetroDef_Failure_DCFailure);
                text.Append(" ");
            }
            if (bFuseFailure)
            {
                text.Append(Resources.IccDictionary.FieldUnitDef_Failure_ACOverCurrent);
                text.Append(" ");
            }
            if (bBatteryLow)
            {
                text.Append(Resources.IccDictionary.VelvetroDef_Failure_BatteryLow);
                text.Append(" ");
            }
            if (bCurrentOver)
            {
                text.Append(Resources.IccDictionary.FieldUnitDef_Failure_Overcurrent);
                text.Append(" ");
            }
            if (bSolarCharge)
            {
                text.Append(Resources.IccDictionary.VelvetroDef_Failure_VSOLNotValid);
                text.Append(" ");
            }
            return text.ToString();
        }

        #endregion

        #region Reports - Preview - Real Time - Log Mgmt.

        /// <summary>
        /// Properties updated by Realtime manager in database.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Address","SiteID","LastSample","LastUpdate","Status"
        };

        /// <summary>
        /// Runtime properties of ProcessInputModule.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "LastSample","LastUpdate","Status"
        };

        #endregion

        /// <summary>
        /// IRRINet M SlaveModule values.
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
            /// Type
            /// </summary>
            ModuleType,
            /// <summary>
            /// Address
            /// </summary>
            Address,
            /// <summary>
            /// Site Id
            /// </summary>
            SiteID,
            /// <summary>
            /// Link
            /// </summary>
            Link,
            /// <summary>
            /// IsRouter
            /// </summary>
            IsRouter,
            /// <summary>
            /// Status
            /// </summary>
            StatusText,
            /// <summary>
            /// LastUpdate
            /// </summary>
            LastUpdate,

            /// <summary>
            /// The map position columns take fixed values 35 to 37, after the running numbers above
            /// that end with LastUpdate at 9.
            /// </summary>
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }
    }
}
