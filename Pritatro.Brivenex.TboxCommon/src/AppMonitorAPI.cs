using System;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    /////////////////////////////////////////////////////////////////////////
    // enum AplMonClass
    public enum AplMonClass
    {
       MONITOR = 1,
       COM_DRIVER,
       DATABASE,
       RUNG,
       PROCESS,
       CONTAIN,
       FLOW,
       QUAL
    }

    /////////////////////////////////////////////////////////////////////////
    // enum AplMonErrorCode
    // HRESULT error codes
    public enum AplMonErrorCode
    {
        /// <summary>
        /// Implicit members count up from 0x806C0002, so inserting a member renumbers every later
        /// code up to the next explicit value.
        /// </summary>
        PRJ_FILE  = unchecked((int)0x806C0002), // Opening a project file has failed
        STR_LEN,                                // given string is too long
        BAD_PARAM,                              // bad entry parameter
        PRJ_INI_FILE,                           // Failed to open the project application.ini file
        CONFIG_FILE,                            // Failed to open the project configuration.ini file
        MAP_FILE,                               // TEMP    Failed to open the project map file
        DB_IS_OPEN,                             // Project database is already open
        COPY_PRJ,                               // Failed to copy  project files from source (installed)
        DB_CREATE,                              // Project database exists, do not create new DB
        OPEN_DB,                                // Failed to open project database
        OPEN_RUNG,                              // Failed to open dynamic rung database
        OPEN_CAT,                               // Failed to open categorized rungs database file
        RUNG_LIST,                              // Failed to open rungs list file
        CAT_DIR,                                // Failed to open catdir file
        PROC_LIST,                              // Failed to open process list file
        DB_CONFLICT,                            // Bad data in DB (two objects has similar ids);
        MEMORY_SHORT,                           // memory allocation error
        LINK_ID,                                // unsupported link ID (bit 0)
        INIFILE,                                // ini file does not exist
        MDLC_CONNECT,                           // mdlc2001 not active in the system
        CHNL_RETRIES,                           // channel retries in configuration.ini file
        CHNL_OPEN,                              // Failed to open a channel
        SESSION_CHNL_OPEN,                      // Failed to open a session channel
        HINSTANCE,                              // module instance in configuration.ini
        HPARENT,                                // module window not found for interrupt
        INIT,                                   // Not Initialized lost data refresh from driver
        CNNL_NOT_OPEN,                          // Session channel is not open
        CHECK_CRC,                              // Prj files CRCs defects, error in setting link ID
        ACTIVATE_DB,                            // enableramaccess failure
        INIT_UTYPE,                             // failed to set unit type global variables,
        INIT_MONITOR,                           // failed to notify driver of the unit and project being monitored
        UNIT_CRC,                               // Failed to calculate HEC given guids list
        INCOMPALIBLE_CRC,                       // TBOX DB has incompatible CRC
        SYMBOL_NOT_FOUND,                       // Symbol not found in symbols database file
        PRJFILES_INIT,                          // General failure of setting project files
        TBOXDB,                                 // tbox.mdb is needed for LT20-100 unit.
        MAP_INIT,                               // Failure to initialize map_file
        WRK_FILE,                               // trace file set name failure
        TIMER_MAP_EXIST,                        // timer map already exists
        TIMER_MAP,                              // timer map does not exist
        TIMER_NUM,                              // bad number of timers
        TIMER_NOT_FOUND,                        // no timer information for timer
        COINITIALIZE,                           // failed COINIT
        CREATE_RAW_REPORT,                      // create raw report file failed
        CREATE_ELEMENTDB,                       // Create ELEMENTDB
        OPEN_ELEMENT_DB,                        // Open ELEMENTDB
        INTERFACE_EXISTS,                       // interface already exists. Cannot activate new
        DB_FILE,                                // db_file does not exist
        DB_GET_DTYPE,                           // can't get DtypedDB info from db.
        CREATE_DT_REPORT,                       // create new Dtype raw report file failed
        CREATE_DTYPE_DB,                        // Create new dtype db file failed
        OPEN_DTYPE_DB,                          // Open new dtype db file failed
        FILE_OPEN,
        SEEK_HEADER,                            // seek error caused header read error
        SYMBOL_NUM,                             // undefined symbols type
        READ_FILE,                              // failure reading the _SYM.dta file
        EMPTY_MAP_FILE,                         // project map file is empty
        MAP_EXIST,                              // map of symbols or timers already exists
        RUNG_NUM,                               // undefined number of symbols in rung map
        RUNGMAP_INIT,                           // Error in rungmap file
        PARSER_INIT,                            // error in parser map
        RUNG_EMPTY,                             // fail to find pointer to first element of rung
        END_OF_RUNG,                            // fail to find pointer to first element of rung
        END_OF_PROCESS,                         // fail to find pointer to first element of rung
        UNKNOWN_SYM_LEN,                        // send in ParseRung
        SYM_NOT_INDEXED,                        // received symbol has no index
        PRJ_DB_INIT,                            // error in init procedure for Project DB
        ELEMENT_NULL,                           // dtype for pointer NULL
        SYMBOL_NULL,                            // dtype symbol NULL
        LIST_EMPTY,                             // map symbol list list  empty
        INCOMPATIBLE_LIST,                      // load into monitor list not designed
        NO_SYMBOL,                              // BP not on symbole (input object)
        /// <summary>
        /// Explicit values restart the count at gaps; DRIVER_INIT is 0x806C0050 and MONITOR_INIT is
        /// 0x806C0051.
        /// </summary>
        DRIVER_INIT = unchecked((int)0x806C0050), // GetOnLine did not set driver data
        MONITOR_INIT,                           // GetOnLine did not set monitor data
        /// <summary>
        /// QUAL_ codes run from 0x806C0064 up to DATA_TYPE at 0x806C0076, just before USER_ABORTED.
        /// </summary>
        QUAL_PARSER_INIT = unchecked((int)0x806C0064), //FATAL: QualParser not initialized.
        EMPTY_QUAL_LINE,                        // Empty expression allowed.
        INDEX_NOT_CONSTANT,                     // Index not NOT int-constant
        UNKNOWM_SYMBOL,                         // All symbols must be indexed
        INDEX_IN_SIMPLE,                        // sybol does not allow index
        INDEX_TOO_LARGE,                        // index too large source line
        QUALIFY_CONSTANT,                       // sybol index value must be int-constant.
        INVALID_VARTYPE,                        // invalid variable type
        QUAL_VALUE,                             // illegal qualifeer value
        QUAL_BIT_VAL_OPER,                      // illegal Bit Value or Operation
        QUAL_BIT_VALUE,                         // expecting bit ON/OFF/TRIGER
        QUAL_BIT_OPERATION,                     // expecting bit Operation
        UNDEF_VALUE,                            // expecting float format source line
        DATA_TYPE,                              // DataType not defined for Input Object in element
        /// <summary>
        /// USER_ABORTED is 0x806C0077; the tbMNTR codes follow it up to SET_NEW_VAL at 0x806C007F.
        /// </summary>
        USER_ABORTED = unchecked((int)0x806C0077), // cancel pressed by user
        TBMNTR_START,                           // tbMNTR StartSession was not initialized. StartGetOnLine assumed.
        REMOVE_TRIGER,                          // tbMNTR failed to remove all triggers from ACE
        ADD_BP,                                 // tbMNTR failed to add new BP to ace
        SET_REQUEST,                            // tbMNTR failed SET request
        ACTIVATE_TRIGER,                        // tbMNTR failed to add Triggers to ACE
        GET_REQUEST,                            // tbMNTR failed to send GET request
        GET_NEW_VAL,                            // tbMNTR GetNewValues failure
        SET_NEW_VAL,                            // tbMNTR SetNewValues failure
        /// <summary>
        /// Starting at 0x806C0087; BROTHER_NULL ends this run at 0x806C008D.
        /// </summary>
        READ_ELEMENTS = unchecked((int)0x806C0087), // tbMNTR failed to read Element
        BRANCH_OVERFLOW,                        // tbMNTR branch nested too deep
        OPN_BRNCH_EXPECTED,                     // tbMNTR expected Open Branch
        NO_ELM_BRNCH_TYPE,                      // tbMNTR failed to read dtype for pointer
        RTRN_FRM_BRNCH,                         // tbMNTR failed to read Return From Branch
        UNEXPECTED_SON_PTR,                     // son_ptr not equal to spIndex
        BROTHER_NULL,                           // parse

        /// <summary>
        /// Each of these explicit values starts a new run; FLOW_INIT runs to VAL_TYPE_MISMATCH at
        /// 0x806C00A9.
        /// </summary>
        DELAY_MIN_2 = unchecked((int)0x806C0096), // tbMNTR Delay less then 8 cycles
        FLOW_INIT = unchecked((int)0x806C00A0),   // tbMNTR
        ONE_SYMBOL_IN_ELM,                      // tbMNTR
        TWO_SYMBOL_IN_ELM,                      // tbMNTR
        BIT_VAL_EXPECTED,                       // tbMNTR
        BIT_NOT_EXPECTED,                       // tbMNTR
        BAD_OP_TYPE,                            // tbMNTR
        BAD_STATUS,                             // tbMNTR

        UNKNOWN_INPUT_ELM,                      // tbMNTR
        VAL_TYPE_MISMATCH,                      // tbMNTR
        /// <summary>
        /// EVENT_PTR_NULL is 0x806C00B9; the following four run through 0x806C00BD.
        /// </summary>
        EVENT_PTR_NULL = unchecked((int)0x806C00B9), // flowEventPtr is NULL

        DB_NOT_IN_PROCESS,                      // database pDb not associated with application
        UNIT_IN_TRIGER,                         // unit in trigger state - no set or unit commands allowed
        QUAL_NOT_FOUND,                         // all objects have to be qualified for none polling mode
        NO_MONITOR_SYMBOLS,                     // map for monitored symbols is empty

        /// <summary>
        /// FACILITY is 0x806C00C8 and SEVIRITY_SUCCESS is 0x806C00C9.
        /// </summary>
        FACILITY = unchecked((int)0x806C00C8),  // HRESULT facility code.
        SEVIRITY_SUCCESS,                       // HRESULT study of last return. Still to make undefined for parse string return rem.
        /// <summary>
        /// An alias: shares the value 0x806C00C9, so a switch cannot tell the two names apart.
        /// </summary>
        UNDEF_SYM_FRMT = SEVIRITY_SUCCESS,      // SEVIRITY_SUCCESS. Parse last return. New command format.
        /// <summary>
        /// STRING_QUERY restarts at 0x806C00CB, skipping 0x806C00CA; UNEXPECTED_TYPE ends up at
        /// 0x806C00D0.
        /// </summary>
        STRING_QUERY = unchecked((int)0x806C00CB), // aqcording to SQL. len(STRING) + len(Time_stamp)
        CORD_QUERY,                             // according to MATLAB. len(NULL string)
        SEARCH_QUERY,                           // byte search string
        ZYX_TO_STR,                             // ges string from value
        STR_TO_ZYX,                             // get value from string
        UNEXPECTED_TYPE,                        // wrong data_type
        /// <summary>
        /// Alias of UNEXPECTED_TYPE with the same value 0x806C00D0.
        /// </summary>
        BAD_OBJECT_ID = UNEXPECTED_TYPE,        //Invalid object id
    }

    /////////////////////////////////////////////////////////////////////////
    // enum AplMonMessageCode
    public enum AplMonMessageCode
    {
        // Open_Channel
        CHANNEL_OPEN = 1, // have_channel
        SET_LINK,         // set_link
        CLOSE_CHNL,
        INIT_COM,
        UNIT_VER,
        CHK_CRC,
        COMPARE_CRC,
        /// <summary>
        /// The explicit values 10, 30, 35, 40 and 60 start new groups; members in between count up
        /// by one.
        /// </summary>
        START_SET_VALUE = 10,
        SET_VALUE,
        STRT_APP_MNTR,
        STRT_GET_VAL,
        GET_VALUE,
        SET_VAL_SUCCSS,
        GET_VAL_SUCCSS,
        STRT_MONITOR,
        RMV_TRIGER,
        ADD_BP,
        SET_RQST,
        ACTV_TRIGER,
        GET_RQST,
        IN_TRIGER,
        END_MNTR,
        DELAY_SEC,
        /// <summary>
        /// RNG_INIT at 30 follows DELAY_SEC at 25, leaving 26 to 29 unused.
        /// </summary>
        RNG_INIT = 30,
        ELM_PROGRESS,
        PROC_INIT = 35,
        RNG_PROGRESS,
        READ_CRC = 40,
        PROC_LIST,
        PROC_PROGRESS,
        TBOXDB_KEY,
        PREPARE_DB,
        SYM_MAP,
        TIME_MAP,
        RUNG_MAP,
        ELM_DB,
        TYPE_DB,
        INIT_CNTN_LST = 60,
        CONT_RNG_LST,
        PREP_MON_SYM,
        UPDATE_SYMBOL,
        UPDATE_ELM,
        INIT_FLOW
    }
}
