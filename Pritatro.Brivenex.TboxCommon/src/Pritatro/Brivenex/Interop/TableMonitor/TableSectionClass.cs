using System.Collections.Generic;

namespace Pritatro.Brivenex.Interop.TableMonitor
{
    /// <summary>
    /// Command code of a table section, kept as a byte by the section; the codes belong to the
    /// table monitor.
    /// </summary>
    public enum TabMonCommands : byte
    {
    }

    /// <summary>
    /// A block of one table to query or write through the table monitor: command, table, row and
    /// column range, per-column conversion type and query rate.
    /// </summary>
    public class TableSectionClass
    {
        public int nTableIndex;
        private byte command;
        private int startRow, endRow, startCol, endCol, rate;
        private readonly Dictionary<int, byte> colTypes = new Dictionary<int, byte>();

        public byte GetCommand() { return command; }
        public void SetCommand(byte value) { command = value; }

        public void GetRows(ref int start, ref int end) { start = startRow; end = endRow; }
        public void SetRows(int start, int end) { startRow = start; endRow = end; }

        public void GetCols(ref int start, ref int end) { start = startCol; end = endCol; }
        public void SetCols(int start, int end) { startCol = start; endCol = end; }

        /// <summary>
        /// A column whose type was never set reads as 0.
        /// </summary>
        public void GetColType(int col, ref byte type)
        {
            colTypes.TryGetValue(col, out type);
        }

        public void SetColType(int col, byte type) { colTypes[col] = type; }

        public void GetRate(ref int value) { value = rate; }
        public void SetRate(int value) { rate = value; }
    }
}
