/*
 * SCComm turns an IOModuleLocal's Status word into a LocalModuleStatusData through the static
 * GetModuleStatus, and declares bit layouts for per-member status words. Unlike
 * IOModuleLocal.ModuleStatus, GetModuleStatus reads only five bits, and each bit it finds sets
 * ShowDisconnected, never ShowFailure. The tooltip is joined with newlines in the same way.
 */
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    public class SCComm
    {

        public static LocalModuleStatusData GetModuleStatus(IOModuleLocal m)
        {
            var ret = new LocalModuleStatusData();
            // A null Status is treated as 0, which gives ShowDisconnected false and an empty
            // tooltip.
            var status = m.Status ?? 0;
            var toolTip = string.Empty;
            // int & uint promotes both sides to long, so > 0 holds for any set bit. Here the
            // DOFail bit yields the CommFail text, not the DO-failure text that ModuleStatus shows
            // for the same bit.
            if ((status & (uint)IOModuleLocal.StatusBits.DOFail) > 0)
            {
                ret.ShowDisconnected = true;
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.CommFail;
            }
            if ((status & (uint)IOModuleLocal.StatusBits.NoAck) > 0)
            {
                ret.ShowDisconnected = true;
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.LocalModuleDef_Failure_NoAck;
            }
            if ((status & (uint)IOModuleLocal.StatusBits.FailInModule) > 0)
            {
                ret.ShowDisconnected = true;
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.LocalModuleDef_Failure_Failure;
            }
            // For example, Status = 0x10000004 matches NoAck and HasElementHardwareFailure, giving
            // the no-ack text, a newline, then the hardware-element text.
            if ((status & (uint)IOModuleLocal.StatusBits.HasElementCommFailure) > 0)
            {
                ret.ShowDisconnected = true;
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.FieldUnitStatus_HasCommFailElement;
            }
            if ((status & (uint)IOModuleLocal.StatusBits.HasElementHardwareFailure) > 0)
            {
                ret.ShowDisconnected = true;
                toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                toolTip += IccDictionary.FieldUnitStatus_HasHardwareFailElement;
            }
            ret.ToolTip = toolTip;
            return ret;
        }
        /// <summary>
        /// Members S1 to S6 each get a comm bit at 1 &lt;&lt; 2(n-1) and a hardware bit just above
        /// it; for example, S3 uses 0x10 and 0x20. The InUse flags start at 0x01000000 and double
        /// for each member. GetModuleStatus reads IOModuleLocal.StatusBits, not these.
        /// </summary>
        public enum StatusBits : uint
        {
            S1_CommFailure = 0x1,
            S1_HardwareFailure = 0x02,
            S2_CommFailure = 0x004,
            S2_HardwareFailure = 0x08,
            S3_CommFailure = 0x010,
            S3_HardwareFailure = 0x020,
            S4_CommFailure = 0x040,
            S4_HardwareFailure = 0x080,
            S5_CommFailure = 0x100,
            S5_HardwareFailure = 0x200,
            S6_CommFailure = 0x0400,
            S6_HardwareFailure = 0x0800,
            M1_CommFailure = 0x01000,
            M2_CommFailure = 0x02000,

            S1_InUse = 0x01000000,
            S2_InUse = 0x02000000,
            S3_InUse = 0x04000000,
            S4_InUse = 0x08000000,
            S5_InUse = 0x10000000,
            S6_InUse = 0x20000000,

        }
        /// <summary>
        /// Each member takes three consecutive bits, with member n starting at 1 &lt;&lt; 3(n-1).
        /// For example, S4 starts at 1 &lt;&lt; 9 = 0x200, with hardware at 0x400 and DO-open at
        /// 0x800.
        /// </summary>
        public enum MembersStatusBits : uint
        {
            S1_HasElementCommFailure = 0x00000001,
            S1_HasElementHardwareFailure = 0x00000002,
            S1_HasDOOpen = 0x00000004,

            S2_HasElementCommFailure = 0x00000008,
            S2_HasElementHardwareFailure = 0x00000010,
            S2_HasDOOpen = 0x00000020,

            S3_HasElementCommFailure = 0x00000040,
            S3_HasElementHardwareFailure = 0x00000080,
            S3_HasDOOpen = 0x00000100,

            S4_HasElementCommFailure = 0x00000200,
            S4_HasElementHardwareFailure = 0x00000400,
            S4_HasDOOpen = 0x00000800,

            S5_HasElementCommFailure = 0x00001000,
            S5_HasElementHardwareFailure = 0x00002000,
            S5_HasDOOpen = 0x00004000,

            S6_HasElementCommFailure = 0x00008000,
            S6_HasElementHardwareFailure = 0x00010000,
            S6_HasDOOpen = 0x00020000,
        }

        public enum SCCommEvent
        {
            ChangeModuleStatus = 1,
        }
    }
}
