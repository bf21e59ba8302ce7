// Stand-in for FarPoint Spread cell types (see FarPoint.Win.cs): formatting, parsing and editor values
// of the cell types CalviVeltrol builds on.
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.SuperEdit;

namespace FarPoint.Win.Spread.CellType
{
    public enum EditorValue { String, Index, ItemData }

    public interface ICellType
    {
        string Format(object value);
        object Parse(string text);
    }

    [Serializable]
    public abstract class BaseCellType : ICellType
    {
        [NonSerialized] private Control editor;
        private object editorValue;

        public virtual string Format(object value) => Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";

        public virtual object Parse(string text) => text;

        public virtual bool IsValid(object value) => true;

        /// <summary>
        /// The appearance and zoom factor are ignored in this stub, which only creates the editor
        /// and fills its text, whereas Spread uses them to style and scale the editor control.
        /// </summary>
        public virtual Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            editor = CreateEditor();
            editor.Text = editorValue == null ? "" : Format(editorValue);
            return editor;
        }

        protected virtual Control CreateEditor() => new GeneralEditor();

        public virtual object GetEditorValue() => editor != null ? editor.Text : editorValue;

        public virtual void SetEditorValue(object value)
        {
            editorValue = value;
            if (editor != null) editor.Text = value as string ?? (value == null ? "" : Format(value));
        }

        /// <summary>Ends editing: the editor's text becomes the editor value.</summary>
        public virtual bool StopEditing()
        {
            if (editor == null) return false;
            editorValue = Parse(editor.Text);
            editor = null;
            return true;
        }

        public virtual object IsReservedLocation(Graphics g, int x, int y, Rectangle rc, Appearance appearance, object value, float zoomFactor) => null;

        protected virtual HorizontalAlignment ToHorizontalAlignment(CellHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case CellHorizontalAlignment.Left: return HorizontalAlignment.Left;
                case CellHorizontalAlignment.Center: return HorizontalAlignment.Center;
                case CellHorizontalAlignment.Right: return HorizontalAlignment.Right;
                default: return HorizontalAlignment.General;
            }
        }
    }

    [Serializable]
    public class TextCellType : BaseCellType { }

    [Serializable]
    public class CheckBoxCellType : BaseCellType
    {
        public override object Parse(string text) => bool.TryParse(text, out var b) ? (object)b : text == "1";
    }

    [Serializable]
    public class GeneralCellType : BaseCellType
    {
        public string FormatString { get; set; }

        public override string Format(object value) =>
            value is IFormattable f && FormatString != null ? f.ToString(FormatString, CultureInfo.CurrentCulture) : base.Format(value);
    }

    [Serializable]
    public class NumberCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; } = 2;
        public bool FixedPoint { get; set; } = true;
        public double MaximumValue { get; set; } = 99999999999999;
        public double MinimumValue { get; set; } = -99999999999999;

        public override string Format(object value)
        {
            if (value == null) return "";
            double d = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            return FixedPoint ? d.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture)
                              : Math.Round(d, DecimalPlaces).ToString(CultureInfo.CurrentCulture);
        }

        public override object Parse(string text) => double.Parse(text, CultureInfo.CurrentCulture);

        public override bool IsValid(object value)
        {
            double d = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            return d >= MinimumValue && d <= MaximumValue;
        }
    }

    [Serializable]
    public class MaskCellType : BaseCellType
    {
        public string Mask { get; set; }
        public char MaskChar { get; set; } = '_';
        public string[] CustomMaskCharacters { get; set; }

        /// <summary>Asks the cell type whether a typed character fits a custom mask position.</summary>
        public bool AcceptsCustomCharacter(char c)
        {
            var e = new CustomMaskEventArgs(c);
            OnCustomMaskCharacter(this, e);
            return e.Valid;
        }

        protected virtual void OnCustomMaskCharacter(object sender, CustomMaskEventArgs e) { e.Valid = true; }
    }

    [Serializable]
    public class ComboBoxCellType : BaseCellType
    {
        public ComboBoxCellType() { }

        protected ComboBoxCellType(SerializationInfo info, StreamingContext context)
        {
            Items = (string[])info.GetValue("Items", typeof(string[]));
            ItemData = (string[])info.GetValue("ItemData", typeof(string[]));
            EditorValue = (EditorValue)info.GetInt32("EditorValue");
        }

        public EditorValue EditorValue { get; set; }
        public string[] Items { get; set; } = new string[0];
        public string[] ItemData { get; set; }

        public void Clear()
        {
            Items = new string[0];
            ItemData = null;
        }

        protected override Control CreateEditor()
        {
            var combo = new FpCombo();
            combo.Items.AddRange(Items);
            return combo;
        }

        /// <summary>The editor value follows EditorValue: the item text, its index, or its item data.</summary>
        public override object Parse(string text)
        {
            int i = Array.IndexOf(Items, text);
            switch (EditorValue)
            {
                case EditorValue.Index: return i;
                case EditorValue.ItemData: return i >= 0 && ItemData != null && i < ItemData.Length ? ItemData[i] : null;
                default: return text;
            }
        }

        public override string Format(object value)
        {
            if (value == null) return "";
            if (EditorValue == EditorValue.Index && value is int i) return i >= 0 && i < Items.Length ? Items[i] : "";
            if (EditorValue == EditorValue.ItemData && ItemData != null)
            {
                int j = Array.IndexOf(ItemData, value.ToString());
                if (j >= 0 && j < Items.Length) return Items[j];
            }
            return value.ToString();
        }
    }
}
