/*
 * Gathers the communication driver's result codes and fixed sizes as constants in one struct. The
 * result codes are all negative and grouped: general driver and session results, system file
 * update progress, state diagnostics and login status. The remaining constants give the time tag
 * string commands, buffer and field lengths, and the character offsets of date and time fields.
 */
using System;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    // Communication driver error codes
    public struct CommDrv
    {
        /// <summary>
        /// Each code is a distinct negative int, so a result matches at most one constant by
        /// equality; -1 and -11 are not assigned to any constant here.
        /// </summary>
        public const int DRIVER_NOT_RUNNING     =  -2;
        public const int OPEN_CHANNEL_ERROR     =  -3;
        public const int SET_LINK_ID_ERROR      =  -4;
        public const int CALL_APPL_ERROR        =  -5;
        public const int SEND_STRUCT_ERROR      =  -6;
        public const int END_MSG_ERROR          =  -7;
        /// <summary>
        /// END_SESSION_SUCCESS is negative like the failures, so a plain "result &lt; 0" test
        /// counts it among them.
        /// </summary>
        public const int END_SESSION_SUCCESS    =  -8;
        public const int LAST_ABORTED           =  -9;
        public const int PASSWORD_ABORTED       = -10;
        public const int ABORTED                = -12;
        public const int LENGTH_ERROR           = -13;
        public const int DECODE_ERROR           = -14;
        public const int APP_TYPE_ERROR         = -15;
        public const int DATE_ERROR             = -16;
        public const int INIT_ERROR             = -17;
        public const int INI_ERROR              = -18;
        public const int COMBLIST_ERROR         = -19;
        public const int READ_ERROR             = -20;
        public const int THREAD_ERROR           = -21;
        public const int BUSY_ERROR             = -22;
        public const int BSTR_ERROR             = -23;
        public const int THREAD_TEMINATED       = -24;
        public const int CLIENT_NOT_FOUND       = -25;
        public const int TYPE_ERROR             = -26;
        public const int CHANNEL_BUSY           = -27;
        public const int OPEN_FILE_ERROR        = -28;

        // window destroyed - kill this thread
        public const int WIN_DESTROYED_EXIT     = -29;

        // next define are valid for system files update
        public const int INIT_COMPLETE          = -30;
        public const int INIT_STARTED           = -31;

        // Error codes for state diagnostics window
        public const int FIRST_LINE             = -100;
        public const int TIME_TAG_CODE          = -101;

        public const int DIAG_DVC_NOT_EXIST     = -102;
        public const int DIAG_DVC_ERR_LEVEL     = -103;
        public const int DIAG_DVC_DATA_INVALID  = -104;
        public const int DIAG_DVC_ERR_LENGTH    = -105;
        public const int DIAG_DVC_ERR_TYPE      = -106;
        public const int DIAG_UNKNOWN_ERR       = -107;
        /// <summary>
        /// No-errors is reported by this negative code, not by zero.
        /// </summary>
        public const int ERR_NO_ERRORS          = -108;

        // Error codes for detecting login status
        public const int ERR_PASSWORD           = -109;
        public const int ERR_BAD_COMM           = -110;
        public const int ERR_LAST_ABORTED       = -111;
        public const int ERR_DECODE             = -112;

        // Time Tag commands
        public const String TIME_TAG_READ       = "Read";
        public const String TIME_TAG_CLEAR      = "Clear";
        
        public const int FILE_PREFIX_LEN         = 10;
        public const int FILE_TIME_STR_LEN       = 50;
        public const int MAX_APPS                = 10;
        public const int MAX_FILE_RETRIES        = 10;
        public const int LINK_LENGTH             = 11;
        public const int MESSAGE_LENGTH          = (2 * 1024);

        // header size depends on actual data in the structure
        public const int HEADER_SIZE             = 144;

        /// <summary>
        /// With LINK_LENGTH at 11 this evaluates to 13, leaving room for the two extra characters
        /// after the link text.
        /// </summary>
        public const int LINK_STR_LEN            = (LINK_LENGTH + 2); // includes trailing '0' and ' '

        public const int DEVICE_LEN              = 40;
        public const int APP_TYPE_LEN            = 4;

        // time and date fields - offset for current line
        public const int DAY_OFFSET              = 0;
        /// <summary>
        /// Day, month and year start three characters apart. Hour starts four after the year, and
        /// minute three after the hour, so each field is read from its fixed offset in the current
        /// line.
        /// </summary>
        public const int MONTH_OFFSET            = 3;
        public const int YEAR_OFFSET             = 6;
        public const int HOUR_OFFSET             = 10;
        public const int MINUTE_OFFSET           = 13;

        /// <summary>
        /// 31 is 0x1F, the five low bits, so masking with it keeps 0 to 31, which covers every
        /// day-of-month value.
        /// </summary>
        public const int DAY_MONTH_MASK          = 31;

    }
}
