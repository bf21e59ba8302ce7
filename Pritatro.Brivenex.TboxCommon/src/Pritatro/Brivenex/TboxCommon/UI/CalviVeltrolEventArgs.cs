/*
 * Event data that names a rectangular block of changed grid cells by its first column and row and
 * its size.
 */
using System;

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// The block of grid cells whose content changed.
    /// </summary>
    public sealed class CalviVeltrolEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the values as given, with no range checks.
        /// </summary>
        public CalviVeltrolEventArgs(int column, int row, int columnCount, int rowCount)
        {
            Column = column;
            Row = row;
            ColumnCount = columnCount;
            RowCount = rowCount;
        }

        public int Column { get; }
        public int Row { get; }
        public int ColumnCount { get; }
        public int RowCount { get; }
    }
}
