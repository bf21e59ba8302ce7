using Pritatro.Brivenex.TboxCommon.Security;

// Definition of the DatabaseSearchMask enumerated type
namespace Pritatro.Brivenex.TboxCommon
{
    [System.Flags]
    public enum DatabaseSearchMask
    {
        TBL_ONLY = 0x01, 
        SYMB_ONLY = 0x02,
        /// <summary>
        /// BOTH is TBL_ONLY | SYMB_ONLY, so either bit test matches it.
        /// </summary>
        BOTH = 0x03 
    }
}
