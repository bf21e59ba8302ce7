/*
 * Builds a zip archive by calling the native zip32.dll library through P/Invoke. Add first
 * registers a table of callbacks with ZpInit, then passes an options struct to ZpSetOptions, and
 * finally hands the file list to ZpArchive. The native side calls back through the delegates
 * during archiving, so they must stay reachable until ZpArchive returns. A non-zero result from
 * ZpArchive becomes a ZipException carrying the code.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pritatro.Brivenex.TboxCommon
{
    public static class Zip
    {
        [Flags]
        public enum Flags
        {
            None        = 0,
            /// <summary>
            /// Setting this flag clears ExcludeDirectories, so directory entries are included.
            /// </summary>
            Directories = 1
        }

        /// <summary>
        /// These delegates are marshalled as function pointers inside ZipUserFunctions, and their
        /// signatures must match what the native library calls.
        /// </summary>
        private delegate int PrintCallback(ref ZipBuffer m, uint x);
        private delegate short CommentCallback(ref ZipBuffer m);
        private delegate short ReplaceCallback(ref ZipBuffer p, int n, ref ZipBuffer m, ref ZipBuffer name);
        private delegate int ServiceCallback(ref ZipBuffer m, uint x);

        /// <summary>
        /// Marshals as an inline 4096-byte array rather than a pointer.
        /// </summary>
        private struct ZipBuffer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096, ArraySubType = UnmanagedType.U1)]
            public byte[] Buffer;
        }

        /// <summary>
        /// Field order sets the native layout, so Print, Comment, Replace and Service must stay in
        /// this sequence.
        /// </summary>
        private struct ZipUserFunctions
        {
            public PrintCallback Print;
            public CommentCallback Comment;
            public ReplaceCallback Replace;
            public ServiceCallback Service;
        }

        /// <summary>
        /// Sequential layout as well, so field order and types must match the native struct. Any
        /// field Add leaves unset goes across as zero or null.
        /// </summary>
        private struct ZipOptions
        {
            [MarshalAs(UnmanagedType.LPTStr)]
            public string RootDirectory;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string TempDirectory;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string Password;
            public int Suffixes;
            public int Encrypt;
            public int SystemFiles;
            public int Volume;
            public int Extra;
            public int NoDirectoryEntries;
            public int ExcludeDate;
            public int IncludeDate;
            public int Verbose;
            public int Quiet;
            public int CrlfToLf;
            public int LfToCrlf;
            public int JunkDirectories;
            public int ExcludeDirectories;
            public int Grow;
            public int Force;
            public int Move;
            public int DeleteEntries;
            public int Update;
            public int Freshen;
            public int JunkSfx;
            public int LatestTime;
            public int CommentPresent;
            public int Offsets;
            public int Privilege;
            public int EncryptionMethod;
            public int Recurse;
            public int SizeLimit;
            public byte Level;
        }

        [DllImport("zip32.dll", SetLastError = true)]
        static extern int ZpInit(ref ZipUserFunctions userFunctions);
        [DllImport("zip32.dll", SetLastError = true)]
        static extern int ZpSetOptions(ref ZipOptions options);
        [DllImport("zip32.dll", SetLastError = true)]
        static extern int ZpArchive(int FilesToCompress, string ZipFile, string[] FileList);

        public static void Add(string zipFile, string[] fileList, string comment = null, Encoding encoding = null, Flags flags = Flags.None)
        {
            // Print and Replace return 0. Without a comment, the Comment callback returns 1 and
            // writes nothing.
            var callbacks = new ZipUserFunctions
            {
                Print = (ref ZipBuffer m, uint x) => 0,
                Replace = (ref ZipBuffer p, int n, ref ZipBuffer m, ref ZipBuffer name) => 0,
                Comment = comment != null
                    ? (CommentCallback)((ref ZipBuffer m) =>
                    {
                        // Zeroing first leaves zero bytes after the encoded comment. If the
                        // encoded comment needs more than 4096 bytes, GetBytes throws
                        // ArgumentException.
                        Array.Clear(m.Buffer, 0, m.Buffer.Length);
                        (encoding ?? Encoding.UTF8).GetBytes(comment, 0, comment.Length, m.Buffer, 0);
                        return 0;
                    })
                    : (ref ZipBuffer m) => 1
            };
            var ret = ZpInit(ref callbacks);

            // ExcludeDirectories is the inverse of the Directories flag, and CommentPresent
            // mirrors whether a comment was passed.
            var options = new ZipOptions
            {
                ExcludeDirectories = ((flags & Flags.Directories) == Flags.Directories) ? 0 : 1,
                Level = 54,
                CommentPresent = comment != null ? 1 : 0
            };
            ret = ZpSetOptions(ref options);
            // The count comes from fileList.Length, so a null list throws before any native
            // archiving starts.
            ret = ZpArchive(fileList.Length, zipFile, fileList);
            // Keeps the delegates held by callbacks reachable until after ZpArchive returns, so
            // the collector cannot free them while native code may still call through them.
            GC.KeepAlive(callbacks);
            if (ret != 0) throw new ZipException(ret);
        }
    }
    
    /// <summary>
    /// The message is "Zip error: " followed by the code, so code 5 gives "Zip error: 5".
    /// </summary>
    public sealed class ZipException : Exception
    {
        // Initializes a new instance of the ZipException class.
        public ZipException(int code) : base("Zip error: " + code) {}
    }
}
