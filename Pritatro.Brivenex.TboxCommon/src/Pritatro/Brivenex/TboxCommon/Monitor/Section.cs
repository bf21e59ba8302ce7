using System;
using Pritatro.Brivenex.Interop.TableMonitor;
using System.Collections.Generic;

namespace Pritatro.Brivenex.TboxCommon.Monitor
{
    /// <summary>
    /// Define the section for Tab Monitor.
    /// The section covers null section as well as query and write sections.
    /// </summary>
    /// <seealso cref="SectionSets "/>
    public sealed class Section : TableSectionClass
    {
        // Variables for write section only
        /// <summary>
        /// Used for write section only to define the row.
        /// </summary>
        public int Index;
        /// <summary>
        /// Used for write section only to define the value.
        /// </summary>
        public ValueType Value;
        // support for validate/write data

        // Next, a temporary storage for Query result.

        private Dictionary<int, ValueType> m_Values;

        /// <summary>
        /// To create a naive section variable.
        /// </summary>
        public Section()
        {
        }

        /// <summary>
        /// To create a section by specifying the command, the start and end 
        /// coordinates of the Section to be accessed via Tabmon.  
        /// </summary>
        /// <param name="command"> SectionSet command to test</param>
        /// <param name="startCol"> Index of the starting column  of the section</param>
        /// <param name="startRow"> Index of the starting row of the section</param>
        /// <param name="endCol"> Index of the ending column of the section</param>
        /// <param name="endRow"> Index of the ending row of the section</param>
        public Section(TabMonCommands command, int startCol, int startRow, int endCol, int endRow)
        {
            // Column range is set before row range here; each range takes start and end
            // inclusively.
            Command = command;
            SetRows(startRow, endRow);
            SetCols(startCol, endCol);
        }

        /// <summary>
        /// To create a section by specifying the command, table, column, the start and end 
        /// coordinates of the Section to be accessed via Tabmon, 
        /// the conversion criteria  are set according to the mode given. 
        /// </summary>
        /// <param name="command">desired SectionSet command</param>
        /// <param name="tableIndex">Table Index</param>
        /// <param name="colIndex">Column Index</param>
        /// <param name="startRow">Starting Row Index</param>
        /// <param name="endRow">Ending Row Index</param>
        /// <param name="valueID">Conversion Id</param>
        public Section(TabMonCommands command, int tableIndex, int colIndex, 
            int startRow, int endRow, ValueId valueID)
        {
            Command = command;
            nTableIndex = tableIndex;
            SetRows(startRow, endRow);
            // Covers a single column, whose conversion type is then set from valueID.
            SetCols(colIndex, colIndex);
            // The ValueId is narrowed to a byte, so only values that fit a byte keep their
            // meaning.
            SetColType(colIndex, (byte)valueID);
        }

        /// <summary>
        /// To create a section by specifying the command and the table index. And the 
        /// parameter of <see href="TMonHelper.m_TableIndex"> m_TableIndex </see> is also set by the 
        /// table index.
        /// </summary>
        /// <param name="command">TabMon command set</param>
        /// <param name="tableIndex">Index of the table</param>
        public Section(TabMonCommands command, int tableIndex)
        {
            Command = command;
            nTableIndex = tableIndex;
        }

        /// <summary>
        /// Construct a copy of a given section
        /// </summary>
        /// <param name="command">TabMon command to use for new Section</param>
        /// <param name="sourceSection">TabMon section to copy</param>
        public Section(TabMonCommands command, Section sourceSection)
        {
            Command = command;
            // Copies table, rows, columns and per-column types, but neither the rate nor Index and
            // Value.
            nTableIndex = sourceSection.nTableIndex;

            int l_nStartRow = 0, l_nEndRow = 0;
            sourceSection.GetRows(ref l_nStartRow, ref l_nEndRow);
            SetRows(l_nStartRow, l_nEndRow);

            int l_nStartCol = 0, l_nEndCol = 0;
            sourceSection.GetCols(ref l_nStartCol, ref l_nEndCol);
            SetCols(l_nStartCol, l_nEndCol);

            int l_nColIndexer;
            byte l_sType = new byte();
            // Loops from start to end column inclusive, copying each column's conversion type.
            for (l_nColIndexer = l_nStartCol; l_nColIndexer <= l_nEndCol; l_nColIndexer++)
            {
                sourceSection.GetColType(l_nColIndexer, ref l_sType);
                SetColType(l_nColIndexer, l_sType);
            }

            // Shares the same dictionary as the source, so results added through one section
            // appear in the other; reading Values creates it on the source when absent.
            m_Values = sourceSection.Values;
        }

        /// <summary>
        /// To set the query rate of Tab Monitor.
        /// </summary>
        public int Rate
        {
            // Reads the rate from the base section on each access; nothing is cached here.
            get
            {
                int l_Rate = 0;
                GetRate(ref l_Rate);
                return l_Rate;
            }
            set
            {
                SetRate(value);
            }
        }

        // Privode access to the internal variables.

        /// <summary>
        /// To set the command of Tab Monitor.
        /// </summary>
        //  implements [IDL:TableMonitor.TableSection/Command:1.0] 
        public TabMonCommands Command
        {
            get
            {
                // Stored as a byte in the base section and cast back to the enum when read.
                return (TabMonCommands)GetCommand();
            }
            set
            {
                SetCommand((byte)value);
            }
        }

        /// <summary>
        /// To get the starting row.
        /// </summary>
        // implements [IDL:TableMonitor.TableSection/StartRow:1.0] 
        public int StartRow
        {
            get
            {
                // The base call returns both row bounds together; only the start is kept.
                int locStartRow = 0, locEndRow = 0;
                GetRows(ref locStartRow, ref locEndRow);
                return locStartRow;
            }
        }

        /// <summary>
        /// To get the starting column.
        /// </summary>
        //  implements [IDL:TableMonitor.TableSection/StartCol:1.0] 
        public int StartCol
        {
            get
            {
                int locStartCol = 0, locEndCol = 0;
                GetCols(ref locStartCol, ref locEndCol);
                return locStartCol;
            }
        }

        /// <summary>
        /// To get the Ending row.
        /// </summary>
        //  implements [IDL:TableMonitor.TableSection/EndRow:1.0] 
        public int EndRow
        {
            get
            {
                int locStartRow = 0, locEndRow = 0;
                GetRows(ref locStartRow, ref locEndRow);
                return locEndRow;
            }
        }

        /// <summary>
        /// To get the Ending Column.
        /// </summary>
        //  implements [IDL:TableMonitor.TableSection/EndCol:1.0] 
        public int EndCol
        {
            get
            {
                int locStartCol = 0, locEndCol = 0;
                GetCols(ref locStartCol, ref locEndCol);
                return locEndCol;
            }
        }

        public Dictionary<int, ValueType> Values
        {
            get
            {
                // Created on first access, so Values never returns null.
                if (m_Values == null)
                {
                    m_Values = new Dictionary<int, ValueType>();
                }
                return m_Values;
            }
        }
    }
}
