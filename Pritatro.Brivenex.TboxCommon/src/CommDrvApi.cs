using System;
using Pritatro.Brivenex.TboxCommon.Security;

namespace Pritatro.Brivenex.TboxCommon
{
    [Flags]
    public enum ColumnFlag
    {
        None = 0,
        Duplicate = 1,
        ExtData = 2,
        Fixed = 4,
        /// <summary>
        /// 12 is Fixed | 8, so a SimpleTable column also tests true for Fixed.
        /// </summary>
        SimpleTable = 12,
        RelatedData = 16,
        Mapped = 32
    }

    [Flags]
    public enum CellType
    {
        EMPTY = 0x0,     // cell is empty
        DATA = 0x1,      // cell contains data
        NAME = 0x2,      // cell contains name
        /// <summary>
        /// FULL is 3, which has both the NAME and the DATA bits set.
        /// </summary>
        FULL = NAME | DATA // cell contains name and value
    }
}
