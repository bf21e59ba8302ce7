using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    /////////////////////////////////////////////////////////////////////////
    // enum CfgParamTypes
    // CONFIGURATION PARAMETER TYPES ENUMERATION
    // the list of possible software setup parameter types
    public enum CfgParamTypes
    {
         /// <summary>
         /// Zero marks an invalid type; real types start at 1 and are numbered by position.
         /// </summary>
         TypeInvalid = 0,
         TypeInt8,
         TypeUInt8,
         TypeInt16,
         TypeUInt16,
         TypeInt32,
         TypeUIn32,
         TypeInt64,
         TypeUInt64,
         TypeFloat,
         TypeDouble,
         TypeText40,
         TypeExternalFile,
         TypeText
    }
}
