/*
 * Defines the download helper's result codes as int constants. There is one success value and a
 * run of error values that share the high word 0x80ff and count up by one in the low word, from
 * 0x0001 to 0x0023.
 */
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    // Download helper error codes
    public struct DownloadHelperErrors
    {
        // Used when returning result values
        public const int NoError    = 0xff0000;

        /// <summary>
        /// The unchecked casts keep the 32-bit patterns, so with the top bit set each error code is
        /// a negative int. NoError, 0xff0000, has the top bit clear and is positive, so a sign test
        /// separates it from every error code here.
        /// </summary>
        public const int ERR_UNKNOWN_ERROR          = unchecked((int)0x80ff0001);
        public const int ERR_USER_ABORTED           = unchecked((int)0x80ff0002);


        /// <summary>
        /// No two constants share a value, so a returned code maps back to exactly one name.
        /// </summary>
        public const int ERR_TOOLBOX_INI            = unchecked((int)0x80ff0003);
        public const int ERR_DB_PATH                = unchecked((int)0x80ff0004);
        public const int ERR_OPEN_DB                = unchecked((int)0x80ff0005);
        public const int ERR_CREATE_OBJ             = unchecked((int)0x80ff0006);

        public const int ERR_DNLD_BUSY              = unchecked((int)0x80ff0007);
        public const int ERR_WORK_THREAD            = unchecked((int)0x80ff0008);

        public const int ERR_INI_WRITE              = unchecked((int)0x80ff0009);

        public const int ERR_SESSION_GET_PARAM      = unchecked((int)0x80ff000a);
        public const int ERR_FILE_GET_PARAM         = unchecked((int)0x80ff000b);
        public const int ERR_FILE_LOCATE            = unchecked((int)0x80ff000c);
        public const int ERR_ALREADY_INIT           = unchecked((int)0x80ff000d);
        public const int ERR_STRING_NOT_FOUND       = unchecked((int)0x80ff000e);

        public const int ERR_CONNECT_FAILED         = unchecked((int)0x80ff000f);
        public const int ERR_GET_VERSION            = unchecked((int)0x80ff0010);
        public const int ERR_GET_APP_CRC            = unchecked((int)0x80ff0011);
        public const int ERR_INIT_UNIT_TYPE         = unchecked((int)0x80ff0012);

        public const int ERR_NOT_INIT               = unchecked((int)0x80ff0013);
        public const int ERR_CHANNEL_IS_OPEN        = unchecked((int)0x80ff0014);

        /// <summary>
        /// The low word gives a code's place in the run; for example ERR_SET_LINK_ID is 0x80ff0017,
        /// low word 0x17, the twenty-third error.
        /// </summary>
        public const int ERR_MDLC_CONNECT           = unchecked((int)0x80ff0015);
        public const int ERR_OPEN_CHANNEL           = unchecked((int)0x80ff0016);
        public const int ERR_SET_LINK_ID            = unchecked((int)0x80ff0017);
        public const int ERR_CALL_APPL              = unchecked((int)0x80ff0018);
        public const int ERR_SEND_STRUCT            = unchecked((int)0x80ff0019);
        public const int ERR_END_MESSAGE            = unchecked((int)0x80ff001a);


        public const int ERR_FILE_NOT_EXIST         = unchecked((int)0x80ff001b);
        public const int ERR_SYS_EXTENTION          = unchecked((int)0x80ff001c);
        public const int ERR_CONFIG_EXTENTION       = unchecked((int)0x80ff001d);
        public const int ERR_APPL_EXTENTION         = unchecked((int)0x80ff001e);
        public const int ERR_FILE_OPEN              = unchecked((int)0x80ff001f);
        public const int ERR_FILE_READ              = unchecked((int)0x80ff0020);

        public const int ERR_PASSWORD_ERROR         = unchecked((int)0x80ff0021);
        /// <summary>
        /// These two end the run at 0x80ff0023, so the next unused value in the sequence is
        /// 0x80ff0024.
        /// </summary>
        public const int ERR_DNLHELP_UNIT_DOES_NOT_SUPPORT         = unchecked((int)0x80ff0022);
        public const int ERR_DNLHELP_BOOTSTRAP		= unchecked((int)0x80ff0023);
    }
}
