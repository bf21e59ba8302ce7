/*
 * Decodes the status words of a field unit into a status for one slot, then turns that status into
 * display text, a severity type and a tooltip. GetStatus reads the field unit's two nullable
 * status words, treating null as 0, and GetStatusFromFieldUnitStatus packs the bits that belong to
 * the requested slot into a single value. The text, type and tooltip methods each test the same
 * bits 4, 8 and 16 of that value, passing each mask to Common.Utilities in a fixed order, so a
 * later mask's call receives the earlier calls' result.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class SCCommBL
    {
        #region Columns
        public enum Columns
        {
            None = 0,
            Slot = 5,
            StatusText = 3,
            LastUpdate = 4,
        }
        #endregion
        #region FilterId
        public enum FilterId
        {
            All = 0,
        }
        #endregion

        /// <summary>
        /// Starts from the OK text, or from an empty string when returnOK is false, and passes it
        /// through one Common.Utilities call per mask, for masks 4, 8 and 16.
        /// </summary>
        public static string GetAlarmStatusText(int status, bool returnOK)
        {
            string alarmText = Resources.SytarexDictionary.StatusOK;
            if (!returnOK)
            {
                alarmText = string.Empty;
            }

            alarmText = Common.Utilities.SetStatusText(status, 4, alarmText, Resources.SytarexDictionary.DigitalOutputHWStatus_RTUFailure, Resources.SytarexDictionary.DigitalOutputHWStatus_RTUFailure);
            alarmText = Common.Utilities.SetStatusText(status, 8, alarmText, Resources.SytarexDictionary.HardwareFailure, Resources.SytarexDictionary.HardwareFailure);
            alarmText = Common.Utilities.SetStatusText(status, 16, alarmText, Resources.SytarexDictionary.CommFail, Resources.SytarexDictionary.CommFail);

            return alarmText;
        }

        /// <summary>
        /// Starts from Ok; bits 4 and 16 are paired with Alarm and bit 8 with Failure, and each
        /// call receives the type left by the previous one.
        /// </summary>
        public static Common.Utilities.StatusType GetAlarmStatusType(int status)
        {
            var statusType = Common.Utilities.StatusType.Ok;

            statusType = Common.Utilities.SetStatusType(status, 4, statusType, Common.Utilities.StatusType.Alarm);
            statusType = Common.Utilities.SetStatusType(status, 8, statusType, Common.Utilities.StatusType.Failure);
            statusType = Common.Utilities.SetStatusType(status, 16, statusType, Common.Utilities.StatusType.Alarm);

            return statusType;
        }

        /// <summary>
        /// Same masks and order as the text method, but starts from an empty string and pairs each
        /// mask with a single resource text.
        /// </summary>
        public static string GetAlarmStatusTooltip(int status)
        {
            string alarmText = string.Empty;

            alarmText = Common.Utilities.SetStatusTooltip(status, 4, alarmText, Resources.SytarexDictionary.DigitalOutputHWStatus_RTUFailure);
            alarmText = Common.Utilities.SetStatusTooltip(status, 8, alarmText, Resources.SytarexDictionary.HardwareFailure);
            alarmText = Common.Utilities.SetStatusTooltip(status, 16, alarmText, Resources.SytarexDictionary.CommFail);

            return alarmText;
        }

        /// <summary>
        /// Only the low 24 bits of the first word are used. It holds two bits per slot, starting at
        /// bit (slot-1)*2, and the member word holds three bits per slot, starting at bit
        /// (slot-1)*3. With first word 0x100C and slot 2, bits 2 and 3 give 4|8, and bit 12 with
        /// slot below 4 adds 16, for 28.
        /// </summary>
        public static int GetStatusFromFieldUnitStatus(int scCommStatusFromFieldUnit, int scCommMemberstatusFromFieldUnit, int slot)
        {
            int status = 0;
            int scCommStatus = scCommStatusFromFieldUnit & 0xFFFFFF;
            int scCommMembersStatus = scCommMemberstatusFromFieldUnit;

            if ((scCommStatus & (1 << ((slot - 1) * 2))) != 0)
            {
                status |= 4;
            }
            if ((scCommStatus & (2 << ((slot - 1) * 2))) != 0)
            {
                status |= 8;
            }
            // The three member bits are moved into bits 29, 28 and 30 of the result, above the 4,
            // 8 and 16 bits that the status text methods test.
            if ((scCommMembersStatus & (1 << ((slot - 1) * 3))) != 0)
            {
                status |= 0x20000000;
            }
            if ((scCommMembersStatus & (2 << ((slot - 1) * 3))) != 0)
            {
                status |= 0x10000000;
            }
            if ((scCommMembersStatus & (4 << ((slot - 1) * 3))) != 0)
            {
                status |= 0x40000000;
            }
            // Bit 12 sets the 16 flag for slots 1 to 3, and bit 13 sets it for slots 4 and above.
            if ((slot < 4) && ((scCommStatus & (1 << 12)) != 0))
            {
                status |= 16;
            }
            if ((slot >= 4) && ((scCommStatus & (1 << 13)) != 0))
            {
                status |= 16;
            }

            return status;
        }

        /// <summary>
        /// A null field unit gives 0, which sets none of the flags.
        /// </summary>
        public static int GetStatus(FieldUnit fu, int slot)
        {
            if(fu == null)
            {
                return 0;
            }

            return GetStatusFromFieldUnitStatus(fu.SCCommStatus ?? 0, fu.SCCommMembersStatus ?? 0, slot);
        }
    }
}
