using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SYTAREX.BootStrapperUX.Foundation
{
    /// <summary>
    /// Helpers of the wizard: the name of this assembly (for pack URIs) and enabling a privilege
    /// in a process's access token (checked before SQL Server is installed).
    /// </summary>
    public static class Utils
    {
        private const uint TOKEN_ADJUST_PRIVILEGES = 0x0020;
        private const uint TOKEN_QUERY = 0x0008;
        private const uint SE_PRIVILEGE_ENABLED = 0x0002;
        private const int ERROR_NOT_ALL_ASSIGNED = 1300;

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            public long Luid;
            public uint Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out long luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState, uint bufferLength, IntPtr previousState, IntPtr returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public static string GetAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName().Name;
        }

        /// <summary>
        /// Enables the privilege (for example SeBackupPrivilege) in the token of the process with
        /// this id. True only when the token holds the privilege and it is now enabled; otherwise
        /// false with the system's reason in resultMsg. A failure to open the process throws.
        /// </summary>
        public static bool SetPrivilegeStatus(int processId, string privilegeName, out string resultMsg)
        {
            using (Process process = Process.GetProcessById(processId))
            {
                IntPtr token;
                if (!OpenProcessToken(process.Handle, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token))
                {
                    resultMsg = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                    return false;
                }

                try
                {
                    TOKEN_PRIVILEGES privileges = new TOKEN_PRIVILEGES { PrivilegeCount = 1, Attributes = SE_PRIVILEGE_ENABLED };
                    if (!LookupPrivilegeValue(null, privilegeName, out privileges.Luid))
                    {
                        resultMsg = new Win32Exception(Marshal.GetLastWin32Error()).Message;
                        return false;
                    }

                    // AdjustTokenPrivileges succeeds even when the token lacks the privilege; the
                    // last error then reads ERROR_NOT_ALL_ASSIGNED.
                    bool adjusted = AdjustTokenPrivileges(token, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero);
                    int error = Marshal.GetLastWin32Error();
                    if (!adjusted || error == ERROR_NOT_ALL_ASSIGNED)
                    {
                        resultMsg = new Win32Exception(error).Message;
                        return false;
                    }

                    resultMsg = string.Empty;
                    return true;
                }
                finally
                {
                    CloseHandle(token);
                }
            }
        }
    }
}
