/*
 * Holds defaults and limits for communication and database settings. One-member enums carry the
 * default timeout, burst, retry, buffer size and logical channel count. A flags enum marks
 * attributes of configuration parameters, and a struct of constants gives category bounds, table
 * limits and error codes.
 */
using System;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    /////////////////////////////////////////////////////////////////////////
    // enum DefaultTimeoutLimits
    public enum DefaultTimeoutLimits
    {
        ValueNumber = 50
    }

    /////////////////////////////////////////////////////////////////////////
    // enum DefaultTxBurstLimits
    public enum DefaultTxBurstLimits
    {
        ValueNumber = 4
    }

    /////////////////////////////////////////////////////////////////////////
    // enum DefaultRetriesLimits
    public enum DefaultRetriesLimits
    {
        ValueNumber = 4
    }

    /////////////////////////////////////////////////////////////////////////
    // enum DefaultBufferSizeLimits
    public enum DefaultBufferSizeLimits
    {
        /// <summary>
        /// Taken from BufferSizeLimits.MinimalValue, so the default is 160 and follows that lower
        /// limit if it changes.
        /// </summary>
        ValueNumber = (int)BufferSizeLimits.MinimalValue
    }
    /////////////////////////////////////////////////////////////////////////
    // enum DefaultLogicalChannelsNumber
    public enum DefaultLogicalChannelsNumber
    {
        ValueNumber = 5
    }   

    /////////////////////////////////////////////////////////////////////////
    // enum BufferSizeLimits
    public enum BufferSizeLimits
    {
        MinimalValue = 160,         // lower limit for resource OT APP32 buffer
        MaximalValue = 2000         // upper limit for resource OT APP32 buffer
    }

    /// <summary>
    /// Each flag is a distinct power of two, so flags combine with | and are tested with &amp;; for
    /// example USER | ADV is 0x5 and HEX_FORMAT | ALLOW_EMPTY is 0x11000.
    /// </summary>
    [Flags]
    public enum ConfigFlags { USER=0x1, CONST=0x2, 
        ADV=0x4, ADVPLUS=0X8, FORCE=0x10, 
        MANDAT = 0x20, HIDE = 0x40,
        IPADDR = 0x80, OFFS_CTRL = 0x100, 
        DISABLE = 0x200, IPGATWY = 0x400, IPMASK = 0x800,
        HEX_FORMAT = 0x1000, OPTIMIZE = 0x2000,
        FIRST_DIGIT = 0x4000, UPTO_3_IPS = 0x8000,
        ALLOW_EMPTY = 0x10000 };

    /////////////////////////////////////////////////////////////////////////
    // struct DatabaseDefs
    public struct DatabaseDefs
    {
        public const int EndOfUserCat       = 126;
        public const int EndOfConstCat      = 217;
        public const int MaxRowCount        = 250;
        public const int MaxIndexCount      = 100;

        /// <summary>
        /// The unchecked casts keep the bit patterns of these 32-bit values, whose top bit is set,
        /// so each constant is a negative int.
        /// </summary>
        public const int NameManagerError   = unchecked((int)0xC226FFA4);
        public const int ObjectNotInitError = unchecked((int)0xC230FFBA);
        public const int ParentUndefError   = unchecked((int)0xC230FFD6);
    }

    /////////////////////////////////////////////////////////////////////////
    // enum DatabaseType
    public enum DatabaseType
    {
        PRG_DBASE_TYPE = 1,
        OUT_DBASE_TYPE,
        ACE_DBASE_TYPE
    }

}
