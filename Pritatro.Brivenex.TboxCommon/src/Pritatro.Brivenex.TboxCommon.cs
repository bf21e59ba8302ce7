/*
 * Declares the shared numeric codes, bound pairs and configuration key strings used across the
 * program. They come as enums, as field-less structs that hold int constants, and as static
 * classes that hold string constants. Nothing here has methods or mutable state, so there is no
 * call order to keep, and every value is a compile-time constant. Const and enum values are copied
 * into the code that uses them when that code is compiled, so a changed value reaches other
 * assemblies only once they are rebuilt. Several groups reuse one number under two names, and the
 * Flags-marked enums combine with bitwise OR, so the chosen values matter more than declaration
 * order.
 */
namespace Pritatro.Brivenex.TboxCommon {
    using System;
    
    
    /// <summary>
    /// Binary serialization stores an enum by its numeric value, so renumbering a member changes
    /// how saved data reads back, while reordering the declarations does not.
    /// </summary>
    [System.Serializable()]
    public enum Facility {
        
        DNLDLL = 101,
        
        TBXFILES = 102,
        
        KERNDLL = 103,
        
        WDOWNLDR = 104,
        
        LOGGERS = 105,
        
        W32HELP = 106,
        
        LICENCE = 107,
        
        APLMON32 = 108,
        
        TBXFMT32 = 109,
        
        RUNGMNTR = 110,
        
        BSSRV = 111,
        
        RTUMON = 112,
        
        MDLCSERVER = 113,
        
        MDLCCENTER = 114,
        
        MDLCCONFIG = 115,
        
        MDLCPING = 116,
        
        MDLCKINDEX = 117,
        
        FILEHNDL = 118,
        
        RUNG_CORE = 119,
        
        TABMON = 120,
        
        OPC_SERVER = 121,
        
        SYMBOLS = 122,
        
        ITBOXDB32 = 123,
        
        SITECONF = 124,
        
        HWTEST = 125,
        
        UNITTYPE = 126,
        
        /// <summary>
        /// Numbers 127 and 132 have no member, so the run from DNLDLL = 101 to GENERAL_COMM = 133
        /// has two gaps.
        /// </summary>
        HARDWARE_TEST = 128,
        
        HARDWARE_TEST_EX = 129,
        
        CRASH_LOGGER = 130,
        
        AGAUPL = 131,
        
        GENERAL_COMM = 133,
        
        TBOXDB32 = 550,
        
        /// <summary>
        /// The members from 1536 to 1540 are declared in the order 1536, 1540, 1539, 1538, 1537;
        /// Enum.GetValues returns members sorted by value, not in this layout.
        /// </summary>
        TBOX_COMMON = 1536,
        
        TBIOLN32 = 1540,
        
        RUNG_MONITOR = 1539,
        
        RUNG_EDITOR = 1538,
        
        COMPILER = 1537,
        
        DBHNDL = 560,
        
        IOSTATE = 570,
        
        DB_NAMES_MNGR = 700,
        
        /// <summary>
        /// At 3, STORAGE is the lowest Facility value, well below the 101 where the first run
        /// starts.
        /// </summary>
        STORAGE = 3,
        
        /// <summary>
        /// Facilities of the Ace units, named by ErrorText. Their codes are this build's own, in a
        /// free block above every other member; ACETCP must stay the lowest of them.
        /// </summary>
        ACETCP = 1792,
        
        /// <summary>
        /// The Ace codes run without a gap from ACETCP = 1792 to Anomaly = 1802, and the highest
        /// member outside them is 1540, so a further Ace facility can take 1803 without a clash.
        /// </summary>
        AceLib = 1793,
        
        IncrementalHistory = 1794,
        
        LogFilter = 1795,
        
        Recovery = 1796,
        
        DebugSupport = 1797,
        
        Reporting = 1798,
        
        Aux = 1799,
        
        Archive = 1800,
        
        TestSuite = 1801,
        
        Anomaly = 1802,
    }
    
    /// <summary>
    /// A field-less struct used only to hold constants: HEADER_SIZE is read as FlashDB.HEADER_SIZE,
    /// and an instance of the struct carries no data.
    /// </summary>
    public struct FlashDB {
        
        public const int HEADER_SIZE = 76;
    }
    
    /// <summary>
    /// Ids are plain int constants rather than an enum, so they mix freely with any int, and some
    /// share a value: USER_C_NORESET and SNMPCNFG are both 34, GW_RESERVE1 and IPGW_HOST_TABLE both
    /// 15, SECURITY_FIRST_ID and CRYPTO_MODULE both 180, MAX_USE_FILE_IDS and
    /// ACE1000_FIRST_PACKAGE_ID both 220. A switch cannot carry two case labels with the same
    /// constant, so only one name of each pair can appear as a case.
    /// </summary>
    public struct FlashID {
        
        /// <summary>
        /// INVALID_ID (0xFFFF, 65535), ALL_BLOCK_ID (0xFFFE, 65534) and KERNEL_FILE_ID (65533,
        /// 0xFFFD) take the top three values of the unsigned 16-bit range, above every other id
        /// here, the next highest being 501.
        /// </summary>
        public const int INVALID_ID = 0xFFFF;
        
        public const int ALL_BLOCK_ID = 0xFFFE;
        
        public const int RUNG_ID = 0;
        
        public const int NETW_CONFIG_ID = 1;
        
        public const int TOPLC_1 = 2;
        
        public const int TOPLC_2 = 3;
        
        public const int TOPLC_3 = 4;
        
        public const int TOMASTER_1 = 5;
        
        public const int TOMASTER_2 = 6;
        
        public const int TOMASTER_3 = 7;
        
        public const int PHONEBK = 8;
        
        public const int SITES_TABLE = 9;
        
        public const int C_APPLIC = 10;
        
        public const int SOURCE_APPL = 11;
        
        public const int TCPIP_ID = 13;
        
        public const int GATEWAY_ID = 14;
        
        public const int GW_RESERVE1 = 15;
        
        public const int GW_RESERVE2 = 16;
        
        public const int SYBIMAGE = 17;
        
        public const int SYBIMAGE_RTU = 18;
        
        public const int SYBIMAGE_MCPM_RTU = 19;
        
        public const int SCH_ROOT = 20;
        
        public const int SCH_TRGR_0 = 21;
        
        public const int SCH_TRGR_1 = 22;
        
        public const int SCH_OP_0 = 23;
        
        public const int MCPM_PARAM = 24;
        
        public const int MCPM_RESERVED = 25;
        
        public const int DSP_CODE = 26;
        
        public const int DSP_DATA = 27;
        
        public const int JEDI_CONF_CHNLS = 28;
        
        public const int USER_C_PARAM = 29;
        
        public const int CONFIG_ID = 30;
        
        public const int NM_C_PARAM = 31;
        
        public const int IPCONVTABLE = 32;
        
        public const int X25SITETABLE = 33;
        
        public const int USER_C_NORESET = 34;
        
        public const int SNMPCNFG = 34;
        
        public const int NM_PROJECT = 35;
        
        public const int RDLAPMODEMID = 36;
        
        public const int IMAP27CONVTABLE = 37;
        
        public const int NTPCONFIG = 38;
        
        public const int WEBSRV_APPL_SECURITY = 39;
        
        public const int IPMODMFILE = 40;
        
        public const int NM_FTR = 41;
        
        public const int STDMODMFILE_1 = 42;
        
        public const int STDMODMFILE_2 = 43;
        
        public const int STDMODMFILE_3 = 44;
        
        public const int ENCRYPTION_ID = 45;
        
        public const int USER_LOG_ID = 48;
        
        public const int STDMODMFILE_4 = 49;
        
        public const int IOFPGA = 50;
        
        public const int IOPDV = 51;
        
        public const int PLCCFG = 52;
        
        public const int ACE_CONFIG_TEMP = 53;
        
        public const int ACE_CONFIG_TEST = 54;
        
        public const int LOG_FLASH = 55;
        
        public const int NETW_SOURCE_ID = 56;        
        
        public const int SITE_SOURCE_ID = 57;
        
        public const int FPGA_CODE_FILE_ID = 58;
        
        public const int DYNAMIC_IPCONVTABLE = 60;
        
        public const int DFLT_CONF = 98;
        
        /// <summary>
        /// Starts the run 180 to 192 declared below and has the same value as CRYPTO_MODULE, so
        /// SECURITY_FIRST_ID == CRYPTO_MODULE holds.
        /// </summary>
        public const int SECURITY_FIRST_ID = 180;
        
        public const int CRYPTO_MODULE = 180;
        
        public const int SECURITY_LOGGER = 181;
        
        public const int SECURITY_LOGGER_FLAGS = 182;
        
        public const int SECURITY_POLICY = 183;
        
        public const int SECURITY_POLICY_TMP = 184;
        
        public const int SECURITY_POLICY_TEST = 185;
        
        public const int SECURITY_NS_SITES = 186;
        
        public const int SECURITY_USERS = 187;
        
        public const int SECURITY_KEYS = 188;
        
        public const int SECURITY_KEYS_PRIVATE_FILE = 189;
        
        public const int WHITELISTING = 190;
        
        public const int WHITELISTING_INVALID_FILE = 191;
        
        public const int SECURITY_LOGGER_SEVERITY = 192;
        
        /// <summary>
        /// Equals ACE1000_FIRST_PACKAGE_ID; the ACE1000 ids 210 to 217 lie below it, while
        /// ACE1000_BUNDLE and later ids (290 to 296, and 500 and 501) lie above it.
        /// </summary>
        public const int MAX_USE_FILE_IDS = 220;
        
        /// <summary>
        /// Declared out of numeric order: its 99 falls between DFLT_CONF = 98 and ACE_SYSFILE_ID =
        /// 100.
        /// </summary>
        public const int APPL_LAST_ID = 99;
        
        public const int ACE_SYSFILE_ID = 100;
        
        public const int IPGW_HOST_TABLE = 15;
        
        public const int ACE1000_DNP_MASTER_XML = 210;

        public const int ACE1000_DNP_SLAVE_CSV = 212;

        public const int ACE1000_DNP_MASTER_RPT_CSV = 213;

        public const int ACE1000_MODBUS_MASTER_XML = 214;

        public const int ACE1000_IO_SERVER_TAGS_CSV = 216;

        public const int ACE1000_MDLC_TYP_CFG = 217;

        public const int ACE1000_FIRST_PACKAGE_ID = 220;

        /// <summary>
        /// From here the ids step by two, 290, 292, 294, 296, and the odd numbers between them have
        /// no name in this list.
        /// </summary>
        public const int ACE1000_BUNDLE = 290;

        public const int ACE1000_STS_KERNEL = 292;
        
        public const int ACE1000_STS_FS = 294;
		
        public const int ACE1000_KINETIS = 296;

        public const int ACE1000_IEC_APP = 500;

        public const int ACE1000_IEC_CRC = 501;

        public const int KERNEL_FILE_ID = 65533;
    }
    
    /// <summary>
    /// FIRST, FIRST_LOG, LAST_LOG and LAST reuse the values of the named types: FIRST = APPL = 2,
    /// FIRST_LOG = LOG = 3, and LAST_LOG = LAST = LOG2 = 4. A loop from FIRST to LAST therefore
    /// visits 2, 3 and 4, which covers APPL, LOG and LOG2 but not OTHER = 1. INV = 254 lies outside
    /// every such range.
    /// </summary>
    public struct FlashType {
        
        public const int OTHER = 1;
        
        public const int APPL = 2;
        
        public const int LOG = 3;
        
        public const int LOG2 = 4;
        
        public const int FIRST = 2;
        
        public const int FIRST_LOG = 3;
        
        public const int LAST_LOG = 4;
        
        public const int LAST = 4;
        
        public const int INV = 254;
    }
    
    /// <summary>
    /// Values run without gaps from DEFAULT = 0 to BYTE = 35. Several formats have a _Z member at
    /// the next value, such as INT 1 and INT_Z 2 or FLOAT 23 and FLOAT_Z 24, so the two in such a
    /// pair differ by exactly one.
    /// </summary>
    public enum FormatId {
        
        DEFAULT = 0,
        
        INT = 1,
        
        INT_Z = 2,
        
        UINT = 3,
        
        UINT_Z = 4,
        
        TINY = 5,
        
        TINY_Z = 6,
        
        UTINY = 7,
        
        UTINY_Z = 8,
        
        LONG = 9,
        
        LONG_Z = 10,
        
        ULONG = 11,
        
        ULONG_Z = 12,
        
        BCD = 13,
        
        BCD_Z = 14,
        
        STRING = 15,
        
        CHAR = 16,
        
        NONE = 17,
        
        HR_MIN = 18,
        
        MIN_SECS = 19,
        
        SECS_MSECS = 20,
        
        POS_INT = 21,
        
        POS_INT_Z = 22,
        
        FLOAT = 23,
        
        FLOAT_Z = 24,
        
        INT_BIN = 25,
        
        INT_HEXA = 26,
        
        INT_ASCII = 27,
        
        STD_FLOAT = 28,
        
        LIST = 29,
        
        MAP_D = 30,
        
        MAP_V = 31,
        
        SEND = 32,
        
        MOT_FLOAT = 33,
        
        CLOCK = 34,
        
        BYTE = 35,
    }
    
    /// <summary>
    /// An enum member used as a length, so it needs a cast to be read as a number:
    /// (int)GenDef.SYMBOL_LEN gives 6.
    /// </summary>
    public enum GenDef {
        
        SYMBOL_LEN = 6,
    }
    
    /// <summary>
    /// Each Hw enum is its own small numbering. Some start at 0 and others at 1, and equal numbers
    /// recur across them, for example AITypeID is 2 in both HwAICommonResultIDs and
    /// HwAIEntryResultIDs, so a raw number has meaning only together with its enum type.
    /// </summary>
    public enum HwAICommonResultIDs {
        
        AIVesrionID = 1,
        
        AITypeID = 2,
        
        AITemperatureID = 3,
        
        AIVersionRefID = 4,
        
        AITypeCodeID = 5,
    }
    
    public enum HwAIEntryResultIDs {
        
        AIValueID = 1,
        
        AITypeID = 2,
        
        AIFlowStateID = 3,
        
        AICalibStateID = 4,
    }
    
    public enum HwAIEntryTypeIDs {
        
        AITypeValueID = 0,
        
        AITypeTextID = 1,
    }
    
    public enum HwAIROMCommonResultIDs {
        
        AIRawTemperatureID = 1,
        
        AICalibTemperatureID = 2,
        
        AIRomADOffsetID = 3,
        
        AIRomVersionID = 4,
        
        AnalogRangeID = 5,
    }
    
    public enum HwAIROMEntryResultIDs {
        
        AILowScaleID = 1,
        
        AIHighScaleID = 2,
    }
    
    public enum HwAIResultIDs {
        
        AICommonDataID = 0,
        
        AIFirstEntryID = 1,
    }
    
    public enum HwAOEntryResultIDs {

        AOCalibStateID = 1,

        AOTypeID = 2,

        AONumericValID = 3,

        AOPhysValID = 4,

        AOTypeIDNumber = 5,
    }

    public enum HwAOROMEntryResultIDs {

        AOHighCurrent = 1,

        AOLowCurrent = 2,

        AOHighVoltage = 3,

        AOLowVoltage = 4,
    }
    
    public enum HwAnaloCalibParamIDs {
        
        CalibTypeID = 1,
        
        CalibTypeNameID = 2,
        
        CalibHighLimitID = 3,
        
        CalibHighLimitNameID = 4,
        
        CalibLowLimitID = 5,
        
        CalibLowLimitNameID = 6,
    }
    
    public enum HwAnalogROMDataIDs {
        
        AIROMDataID = 49,
        
        AOROMDataID = 65,
    }
    
    /// <summary>
    /// Declared out of order: ApplValueStateResID = 4 comes before PSTextStateResID = 3, and 2 has
    /// no member, so casting 2 to this type gives an unnamed value whose ToString is "2".
    /// </summary>
    public enum HwApplicationResultIDs {
        
        ApplCommandResID = 0,
        
        ApplTextStateResID = 1,
        
        ApplValueStateResID = 4,
        
        PSTextStateResID = 3,
    }
    
    public enum HwCommPortResultIDs {
        
        CommPortTestTypeResID = 0,
        
        CommPortTestTimeResID = 1,
        
        CommPortSignalTypeResID = 2,
        
        CommPortTestResultsID = 3,
    }
    
    public enum HwCommonIOResultIDs {
        
        ApplStateResID = 1,
        
        ModuleStateResID = 2,
        
        ModuleMoreDataResID = 3,
    }
    
    public enum HwDIResultIDs {
        
        DIStateID = 1,
        
        DICounterID = 2,
        
        DIWBStateID = 3,
        
        DIWBMaskID = 4,
    }
    
    public enum HwDOResultIDs {
        
        DOExpectedStateID = 1,
        
        DOActualStateID = 2,
        
        SBOCheckedStateID = 3,
    }
    
    /// <summary>
    /// Only HwNoError is zero; both error codes are negative ints that differ from each other by 5,
    /// so a test such as code &lt; 0 separates them from HwNoError.
    /// </summary>
    public enum HwErrorCodes {
        
        HwNoError = 0,
        
        HwApplRunError = -2139025516,
        
        HwRunModuleError = -2139025511,
    }
    
    public enum HwExpLoaderFileResultIDs {
        
        ExpLoaderFileName = 0,
        
        ExpLoaderFileVersion = 1,
        
        ExpansionCurrentVersion = 2,
    }
    
    public enum HwFPGAFileResultIDs {
        
        FPGAFileName = 0,
        
        FPGAFileVersion = 1,
        
        ModuleFPGAVersion = 4,
    }
    
    public enum HwIOFilterResultIDs {
        
        FilterValueResID = 1,
        
        FilterStringValueResID = 2,
    }
    
    /// <summary>
    /// The factors are enum members, so arithmetic needs a cast:
    /// (int)HwIOFilterResultUnits.DIFilterUnitFactor * 3 gives 600.
    /// </summary>
    public enum HwIOFilterResultUnits {
        
        DICountersFilterUnitFactor = 50,
        
        DIFilterUnitFactor = 200,
    }
    
    public enum HwIOLinkEntryResultIDs {
        
        IOLinkState = 1,
    }
    
    public enum HwIOModuleStateResultIDs {
        
        ModuleStateBitResID = 0,
        
        ModuleStatePutValueResID = 1,
        
        ModuleTestStatesResID = 2,
        
        ModuleStatesValueResID = 3,
    }
    
    public enum HwIOPSResultIDs {
        
        IOPSTypeID = 0,
        
        IOPSEntryID = 1,
        
        IOPSOpID = 2,
        
        IOPSExistResID = 3,
        
        IOPSExpectedID = 4,
        
        IOPSActualID = 5,
    }
    
    public enum HwLedsResultIDs {
        
        LedsPageResID = 0,
        
        LedsCountResID = 1,
        
        LedsStatesResID = 2,
        
        HeadLedsCountResID = 3,
        
        HeadLedsStatesResID = 4,
    }
    
    public enum HwPMResultIDs {
        
        PMEventsResID = 1,
    }
    
    public enum HwPSExistResultIDs {
        
        PSExistResID = 0,
        
        PSTypeResID = 1,
    }
    
    public enum HwPSROMResultIDs {
        
        PSExistResID = 0,
        
        PSLoadSwitchResID = 1,
        
        PSAuxiliaryResID = 2,
    }
    
    public enum HwPSResultIDs {
        
        PSAppStateID = 0,
        
        PSOpResID = 1,
        
        PSwitchOpResID = 2,
        
        PSIDResID = 3,
        
        PSwitchIDResID = 4,
        
        PSwitchStateResID = 5,
        
        PSInterruptsResID = 6,
        
        PSROMDataResID = 7,
        
        PSExistDataResID = 8,
    }
    
    public enum HwRedundancyIDs {
        
        RedundancyResults = 0,
    }
    
    public enum HwRedundancyStatesIDs {
        
        RedundancyEnable = 0,
        
        RedundancyRtuActive = 1,
        
        RedundancyRtuPrimary = 2,
        
        RedundancyPeerRtuAlive = 3,
        
        RedundancyChangeEnable = 4,
    }
    
    public enum HwSBOOperationsResultIDs {
        
        SBOOpExpectedStateValID = 0,
        
        SBOOpExpectedStateStrID = 1,
        
        SBOOpActualStateValID = 2,
        
        SBOOpActualStateStrID = 3,
    }
    
    public enum HwSolenoidOperationsIDs {
        
        SetSolenoidOpVoltage = 32,
        
        CapacitorTestOp = 31,
    }
    
    public enum HwSpecialAcePSwIDs {
        
        BatteryCapacityState = 6,
    }
    
    /// <summary>
    /// Values run 0 to 8 without gaps, and UNDEF = 0 is what a fresh field or array element of this
    /// type holds.
    /// </summary>
    public enum IOItemType {
        
        UNDEF = 0,
        
        DI = 1,
        
        DO = 2,
        
        AI = 3,
        
        AO_CURRENT = 4,
        
        AO_VOLTAGE = 5,
        
        AO_TEST = 6,
        
        WB = 7,

        BI = 8,
    }
    
    /// <summary>
    /// None = 0 is also the value an unset field takes, so a link that was never assigned reads as
    /// None.
    /// </summary>
    [System.Serializable()]
    public enum IOLinkType {
        
        None = 0,
        
        Bit = 1,
        
        Value = 2,
        
        Plc = 3,
    }
    
    public struct IrrinetConst {
        
        public const int MaxPrisID = 8000;
    }
    
    /// <summary>
    /// PortNull and AllLinks share 0x00, so Enum.ToString or GetName on 0 may return either name;
    /// compare values, not names. LinkNull = 0xFF (255) and DefaultCentral = 0xFE (254) sit at the
    /// top of the byte range, and MaxLinkIds = 0x100 (256) is one past it, above every other
    /// member.
    /// </summary>
    [System.Serializable()]
    public enum LinkID {

        PortNull = 0x00,

        MaxLinkIds = 0x100,

        DefaultCentral = 0xFE,

        LinkNull = 0xFF,

        AllLinks = 0x00,

        Dial = 0x0A,

        LineX = 0x1E,

        RadioX = 0xD2,
    }
    
    /// <summary>
    /// DataContractSerializer writes enum members by name, so renaming a member changes the
    /// serialized form even though its short value 0 to 6 stays the same; ComVisible(true) also
    /// exposes the type to COM.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum LogIcon : short {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Information = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Warning = 2,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Error = 3,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 4,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AuditSuccess = 5,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        AuditFailure = 6,
    }
    
    /// <summary>
    /// A bounds pair, MinimalValue 1 and MaximalValue 0xA (10). RetriesLimits holds the same two
    /// numbers, but each is a separate type and needs a cast to compare with an int.
    /// </summary>
    public enum LogicalChannelsLimits {
        
        MinimalValue = 1,
        
        MaximalValue = 0xA,
    }
    
    /// <summary>
    /// Shares numbers with MicMainID: DC and DC_RADIO are both 31, AC and AC_RADIO both 47, both
    /// INV members are 255, and MIX = 1 matches RADIO_P4 = 1. All are plain ints, so nothing stops
    /// a value from one struct being passed where the other's is expected.
    /// </summary>
    public struct MicExpID {
        
        public const int MIX = 1;
        
        public const int DC = 31;
        
        public const int AC = 47;
        
        public const int INV = 255;
    }
    
    public struct MicMainID {
        
        public const int RADIO_P4 = 1;
        
        public const int RADIO = 2;
        
        public const int UART = 3;
        
        public const int DC_RADIO = 31;
        
        public const int AC_RADIO = 47;
        
        public const int INV = 255;
    }
    
    public enum ObjectId {
        
        DB = 10,
        
        TABLE = 11,
        
        DOUBLE_TABLE = 12,
        
        COLUMN = 13,
        
        CELL = 14,
    }
    
    /// <summary>
    /// Each member is a single bit, so modes combine: NEW | WRITE is 5 and prints as "NEW, WRITE".
    /// No member is 0, so default(OpenMode), which holds no mode, has no name and prints as "0".
    /// </summary>
    [System.FlagsAttribute()]
    public enum OpenMode {
        
        NEW = 1,
        
        READ = 2,
        
        WRITE = 4,
    }
    
    /// <summary>
    /// A bounds pair for this value, 1 and 32500.
    /// </summary>
    public enum PortNumberLimits {
        
        MinimalValue = 1,
        
        MaximalValue = 32500,
    }
    
    public enum PortTypes {
        
        SerialPort = 0,
        
        EthernetPort = 1,
    }
    
    /// <summary>
    /// This numbering is separate from UnitType: ProductType.ACE is 151 while UnitType.ACE is 51,
    /// so casting one enum to the other gives a different or unnamed member.
    /// </summary>
    public enum ProductType {
        
        BRIVENEX = 101,
        
        MINIMOSCAD = 102,
        
        MCPM = 103,
        
        GATEWAY = 104,
        
        ROBIN = 105,
        
        MCPS = 106,
        
        IPGW = 107,
        
        MICRO_MSCD = 108,
        
        IRRICOM = 109,
        
        BRIVENEX_NFM = 110,
        
        EG = 150,
        
        ACE = 151,
        
        ACE_1000 = 180,
        
        IRM_1500 = 181,
        
        UNKNOWN = 199,
        
        /// <summary>
        /// Products whose features FeaturesMdb reads by name; the numbers are this build's own.
        /// </summary>
        Conductor = 160,
        
        /// <summary>
        /// Sits beside Conductor at 161; both lie between ACE = 151 and ACE_1000 = 180, clear of
        /// every other member.
        /// </summary>
        SoftConsole = 161,
    }
    
    public enum QualifierOperator {
        
        EQ = 0,
        
        NE = 1,
        
        GT = 2,
        
        GE = 3,
        
        LT = 4,
        
        LE = 5,
    }
    
    /// <summary>
    /// NO_REDUNDANCY = 0 is the value an unset field of this type holds.
    /// </summary>
    public enum RedundancyState {
        
        NO_REDUNDANCY = 0,
        
        IS_PRIMARY = 1,
        
        IS_SECONDARY = 2,
    }
    
    /// <summary>
    /// The table numbers are not contiguous: QUAL is 0, followed by the runs 158 to 174 and 218 to
    /// 232, then 236 and 237. A range test such as n &gt;= 158 &amp;&amp; n &lt;= 174 therefore
    /// covers only the first run.
    /// </summary>
    public struct ReservedTables {
        
        public const int QUAL = 0;
        
        public const int ASCII = 158;
        
        public const int USER_PORT_NAME = 159;
        
        public const int USER_PORT_MODE = 160;
        
        public const int USER_PORT_PROT = 161;
        
        public const int USER_PORT_BAUD = 162;
        
        public const int EVENT1 = 163;
        
        public const int EVENT2 = 164;
        
        public const int MDLCPORT = 165;
        
        public const int RTUFRMTYP = 166;
        
        public const int YEARS = 167;
        
        public const int MONTHS = 168;
        
        public const int DATES = 169;
        
        public const int DAYS = 170;
        
        public const int TIMES = 171;
        
        public const int PLCSTT = 172;
        
        public const int VELVETRO = 173;
        
        public const int TMREVNT = 174;
        
        public const int S2S1_COM = 218;
        
        public const int S2S2_COM = 219;
        
        public const int TDATE = 220;
        
        public const int INDEX = 221;
        
        public const int RESFLG = 222;
        
        public const int RESVAL = 223;
        
        public const int RS_PORT = 224;
        
        public const int SITES = 225;
        
        public const int TXEVNT = 226;
        
        public const int SITES_EXT = 227;
        
        public const int BURST = 228;
        
        public const int SYSVAL = 229;
        
        public const int PRMEVE = 230;
        
        public const int PLCADDR = 231;
        
        public const int VELVETRO_SYS = 232;
        
        public const int DAYLIGHT_SAVING = 236;
        
        public const int PLC_IP_ACCESS = 237;
    }
    
    public enum RetriesLimits {
        
        MinimalValue = 1,
        
        MaximalValue = 0xA,
    }
    
    public enum RungMonMessageCode {
        
        ASYNCH_OP_END = 100,

        END_MON_ROUND = 101
    }
    
    /// <summary>
    /// ALL_TBL_MASK = 7 is USER_TBL_MASK | CONST_TBL_MASK | SYS_TBL_MASK (1 | 2 | 4), so (mask
    /// &amp; SYS_TBL_MASK) != 0 holds for both SYS_TBL_MASK and ALL_TBL_MASK.
    /// </summary>
    [System.FlagsAttribute()]
    public enum SearchTableCategory {
        
        USER_TBL_MASK = 1,
        
        CONST_TBL_MASK = 2,
        
        SYS_TBL_MASK = 4,
        
        ALL_TBL_MASK = 7,
    }
    
    [System.Serializable()]
    public enum SiteConfigFileType {
        
        CFG = 0,
        
        CFI_ACE = 1,
        
        MCF = 2,
        
        CFI_M = 3,
        
        CFI_IRM = 4,
    }
    
    /// <summary>
    /// Several names share a value: Local and OneToOne are both 0xFFFE, SetCallAddress and
    /// LocalCentralSystemAddress both 0, and LastLogicalCode and AbsoluteLast both 65287. ToString
    /// on these values may therefore yield either name.
    /// </summary>
    [System.Serializable()]
    public enum SiteID {
        
        SetCallAddress = 0,
        
        /// <summary>
        /// The special ids from Null to Junk count down one at a time, from 0xFFFF (65535) to
        /// 0xFFF9 (65529).
        /// </summary>
        Null = 0xFFFF,
        
        Local = 0xFFFE,
        
        DefaultCentral = 0xFFFD,
        
        Own = 0xFFFC,
        
        UnknownPartner = 0xFFFB,
        
        Master = 0xFFFA,
        
        Junk = 0xFFF9,

        /// <summary>
        /// IpPiggy 65286 and LastLogicalCode 65287 sit just below the block of special ids that
        /// starts at 0xFFF9.
        /// </summary>
        IpPiggy = 65286,

        LastLogicalCode = 65287,
        
        /// <summary>
        /// 32767 is short.MaxValue, the largest signed 16-bit number, far below the special ids.
        /// </summary>
        LocalCentralSiteID = 32767,
        
        LocalCentralSystemAddress = 0,
        
        OneToOne = 0xFFFE,
        
        AbsoluteLast = 65287,
    }
    
    public enum SiteTableTarget {
        
        Robin = 1,
        
        Gateway = 2,
        
        Brivenex = 3,
        
        Mcps = 4,
        
        Ipgw = 5,
        
        Piggy = 6,
        
        Brivenex_M = 7,
        
        Irm = 8,
    }
    
    /// <summary>
    /// The values compare numerically, so version &gt;= SiteTableVersion.v300 holds for v300, v400
    /// and v500.
    /// </summary>
    public enum SiteTableVersion {

        v100 = 100,

        v200 = 200,

        v300 = 300,

        v400 = 400,

        v500 = 500,
    }
    
    /// <summary>
    /// NoError is 0x7E0000, not zero, so success must be checked against NoError rather than
    /// against 0. The ERR_ codes are 16 consecutive negative ints, from ERR_CONNECT = -2139226111
    /// up to ERR_USER_ABORT = -2139226096, each one more than the one before it.
    /// </summary>
    public struct TBUTCOM_Errors {
        
        public const int NoError = 0x7E0000;
        
        public const int ERR_CONNECT = -2139226111;
        
        public const int ERR_PRES_SET_LINK = -2139226110;
        
        public const int ERR_CREATE_MNTR = -2139226109;
        
        public const int ERR_GET_VERSION = -2139226108;
        
        public const int ERR_OPEN_DATABASE = -2139226107;
        
        public const int ERR_READ_DATABASE = -2139226106;
        
        public const int ERR_GET_APPL_CRC = -2139226105;
        
        public const int ERR_INIFILE = -2139226104;
        
        public const int ERR_GET_APPL_INFO = -2139226103;
        
        public const int ERR_NOT_SUPPORTED = -2139226102;
        
        public const int ERR_SYSTEM_NOT_SUPPORTED = -2139226101;
        
        public const int ERR_BOOTSTRAP = -2139226100;
        
        public const int ERR_PASSWORD = -2139226099;
        
        public const int ERR_SESSION_ABORTED = -2139226098;
        
        public const int ERR_ALREADY_COMM = -2139226097;
        
        public const int ERR_USER_ABORT = -2139226096;
    }
    
    /// <summary>
    /// Not a flags enum: ALL is 0 and the others are the plain values 1 to 3, unlike
    /// SearchTableCategory, where ALL_TBL_MASK is the OR of the other bits.
    /// </summary>
    public enum TableCategory {
        
        ALL = 0,
        
        USR = 1,
        
        DEF = 2,
        
        SYS = 3,
    }
    
    /// <summary>
    /// Each member is a single bit from 1 to 128, so all eight fit in one byte, and a combination
    /// is the sum of its bits: EVENT | ASCII is 4 + 32 = 36.
    /// </summary>
    [System.FlagsAttribute()]
    public enum TableFlag {
        
        RESERVED = 1,
        
        RESERVEDDEPTH = 2,
        
        EVENT = 4,
        
        AGA3 = 8,
        
        AGA7V = 16,
        
        ASCII = 32,
        
        AGA7M = 64,
        
        PID = 128,
    }
    
    [System.Serializable()]
    public enum TableType {
        
        SIMPLE = 0,
        
        COMPLEX = 1,
        
        DOUBLE = 2,
    }
    
    /// <summary>
    /// The constants are declared in runs, each opened by a _SECTION constant (General, Files,
    /// Dirs, DataBases, Block, MDLC, ApplPrgr) and followed by key names. Nothing in this class
    /// ties a key to its section, so the caller supplies both.
    /// </summary>
    public static class TbxIni {
        
        public const string GENERAL_SECTION = "General";
        
        public const string TBOX_VER = "TboxVer";
        
        public const string WIN_VIEWER = "Viewer";
        
        public const string FLAGS = "Flags";
        
        public const string PRODUCT = "Product";
        
        public const string PRODUCT_LIST = "ProductList";
        
        public const string FILES_SECTION = "Files";
        
        public const string IOLVER_TXT = "IOLVerTxt";
        
        public const string IOSUNVER_TXT = "IOSunVerTxt";
        
        public const string IOPLCVER_TXT = "IOPlcVerTxt";
        
        public const string PORT_TXT = "PortTxt";
        
        public const string DEFAULT_PORT_TXT = "DefPortTxt";
        
        public const string COST_TXT = "CostTxt";
        
        public const string USED_LINKS_TXT = "UsedLinksTxt";
        
        public const string DEFAULT_COST_TXT = "DefCostTxt";
        
        public const string MODULTYP_TXT = "ModultypTxt";
        
        public const string MODULTYPINF_TXT = "ModultypInfoTxt";
        
        public const string ACE_MODULTYP_TXT = "AceModultypTxt";
        
        public const string ACE_MODULTYPINF_TXT = "AceModultypInfoTxt";
        
        public const string KEYWORDHELP_TXT = "KeyWordsHelp";
        
        public const string IOSUN_UPG = "IOSunUpg";
        
        public const string TBXVERS_TXT = "TbxVers";
        
        public const string IP_CONFIG_INI = "IPConfigIni";
        
        public const string MDLC_MON_HISTORY_INI = "MDLCMonHisIni";
        
        public const string SITE_MAP_INI = "SiteMapIni";
        
        public const string DMS_MAP_FILE = "EncMapFile";
        
        public const string RTUS_LIST_TXT = "RTUsListTxt";
        
        public const string DMS_LIST_TXT = "EncListTxt";
        
        public const string TBOXDB_VER_TXT = "TboxDBVerTxt";
        
        public const string TBOXDB32_DTBL_TEXT = "TboxDB32DoubleTxt";
        
        public const string ELFARINI_LOCATION = "ElfarIni";
        
        public const string TBOXDB32_DB_TBXVER_TEXT = "TboxDB32DB_TbxVerTxt";
        
        public const string MSG_LOG_CONFIG = "MsgLogConfig";
        
        public const string CNFS_LIST_TXT = "CNFEntityList";
        
        public const string CFG_BPP_FILE = "CfgBppFile";
        
        public const string CFG_PORTS_FILE = "CfgPortsFile";
        
        public const string OPC_MON_AND_SET_TXT = "OPCMonAndSettingTxt";

        public const string OPC_CONFIG_TOOL_TXT = "OPCConfigToolTxt";

        public const string OPC_FIRST_LOG_FILE = "OPCFirstLogFile";

        public const string OPC_SECOND_LOG_FILE = "OPCSecondLogFile";

        public const string OPC_CONFIG_EU_FILE = "OPCEUUnitFile";

        public const string LINK_NAMES_FILE = "LinkNamesFile";

        public const string APPL_CFGNAME = "CfgName";

        public const string DIRS_SECTION = "Dirs";

        public const string CFG_DIR = "CfgDir";

        public const string PRG_DIR = "PrgDir";

        public const string TMP_DIR = "TmpDir";

        public const string LOG_DIR = "LogDir";

        public const string USR_DIR = "UsrDir";

        public const string HLP_DIR = "HlpDir";

        public const string DBF_DIR = "DbfDir";

        public const string KERNEL_DIR = "KrlDir";

        public const string MIC_DIFAULT_DIR = "Default";

        public const string ERRLOG_DIR = "ErrLogDir";

        public const string DIAGLOG_DIR = "DiagLogDir";

        public const string TIMELOG_DIR = "TimeLogDir";

        public const string MONITOR_DIR = "MonLogDir";

        public const string HWTEST_DIR = "HwTestLogDir";

        public const string DLNDLOG_DIR = "DnldLogDir";

        public const string CRASHLOG_DIR = "CrashLogDir";

        public const string SCF_MDB_DIR = "SCFMdbDir";

        public const string MDLC_MON_LOG_DIR = "MDLCMonLogDir";

        public const string VER_CONTROL_DIR = "VerCntrlDir";

        public const string TOOLBOX_DB_DIR = "TboxDBDir";

        public const string CNF_DEF_DIR = "CNFDefaultDir";

        public const string CNF_DB_DIR = "CNFDataBasesDir";

        public const string DB_FILES_SECTION = "DataBases";

        public const string DNLD_DATABASE = "DnldDBPath";

        public const string FEATURES_DATABASE = "FeaturesDBPath";

        public const string ELEMENTS_DATABASE = "ElementsDBPath";

        public const string TYPEINFO_DATABASE = "TypeInfoDBPath";

        public const string SECURITY_DATABASE = "SecurityDBPath";

        public const string USERS_DATABASE = "UsersDBPath";

        public const string TBOXDB32_UPGRADE_DB_MDB = "UpgradeDBPath";

        public const string VER_CONTROL_DATABASE = "VerCntrlDBPath";

        public const string BLOCK_SECTION = "Block";

        public const string BLOCK_STATUS = "BlockSt";

        public const string MDLC_SECTION = "MDLC";

        public const string DRIVER_PATH = "MdlcDrvr";

        public const string CONFIG_PATH = "MdlcCfg";

        public const string APPLPRGR_SECTION = "ApplPrgr";

        public const string DFLTDB_PATH = "DfltDB";

        public const string PLC_TXT = "PlcTxt";

        public const string IOPLC_TXT = "IOPlcTxt";

        public const string CALLS_TXT = "CallsTxt";

        public const string DATATYPE_TXT = "TypesTxt";

        public const string QUALIFY_TXT = "Qualify";

        public const string DB_IN_MEM = "DbInMem";
    }
    
    /// <summary>
    /// MaximalValue 0x3E8 is 1000.
    /// </summary>
    public enum TimeoutLimits {
        
        MinimalValue = 1,
        
        MaximalValue = 0x3E8,
    }
    
    /// <summary>
    /// This pair starts at 4 rather than 1 and ends at 0x10, which is 16.
    /// </summary>
    public enum TxBurstLimits {
        
        MinimalValue = 4,
        
        MaximalValue = 0x10,
    }
    
    /// <summary>
    /// The values form groups: 1 to 19, 50 to 58 and 80 to 82, plus UNKNOWN at 99, so 20 to 49, 59
    /// to 79 and 83 to 98 have no name.
    /// </summary>
    public enum UnitType {
        
        BRIVENEX = 1,
        
        BRIVENEX_200 = 2,
        
        ROBIN = 3,
        
        GATEWAY = 4,
        
        MINIMOS = 5,
        
        MCPM = 6,
        
        BRIVENEX_400 = 7,
        
        MCPM_400 = 8,

        BRIVENEX_300_400 = 9,
        
        BRIVENEX_IP = 10,
        
        MINIMOS_IP = 11,
        
        MCPM_IP = 12,
        
        MCPS = 13,
        
        NFM = 14,
        
        IPGW = 15,

        IPINTERFACE = 16,

        MICRO_MSCD = 17,

        IRRICOM = 18,

        NFM_NO_IO = 19,

        EG = 50,

        ACE = 51,

        ACE3680 = 52,

        ACE3650 = 53,

        ACE3610 = 54,

        ACE3640 = 55,

        ACE_PROTO_1 = 56,

        ACE3657 = 57,

        ACE4600 = 58,

        IRM_LTR = 80,

        IRM_MODEM = 81,

        EDGE_HUB = 82,

        UNKNOWN = 99,
    }
    
    /// <summary>
    /// One bit per member from 1 to 16; all five together give 31, and NAME | COS gives 5.
    /// </summary>
    [System.FlagsAttribute()]
    public enum UpdateTableCommandFlags {
        
        NAME = 1,
        
        SHORT = 2,
        
        COS = 4,
        
        LAST_IND = 8,
        
        DESCRIPT = 16,
    }

    /// <summary>
    /// The enum is backed by a byte. None is 2, not 0, so an unset field of this type reads as
    /// Int16 (0) rather than None.
    /// </summary>
    [System.Serializable()]
    public enum ValueId : byte {

        Int16 = 0,
        
        Boolean = 1,
        
        None = 2,
        
        Float = 3,
        
        Int32 = 4,

        Byte = 5,
    }
    
    /// <summary>
    /// MagicNumber is a negative int, so it must be compared as an int, because the same bits read
    /// as a uint give a different number; HeaderVersion is typed short and VersionNumber int.
    /// </summary>
    public static class ZlibDefines {
        
        public const int MagicNumber = -916834451;
        
        public const int VersionNumber = 0x12B0;
        
        public const short HeaderVersion = 257;
    }
}
