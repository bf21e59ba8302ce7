using Pritatro.Brivenex.TboxCommon.Security;

// 
// This file includes enums for checking result of communication building,
// and enums for checking results of communication set up
//

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Enum that shows result of comm driver binary file
    /// </summary>
    public enum CommDriverResultIDs
    {

        /// <summary>
        /// Negative values are failures, 0 is success, and positive values are non-failure states;
        /// -3 and -2 are unused.
        /// </summary>
        NewDriverFile        =  -6,
        RefreshDriverFail    =  -5,     
        SetDriverParamsFail  =  -4,    
        BadDriverFile        =  -1,       
        DriverUpdateOK       =   0,
        DriverNotRun         =   1
    }

    /// <summary>
    /// Enum that shows if the comm.setup sets up new communication
    /// </summary>
    public enum CommSetupResultIDs
    {
        /// <summary>
        /// Failures are negative; both InitSuccess (0) and Success (1) are non-failures.
        /// </summary>
        TimeValNotEqual       =      -3,    
        LimitError            =      -2,   //applies to outage timer too         
        ReadError             =      -1,                  
        InitSuccess           =       0, 
        Success               =       1,
        StringNotFound        =       2,
        StringLengthError     =       3,
        StringAllocError      =       4,
        StringWriteError      =       5    
    }
}
