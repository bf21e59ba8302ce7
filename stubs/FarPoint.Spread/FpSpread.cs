// Stand-in for the FarPoint Spread control (see FarPoint.Win.cs): hit testing from the column widths
// and row heights, edit mode, key map, zoom and the cut action. It paints no grid.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public enum CursorType { Normal, Button }
    public enum VisualStyles { Auto, On, Off }
    public enum ButtonDrawModes { Always, CurrentCell, CurrentRow, CurrentColumn }
    public enum InputMapMode { WhenFocused, WhenAncestorOfFocused }
    public enum ClipboardOptions { AllHeaders, NoHeaders, OnlyColumnHeaders, OnlyRowHeaders }
    public enum ScrollBarPolicy { AsNeeded, Always, Never }
    public enum ScrollBarTrackPolicy { Off, Vertical, Horizontal, Both }
    public enum TextTipPolicy { Off, Fixed, Floating, FixedFocusOnly, FloatingFocusOnly }
    public enum VerticalPosition { Top, Center, Bottom, Nearest }
    public enum HorizontalPosition { Left, Center, Right, Nearest }

    public class Appearance { }

    public class SolidFocusIndicatorRenderer
    {
        public SolidFocusIndicatorRenderer(Color color, int thickness) { Color = color; Thickness = thickness; }
        public Color Color { get; }
        public int Thickness { get; }
    }

    public struct Keystroke
    {
        public Keystroke(Keys keyCode, Keys modifiers) { KeyCode = keyCode; Modifiers = modifiers; }
        public Keys KeyCode { get; }
        public Keys Modifiers { get; }
    }

    public class InputMap
    {
        private readonly Dictionary<Keystroke, object> map = new Dictionary<Keystroke, object>();
        public void Put(Keystroke keystroke, object actionKey) => map[keystroke] = actionKey;
        public object Get(Keystroke keystroke) => map.TryGetValue(keystroke, out var a) ? a : null;
    }

    public class SpreadAction
    {
        private readonly Action<SpreadView> perform;
        internal SpreadAction(Action<SpreadView> perform) { this.perform = perform; }
        public void PerformAction(SpreadView view) => perform(view);
    }

    public static class SpreadActions
    {
        public static readonly object None = "None";
        public static readonly object ClipboardCutDataOnly = "ClipboardCutDataOnly";
    }

    public class ActionMap
    {
        private readonly Dictionary<object, SpreadAction> actions = new Dictionary<object, SpreadAction>();
        public ActionMap Parent { get; internal set; }
        internal void Put(object key, SpreadAction action) => actions[key] = action;
        public SpreadAction Get(object key) => actions.TryGetValue(key, out var a) ? a : Parent?.Get(key);
    }

    public class EnterCellEventArgs : EventArgs
    {
        public EnterCellEventArgs(SpreadView view, int row, int column) { View = view; Row = row; Column = column; }
        public SpreadView View { get; }
        public int Row { get; }
        public int Column { get; }
    }

    public class DragDropBlockEventArgs : CancelEventArgs
    {
        public bool DataOnly { get; set; }
        public int Action { get; set; }
    }

    public class DragFillBlockEventArgs : CancelEventArgs { }

    /// <summary>The view on the active sheet, used for header hit testing and actions.</summary>
    public class SpreadView
    {
        private readonly FpSpread spread;
        internal SpreadView(FpSpread spread) { this.spread = spread; }
        public SheetView Sheet => spread.Sheets.Count > 0 ? spread.Sheets[0] : null;

        public CellRange GetColumnHeaderCellFromPixel(int x, int y)
        {
            var s = Sheet;
            if (s == null || !s.ColumnHeaderVisible || y < 0 || y >= spread.ColumnHeaderHeight) return Miss;
            int c = spread.ColumnAt(x - spread.RowHeaderWidth);
            return c < 0 ? Miss : new CellRange(-1, c, 1, 1);
        }

        public CellRange GetRowHeaderCellFromPixel(int x, int y)
        {
            var s = Sheet;
            if (s == null || !s.RowHeaderVisible || x < 0 || x >= spread.RowHeaderWidth) return Miss;
            int r = spread.RowAt(y - spread.ColumnHeaderHeight);
            return r < 0 ? Miss : new CellRange(r, -1, 1, 1);
        }

        internal static CellRange Miss => new CellRange(-1, -1, 0, 0);
    }

    public class FpSpread : Control, ISupportInitialize
    {
        private readonly Dictionary<CursorType, Cursor> cursors = new Dictionary<CursorType, Cursor>();
        private readonly Dictionary<InputMapMode, InputMap> inputMaps = new Dictionary<InputMapMode, InputMap>();
        private readonly ActionMap actionMap = new ActionMap { Parent = new ActionMap() };
        private float zoomFactor = 1f;
        private bool editMode;

        public FpSpread()
        {
            actionMap.Parent.Put(SpreadActions.ClipboardCutDataOnly, new SpreadAction(view =>
            {
                view.Sheet.ClipboardCopy();
                view.Sheet.ClearSelectedValues();
            }));
        }

        public SheetViewCollection Sheets { get; } = new SheetViewCollection();
        public VisualStyles VisualStyles { get; set; }
        public SolidFocusIndicatorRenderer FocusRenderer { get; set; }
        public ButtonDrawModes ButtonDrawMode { get; set; }
        public bool AllowDragFill { get; set; }
        public ClipboardOptions ClipboardOptions { get; set; }
        public bool EditModeReplace { get; set; }
        public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }
        public ScrollBarPolicy VerticalScrollBarPolicy { get; set; }
        public ScrollBarTrackPolicy ScrollBarTrackPolicy { get; set; }
        public TextTipPolicy TextTipPolicy { get; set; }
        public int VerticalScrollBarWidth => SystemInformation.VerticalScrollBarWidth;
        public int HorizontalScrollBarHeight => SystemInformation.HorizontalScrollBarHeight;

        public event EventHandler EditModeOn;
        public event EventHandler EditModeOff;

        public bool EditMode
        {
            get { return editMode; }
            set
            {
                if (editMode == value) return;
                editMode = value;
                (value ? EditModeOn : EditModeOff)?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// In this stub, stopping cell editing only turns edit mode off and raises EditModeOff; the
        /// editor's text is not written back to the cell as Spread does when editing ends.
        /// </summary>
        public void StopCellEditing() => EditMode = false;

        public float ZoomFactor
        {
            get { return zoomFactor; }
            set
            {
                if (value < 0.1f || value > 4f) throw new ArgumentOutOfRangeException(nameof(value));
                zoomFactor = value;
            }
        }

        /// <summary>
        /// Cursors are only stored in this stub, whereas Spread shows the cursor set for each type
        /// over the matching parts of the grid.
        /// </summary>
        public void SetCursor(CursorType type, Cursor cursor) => cursors[type] = cursor;

        public InputMap GetInputMap(InputMapMode mode) =>
            inputMaps.TryGetValue(mode, out var map) ? map : inputMaps[mode] = new InputMap();

        public ActionMap GetActionMap() => actionMap;
        public SpreadView GetRootWorkbook() => new SpreadView(this);
        /// <summary>
        /// This stub always reports one row viewport and one column viewport, whereas Spread counts
        /// the viewports the view has been split into.
        /// </summary>
        public int GetRowViewportCount() => 1;
        public int GetColumnViewportCount() => 1;
        /// <summary>
        /// SetActiveViewport and ShowActiveCell do nothing here, whereas Spread's ShowActiveCell
        /// scrolls the view so that the active cell sits at the given positions.
        /// </summary>
        public void SetActiveViewport(int sheet, int rowViewport, int columnViewport) { }
        public void ShowActiveCell(VerticalPosition vertical, HorizontalPosition horizontal) { }

        /// <summary>The data cell under a point of the control; a miss has zero counts.</summary>
        public CellRange GetCellFromPixel(int rowViewport, int columnViewport, int x, int y)
        {
            int r = RowAt(y - ColumnHeaderHeight), c = ColumnAt(x - RowHeaderWidth);
            return r < 0 || c < 0 ? SpreadView.Miss : new CellRange(r, c, 1, 1);
        }

        private SheetView Sheet => Sheets.Count > 0 ? Sheets[0] : null;

        internal int ColumnHeaderHeight =>
            Sheet != null && Sheet.ColumnHeaderVisible ? (int)(Sheet.ColumnHeader.Rows.Where(r => r.Visible).Sum(r => r.Height) * zoomFactor) : 0;

        internal int RowHeaderWidth =>
            Sheet != null && Sheet.RowHeaderVisible ? (int)(Sheet.RowHeader.Columns.Where(c => c.Visible).Sum(c => c.Width) * zoomFactor) : 0;

        internal int ColumnAt(int x) => IndexAt(x, Sheet?.Columns.Select(c => c.Visible ? c.Width : 0));
        internal int RowAt(int y) => IndexAt(y, Sheet?.Rows.Select(r => r.Visible ? r.Height : 0));

        private int IndexAt(int offset, IEnumerable<float> sizes)
        {
            if (sizes == null || offset < 0) return -1;
            int i = 0;
            foreach (var size in sizes)
            {
                offset -= (int)(size * zoomFactor);
                if (offset < 0 && size > 0) return i;
                i++;
            }
            return -1;
        }

        protected virtual void OnEnterCell(EnterCellEventArgs e)
        {
            if (Sheet == null) return;
            Sheet.ActiveRowIndex = e.Row;
            Sheet.ActiveColumnIndex = e.Column;
        }

        protected virtual void OnDragDropBlock(DragDropBlockEventArgs e) { }
        protected virtual void OnDragFillBlock(DragFillBlockEventArgs e) { }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
