using System;
using Pritatro.Brivenex.TboxCommon.Security;

///************************************************************
///  ENDAC I/O CONFIGURATION - DataType constants definition
///************************************************************

namespace Pritatro.Brivenex.TboxCommon {
    
    /// <summary>
    /// Enumeration for all data types handled by the configuration subsystem (excluding obsolete ones)
    /// </summary>
    public enum DataTypeID {
		/// <summary>
		/// Numbered by position from 1 through TimeTagged at 24; 25 and above are explicit.
		/// </summary>
		IntConst = 1,
		IntValue,
		IntParam,
		AHourTimer,
		AMinTimer,
		ASecTimer,
		MappedDiscrete,
		MappedValue,
		SysParam,
		Discrete,
		SysFlag,
		SysValue,
		DiscreteInput,
		DiscreteOutput,
		ValueInput,
		ValueOutput,
		Index,
		RealValue,
		RealParam,
		RealConst,
		ScaledVInput,
		ScaledVOutput,
		PulsePerHour,
		TimeTagged,
        ENDACAT220 = 25,
        /// <summary>
        /// An alias of ENDACAT220 (25); PlcDO to PlcRO then run from 26 to 30.
        /// </summary>
        PlcDI = ENDACAT220,     // "PLC INPUT DISCRETE",
        PlcDO,                  // "PLC OUTPUT DISCRETE",
        PlcVI,                  // "PLC INPUT VALUE",
        PlcVO,                  // "PLC OUTPUT VALUE"
        PlcRI,                  // "PLC INPUT ARRAY",
        PlcRO,                  // "PLC OUTPUT ARRAY"
        ENDACAT321 = 31,
        ByteValue = ENDACAT321, // "ENDAC BYTE VALUE",
        LongValue,              // "ENDAC LONG VALUE"
        /// <summary>
        /// 32 coincides with LongValue, which is ENDACAT321 + 1.
        /// </summary>
        ENDACAT600 = 32,
        MappedByte = 33,        // "MAPPED BYTE EXTENDED VALUE",
        MappedLong = 34,        // "MAPPED LONG EXTENDED VALUE",
        ByteParam = 35,         // "ENDAC LONG VALUE USER CONFIG",
        LongParam = 36,         //"ENDAC LONG VALUE ADVANCED CONFIG",
        ByteConst = 37,         // "ENDAC LONG VALUE UNCONFIGURABLE",
        LongConst = 38,         // "PLC ARRAY CONST",
        /// <summary>
        /// Shares the value 38 with LongConst.
        /// </summary>
        ENDACAT700 = 38,
        IPAddress = 39, // "IP ADDRESS"
        IPAddrParam = 40, // "IP ADDRESS ADVANCED"

        /// <summary>
        /// 128 and 129 lie above every data type value.
        /// </summary>
        LastIndex = 128,
        TableName = 129
	}
    
}
