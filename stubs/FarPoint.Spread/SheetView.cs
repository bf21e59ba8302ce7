// Stand-in for the FarPoint Spread sheet model (see FarPoint.Win.cs): cells keyed by their row and
// column objects, so inserting or removing rows and columns moves the cells with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public enum GridLineType { None, Flat, Raised, Lowered }
    public enum HeaderAutoText { Blank, Numbers, Letters }
    public enum CellVerticalAlignment { General, Top, Center, Bottom }
    public enum CellHorizontalAlignment { General, Left, Center, Right }
    public enum ClipboardPasteOptions { All, Values, Formatting, Formulas }

    public class GridLine
    {
        public GridLine(GridLineType type) { Type = type; }
        public GridLineType Type { get; }
        public int Width => Type == GridLineType.None ? 0 : 1;
    }

    public class StyleInfo
    {
        public CellVerticalAlignment VerticalAlignment { get; set; }
    }

    public class AlternatingRow
    {
        public Color BackColor { get; set; } = SystemColors.Window;
    }

    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }

        /// <summary>A row or column of -1 stands for all rows or all columns.</summary>
        public bool Contains(int row, int column) =>
            (Row < 0 || (row >= Row && row < Row + RowCount)) &&
            (Column < 0 || (column >= Column && column < Column + ColumnCount));
    }

    public class SheetViewEventArgs : EventArgs
    {
        public SheetViewEventArgs(int row, int column, int rowCount, int columnCount)
        {
            Row = row; Column = column; RowCount = rowCount; ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }
    }

    public delegate void SheetViewEventHandler(object sender, SheetViewEventArgs e);

    public class Row
    {
        internal CellArea Owner;
        public object Tag { get; set; }
        public bool Locked { get; set; }
        public bool Visible { get; set; } = true;
        public float Height { get; set; } = 20;

        /// <summary>
        /// This stub estimates the height as 16 per text line plus 4, whereas Spread measures the
        /// text with the cell's font.
        /// </summary>
        public float GetPreferredHeight()
        {
            int index = Owner.RowList.IndexOf(this);
            int lines = Enumerable.Range(0, Owner.ColumnList.Count)
                .Select(c => Owner.TryGet(index, c)?.Text.Split('\n').Length ?? 1).DefaultIfEmpty(1).Max();
            return lines * 16 + 4;
        }
    }

    public class Column
    {
        internal CellArea Owner;
        public object Tag { get; set; }
        public bool Locked { get; set; }
        public bool Visible { get; set; } = true;
        public Color ForeColor { get; set; } = SystemColors.WindowText;
        public float Width { get; set; } = 60;
        public ICellType CellType { get; set; }

        /// <summary>Inserts a new column before this one.</summary>
        public void Add() => Owner.ColumnList.Insert(Owner.ColumnList.IndexOf(this), new Column { Owner = Owner });

        public float GetPreferredWidth()
        {
            int index = Owner.ColumnList.IndexOf(this);
            var texts = Enumerable.Range(0, Owner.RowList.Count).Select(r => Owner.TryGet(r, index)?.Text ?? "");
            texts = texts.Concat(Enumerable.Range(0, Owner.Sheet.ColumnHeader.RowList.Count)
                    .Select(r => Owner.Sheet.ColumnHeader.TryGet(r, index)?.Text ?? ""));
            return texts.Select(t => t.Split('\n').Max(line => TextRenderer.MeasureText(line, Control.DefaultFont).Width))
                .DefaultIfEmpty(0).Max();
        }
    }

    public class Cell
    {
        private readonly CellArea owner;
        private readonly Row row;
        private readonly Column column;
        private object value;

        internal Cell(CellArea owner, Row row, Column column) { this.owner = owner; this.row = row; this.column = column; }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                owner.OnCellChanged(owner.RowList.IndexOf(row), owner.ColumnList.IndexOf(column));
            }
        }

        public string Text
        {
            get
            {
                // Header cells show their text as it is; only data cells take the column's type.
                var type = CellType ?? (owner is SheetView ? column.CellType : null);
                return type != null ? type.Format(value) : Convert.ToString(value) ?? "";
            }
        }

        public ICellType CellType { get; set; }
        public IBorder Border { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public string Note { get; set; }
        public bool Locked { get; set; }
    }

    /// <summary>A block of cells: the sheet itself, its column header or its row header.</summary>
    public class CellArea
    {
        internal readonly List<Row> RowList;
        internal readonly List<Column> ColumnList;
        private readonly SheetView sheet;
        private readonly Dictionary<(Row, Column), Cell> cells = new Dictionary<(Row, Column), Cell>();

        internal CellArea(SheetView sheet, List<Row> rows, List<Column> columns)
        {
            this.sheet = sheet; RowList = rows; ColumnList = columns;
            Cells = new Cells(this);
        }

        internal virtual SheetView Sheet => sheet;
        public Cells Cells { get; }
        public Rows Rows => new Rows(this);
        public Columns Columns => new Columns(this);

        public int RowCount
        {
            get { return RowList.Count; }
            set { Resize(RowList, value, () => new Row { Owner = this }); }
        }

        public int ColumnCount
        {
            get { return ColumnList.Count; }
            set { Resize(ColumnList, value, () => new Column { Owner = this }); }
        }

        internal static void Resize<T>(List<T> list, int count, Func<T> create)
        {
            while (list.Count < count) list.Add(create());
            if (list.Count > count) list.RemoveRange(count, list.Count - count);
        }

        internal Cell Get(int row, int column)
        {
            var key = (RowList[row], ColumnList[column]);
            if (!cells.TryGetValue(key, out var cell))
                cells[key] = cell = new Cell(this, key.Item1, key.Item2);
            return cell;
        }

        internal Cell TryGet(int row, int column) =>
            cells.TryGetValue((RowList[row], ColumnList[column]), out var cell) ? cell : null;

        internal virtual void OnCellChanged(int row, int column) { }
    }

    public class Cells
    {
        private readonly CellArea area;
        internal Cells(CellArea area) { this.area = area; }
        public Cell this[int row, int column] => area.Get(row, column);
    }

    public class Rows : IEnumerable<Row>
    {
        private readonly CellArea area;
        internal Rows(CellArea area) { this.area = area; }
        public Row this[int index] => area.RowList[index];
        public IEnumerator<Row> GetEnumerator() => area.RowList.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Columns : IEnumerable<Column>
    {
        private readonly CellArea area;
        internal Columns(CellArea area) { this.area = area; }
        public Column this[int index] => area.ColumnList[index];
        public IEnumerator<Column> GetEnumerator() => area.ColumnList.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ColumnHeader : CellArea
    {
        internal ColumnHeader(SheetView sheet, List<Column> columns) : base(sheet, new List<Row>(), columns) { RowCount = 1; }
        public GridLine HorizontalGridLine { get; set; } = new GridLine(GridLineType.Flat);
        public HeaderAutoText AutoText { get; set; }
    }

    public class RowHeader : CellArea
    {
        internal RowHeader(SheetView sheet, List<Row> rows) : base(sheet, rows, new List<Column>()) { ColumnCount = 1; }
    }

    public class SelectionModel
    {
        internal readonly List<CellRange> Ranges = new List<CellRange>();

        public void SetSelection(int row, int column, int rowCount, int columnCount)
        {
            Ranges.Clear();
            AddSelection(row, column, rowCount, columnCount);
        }

        public void AddSelection(int row, int column, int rowCount, int columnCount) =>
            Ranges.Add(new CellRange(row, column, rowCount, columnCount));

        public void ClearSelection() => Ranges.Clear();
    }

    public class SheetModels
    {
        public SelectionModel Selection { get; } = new SelectionModel();
    }

    public class SheetView : CellArea, ISupportInitialize
    {
        private readonly HashSet<Row> expanded = new HashSet<Row>();

        public SheetView() : base(null, new List<Row>(), new List<Column>()) { Reset(); }

        internal override SheetView Sheet => this;
        public ColumnHeader ColumnHeader { get; private set; }
        public RowHeader RowHeader { get; private set; }
        public SheetModels Models { get; private set; }
        public StyleInfo DefaultStyle { get; private set; }
        public AlternatingRow[] AlternatingRows { get; private set; }
        public GridLine VerticalGridLine { get; set; }
        public GridLine HorizontalGridLine { get; set; }
        public ReferenceStyle ReferenceStyle { get; set; }
        public string SheetName { get; set; }
        public bool ColumnHeaderVisible { get; set; }
        public bool RowHeaderVisible { get; set; }
        public int ActiveRowIndex { get; set; }
        public int ActiveColumnIndex { get; set; }
        /// <summary>
        /// This is always zero in this stub, whereas Spread counts the child relations of
        /// hierarchical bound data.
        /// </summary>
        public int ChildRelationCount => 0;

        public event SheetViewEventHandler CellChanged;

        public void Reset()
        {
            RowList.Clear();
            ColumnList.Clear();
            ColumnHeader = new ColumnHeader(this, ColumnList);
            RowHeader = new RowHeader(this, RowList);
            Models = new SheetModels();
            DefaultStyle = new StyleInfo();
            AlternatingRows = new[] { new AlternatingRow(), new AlternatingRow() };
            VerticalGridLine = HorizontalGridLine = new GridLine(GridLineType.Flat);
            ColumnHeaderVisible = RowHeaderVisible = true;
            ActiveRowIndex = ActiveColumnIndex = 0;
            expanded.Clear();
        }

        internal override void OnCellChanged(int row, int column) =>
            CellChanged?.Invoke(this, new SheetViewEventArgs(row, column, 1, 1));

        public Column ActiveColumn => ActiveColumnIndex >= 0 && ActiveColumnIndex < ColumnCount ? Columns[ActiveColumnIndex] : null;
        public Row ActiveRow => ActiveRowIndex >= 0 && ActiveRowIndex < RowCount ? Rows[ActiveRowIndex] : null;
        public Cell ActiveCell => ActiveRow != null && ActiveColumn != null ? Cells[ActiveRowIndex, ActiveColumnIndex] : null;

        public CellRange GetSelection(int index) => index < Models.Selection.Ranges.Count ? Models.Selection.Ranges[index] : null;

        public void AddSelection(int row, int column, int rowCount, int columnCount) =>
            Models.Selection.AddSelection(row, column, rowCount, columnCount);

        public ICellType GetCellType(int row, int column) => Cells[row, column].CellType ?? Columns[column].CellType;

        public void AddRows(int row, int count)
        {
            for (int i = 0; i < count; i++) RowList.Insert(row, new Row { Owner = this });
        }

        public void RemoveRows(int row, int count)
        {
            foreach (var r in RowList.GetRange(row, count)) expanded.Remove(r);
            RowList.RemoveRange(row, count);
        }

        public void RemoveColumns(int column, int count) => ColumnList.RemoveRange(column, count);

        /// <summary>
        /// The ignoreHeaders argument is ignored in this stub, so header text always counts toward
        /// the width, which is measured with the default control font.
        /// </summary>
        public float GetPreferredColumnWidth(int column, bool ignoreHeaders)
        {
            if (column < 0 || column >= ColumnCount) throw new IndexOutOfRangeException();
            return Columns[column].GetPreferredWidth();
        }

        public float GetColumnWidth(int column) => Columns[column].Width;
        public void SetColumnWidth(int column, float width) => Columns[column].Width = width;
        public float GetRowHeight(int row) => row < 0 ? 20 : Rows[row].Height;

        public void ExpandRow(int row, bool expand)
        {
            if (expand) expanded.Add(Rows[row]); else expanded.Remove(Rows[row]);
        }

        public bool IsRowExpanded(int row) => expanded.Contains(Rows[row]);

        /// <summary>Copies the selected cells as tab-separated text.</summary>
        public void ClipboardCopy()
        {
            var range = GetSelection(0) ?? new CellRange(ActiveRowIndex, ActiveColumnIndex, 1, 1);
            int row = Math.Max(range.Row, 0), column = Math.Max(range.Column, 0);
            int rows = range.Row < 0 ? RowCount : range.RowCount, columns = range.Column < 0 ? ColumnCount : range.ColumnCount;
            var text = new StringBuilder();
            for (int r = row; r < row + rows; r++)
                text.AppendLine(string.Join("\t", Enumerable.Range(column, columns).Select(c => Cells[r, c].Text)));
            Clipboard.SetText(text.ToString());
        }

        /// <summary>Pastes tab-separated clipboard text at the active cell, as values.</summary>
        public void ClipboardPaste(ClipboardPasteOptions options)
        {
            var lines = Clipboard.GetText().Replace("\r", "").TrimEnd('\n').Split('\n');
            for (int r = 0; r < lines.Length && ActiveRowIndex + r < RowCount; r++)
            {
                var fields = lines[r].Split('\t');
                for (int c = 0; c < fields.Length && ActiveColumnIndex + c < ColumnCount; c++)
                {
                    var cell = Cells[ActiveRowIndex + r, ActiveColumnIndex + c];
                    var type = GetCellType(ActiveRowIndex + r, ActiveColumnIndex + c);
                    cell.Value = type != null ? type.Parse(fields[c]) : fields[c];
                }
            }
        }

        internal void ClearSelectedValues()
        {
            var range = GetSelection(0) ?? new CellRange(ActiveRowIndex, ActiveColumnIndex, 1, 1);
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    if (range.Contains(r, c)) Cells[r, c].Value = null;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SheetViewCollection : List<SheetView> { }
}
