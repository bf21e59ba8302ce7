/*
 * Defines PLC-side enumerations: board types numbered from 0, feature identifiers with explicit
 * numbers from 98 to 119, and the gateway redundancy state.
 */
namespace Pritatro.Brivenex.TboxCommon
{
    /////////////////////////////////////////////////////////////////////////
    // enum AceBoardType
    public enum AceBoardType
    {
        /// <summary>
        /// UNKNOWN is 0, the default of an unassigned enum field, so a board type that is never set
        /// reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        LT,
        LT_PLUS,
        MID,
        HT,
        IO
    }

    public enum AceFeatures
    {
        /// <summary>
        /// Every feature number is written out, and they run without gaps from 98 to 119, so
        /// reordering the lines changes no value.
        /// </summary>
        BURN2K = 98,
        IPCNVTBL_V2 = 99,
        IPCNVTBL_NAMES = 100,
        ACE_ETHERNET2_SUPPORT = 101,
        ACE_USB1_SUPPORT = 102,
        ACE_USB2_SUPPORT = 103,
        ACE_USB11_SUPPORT = 104,
        LOGGERS_EXTD_PRTCL_SUPPORT = 105,
        ACE_FILE_INFO_V2_SUPPORT = 106,
        FIELD_VIEW_SUPPORT = 107,
        MAIN_BACKUP_PS_SUPPORT = 108,
        MOS_M_EXTERNAL_CRC_SUPPORT = 109,
        ACE_CFI_INFO_V2_SUPPORT = 110,
        ACE_DO_RELAY_PS_SUPPORT = 111,
        ACE_EXPANSION_CPU_DATA_SUPPORT = 112,
        ACE_MODBUS_MASTER_SUPPORT = 113,
        ACE_EXTENDED_CPU_DATA_SUPPORT = 114,
        ACE_TIMETAG_DATA_V2_SUPPORT = 115,
        ACE_CONF_EXPANSION_SUPPORT = 116,
        MICRO_CONF_MIX_IO_SUPPORT = 117,
        REDUNDANCY_SUPPORT = 118,
        SECURITY_SUPPORT = 119
    }

    /////////////////////////////////////////////////////////////////////////
    // enum AceGwRedundancyState
    public enum AceGwRedundancyState
    {
        STAND_ALONE = 0,   // no redundancy
        GW1,               // BRIVENEX-L gateway active
        GW2,               // Redundant gateway active
    };
}
