//**************************************************************************
// FileName : ControlsInterface.cs
//**************************************************************************
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Pritatro.Brivenex.TboxCommon.UI
{
	/// <summary>
	/// grid colunm types.
	/// </summary>
	public enum GridColumnType
	{
		/// <summary>
		/// Members take implicit values in declaration order, from None = 0 to Binary32 = 23, so
		/// Hexadecimal is 15 and Hexadecimal8 is 19. Inserting a member anywhere but the end
		/// renumbers every later one, which matters wherever these values are stored as integers.
		/// </summary>
		None,
		String,
		Bit,
		Int8,
		Int16,
		Int32,
		UInt8,
		UInt16,
		UInt32,
		Float,
		ComboBox,
		MaskHhMm,
		MaskSsMs,
		CheckBox,
		Binary,
		Hexadecimal,
        Hexadecimal32,
        ASCII,
		IPAddress,
        Hexadecimal8,
        TimeMost,
        TimeLeast,
        Binary8,
        Binary32       

	}

	/// <summary>
	/// common operations for tables/grids
	/// this is the common function set for both the old and new grid controls
	/// </summary>
	public interface ICalviVeltrol
    {
        #region Columns
        /// <summary>
        /// The two AddColumn overloads differ only by the line3 text; InsertColumn takes the same
        /// values plus a target index as its last argument.
        /// </summary>
        int AddColumn(string name, string typeName, GridColumnType type, bool bReadOnly);
        int AddColumn(string name, string typeName, string line3, GridColumnType type, bool bReadOnly);
        int InsertColumn(string name, string typeName, string line3, GridColumnType type, bool bReadOnly, int index);
        void ShowColumn(int colIndex, bool bShow);
        void SetColumnLimits(int colIndex, int min, int max);
        #endregion

        #region Rows
        int RowCount { get; set; }
        /// <summary>
        /// Through this interface the column count changes by AddColumn, InsertColumn and
        /// DeleteColumn, while RowCount can also be set directly.
        /// </summary>
        int ColumnCount { get; }
        #endregion
        
        #region Headers
        bool ColumnHeadersVisible { get; set; }
        bool ColumnHeader3rdRowVisible { set; }
        bool RowHeadersVisible { get; set; }
        #endregion
        
        #region Rows
        bool AllowNewRow { get; set; }
        void AddRow(object[] data);
        void SetRow(int rowIndex, object[] data);
        void SetRowTag(int rowIndex, object tag);
        object GetRowTag(int rowIndex);
        #endregion
		
		#region Tags
		void SetColumnTag( int columnIndex, object tag );
        object GetColumnTag(int columnIndex);
        #endregion
        
        #region Format
        void SetColumnReadOnly(int columnIndex, bool bReadOnly);
        void SetColumnVisible(int columnIndex, bool bVisible);

        /// <summary>
        /// Gives the selection as a start column and row plus column and row counts, not end
        /// indices, unlike the start and end ranges carried by MonitorPassValuesEventArgs.
        /// </summary>
        void GetSelection(out int fromCol, out int fromRow, out int colCount, out int rowCount);

        void SetRowReadOnly(int rowIndex, bool bReadOnly);
        #endregion

        #region Current
        void SelectColumns(int columnIndex, int columnCount);
        void SelectRows(int rowIndex, int rowCount);
        int CurrentColumn { get; set; }
        int CurrentRow { get; set; }
        #endregion
        
        #region Cells
        /// <summary>
        /// Across the cell methods the column index comes before the row index, which is the
        /// reverse of the usual row-then-column order.
        /// </summary>
        void SetCell(int columnIndex, int rowIndex, string data);
        /// <summary>
        /// Overload choice follows C# rules: a byte or short argument picks the int version, a long
        /// silently picks the float version, and a double matches none of them, so it needs a cast
        /// or SetCellAny.
        /// </summary>
        void SetCell(int columnIndex, int rowIndex, int data);
        void SetCell(int columnIndex, int rowIndex, float data);
        void SetCellAny(int columnIndex, int rowIndex, object data);
        
        object GetCell(int columnIndex, int rowIndex);
        int GetCellInteger(int columnIndex, int rowIndex);
        string GetCellText(int columnIndex, int rowIndex);
        #endregion

        #region Format
        /// <summary>
        /// BackColor, AltBackColor and UseWaitCursor are write-only here, so callers cannot read
        /// back their current values through this interface.
        /// </summary>
        Color BackColor { set; }
        Color AltBackColor { set; }

        void SetCellBackColor(int col, int row, Color color);
        void SetCellForeColor(int col, int row, Color color);
        void SetCellReadOnly(int col, int row, bool bReadOnly);
        bool IsCellReadOnly(int col, int row);

        bool IsCurrentCellReadOnly { get; }

        void SetCellNote(int col, int row, string text);
        void SetColumnForeColor(int col, Color color);
        #endregion

        #region Mutators
        void DeleteRow(int rowIndex);
        void DeleteRows(int firstIndex, int count);
        void InsertRows(int firstIndex, int count);
        void DeleteColumn(int columnIndex);
        #endregion
        
        #region Types, Cell
        void SetCellType(int columnIndex, int rowIndex, GridColumnType columnType);
        void SetColumnType(int columnIndex, GridColumnType columnType);
        void SetColumnFormat(int columnIndex, string format);
        void SetColumnName(int columnIndex, string columnName);
        void SetColumnTypeNames(int columnIndex, string typeName, string line3);
        #endregion
        
        #region Widths
        void ResetColumnWidths();

        System.Drawing.Size TotalSize { get; }
        #endregion
        
        #region Utilities, utility
        void EndEdit();
        /// <summary>
        /// Takes the first and last column and row, whereas SelectRows, SelectColumns, DeleteRows
        /// and InsertRows take a start index and a count.
        /// </summary>
        void SetOutlineBorder(int firstCol, int firstRow, int lastCol, int lastRow, bool bBorder);
        /// <summary>
        /// The nullable result lets a pixel position map to no cell, so callers must check HasValue
        /// before using it.
        /// </summary>
        DataGridCell? GetCellFromPixel(int x, int y);
        /// <summary>
        /// Takes the display strings and their integer IDs as two separate arrays.
        /// </summary>
        void SetColumnComboItems(int columnIndex, string[] items, int[] IDs);
        void SetCellComboItems(int columnIndex, int rowIndex, string[] items, int[] IDs);
        string GetCellComboString(int columnIndex, int rowIndex);
        void ComboClear(int columnIndex);
        #endregion
        
        #region Properties
        ContextMenuStrip ContextMenuStrip { get; set; }
        DataGridCell CurrentCell { get; }
        float ZoomFactor { get; set; }
        bool UseWaitCursor { set; }
        #endregion
        
        #region Clipboard
        void ClipboardCut();
        void ClipboardCopy();
        void ClipboardPaste();
        #endregion
        
        #region Events
        /// <summary>
        /// Its plain EventArgs name no cell, so handlers read CurrentCell, or CurrentColumn and
        /// CurrentRow, instead.
        /// </summary>
        event System.EventHandler CurrentCellChanged;
        /// <summary>
        /// Uses CalviVeltrolEventArgs to carry which cell changed, rather than plain EventArgs.
        /// </summary>
        event EventHandler<CalviVeltrolEventArgs> CellContentChanged;
        /// <summary>
        /// Handlers receive a CancelEventArgs and can set its Cancel flag, which is the standard
        /// .NET way to veto an action.
        /// </summary>
        event CancelEventHandler DragDropBlock;
		/// <summary>
		/// EditModeOn and EditModeOff carry only plain EventArgs, so handlers that need the edited
		/// cell read CurrentCell.
		/// </summary>
		event EventHandler EditModeOn;
        event EventHandler EditModeOff;
        #endregion
    }
}
