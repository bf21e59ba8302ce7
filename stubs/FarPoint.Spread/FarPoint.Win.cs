// Stand-in for FarPoint Spread for Windows Forms (a commercial grid control that no registry serves here).
// It holds only the members that CalviVeltrol (part 042) calls. The sheet model (cells, rows, columns,
// headers, selection, clipboard text) does its job for real. The control draws no grid, and the
// viewport, cursor and style settings are only stored.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win
{
    public enum HorizontalAlignment { General, Left, Center, Right }

    public interface IBorder { }

    public class LineBorder : IBorder
    {
        public LineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
        {
            Color = color; Thickness = thickness; Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public Color Color { get; }
        public int Thickness { get; }
        public bool Left { get; }
        public bool Top { get; }
        public bool Right { get; }
        public bool Bottom { get; }
    }

    /// <summary>Combo box editor of a combo cell.</summary>
    public class FpCombo : ComboBox
    {
        public bool AcceptsReturn { get; set; }
    }

    /// <summary>Text editor of text, number and mask cells.</summary>
    public class GeneralEditor : TextBox { }
}

namespace FarPoint.Win.SuperEdit
{
    public class CustomMaskEventArgs : EventArgs
    {
        public CustomMaskEventArgs(char inputCharacter) { InputCharacter = inputCharacter; }
        public char InputCharacter { get; }
        public bool Valid { get; set; }
    }
}

namespace FarPoint.Win.Spread.Model
{
    public enum ReferenceStyle { A1, R1C1 }
}
