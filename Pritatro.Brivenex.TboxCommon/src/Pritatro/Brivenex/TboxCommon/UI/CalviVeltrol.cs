/*
 * A Windows Forms grid control built on the FarPoint Spread control that exposes one sheet through
 * column, row and cell methods, taking (column, row) arguments while the sheet itself is indexed
 * (row, column). Columns get a header of up to three text lines and a cell type built from
 * GridColumnType by CreateCellType. Nested cell types convert between stored numbers and their
 * edited text: hex, binary, masked times, packed bytes, IP addresses, ASCII and unsigned ranges.
 * Most cell setters raise m_bIgnorePropertyChanged around their change, so sheet_CellChanged does
 * not forward those changes as CellContentChanged. Row header cells hold the zero-based row index
 * and are renumbered after rows are inserted or deleted. Mouse, key and drag overrides move the
 * active cell on right click, cancel dialogs on Escape, expand child rows and let DragDropBlock
 * listeners veto drag moves and fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using Localization;

namespace Pritatro.Brivenex.TboxCommon.UI
{
	// The grid's cell types, not the table-cell flags of Pritatro.Brivenex.TboxCommon.CellType.
	using CellType = FarPoint.Win.Spread.CellType;

	/// <summary>
	/// Parts of ICalviVeltrol are implemented explicitly (BackColor, UseWaitCursor, EditModeOn,
	/// EditModeOff) and forward to the base control or the sheet.
	/// </summary>
	public class CalviVeltrol : FarPoint.Win.Spread.FpSpread, ICalviVeltrol
	{
		/// <summary>
		/// The control's single sheet, created in InitializeComponent and added to Sheets; every
		/// grid member reads and writes through it.
		/// </summary>
		protected SheetView m_sheet;
		/// <summary>
		/// While true, sheet_CellChanged drops the sheet's change notifications. It is a plain
		/// flag, not a counter, so a guarded block nested inside another clears it early when it
		/// returns.
		/// </summary>
		bool m_bIgnorePropertyChanged = false;

		public CalviVeltrol()
		{
			// This must run first, because it creates m_sheet, which every following line uses.
			InitializeComponent();
			m_sheet.ColumnHeader.HorizontalGridLine = new GridLine(FarPoint.Win.Spread.GridLineType.Lowered);
			this.SetCursor(CursorType.Normal, Cursors.Default);
			this.SetCursor(CursorType.Button, Cursors.Default);
			m_sheet.ColumnHeader.AutoText = HeaderAutoText.Blank;
			this.VisualStyles = VisualStyles.Auto;
			this.FocusRenderer = new SolidFocusIndicatorRenderer(Color.Red, 2);
			this.ButtonDrawMode = FarPoint.Win.Spread.ButtonDrawModes.CurrentCell;

			// Mapping Tab and Shift+Tab to no Spread action takes these keys away from the grid's
			// cell navigation while focus is inside the control.
			InputMap map = this.GetInputMap(InputMapMode.WhenAncestorOfFocused);
			map.Put(new Keystroke(Keys.Tab, Keys.None), SpreadActions.None);
			map.Put(new Keystroke(Keys.Tab, Keys.Shift), SpreadActions.None);
			
			m_sheet.DefaultStyle.VerticalAlignment = CellVerticalAlignment.Center;
		}

		#region Layout
		/// <summary>
		/// Builds the sheet between BeginInit and EndInit calls and subscribes sheet_CellChanged,
		/// which is the only path by which sheet changes reach CellContentChanged. The reference
		/// style ends as A1, and the sheet name comes from the string table.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_sheet = new FarPoint.Win.Spread.SheetView();
			((System.ComponentModel.ISupportInitialize)(this.m_sheet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			m_sheet.Reset();
			m_sheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			m_sheet.ColumnCount = 0;
			m_sheet.RowCount = 0;
			m_sheet.SheetName = StringTable.GetString(4338);
			m_sheet.CellChanged += new FarPoint.Win.Spread.SheetViewEventHandler(sheet_CellChanged);
			m_sheet.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.A1;
			this.AllowDragFill = true;
			this.ClipboardOptions = ClipboardOptions.NoHeaders;
			this.EditModeReplace = true;
			this.HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
			this.ScrollBarTrackPolicy = FarPoint.Win.Spread.ScrollBarTrackPolicy.Both;
			this.Sheets.AddRange(new FarPoint.Win.Spread.SheetView[] {m_sheet});
			this.TextTipPolicy = FarPoint.Win.Spread.TextTipPolicy.Floating;
			this.VerticalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;

			((System.ComponentModel.ISupportInitialize)(this.m_sheet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		/// <summary>
		/// Hit-tests a pixel. For each viewport pair it first asks for a data cell, and if there is
		/// none it tries the column header and then the row header, returning -1 for the axis a
		/// header lacks. A click on the header of column 3 gives column 3 and row -1. On false,
		/// column and row stay -1.
		/// </summary>
		bool GetHitCell(int x, int y,
			out int column, out int row,
			out int viewportRowIndex, out int viewportColumnIndex)
		{
			viewportRowIndex = -1;
			column = row = viewportRowIndex = viewportColumnIndex = -1;
			for (var rowViewport = 0; rowViewport < this.GetRowViewportCount(); rowViewport++)
			{
				for (var columnViewport = 0; columnViewport < this.GetColumnViewportCount(); columnViewport++)
				{
					var psHitTest = this.GetCellFromPixel(rowViewport, columnViewport, x, y);
					// A hit test that covers no cell or several cells counts as a miss.
					if (psHitTest.ColumnCount == 1 && psHitTest.RowCount == 1)
					{
						column = psHitTest.Column;
						row = psHitTest.Row;
						viewportColumnIndex = columnViewport;
						viewportRowIndex = rowViewport;
						return true;
					}

					viewportRowIndex = viewportColumnIndex = 0;
					psHitTest = this.GetRootWorkbook().GetColumnHeaderCellFromPixel(x, y);
					if (psHitTest.ColumnCount == 1 && psHitTest.RowCount == 1)
					{
						column = psHitTest.Column;
						row = -1;
						return true;
					}
					psHitTest = this.GetRootWorkbook().GetRowHeaderCellFromPixel(x, y);
					if (psHitTest.ColumnCount == 1 && psHitTest.RowCount == 1)
					{
						column = -1;
						row = psHitTest.Row;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when nothing is hit. A header hit gives a cell with -1 as its row or
		/// column, and DataGridCell takes the row first.
		/// </summary>
		public DataGridCell? GetCellFromPixel(int x, int y)
		{
			int column, row, viewportColumnIndex, viewportRowIndex;
			if (GetHitCell(x, y, out column, out row, out viewportRowIndex, out viewportColumnIndex))
				return new DataGridCell(row, column);

			return null;
		}
		/// <summary>
		/// A right click on a data cell makes that cell active before the base handler runs, so
		/// later mouse handling acts on the clicked cell. Header hits are ignored. Ctrl plus middle
		/// click resets the zoom to 1.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				int column, row, viewportColumnIndex, viewportRowIndex;
				if (GetHitCell(e.X, e.Y, out column, out row, out viewportRowIndex, out viewportColumnIndex))
					if (column >= 0 && row >= 0)
					{
						SetActiveViewport(0, viewportRowIndex, viewportColumnIndex);
						CellRange selection = m_sheet.GetSelection(0);
						// The comparison must be made before the active indices are overwritten;
						// afterwards it would always be false.
						bool bFireEnterCell = (m_sheet.ActiveRowIndex != row) ||
							(m_sheet.ActiveColumnIndex != column);
						m_sheet.ActiveRowIndex = row;
						m_sheet.ActiveColumnIndex = column;
						// Re-adding the saved range keeps a multi-cell selection when the
						// right-clicked cell lies inside it.
						if (selection != null)
							if (selection.Contains(row, column))
								m_sheet.AddSelection(selection.Row, selection.Column,
									selection.RowCount, selection.ColumnCount);
						if (bFireEnterCell)
							OnEnterCell(new EnterCellEventArgs(GetRootWorkbook(), row, column));
					}
			}
			else if(e.Button == MouseButtons.Middle)
			{
				// Only Ctrl alone counts; Ctrl+Shift does not match this equality test.
				if ((ModifierKeys == Keys.Control) ) ZoomFactor = 1.0f;
			}
			// Any exception from the base mouse handling is discarded.
			try
			{
				base.OnMouseDown (e);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// DragDropBlock subscribers decide whether a block move is cancelled. The move is always
		/// forced to data-only, so cell formatting is not carried along.
		/// </summary>
		protected override void OnDragDropBlock(DragDropBlockEventArgs e)
		{
			CancelEventArgs args = new CancelEventArgs();
			if (DragDropBlock != null)
				DragDropBlock(this,args);
			e.Cancel = args.Cancel;
			e.DataOnly = true;
			e.Action = 1;
			base.OnDragDropBlock(e);
		}

		/// <summary>
		/// Commits the open editor; it does nothing when no cell is being edited.
		/// </summary>
		public void EndEdit()
		{
			if (EditMode)
				StopCellEditing();
		}

		/// <summary>
		/// Reuses DragDropBlock to veto drag fills. Subscribers are asked only when the fill is not
		/// already cancelled, and unlike a drop the DataOnly setting is left alone.
		/// </summary>
		protected override void OnDragFillBlock(DragFillBlockEventArgs e)
		{
			if (DragDropBlock != null)
			{
				if (!e.Cancel)
				{
					CancelEventArgs args = new CancelEventArgs();
					DragDropBlock(this, args);
					e.Cancel = args.Cancel;
				}
			}
			base.OnDragFillBlock(e);			
		}

		/// <summary>
		/// When columnNum equals ColumnCount the sheet grows by one and the column is appended;
		/// otherwise Add inserts a column at columnNum. Then the header text, the cell type (which
		/// may widen the column) and the lock state are applied. With 3 columns, AddColumn passes
		/// 3, the count becomes 4 and 3 is returned.
		/// </summary>
		public int InsertColumn(string name, string typeName, string line3, GridColumnType type, bool bReadOnly, int columnNum)
		{

			if (columnNum == m_sheet.ColumnCount)
				m_sheet.ColumnCount++;
			else
				m_sheet.Columns[columnNum].Add();
			SetColumnName(columnNum, name, typeName, line3);
			SetColumnType(columnNum, type);
			SetColumnReadOnly(columnNum, bReadOnly);
			return columnNum;
		}

		public int AddColumn(string name, string typeName, string line3, GridColumnType type, bool bReadOnly)
		{
			return InsertColumn(name, typeName, line3, type, bReadOnly, m_sheet.ColumnCount);
		}

		/// <summary>
		/// A null third header line makes SetColumnName stop after the type name.
		/// </summary>
		public int AddColumn(string name, string typeName, GridColumnType type, bool bReadOnly)
		{
			return AddColumn(name, typeName, null, type, bReadOnly);
		}

		/// <summary>
		/// The cast throws InvalidCastException unless the column's cell type derives from
		/// NumberCellType; the signed integer, Bit and unsigned column types all do.
		/// </summary>
		public void SetColumnLimits(int colIndex, int min, int max)
		{
			NumberCellType cell = (NumberCellType)(m_sheet.Columns[colIndex].CellType);
			cell.MinimumValue = min;
			cell.MaximumValue = max;
		}

		public int RowCount
		{
			get { return m_sheet.RowCount; }
			set { m_sheet.RowCount = value;  }
		}

		public int ColumnCount
		{
			get { return m_sheet.ColumnCount; }
		}

		public bool ColumnHeadersVisible
		{
			get { return m_sheet.ColumnHeaderVisible;}
			set { m_sheet.ColumnHeaderVisible = value;}
		}

		/// <summary>
		/// The setter has no effect when the column header has fewer than three rows.
		/// </summary>
		public bool ColumnHeader3rdRowVisible
		{
			set
			{
				if(m_sheet.ColumnHeader.RowCount > 2)
					m_sheet.ColumnHeader.Rows[2].Visible = value;
			}
		}

		public bool RowHeadersVisible
		{
			get { return m_sheet.RowHeaderVisible;}
			set { m_sheet.RowHeaderVisible = value;}
		}

		#region Column auto width
		/// <summary>
		/// Only widens columns to their preferred width plus 2 and never narrows them. It is
		/// skipped entirely when the sheet has fewer than two rows.
		/// </summary>
		public void ResetColumnWidths()
		{
			if(RowCount < 2)
				return;

			foreach(Column col in m_sheet.Columns)
			{
				int prefWidth = (int)col.GetPreferredWidth() + 2;
				if( col.Width < prefWidth )
					col.Width = prefWidth;
			}
		}

		/// <summary>
		/// Adds each data column and row-header column width plus one vertical grid line, then the
		/// scroll bar width; the height is built the same way from data rows and column-header
		/// rows. Three 60-pixel columns, one 40-pixel row header column and 1-pixel lines give 3*61
		/// + 41 plus the scroll bar width.
		/// </summary>
		public System.Drawing.Size TotalSize
		{
			get
			{
				System.Drawing.Size size = new System.Drawing.Size(0,0);

				foreach(Column col in m_sheet.Columns)
					size.Width += (int)col.Width + m_sheet.VerticalGridLine.Width;

				foreach(Column col in m_sheet.RowHeader.Columns)
					size.Width += (int)col.Width + m_sheet.VerticalGridLine.Width;

				size.Width += VerticalScrollBarWidth;

				foreach(FarPoint.Win.Spread.Row row in m_sheet.Rows)
					size.Height += (int)row.Height + m_sheet.HorizontalGridLine.Width;

				foreach (FarPoint.Win.Spread.Row row in m_sheet.ColumnHeader.Rows)
					size.Height += (int)row.Height + m_sheet.HorizontalGridLine.Width;

				size.Height += HorizontalScrollBarHeight;

				return size;
			}
		}
		#endregion Column auto width
		#region Borders
		/// <summary>
		/// Draws or removes a 1-pixel brown outline around the inclusive rectangle col..lastCol by
		/// row..lastRow. Sides of an existing LineBorder are kept, but its colour is replaced. When
		/// bBorder is false, only the sides lying on the rectangle's edge are cleared, so inner
		/// sides survive. Removing the outline of a single cell clears all four sides and leaves no
		/// border.
		/// </summary>
		public void SetOutlineBorder(int col, int row, int lastCol, int lastRow, bool bBorder)
		{
			m_bIgnorePropertyChanged = true;
			for(int r = row; r <= lastRow; r++)
				for(int c = col; c <= lastCol; c++)
				{

					bool bTop = (r == row), 
						bBottom = (r == lastRow),
						bLeft = (c == col),
						bRight = (c == lastCol);

					// A failure on one cell is swallowed so the remaining cells are still
					// processed.
					try
					{
						Cells cells = m_sheet.Cells;
						Cell cell = cells[r,c];
						IBorder curBorder = cell.Border;
						if (curBorder is LineBorder)
						{
							LineBorder curLBorder = curBorder as LineBorder;
							if (curLBorder.Bottom)
								bBottom = true;
							if (curLBorder.Top)
								bTop = true;
							if (curLBorder.Left)
								bLeft = true;
							if (curLBorder.Right)
								bRight = true;
						}
						if(!bBorder)
						{
							bTop = bTop && (r != row);
							bBottom = bBottom && (r != lastRow);
							bLeft = bLeft && (c != col);
							bRight = bRight && (c != lastCol);
						}
						cell.Border = (!bTop && !bBottom && !bLeft && !bRight) ? null :
							new LineBorder(Color.Brown, 1,
							bLeft, bTop, bRight, bBottom);
					}
					catch 
					{
					}
				}
				// Despite its indentation, this runs once after both loops.
				m_bIgnorePropertyChanged = false;
		}
		#endregion Borders
		#region Row Access
		/// <summary>
		/// Always reports false and ignores assignments; the property is hidden from the designer.
		/// </summary>
		[Browsable(false)]
		public bool AllowNewRow
		{
			get { return false; }
			set { /* ignore */ }
		}

		/// <summary>
		/// For a combo cell whose editor value is ItemData, numbers are stored as their string form
		/// so they can match the ItemData strings; 5 becomes "5". Any other cell or value,
		/// including null, passes through unchanged.
		/// </summary>
		object TransformValue(int col, int row, object value)
		{
			ComboBoxCellType type = m_sheet.GetCellType(row, col) as ComboBoxCellType;
			if (type == null || type.EditorValue != CellType.EditorValue.ItemData || !(value is ValueType))
				return value;

			return value.ToString();
		}
		/// <summary>
		/// Writes data[i] into column i of the row, with change notifications suppressed.
		/// </summary>
		public void SetRow(int rowIndex, object[] data)
		{
			m_bIgnorePropertyChanged = true;
			for (int i = 0; i < data.Length; i++)
				m_sheet.Cells[rowIndex, i].Value = TransformValue(i, rowIndex, data[i]);
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// The post-increment returns the old count, which is the new row's index. With 4 rows, the
		/// new row is 4, RowCount becomes 5 and its header shows 4.
		/// </summary>
		public void AddRow(object[] data)
		{
			int row = m_sheet.RowCount++;
			m_sheet.RowHeader.Cells[row, 0].Value = row;
			SetRow(row,data);
		}

		public void SetRowTag(int rowIndex, Object tag)
		{
			m_sheet.Rows[rowIndex].Tag = tag;
		}

		public Object GetRowTag(int rowIndex)
		{
			return m_sheet.Rows[rowIndex].Tag;
		}

		public void SetColumnTag(int columnIndex, object tag)
		{
			m_sheet.Columns[columnIndex].Tag = tag;
		}

		public object GetColumnTag(int columnIndex)
		{
			return m_sheet.Columns[columnIndex].Tag;			
		}

		public void SetColumnReadOnly(int columnIndex, bool bReadOnly)
		{
			m_sheet.Columns[columnIndex].Locked = bReadOnly;
		}

		public void SetRowReadOnly(int rowIndex, bool bReadOnly)
		{
			m_sheet.Rows[rowIndex].Locked = bReadOnly;
		}

		public void SetColumnVisible(int columnIndex, bool bVisible)
		{
			m_sheet.Columns[columnIndex].Visible = bVisible;
		}

		/// <summary>
		/// Reports only the first selected range, in column-first order, and all zeros when nothing
		/// is selected.
		/// </summary>
		public void GetSelection(out int fromCol, out int fromRow, out int colCount, out int rowCount)
		{
			CellRange rng = m_sheet.GetSelection(0);
			if (rng == null)
				fromCol = fromRow = colCount = rowCount = 0;
			else
			{
				fromCol = rng.Column;
				fromRow = rng.Row;
				colCount = rng.ColumnCount;
				rowCount = rng.RowCount;
			}
		}

		/// <summary>
		/// Passes -1 for the row index and row count, so the range is given by columns alone.
		/// </summary>
		public void SelectColumns(int columnIndex, int columnCount)
		{
			m_sheet.Models.Selection.SetSelection(-1,columnIndex,-1,columnCount);
		}

		public void SelectRows(int rowIndex, int rowCount)
		{
			m_sheet.Models.Selection.SetSelection(rowIndex,-1,rowCount,-1);
		}

		public int CurrentColumn
		{
			get { return m_sheet.ActiveColumnIndex; }
			// Scrolls as little as needed to bring the new active cell into view; CurrentRow does
			// the same.
			set
			{ 
				m_sheet.ActiveColumnIndex = value;
				this.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest,
					FarPoint.Win.Spread.HorizontalPosition.Nearest);
			}
		}

		public int CurrentRow
		{
			get { return m_sheet.ActiveRowIndex; }
			set
			{ 
				m_sheet.ActiveRowIndex = value;
				this.ShowActiveCell(FarPoint.Win.Spread.VerticalPosition.Nearest,
					FarPoint.Win.Spread.HorizontalPosition.Nearest);
			}
		}
		/// <summary>
		/// Strings are stored as given, without TransformValue, so text placed in an ItemData combo
		/// is not altered.
		/// </summary>
		public void SetCell(int columnIndex, int rowIndex, string data)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[rowIndex, columnIndex].Value = data;
			m_bIgnorePropertyChanged = false;
		}

		public void SetCell(int columnIndex, int rowIndex, int data)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[rowIndex, columnIndex].Value = TransformValue(columnIndex, rowIndex, data);
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// Floats are stored unchanged, with no combo conversion.
		/// </summary>
		public void SetCell(int columnIndex, int rowIndex, float data)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[rowIndex, columnIndex].Value = data;
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// Null clears the cell, and strings and floats go to their overloads. Any other value goes
		/// through Convert.ToInt32, which throws for values that cannot be converted. A byte 7 in
		/// an ItemData combo is stored as "7"; elsewhere it is stored as int 7.
		/// </summary>
		public void SetCellAny(int columnIndex, int rowIndex, Object data)
		{
			if (data == null)
			{
				m_bIgnorePropertyChanged = true;
				m_sheet.Cells[rowIndex, columnIndex].Value = null;
				m_bIgnorePropertyChanged = false;
			}
			else if (data is string)
				SetCell(columnIndex, rowIndex, (string)data);
			else if (data is float)
				SetCell(columnIndex, rowIndex, (float)data);
			else
			{
				string text = TransformValue(columnIndex, rowIndex, Convert.ToInt32(data)) as string;
				if (text != null)
					SetCell(columnIndex, rowIndex, text);
				else
					SetCell(columnIndex, rowIndex, Convert.ToInt32(data));
			}
		}

		/// <summary>
		/// Reverses TransformValue. In an ItemData combo a stored string is parsed back to int, and
		/// a string that does not parse is returned as is. An empty combo cell yields the ItemData
		/// of the first blank item, or else ItemData[0]. With Items {"", "A"} and ItemData {null,
		/// "A"}, an empty cell gives null, and a stored "A" fails to parse and is returned as "A".
		/// </summary>
		public object GetCell(int columnIndex, int rowIndex)
		{
			object psValue = m_sheet.Cells[rowIndex, columnIndex].Value;

			var combo = m_sheet.GetCellType(rowIndex, columnIndex) as ComboBoxCellType;
			if (psValue == null)
			{
				if (combo != null)
					if (combo.EditorValue == CellType.EditorValue.ItemData)
						try
						{
							for (int i=0; i<combo.Items.Length; i++)
								if (combo.Items[i].Trim().Length == 0) // Null item; use ItemData[i]
								{
									string sData = combo.ItemData[i];
									return sData==null ? null : (object)int.Parse(sData);
								}
							return int.Parse(combo.ItemData[0]);
						}
						catch
						{
							return null;
						}
				return null;
			}
			if (combo != null)
				if (combo.EditorValue == CellType.EditorValue.ItemData)
					try
					{
						return int.Parse((string)psValue);
					}
					catch
					{
						// ignore
					}
			return psValue;
		}

		/// <summary>
		/// An empty cell reads as -1. Other values go through Convert.ToInt32, so "12" gives 12 and
		/// non-numeric text throws FormatException.
		/// </summary>
		public int GetCellInteger(int columnIndex, int rowIndex)
		{
			object value = m_sheet.Cells[rowIndex, columnIndex].Value;
			return Convert.ToInt32(value == null ? (object) -1 : value);
		}

		public string GetCellText(int columnIndex, int rowIndex)
		{
			return m_sheet.Cells[rowIndex, columnIndex].Text;
		}

		/// <summary>
		/// Sets the back colour of alternating-row style 0; AltBackColor sets style 1.
		/// </summary>
		Color ICalviVeltrol.BackColor
		{
			set { m_sheet.AlternatingRows[0].BackColor = value; }
		}

		public Color AltBackColor
		{
			set { m_sheet.AlternatingRows[1].BackColor = value; }
		}

		public void SetCellBackColor(int col, int row, Color color)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[row, col].BackColor = color;
			m_bIgnorePropertyChanged = false;
		}

		public void SetCellForeColor(int col, int row, Color color)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[row, col].ForeColor = color;
			m_bIgnorePropertyChanged = false;
		}

		public void SetColumnForeColor(int col, Color color)
		{
			m_sheet.Columns[col].ForeColor = color;
		}

		public void SetCellNote(int col, int row, string text)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[row, col].Note = text;
			m_bIgnorePropertyChanged = false;
		}

		public void SetCellReadOnly(int col, int row, bool bReadOnly)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[row, col].Locked = bReadOnly;
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// Always throws. The lock state is exposed only for the active cell, through
		/// IsCurrentCellReadOnly.
		/// </summary>
		public bool IsCellReadOnly(int col, int row)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The active cell counts as read-only when its column, its row or the cell itself is
		/// locked; a missing column, row or cell counts as unlocked.
		/// </summary>
		public bool IsCurrentCellReadOnly
		{
			get
			{
				Column column = m_sheet.ActiveColumn;
				bool locked = column == null ? false : column.Locked;

				return locked || (m_sheet.ActiveRow == null ? false : m_sheet.ActiveRow.Locked) ||
					(m_sheet.ActiveCell == null ? false : m_sheet.ActiveCell.Locked);
			}
		}

		#endregion Row Access

		#region Deletion
		public void DeleteRow(int rowIndex)
		{
			DeleteRows(rowIndex,1);
		}

		/// <summary>
		/// Removing rows clears the whole selection and renumbers the row headers from the first
		/// removed index onward.
		/// </summary>
		public void DeleteRows(int firstIndex, int count)
		{
			m_sheet.RemoveRows(firstIndex,count);
			m_sheet.Models.Selection.ClearSelection();
			RenumberRows(firstIndex);
		}

		public void InsertRows(int firstIndex, int count)
		{
			// A zero or negative count does nothing.
			if (count <= 0)
				return;
			m_sheet.AddRows(firstIndex, count);
			RenumberRows(firstIndex);
		}

		/// <summary>
		/// Rows before firstIndex keep their numbers because their indices have not shifted.
		/// </summary>
		void RenumberRows(int firstIndex)
		{
			for (var i = firstIndex; i < m_sheet.RowCount; i++)
				m_sheet.RowHeader.Cells[i, 0].Value = i;
		}
		/// <summary>
		/// After the removal, the first selected range is adjusted. Nothing changes when there is
		/// no range, the range is empty, or it starts more than one column before columnIndex. A
		/// one-column range is cleared; otherwise the same start is kept with one column fewer.
		/// Columns 2 to 4 with column 3 deleted become columns 2 to 3.
		/// </summary>
		public void DeleteColumn(int columnIndex)
		{
			CellRange rng = m_sheet.GetSelection(0);
			m_sheet.RemoveColumns(columnIndex,1);
			if (rng == null)
				return;
			if(rng.ColumnCount < 1 || rng.Column + 1 < columnIndex)
					return;
			if(rng.ColumnCount == 1)
				m_sheet.Models.Selection.ClearSelection();
			else
				m_sheet.Models.Selection.SetSelection(rng.Row,rng.Column,rng.RowCount,
					rng.ColumnCount-1);
		}
		#endregion Deletion
		#region HH:MM Formatting Functions
		public static string FormatHhMm(object obj)
		{
			return InternalFormat(obj, 60);
		}

		public static string FormatSsMs(object obj)
		{
			return InternalFormat(obj, 100);
		}

		/// <summary>
		/// Spaces are replaced by zeros so that blank mask positions read as digits, and only the
		/// low 15 bits are kept. With divisor 60, 135 gives 2 and 15, and " 90" becomes 90, giving
		/// 1 and 30. -1 masks to 32767, giving 546 and 7. With divisor 100, 1234 gives 12 and 34.
		/// </summary>
		static string InternalFormat(object obj, int divisor)
		{
			if (obj is string)
				obj = ((string)obj).Replace(' ', '0');
			int nVal = Convert.ToInt32(obj) & 0x7FFF;
			return String.Format(StringTable.GetString(4351), nVal / divisor, nVal % divisor);
		}
		#endregion HH:MM Formatting Functions
		#region Message-related
		/// <summary>
		/// A new instance is returned on each call, so columns never share a cell type whose items
		/// or state they change. The signed kinds get a whole-number NumberCellType limited to
		/// their width, with Bit limited to 0..1. Any value not listed returns null, which callers
		/// assign as is.
		/// </summary>
		static FarPoint.Win.Spread.CellType.ICellType CreateCellType(GridColumnType type)
		{
			switch (type)
			{
				case GridColumnType.String:
					return new TextCellType();
				case GridColumnType.Int8:
				case GridColumnType.Int16:
				case GridColumnType.Int32:
				case GridColumnType.Bit:
					NumberCellType number = new NumberCellType();
					number.DecimalPlaces = 0;
					number.FixedPoint = false;
					switch (type)
					{
						case GridColumnType.Bit:
							number.MaximumValue = 1;
							number.MinimumValue = 0;
							break;
						case GridColumnType.Int8:
							number.MaximumValue = 127;
							number.MinimumValue = -128;
							break;
						case GridColumnType.Int16:
							number.MaximumValue = 32767;
							number.MinimumValue = -32768;
							break;
						case GridColumnType.Int32:
							number.MaximumValue = Int32.MaxValue;
							number.MinimumValue = Int32.MinValue;
							break;
					}
					return number;
				case GridColumnType.UInt8:
					return new UInt8CellType();
				case GridColumnType.UInt16:
					return new UInt16CellType();
				case GridColumnType.UInt32:
					return new UInt32CellType();
				case GridColumnType.Float:
					return new FloatCellType();
				case GridColumnType.ComboBox:
					ComboBoxCellType combo = new MyComboBoxCellType();
					// The combo starts with String editor values; SetColumnComboItems switches it
					// to ItemData when IDs are supplied.
					combo.EditorValue = CellType.EditorValue.String;
					return combo;
				case GridColumnType.MaskHhMm:
					return new MaskCellType60();
				case GridColumnType.MaskSsMs:
					return new MaskCellType100();
				case GridColumnType.TimeLeast:
					return new MaskCellTypeTmLeast();
				case GridColumnType.TimeMost:
					return new MaskCellTypeTmMost();
				case GridColumnType.CheckBox:
					return new CheckBoxCellType();
				case GridColumnType.Hexadecimal:
					return new HexCellType16();
				case GridColumnType.Hexadecimal32:
					return new HexCellType32();
				case GridColumnType.Hexadecimal8:
					return new HexCellType8();
				case GridColumnType.Binary:
					return new BinaryCellType16();
				case GridColumnType.Binary8:
					return new BinaryCellType8();
				case GridColumnType.Binary32:
					return new BinaryCellType32();
				case GridColumnType.ASCII:
					return new AsciiCellType();
				case GridColumnType.IPAddress:
					return new MaskCellTypeIP();
			}
			return null;
		}

		/// <summary>
		/// Sets a per-cell type; unlike SetColumnType, the column width is not adjusted.
		/// </summary>
		public void SetCellType(int columnIndex, int rowIndex, GridColumnType columnType)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Cells[rowIndex, columnIndex].CellType = CreateCellType(columnType);
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// After the type is set, the column is widened to its preferred width only if it is
		/// currently narrower. An IndexOutOfRangeException while measuring is ignored.
		/// </summary>
		public void SetColumnType(int columnIndex, GridColumnType columnType)
		{
			m_bIgnorePropertyChanged = true;
			m_sheet.Columns[columnIndex].CellType = CreateCellType(columnType);
			try
			{
				var typeWidth = (int) m_sheet.GetPreferredColumnWidth(columnIndex, false) + 2; // Account for borders
				if (typeWidth > m_sheet.GetColumnWidth(columnIndex))
					m_sheet.SetColumnWidth(columnIndex, typeWidth);
			}
			catch (IndexOutOfRangeException)
			{
				// ignore
			}
			m_bIgnorePropertyChanged = false;
		}

		/// <summary>
		/// Only float columns accept a format, and any other throws NotSupportedException. The
		/// width is then set to the preferred width, so the column may become narrower.
		/// </summary>
		public void SetColumnFormat(int columnIndex, string format)
		{
			FloatCellType cell = m_sheet.Columns[columnIndex].CellType as FloatCellType;
			if(cell == null)
				throw new NotSupportedException();
			cell.FormatString = format;

			try
			{
				var prefWidth = (int)m_sheet.GetPreferredColumnWidth(columnIndex, false) + 2; // Account for borders
				m_sheet.SetColumnWidth(columnIndex, prefWidth);
			}
			catch (IndexOutOfRangeException)
			{
				// ignore
			}
		}

		public void ShowColumn(int colIndex, bool bShow)
		{
			m_sheet.Columns[colIndex].Visible = bShow;
		}

		/// <summary>
		/// Joins the header lines with a separator from the string table and stops at the first
		/// null, so a null type name also drops the third line. The text goes into header row 0,
		/// whose height is set to its preferred height plus 3. DecomposeColName must split this
		/// text back into the same lines for the public setters to keep the parts they do not
		/// change.
		/// </summary>
		private void SetColumnName(int columnIndex, params string[] columnName)
		{
			var prop = new StringBuilder(columnName[0], 64);
			for (var i = 1; i < columnName.Length; i++)
			{
				if (columnName[i] == null)
					break;
				prop.Append(StringTable.GetString(4378)).Append(columnName[i]);
			}

			m_sheet.ColumnHeader.Cells[0, columnIndex].Value = prop.ToString();
			m_sheet.ColumnHeader.Rows[0].Height = m_sheet.ColumnHeader.Rows[0].GetPreferredHeight() + 3;
		}

		/// <summary>
		/// A missing or non-string header splits to one empty first line, with null second and
		/// third lines.
		/// </summary>
		void DecomposeColName(int columnIndex, out string line1, out string line2, out string line3)
		{
			var lines = Regex.Split(
				m_sheet.ColumnHeader.Cells[0, columnIndex].Value as string
				?? "", StringTable.GetString(4381), RegexOptions.Multiline);
			line1 = lines[0];
			line2 = lines.Length > 1 ? lines[1] : null;
			line3 = lines.Length > 2 ? lines[2] : null;
		}

		/// <summary>
		/// Replaces only the first header line and keeps the type name and third line.
		/// </summary>
		public void SetColumnName(int columnIndex, string columnName)
		{
			string unused, typeName, line3;
			DecomposeColName(columnIndex, out unused, out typeName, out line3);
			SetColumnName(columnIndex, columnName, typeName, line3);
		}

		/// <summary>
		/// Replaces lines two and three; a null typeName also removes line three, since the join
		/// stops at it.
		/// </summary>
		public void SetColumnTypeNames(int columnIndex, string typeName, string line3)
		{
			string colName, unused;
			DecomposeColName(columnIndex, out colName, out unused, out unused);
			SetColumnName(columnIndex, colName, typeName, line3);
		}

		/// <summary>
		/// Measures the header and every item with the control's font and returns the widest
		/// whole-pixel width, or 0 when both are absent; the Graphics object is disposed on exit.
		/// </summary>
		int GetMaxWidth(IEnumerable<string> items, string columnHeader)
		{
			int max = 0;
			using(var g = CreateGraphics())
			{
				if (columnHeader != null)
					max = (int)g.MeasureString(columnHeader, Font).Width;
				foreach(var i in items)
				{
					var width = (int) g.MeasureString(i, Font).Width;
					if (max < width)
						max = width;
				}
			}
			return max;
		}

		/// <summary>
		/// The width is the widest text plus the sheet's GetRowHeight(-1) value.
		/// </summary>
		void SetComboColumnWidth(int columnIndex, IEnumerable<string> items)
		{
			string columnHeader = m_sheet.ColumnHeader.Cells[0, columnIndex].Value as string;
			m_sheet.SetColumnWidth(columnIndex, GetMaxWidth(items, columnHeader) +
				m_sheet.GetRowHeight(-1));
		}

		/// <summary>
		/// Does nothing when the column is not a combo. Without IDs the editor value mode stays as
		/// it was; with IDs, ItemData becomes their decimal strings and stored values follow them.
		/// </summary>
		public void SetColumnComboItems(int columnIndex, string[] items, int[] IDs)
		{
			ComboBoxCellType cell = m_sheet.Columns[columnIndex].CellType as ComboBoxCellType;
			if(cell == null)
				return;
			cell.Items = items;
			if (IDs != null)
			{
				cell.EditorValue = CellType.EditorValue.ItemData;
				cell.ItemData = Array.ConvertAll(IDs, Convert.ToString);
			}
			SetComboColumnWidth(columnIndex, items);
		}

		/// <summary>
		/// Creates a per-cell combo when the cell has none and always uses ItemData. Without IDs
		/// the item texts serve as the data, with an empty first item mapped to null, so GetCell
		/// reads an empty cell as null.
		/// </summary>
		public void SetCellComboItems(int columnIndex, int rowIndex, string[] items, int[] IDs)
		{
			m_bIgnorePropertyChanged = true;
			ComboBoxCellType cell = m_sheet.Cells[rowIndex, columnIndex].CellType as ComboBoxCellType;
			if (cell == null)
				m_sheet.Cells[rowIndex, columnIndex].CellType = cell = new MyComboBoxCellType();
			cell.Clear();
			cell.Items = items;
			cell.EditorValue = CellType.EditorValue.ItemData;
			
			string[] ids;
			if (IDs != null)
				ids = Array.ConvertAll(IDs, Convert.ToString);
			else
			{
				ids = (string[])items.Clone();
				if (ids.Length > 0)
				{
					if (String.IsNullOrEmpty(ids[0]))
						ids[0] = null;
				}
			}
			cell.ItemData = ids;
			SetComboColumnWidth(columnIndex, items);
			m_bIgnorePropertyChanged = false;
		}


		/// <summary>
		/// Strings are returned as stored. Any other non-null value must be a boxed int, which is
		/// used as an index into Items, and a negative index gives null.
		/// </summary>
		public string GetCellComboString(int columnIndex, int rowIndex)
		{
			object value = m_sheet.Cells[rowIndex, columnIndex].Value;
			if (value == null)
				return null;
			var strVal = value as string;
			if(strVal != null)
				return strVal;
			var combo = m_sheet.GetCellType(rowIndex, columnIndex) as ComboBoxCellType;
			return combo != null && (int)value >= 0 ? combo.Items[(int)value] : null;
		}

		/// <summary>
		/// The cast throws InvalidCastException when the column is not a combo.
		/// </summary>
		public void ComboClear(int columnIndex)
		{
			((ComboBoxCellType) m_sheet.Columns[columnIndex].CellType).Clear();
		}

		/// <summary>
		/// An axis with no rows or no columns reports -1.
		/// </summary>
		public DataGridCell CurrentCell
		{
			get { return new DataGridCell(
				m_sheet.RowCount == 0 ? -1 : m_sheet.ActiveRowIndex,
				m_sheet.ColumnCount == 0 ? -1 : m_sheet.ActiveColumnIndex
				); }
		}

		/// <summary>
		/// This property hides the base one instead of overriding it, so calls through a base-type
		/// reference skip the try block. Out-of-range zoom values are silently ignored.
		/// </summary>
		public float ZoomFactor
		{
			get { return base.ZoomFactor; }
			set
			{
				try
				{
					base.ZoomFactor = value;
				}
				catch (ArgumentOutOfRangeException)
				{
					// do nothing
				}
			}
		}

		/// <summary>
		/// Runs the data-only cut action from the parent action map on the whole workbook.
		/// </summary>
		public void ClipboardCut()
		{
			GetActionMap().Parent.Get(SpreadActions.ClipboardCutDataOnly).PerformAction(GetRootWorkbook());
		}

		/// <summary>
		/// When the clipboard holds data in the format named by the string table, it is first
		/// replaced with the clipboard's plain text; the sheet then copies.
		/// </summary>
		public void ClipboardCopy()
		{
			if (Clipboard.ContainsData(StringTable.GetString(4392)))
				Clipboard.SetDataObject(Clipboard.GetText());
			m_sheet.ClipboardCopy();
		}

		public void ClipboardPaste()
		{
			// Pastes values only, leaving the target cells' formatting in place.
			m_sheet.ClipboardPaste(ClipboardPasteOptions.Values);
		}

		public event EventHandler CurrentCellChanged;
		public event EventHandler<CalviVeltrolEventArgs> CellContentChanged;

		/// <summary>
		/// Raised for both drag moves and drag fills; setting Cancel vetoes the operation.
		/// </summary>
		public event CancelEventHandler DragDropBlock;

		/// <summary>
		/// Forwards sheet changes, column first, unless nobody listens or a guarded setter is
		/// running.
		/// </summary>
		void sheet_CellChanged(object sender, SheetViewEventArgs e)
		{
			if (CellContentChanged == null || m_bIgnorePropertyChanged)
				return;
			CellContentChanged(this,
				new CalviVeltrolEventArgs(e.Column, e.Row, e.ColumnCount, e.RowCount));
		}
		#endregion Cell Access
		#region Overridden methods
		/// <summary>
		/// Raised before the base handler, both for normal navigation and from the right-click path
		/// in OnMouseDown.
		/// </summary>
		protected override void OnEnterCell(EnterCellEventArgs e)
		{
			if (CurrentCellChanged != null)
				CurrentCellChanged(this, e);
			base.OnEnterCell(e);
		}

		/// <summary>
		/// Outside edit mode, Escape cancels an owning DialogBox and is consumed even when there is
		/// none. When the sheet has child relations and the active column is locked, Enter toggles
		/// expansion of the active row, Add or Multiply expands it and Subtract collapses it. While
		/// editing, all keys go to the base.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (!EditMode)
			{
				if (keyData == Keys.Escape)
				{
					DialogBox box = FindForm() as DialogBox;
					if (box != null)
						box.DialogResult = DialogResult.Cancel;
					return true;
				}
				if (m_sheet.ChildRelationCount > 0
					&& m_sheet.ActiveColumn.Locked)
				{
					int activeRowIndex = m_sheet.ActiveRowIndex;
					switch (keyData)
					{
						case Keys.Return:
							m_sheet.ExpandRow(activeRowIndex, !m_sheet.IsRowExpanded(activeRowIndex));
							return true;

						case Keys.Multiply:
						case Keys.Add:
							m_sheet.ExpandRow(activeRowIndex, true);
							return true;

						case Keys.Subtract:
							m_sheet.ExpandRow(activeRowIndex, false);
							return true;
					}
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Sending key-down messages through PreProcessMessage first lets ProcessCmdKey see
			// them; a message handled there is not passed on.
			if(m.Msg == 0x100) // WM_KEYDOWN
			{
				if(PreProcessMessage(ref m))
					return;
			}
			base.WndProc (ref m);
		}

		bool ICalviVeltrol.UseWaitCursor
		{
			set { base.UseWaitCursor = value; }
		}

		event EventHandler ICalviVeltrol.EditModeOn
		{
			add
			{ base.EditModeOn += value; }
			remove
			{ base.EditModeOn -= value; }
		}

		event EventHandler ICalviVeltrol.EditModeOff
		{
			add
			{
				base.EditModeOff += value;
			}
			remove
			{
				base.EditModeOff -= value;
			}
		}
		#endregion Overridden methods
		#region Special Cell Types
		/// <summary>
		/// An Int32 value is cast to byte for display and editing, wrapping in the default
		/// unchecked context, so 300 shows as 44. Other value types pass through unchanged.
		/// </summary>
		public sealed class UInt8CellType : UnsignedNumberCellType
		{
			public UInt8CellType()
			{
				MaximumValue = Byte.MaxValue;
				MinimumValue = Byte.MinValue;
			}

			protected override object TransformValue(object value)
			{
				return value is Int32 ? (object)(byte)(int)value : value;
			}
		}

		public sealed class UInt16CellType : UnsignedNumberCellType
		{
			public UInt16CellType()
			{
				MaximumValue = UInt16.MaxValue;
				MinimumValue = UInt16.MinValue;
			}

			protected override object TransformValue(object value)
			{
				return value is Int32 ? (object)(ushort)(int)value : value;
			}
		}
		/// <summary>
		/// The cast reinterprets signed storage, so a stored -1 is shown as 4294967295.
		/// </summary>
		public sealed class UInt32CellType : UnsignedNumberCellType
		{
			public UInt32CellType()
			{
				MaximumValue = UInt32.MaxValue;
				MinimumValue = UInt32.MinValue;
			}

			protected override object TransformValue(object value)
			{
				return value is Int32 ? (object)(uint)(int)value : value;
			}
		}

		/// <summary>
		/// Routes both Format and SetEditorValue through the subclass's TransformValue, so stored
		/// Int32 values appear in the unsigned type, with no decimal places.
		/// </summary>
		[Serializable]
		public abstract class UnsignedNumberCellType : NumberCellType
		{
			protected abstract object TransformValue(object value);

			protected UnsignedNumberCellType()
			{
				DecimalPlaces = 0;
				FixedPoint = false;
			}

			public override string Format(object obj)
			{
				return base.Format(TransformValue(obj));
			}

			public override void SetEditorValue(object value)
			{
				base.SetEditorValue(TransformValue(value));
			}
		}

		/// <summary>
		/// Numbers are turned into text with the subclass's Format before the mask editor receives
		/// them.
		/// </summary>
		[Serializable]
		public class MyMaskCellType : MaskCellType
		{
			public MyMaskCellType() : base()
			{
			}

			public override void SetEditorValue(object value)
			{
				if (value is ValueType)
				{
					value = Format(value);
				}
				base.SetEditorValue(value);
			}
		}
		
		/// <summary>
		/// Format shows a count through FormatHhMm. GetEditorValue reads the editor's digits as one
		/// decimal number, with the last two digits taken as the remainder: "0130" gives 1*60+30 =
		/// 90. Text that does not parse gives 0.
		/// </summary>
		[Serializable]
		sealed class MaskCellType60 : MyMaskCellType
		{
			public MaskCellType60()
			{
				Mask = StringTable.GetString(6622);
				MaskChar = ' ';
			}

			public override string Format(object obj)
			{
				return FormatHhMm(obj);
			}

			public override object GetEditorValue()
			{
				int value;
				return int.TryParse((string)base.GetEditorValue(), out value) ?
					value / 100 * 60 + value % 100 : 0;
			}
		}

		/// <summary>
		/// Format uses FormatSsMs. There is no GetEditorValue override, so edited values come back
		/// as the base mask editor returns them.
		/// </summary>
		[Serializable]
		sealed class MaskCellType100 : MyMaskCellType
		{
			public MaskCellType100()
			{
				Mask = StringTable.GetString(6622);
				MaskChar = ' ';
			}

			public override string Format(object obj)
			{
				return FormatSsMs(obj);
			}
		}

		[Serializable]
		sealed class MaskCellTypeTmMost : MyMaskCellType
		{
			public MaskCellTypeTmMost()
			{
				Mask = StringTable.GetString(6690);
				MaskChar = ' ';
			}

			/// <summary>
			/// Splits the float's raw bits or the int into bytes in the machine's byte order
			/// (little-endian on common hosts), then formats byte 1 plus 1900, byte 2, byte 3 and
			/// byte 0. Any other value type gives "".
			/// </summary>
			public override string Format(object obj)
			{
				byte[] bytes;
				if (obj is float)
					bytes = BitConverter.GetBytes((float) obj);
				else if (obj is int)
					bytes = BitConverter.GetBytes((int) obj);
				else
					bytes = null;

				return bytes == null ? "" :
					string.Format(StringTable.GetString(6633),
				bytes[1] + 1900, bytes[2], bytes[3], bytes[0]);
			}
		}

		[Serializable]
		sealed class MaskCellTypeTmLeast : MyMaskCellType
		{
			public MaskCellTypeTmLeast()
			{
				Mask = StringTable.GetString(6760);
				MaskChar = ' ';
			}
			/// <summary>
			/// Formats byte 3, byte 2 and bytes 1 and 0 joined as a 16-bit value. On a
			/// little-endian host the int 0x0C1F0102 gives 12, 31 and 258.
			/// </summary>
			public override string Format(object obj)
			{
				byte[] bytes;
				if (obj is float)
					bytes = BitConverter.GetBytes((float) obj);
				else if (obj is int)
					bytes = BitConverter.GetBytes((int)obj);
				else
					bytes = null;

				return bytes == null ? "" :
					string.Format(StringTable.GetString(6719),
						bytes[3], bytes[2], (bytes[1] << 8) | bytes[0]);
			}
		}

		[Serializable]
		public sealed class MaskCellTypeIP : MyMaskCellType
		{
			/// <summary>
			/// Refers to the most recently created editor; each key handler, wherever it is
			/// attached, works on this one.
			/// </summary>
			GeneralEditor m_editor;

			public MaskCellTypeIP()
			{
				Mask = StringTable.GetString(6882);
				MaskChar = ' ';
			}

			public override Control GetEditorControl(FarPoint.Win.Spread.Appearance appearance, float zoomFactor)
			{
				var editor = base.GetEditorControl(appearance, zoomFactor);
				editor.KeyPress += editor_KeyPress;
				editor.KeyDown += editor_KeyDown;
				m_editor = editor as GeneralEditor;
				return editor;
			}

			/// <summary>
			/// Right moves the caret forward over spaces and then past a following dot; Left moves
			/// it back while the character before it is a space. Both set Handled so the editor
			/// does not move the caret again.
			/// </summary>
			void editor_KeyDown(object sender, KeyEventArgs e)
			{
				if (e.KeyData == Keys.Right) // Skip spaces
				{
					m_editor.SelectionLength = 0;
					while (m_editor.SelectionStart < m_editor.Text.Length - 1 &&
						m_editor.Text[++m_editor.SelectionStart] == ' ')
						;
					if (m_editor.SelectionStart < m_editor.Text.Length)
						if (m_editor.Text[m_editor.SelectionStart] == '.') // skip
							m_editor.SelectionStart++;
					e.Handled = true;
				}
				else if (e.KeyData == Keys.Left) // Skip spaces
				{
					m_editor.SelectionLength = 0;
					if (m_editor.SelectionStart == 1)
						m_editor.SelectionStart = 0;
					else
						while (m_editor.SelectionStart > 1 &&
							m_editor.Text[--m_editor.SelectionStart - 1] == ' ')
							;
					e.Handled = true;
				}
			}

			public static bool TryParse(string text, out System.Net.IPAddress ipaddr)
			{
				var stripText = new System.Text.StringBuilder(text.Length);
				text = text.Replace(StringTable.GetString(500), "");

				var dotCount = 0;
				for (var i = 0; i < text.Length; i++)
				{
					var dotted = false;
					if (text[i] == '.')
					{
						dotCount++;
						if(i == text.Length - 1 || text[i+1] == '.')
							dotted = true;
					}
					// A '0' is dropped only when it starts the text or follows a dot and is
					// followed by another character that is not a dot.
					if (text[i] != '0' || (i != 0 && text[i-1] != '.') || (i + 1 == text.Length) || text[i+1] == '.')
						stripText.Append(text[i]);
					if (dotted)
						stripText.Append('0');
				}

				if(dotCount == 3)
					return System.Net.IPAddress.TryParse(stripText.ToString(), out ipaddr);
				ipaddr = new System.Net.IPAddress(0);
				return false;
			}

			/// <summary>
			/// Rejects characters other than digits, white space, control characters and dots. A
			/// dot is swallowed and moves the caret past the next dot unless it already follows
			/// one. The text that the keystroke would produce is then built, written to the trace,
			/// and the key is rejected when that text does not parse.
			/// </summary>
			void editor_KeyPress(object sender, KeyPressEventArgs e)
			{
				if (!char.IsDigit(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar) &&
					!char.IsControl(e.KeyChar) && e.KeyChar != '.')
				{
					e.Handled = true;
					return;
				}
				var strDbg = m_editor.Text;
				System.Diagnostics.Trace.Write(String.Format(StringTable.GetString(6779),
					strDbg, m_editor.SelectionStart, m_editor.SelectionLength, e.KeyChar));
				if (e.KeyChar == '.')
				{
					m_editor.SelectionLength = 0;
					if (m_editor.SelectionStart > 0 && m_editor.Text[m_editor.SelectionStart - 1] != '.')
					while(m_editor.SelectionStart < m_editor.Text.Length &&
						m_editor.Text[m_editor.SelectionStart++] != '.')
						;
					e.Handled = true;
				}
				if (m_editor.SelectionLength > 0)
				{
					strDbg = strDbg.Remove(m_editor.SelectionStart, m_editor.SelectionLength);
					for (var i = 0; i < m_editor.SelectionLength; i++)
					if (m_editor.Text[m_editor.SelectionStart + i] == '.')
						strDbg = strDbg.Insert(m_editor.SelectionStart, StringTable.GetString(6862));
				}

				strDbg = strDbg.Insert(m_editor.SelectionStart, e.KeyChar.ToString());
				System.Diagnostics.Trace.WriteLine(StringTable.GetString(6865) + strDbg);
				System.Net.IPAddress ipaddr;
				if (!TryParse(strDbg, out ipaddr))
					e.Handled = true;
			}

			/// <summary>
			/// Byte order is swapped before constructing the address, so the stored integer holds
			/// the first octet in its most significant byte; AddrToInt does the reverse.
			/// </summary>
			public override string Format(object obj)
			{
				return new System.Net.IPAddress(
					(uint)System.Net.IPAddress.NetworkToHostOrder(Convert.ToInt32(obj))).ToString();
			}

			public override object GetEditorValue()
			{
				return Parse(m_editor.Text);
			}

			public static int AddrToInt(System.Net.IPAddress ipaddr)
			{
				return System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ipaddr.GetAddressBytes(), 0));
			}

			/// <summary>
			/// Success returns a boxed int, but failure returns a boxed uint 0, so callers get
			/// different types.
			/// </summary>
			public override object Parse(string text)
			{
				System.Net.IPAddress ipaddr;
				return TryParse(text, out ipaddr) ? (object)AddrToInt(ipaddr) : 0u;
			}
		}

		/// <summary>
		/// Parsing goes through Util.ParseFloat, and any non-null value counts as valid.
		/// </summary>
		private sealed class FloatCellType : GeneralCellType
		{
			public FloatCellType()
			{
				FormatString = StringTable.GetString(6913);
			}

			public override object Parse(string s)
			{
				return Util.ParseFloat(s);
			}

			public override bool IsValid(object value)
			{
				return value != null;
			}
		}

		/// <summary>
		/// Numbers are formatted into text for the mask editor, and edited text comes back through
		/// the subclass's Parse; parse exceptions are not caught here.
		/// </summary>
		class ParsedMaskCellType : MaskCellType
		{
			protected ParsedMaskCellType()
			{
				MaskChar = ' ';
			}
			public override object GetEditorValue()
			{
				object value = base.GetEditorValue();
				string s = value as string;
				return s == null ? value : Parse(s);
			}

			public override void SetEditorValue(object value)
			{
				base.SetEditorValue(value is ValueType ? Format(value) : value);
			}
		}

		/// <summary>
		/// Convert.ToInt16 throws OverflowException for values outside the short range. The cell is
		/// right-aligned whatever alignment is requested.
		/// </summary>
		class HexCellType16 : ParsedMaskCellType
		{
			public HexCellType16()
			{
				Mask = StringTable.GetString(6945);
			}

			public override string Format(object obj)
			{
				return Convert.ToInt16(obj).ToString(StringTable.GetString(6940));
			}

			public override object Parse(string s)
			{
				return short.Parse(s, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
			}

			protected override FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
			{
				return FarPoint.Win.HorizontalAlignment.Right;
			}
		}

		sealed class HexCellType32 : HexCellType16
		{
			/// <summary>
			/// Remembers whether the last formatted value was a float, so that Parse rebuilds a
			/// float from the same bits. The flag belongs to the cell type instance, so the last
			/// Format call decides for every cell sharing it.
			/// </summary>
			bool isFloat = false;

			public HexCellType32()
			{
				Mask = StringTable.GetString(6959);
			}

			public override string Format(object obj)
			{
				if (obj is float)
				{
					float val = (float)obj;
					isFloat = true;
					return BitConverter.ToInt32(BitConverter.GetBytes(val), 0).ToString(StringTable.GetString(6954));
				}
				{
					isFloat = false;
					return Convert.ToInt32(obj).ToString(StringTable.GetString(6954));
				}
			}

			public override object Parse(string s)
			{
				int val = int.Parse(s, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
				return isFloat ? BitConverter.ToSingle(BitConverter.GetBytes(val), 0) : (object) val;
			}
		}

		/// <summary>
		/// Values from 128 to 255 throw in Convert.ToSByte, while parsing "FF" yields -1.
		/// </summary>
		sealed class HexCellType8 : HexCellType16
		{
			public HexCellType8()
			{
				Mask = StringTable.GetString(6981);
			}

			public override string Format(object obj)
			{
				return Convert.ToSByte(obj).ToString(StringTable.GetString(6976));
			}

			public override object Parse(string s)
			{
				return sbyte.Parse(s, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo);
			}
		}


		sealed class BinaryCellType8 : BinaryCellTypeBase
		{
			public BinaryCellType8()
				: base(8)
			{
			}

			public override string Format(object obj)
			{
				// The value is read as sbyte and reinterpreted as byte, so -1 gives "11111111",
				// and parsing that string gives -1 again.
				return System.Convert.ToString((byte)Convert.ToSByte(obj), 2).PadLeft(BitLength, '0');
			}

			public override object Parse(string s)
			{
				return Convert.ToSByte(s, 2);
			}
		}

		sealed class BinaryCellType16 : BinaryCellTypeBase
		{
			public BinaryCellType16()
				: base(16)
			{
			}

			public override string Format(object obj)
			{
				// Negative values print as their 16-bit two's complement; 5 pads to
				// "0000000000000101".
				return Convert.ToString(Convert.ToInt16(obj), 2).PadLeft(BitLength, '0');
			}

			public override object Parse(string s)
			{
				return Convert.ToInt16(s, 2);
			}
		}

		sealed class BinaryCellType32 : BinaryCellTypeBase
		{
			public BinaryCellType32()
				: base(32)
			{
			}

			public override string Format(object obj)
			{
				return Convert.ToString(Convert.ToInt32(obj), 2).PadLeft(BitLength, '0');
			}

			public override object Parse(string s)
			{
				return Convert.ToInt32(s, 2);
			}
		}

		/// <summary>
		/// The mask holds one custom mask character per bit, and OnCustomMaskCharacter accepts only
		/// '0' and '1' at each position.
		/// </summary>
		abstract class BinaryCellTypeBase : ParsedMaskCellType
		{
			readonly int m_length;
			protected BinaryCellTypeBase(int length)
			{
				Mask = new string('1', length);
				CustomMaskCharacters = new[] { StringTable.GetString(944) };
				m_length = length;
			}

			protected int BitLength
			{
				get { return m_length; }
			}

			protected override FarPoint.Win.HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
			{
				return FarPoint.Win.HorizontalAlignment.Right;
			}

			protected override void OnCustomMaskCharacter(object sender, FarPoint.Win.SuperEdit.CustomMaskEventArgs e)
			{
				e.Valid = e.InputCharacter == '0' || e.InputCharacter == '1';
			}
		}

		sealed class AsciiCellType : ParsedMaskCellType
		{
			public AsciiCellType()
			{
				Mask = StringTable.GetString(6986);
			}

			/// <summary>
			/// Only the low byte is shown as a character, so 0x141 displays the same as 0x41.
			/// Parsing an empty string gives 0.
			/// </summary>
			public override string Format(object obj)
			{
				return Convert.ToChar(Convert.ToInt16(obj) & 0xFF).ToString();
			}

			public override object Parse(string s)
			{
				return s.Length == 0 ? default(short) : (short) s[0];
			}
		}

		/// <summary>
		/// Pressing Enter in the combo editor ends editing, and only the arrow strip at the right
		/// of the cell is a reserved click area.
		/// </summary>
		[Serializable]
		sealed class MyComboBoxCellType : ComboBoxCellType
		{
			public MyComboBoxCellType()
				: base()
			{
			}

			protected MyComboBoxCellType(SerializationInfo info, StreamingContext cxt)
				: base(info, cxt)
			{
			}

			public override Control GetEditorControl(FarPoint.Win.Spread.Appearance appearance, float zoomFactor)
			{
				Control control = base.GetEditorControl(appearance, zoomFactor);
				FpCombo combo = control as FpCombo;
				if (combo != null)
				{
					combo.AcceptsReturn = true;
					// A handler is attached each time an editor is created. The Tag lets the
					// handler find the owning cell type to stop editing.
					combo.KeyPress += new KeyPressEventHandler(fpCombo_KeyPress);
					combo.Tag = this;
				}
				return control;
			}

			public void fpCombo_KeyPress(object sender, KeyPressEventArgs e)
			{
				if (e.KeyChar == '\r')
				{
					bool bRet = ((ComboBoxCellType)((Control)sender).Tag).StopEditing();
					e.Handled = true;
				}
			}

			public override object IsReservedLocation(System.Drawing.Graphics g, int x, int y, System.Drawing.Rectangle rc, FarPoint.Win.Spread.Appearance appearance, object value, float zoomFactor)
			{
				// Only the rightmost 14 pixels of the cell are claimed; clicks elsewhere return
				// null.
				Rectangle rcArrow = new Rectangle(rc.X + rc.Width - 14, rc.Y, 14, rc.Height);
				if (!rcArrow.Contains(x, y))
					return null;
				return this;
			}
		}
		#endregion Special Cell Types
	}
}
