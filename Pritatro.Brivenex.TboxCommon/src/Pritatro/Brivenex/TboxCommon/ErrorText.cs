using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon
{
    public static class ErrorText
    {
        static readonly string logFileName = Path.Combine(Application.StartupPath, "AceErrors.log");

        /// <summary>
        /// Gets the facility name with no position
        /// </summary>
        /// <param name="facility">The facility.</param>
        /// <returns></returns>
        public static string GetFacilityName(Facility facility)
        {
            switch (facility)
            {
                case Facility.ACETCP:
                    return "ACETCP";
                case Facility.AceLib:
                    return "AceLib";
                case Facility.IncrementalHistory:
                    return "AceIH";
                case Facility.LogFilter:
                    return "AceLog";
                case Facility.Recovery:
                    return "AceRecovery";
                case Facility.DebugSupport:
                    return "DebugSupport";
                case Facility.Reporting:
                    return "AceReport";
                case Facility.Aux:
                    return "Aux";
                case Facility.Archive:
                    return "Archive";
                case Facility.TestSuite:
                    return "AceTestSuite";
                case Facility.Anomaly:
                    return "AceAnomaly";
                default:
                    // An unknown facility is returned as hexadecimal, for example 0x4A gives "4A".
                    // Zero returns null, so callers must allow for no name.
                    if (facility != 0)
                    {
                        return facility.ToString("X");
                    }
                    return null;
            }
        }

        public static Facility GetFacility(COMException comex)
        {
            // Takes the 13-bit facility field, bits 16 to 28, of the HRESULT. For example,
            // 0x80AB0001 gives 0xAB.
            return (Facility)((comex.ErrorCode >> 16) & 0x1fff);
        }

        /// <summary>
        /// Output text or exception information to log file in the application's working directory.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public static void OutLog(Exception ex)
        {
            OutLog(ex.Message, ex);
        }

        /// <summary>
        /// Output text or exception information to log file in the application's working directory.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public static void OutLog(string msg)
        {
            OutLog(msg, null);
        }

        /// <summary>
        /// Output text or exception information to log file in the application's working directory.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="ex">The exception.</param>
        public static void OutLog(string msg, Exception ex)
        {
            try
            {
                using (FileStream fs = new FileStream(logFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
                {
                    // This is a cap of 512000 bytes. It is checked only before each write, so one
                    // entry can push the file past it.
                    const long MAXLEN = 1024 * 500;
                    if (fs.Length > MAXLEN)
                    {
                        // A file that has grown too long is emptied instead of trimmed, so all
                        // earlier entries are lost.
                        fs.SetLength(0); //もう長すぎる。一旦ゼロに平坦化する。
                    }
                    // FileMode.OpenOrCreate opens at offset 0, so without this seek new text would
                    // overwrite the start of the file.
                    long pos = fs.Seek(0, SeekOrigin.End);
                    // The writer is never disposed. Only the Flush below pushes the text out
                    // before the using block closes the stream.
                    StreamWriter sw = new StreamWriter(fs);
                    if (ex == null)
                    {
                        sw.WriteLine(
@"--
{0}
{1}
", DateTime.Now, msg);
                    }
                    else
                    {
                        // The exception message is left out when it equals msg, so OutLog(ex) does
                        // not print it twice. Stack trace lines get a leading space after each
                        // newline.
                        sw.WriteLine(
@"--
{0} {1}
{2}
{3}{4}
{5}
", DateTime.Now, ex.GetType().Name, msg, ex.Message == msg ? "" : ex.Message + "\r\n", ex.StackTrace == null ? "" : ex.StackTrace.Replace("\n", "\n "));
                        if (ex.InnerException != null)
                        {
                            sw.WriteLine(
@"Inner Exception
{0} {1}
{2}
", ex.InnerException.GetType().Name, ex.InnerException.Message, ex.InnerException.StackTrace == null ? "" : ex.InnerException.StackTrace.Replace("\n", "\n "));
                        }
                    }

                    sw.Flush();
                }

            }
            catch
            {
                //Just ignore any error
            }

        }

        /// <summary>
        /// Gets the error message associated to the code which is returned from last call of win32 API <c>Marshal.GetLastWin32Error</c>.
        /// </summary>
        /// <param name="lastErr">Last error.</param>
        /// <param name="moduleName">Name of the module. It corresponds to the actual module name in the process, but it must be dll.</param>
        /// <returns>The corresponding system message. Or given <paramref name="moduleName"/> is invalid, returns empty string.</returns>
        public static string GetErrorMessage(int lastErr, string moduleName)
        {
            // Receives a buffer from FormatMessage because of FORMAT_MESSAGE_ALLOCATE_BUFFER. It
            // is read only when a call succeeds.
            IntPtr buff;
            string ret = "";
            int flag = WinAPI.FORMAT_MESSAGE_ALLOCATE_BUFFER | WinAPI.FORMAT_MESSAGE_IGNORE_INSERTS;
            const int DEFAULT_LANGUAGE = 0;
            IntPtr hModule = IntPtr.Zero;

            if (moduleName == null)
            {
                //Find system message.
                //System.ComponentModel.Win32Exception returns strange message for Ace errors.
                //We have to set FACILITY so that the message is for system.
                int facility = (lastErr >> 16) & 0x1FFF;

                //If the severity is not failed or the facility is not defined as Ace facility...
                // 00010001-0002ffff : System
                // 000b0064-000b00ff : msms Error Codes
                // 00a40001          : mssms
                // 803a00c9          : TMF
                // 8002807a          : Tabmon.Dll
                if ((lastErr & 0x80000000) == 0 || facility < (int)Facility.ACETCP || Enum.IsDefined(typeof(Facility), facility) == false)
                {
                    flag |= WinAPI.FORMAT_MESSAGE_FROM_SYSTEM;
                }
            }
            else
            {
                flag |= WinAPI.FORMAT_MESSAGE_FROM_HMODULE;
                hModule = WinAPI.LoadLibraryAsDataFile(moduleName);
                if (hModule == IntPtr.Zero)
                {
                    IntPtr lpFilePart = WinAPI.SearchPath(moduleName);
                    hModule = WinAPI.LoadLibraryAsDataFile(moduleName);
                }
            }
            //For CATCH_ALL_HRESULT_ERROR, facility and code are fetched.
            //For AceError, first try as HRESULT, and retry as ChnAceId.
            //If both cause error, return empty string.
            if (WinAPI.FormatMessage(flag, hModule, lastErr, DEFAULT_LANGUAGE, out buff, 0, IntPtr.Zero) != 0 ||
                WinAPI.FormatMessage(flag, hModule, lastErr | 0x40000000, DEFAULT_LANGUAGE, out buff, 0, IntPtr.Zero) != 0)
            {
                ret = Marshal.PtrToStringUni(buff);
                // The buffer comes from FormatMessage, so freeing it with FreeHGlobal relies on
                // HGLOBAL and LocalAlloc memory being the same on Win32.
                Marshal.FreeHGlobal(buff);
            }
            return ret;
        }
    }
}
