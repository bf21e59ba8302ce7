/*
 * Exposes a subclass-supplied signed payload through the toolbox-file interface, with most of the
 * file metadata held as plain stored values that callers set. Buffer-size queries go to the
 * payload. When compression is on, the marshaled header size is added to the payload size. The
 * file timestamp comes from the payload and is converted to a time_t value. Encryption settings
 * read as zero and refuse writes unless a subclass overrides them. Disposal, or the finalizer if
 * Dispose is never called, frees an unmanaged buffer pointer when one is held.
 */
using System;
using Pritatro.Brivenex.Interop.DnldDll;
using System.Runtime.InteropServices;
using App.Integrity;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// This class implements the IMotToolboxFile3 that is used to write the message through the IMotPrimFile3
    /// If IMotUnitInfo3 is passed,then GetDownloadBufferSize will be called on IMotToolboxFile3
    /// objects held by this class
    /// </summary>
    public abstract class SecurityFile :
                        IMotToolboxFile3,
                        IDisposable
    {
        #region Fields
        /// <summary>
        /// Unmanaged buffer handle, where zero means nothing is allocated; ReleaseMemory resets it
        /// to zero after freeing.
        /// </summary>
        private IntPtr BufferPtr = IntPtr.Zero;
        private int compression;
        private string description;
        private int downloadOnce;
        private string fileName;
        private int flashID;
        private int hasFlashHeader;
        private int priority;
        private int supportedUnitVersion;




        #endregion Fields

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization, so the
        /// unmanaged buffer is still released.
        /// </summary>
        ~SecurityFile()
        {
            Dispose(false);
        }

        /// <summary>
        /// Every size and timestamp member reads this, so a subclass must have it ready before
        /// those members are called.
        /// </summary>
        internal abstract SignedPayloadBase Content
        {
            get;
        }



        #region IMotToolboxFile3 Members

        /// <summary>
        /// Returns the buffer size to hold the header and the security message
        /// </summary>
        /// <param name="pUnitInfo"></param>
        /// <param name="pBufferSize"></param>
        public void GetDownloadBufferSize(IMotUnitInfo pUnitInfo, ref int pBufferSize)
        {
            // The payload size is computed with the compression flag; when compressed, the
            // header's marshaled size is added, so a payload of 100 with a 16-byte header gives
            // 116.
            pBufferSize = Content.GetSize(IsCompressed);
            if (IsCompressed)
                pBufferSize = pBufferSize + Marshal.SizeOf(Content.Header);
        }


        /// <summary>
        /// Returns the uncompressed buffer size to hold the header and the security message
        /// </summary>
        /// <param name="pUnitInfo"></param>
        /// <param name="pBufferSize"></param>
        public void GetUncompDownloadBufferSize(IMotUnitInfo pUnitInfo, ref int pBufferSize)
        {
            // Unlike GetDownloadBufferSize, no header size is added here, though the compression
            // flag is still passed to the payload.
            pBufferSize = Content.GetUncompressedSize(IsCompressed);
        }


        /// <summary>
        /// Encryption settings report zero and throw on assignment; a subclass that supports
        /// encryption must override both accessors.
        /// </summary>
        public virtual int Encryption
        {
            get
            {
                return (0);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public virtual byte EncryptionPackage
        {
            get
            {
                return 0;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public virtual byte EncryptionType
        {
            get
            {
                return (0);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public int FileDateTime
        {
            get
            {
                // Utils.ToTimeT converts the payload's source timestamp, and the result is cast to
                // int to fit the interface.
                return (int)Utils.ToTimeT(Content.SourceTimestamp);
            }
        }

        public virtual string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        public int FlashID
        {
            get
            {
                return flashID;
            }
            set
            {
                flashID = value;
            }
        }

        /// <summary>
        /// Always reads as 1, and the setter discards any assigned value.
        /// </summary>
        public int GenerateControl
        {
            get
            {
                return 1;
            }
            set { }
        }

        public int HasFlashHeader
        {
            get
            {
                return hasFlashHeader;
            }
            set
            {
                hasFlashHeader = value;
            }
        }

        /// <summary>
        /// Priority is stored as int but handed back narrowed to short, through explicit accessor
        /// methods rather than a property.
        /// </summary>
        public short get_Priority()
        {
            return (short)priority;
        }

        public void set_Priority(int value)
        {
            priority = value;
        }

        public int SupportedUnitVersion
        {
            get
            {
                return supportedUnitVersion;
            }
            set
            {
                supportedUnitVersion = value;
            }
        }

        #endregion IMotToolboxFile3 Members

        #region IMotToolboxFile2 Members

        public int Compression
        {
            get
            {
                return compression;
            }
            set
            {
                compression = value;
            }
        }

        /// <summary>
        /// Any nonzero Compression value counts as compressed, and this flag decides whether header
        /// bytes are added in GetDownloadBufferSize.
        /// </summary>
        public bool IsCompressed
        {
            get
            {
                //if compression values is NONE then it is not compressed
                return (Compression != 0);
            }
        }

        public virtual string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public int DownloadOnce
        {
            get
            {
                return downloadOnce;
            }
            set
            {
                downloadOnce = value;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Release memory allocated for a pointer
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after an explicit release so the finalizer does not run a
            // second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Release memory allocated for a pointer
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The same release runs on both paths because only unmanaged memory is freed, which is
            // valid during finalization.
            ReleaseMemory();
        }

        private void ReleaseMemory()
        {
            //free the IntPtr if it exists
            if (BufferPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(BufferPtr);
                // Resetting the handle makes repeated calls skip the free, so the same memory is
                // never released twice.
                BufferPtr = IntPtr.Zero;
            }
        }

        #endregion
    }

}
