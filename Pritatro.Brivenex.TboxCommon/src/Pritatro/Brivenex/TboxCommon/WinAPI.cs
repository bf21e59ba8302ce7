using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Windows calls used to read message texts from system and module message tables.
    /// </summary>
    internal static class WinAPI
    {
        internal const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x0100;
        internal const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x0200;
        internal const int FORMAT_MESSAGE_FROM_HMODULE = 0x0800;
        internal const int FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
        private const int LOAD_LIBRARY_AS_DATAFILE = 0x0002;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int FormatMessage(int flags, IntPtr source, int messageId, int languageId,
            out IntPtr buffer, int size, IntPtr arguments);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, int flags);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int SearchPath(string path, string fileName, string extension, int bufferLength,
            StringBuilder buffer, out IntPtr filePart);

        internal static IntPtr LoadLibraryAsDataFile(string moduleName)
        {
            return LoadLibraryEx(moduleName, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE);
        }

        /// <summary>
        /// Searches the module along the system search path; returns the file-name part of the
        /// path found, or zero.
        /// </summary>
        internal static IntPtr SearchPath(string moduleName)
        {
            var buffer = new StringBuilder(260);
            IntPtr filePart;
            return SearchPath(null, moduleName, null, buffer.Capacity, buffer, out filePart) == 0 ? IntPtr.Zero : filePart;
        }
    }

    /// <summary>
    /// Window message numbers.
    /// </summary>
    internal static class Native
    {
        internal enum WindowMessages : uint
        {
            WM_PASTE = 0x0302
        }
    }
}
