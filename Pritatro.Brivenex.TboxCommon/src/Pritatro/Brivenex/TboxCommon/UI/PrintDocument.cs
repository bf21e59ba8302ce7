/*
 * Base class for printed reports that stack monospaced text down each page. OnBeginPrint creates
 * the regular and bold fonts and resets the page counter, and OnEndPrint disposes them.
 * OnPrintPage resets the drawing area to the margins and prints a header with the time, page
 * number and title. The PrintText overloads then draw into m_area and move its top edge down by
 * the height they use. A block taller than the space left throws EndOfPageException instead of
 * being drawn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
#pragma warning disable 1591

namespace Pritatro.Brivenex.TboxCommon.UI
{
    /// <summary>
    /// Summary description for PrintDocument.
    /// </summary>
    public class PrintDocument : System.Drawing.Printing.PrintDocument
    {
        /// <summary>
        /// Both fonts exist only between OnBeginPrint and OnEndPrint.
        /// </summary>
        protected Font m_monoFont;
        protected Font m_monoBoldFont;
        protected int m_currentPage;
        /// <summary>
        /// Free space on the current page, reset to the margin bounds for each page and cut from
        /// the top after each printed block.
        /// </summary>
        protected RectangleF m_area;

        protected string m_pageTitle = string.Empty;

        /// <summary>
        /// Thrown by PrintText before anything is drawn when the text is taller than the remaining
        /// area.
        /// </summary>
        protected sealed class EndOfPageException : Exception { }

        protected PrintDocument()
            : base()
        {
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            m_monoFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Regular);
            m_monoBoldFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Bold);
            m_currentPage = 0;
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            m_monoBoldFont.Dispose();
            m_monoFont.Dispose();

            base.OnEndPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            m_area = e.MarginBounds;

            // Print date and page number at top
            string header = string.Format("{0}  Page:{1}", DateTime.Now, m_currentPage + 1);
            // The offset pushes the header to the right margin: with a 650-wide area and a
            // 200-wide header it starts 449 in, inside a 201-wide strip.
            SizeF headerSize = PrintText(header, e.Graphics, m_area, m_area.Width - e.Graphics.MeasureString(header, m_monoFont).Width - 1);

            SizeF titleSize = PrintText(m_pageTitle, e.Graphics, m_area);

            if (headerSize.Height < titleSize.Height)
                headerSize.Height = titleSize.Height;

            // The line sits 3 units below the taller of header and title, and body text starts 12
            // units below them.
            e.Graphics.DrawLine(Pens.Blue, m_area.Left, m_area.Top + headerSize.Height + 3, m_area.Right, m_area.Top + headerSize.Height + 3);
            ShrinkArea(headerSize.Height + 12);
        }

        protected void ShrinkArea(float height)
        {
            m_area.Y += height; m_area.Height -= height;
        }

        // NOTE:
        // Printing using graphics object adds extra space
        // at the end of every word that is adjacent to the right border of printing area

        /// <summary>
        /// Prints text in monospaced font
        /// </summary>
        /// <param name="str">Text to print</param>
        /// <param name="g">Graphics used for printing</param>
        /// <returns>Size of space occupied by text</returns>
        /// <exception cref="EndOfPageException">While text is not printed because it does not fit in m_area</exception>
        protected SizeF PrintText(string str, Graphics g, RectangleF area)
        {
            return PrintText(str, g, area, 0);
        }

        protected SizeF PrintText(string str, Graphics g, RectangleF area, float offset)
        {
            return PrintText(str, g, area, offset, m_monoFont);
        }

        /// <summary>
        /// Wraps at the area width less the offset, truncated to whole units, and checks the height
        /// before drawing, so text that does not fit leaves the page untouched. The area passed in
        /// is not changed; the instance overloads without an area do the shrinking.
        /// </summary>
        protected static SizeF PrintText(string str, Graphics g, RectangleF area, float offset, Font font)
        {
            SizeF result = g.MeasureString(str, font, (int)(area.Width - offset));

            if (result.Height > area.Height)
                throw new EndOfPageException();

            RectangleF sourceArea = area;
            sourceArea.X += offset;
            sourceArea.Width -= offset;

            g.DrawString(str, font, Brushes.Black, sourceArea);

            return result;
        }

        /// <summary>
        /// Same as the overload above, but paints with the given brush instead of black.
        /// </summary>
        protected static SizeF PrintText(string str, Graphics g, RectangleF area, float offset, Font font, Brush brush)
        {
            SizeF result = g.MeasureString(str, font, (int)(area.Width - offset));

            if (result.Height > area.Height)
                throw new EndOfPageException();

            RectangleF sourceArea = area;
            sourceArea.X += offset;
            sourceArea.Width -= offset;

            g.DrawString(str, font, brush, sourceArea);

            return result;
        }

        /// <summary>
        /// Prints as much of str as fits in m_area and returns the rest through stringPrinting, so
        /// long text can continue on later pages without EndOfPageException. stringPrinting stays
        /// null when everything fit or str is null or empty.
        /// </summary>
        protected void PrintText(string str, Graphics g, out string stringPrinting)
        {
            stringPrinting = null;
            if (string.IsNullOrEmpty(str))
                return;

            // Sixteen tab stops spaced at 5.6 times the font size, which is 56 units for the
            // 10-point font.
            float width = m_monoFont.Size * 5.6f;
            float[] tabs = new float[16];
            for (int i = 0; i < tabs.Length; i++)
                tabs[i] = width;

            // Set tabs
            using (StringFormat currFormat = new StringFormat(StringFormatFlags.LineLimit))
            {
                currFormat.SetTabStops(0, tabs);

                
                //check to see if the text spans pages
                int charactersFitted;
                int stringFit;
                // With LineLimit the measurement stops at the last whole line that fits, so
                // charactersFitted counts only what this page can show.
                SizeF measuredSpace = g.MeasureString(str, m_monoFont, m_area.Size, currFormat, out charactersFitted, out stringFit);

                string test = (charactersFitted > str.Length) ? str : str.Substring(0, charactersFitted);
                // Measured again by width alone to get the height of the fitted part, which is the
                // amount the area shrinks.
                SizeF rectSize = g.MeasureString(test, m_monoFont, (int)m_area.Width, currFormat);

                // Print the text
                g.DrawString(test, m_monoFont, Brushes.Black, m_area, currFormat);

                // Store the remainder
                if (charactersFitted < str.Length)
                    stringPrinting = str.Substring(charactersFitted);

                // Shrink remaining area
                ShrinkArea(rectSize.Height);
            }
        }

        protected void PrintText(string str, Graphics g)
        {
            PrintText(str, g, 0, m_monoFont);
        }

        protected void PrintText(string str, Graphics g, Brush brush)
        {
            PrintText(str, g, 0, m_monoFont, brush);
        }
        protected void PrintText(string str, Graphics g, float offset)
        {
            PrintText(str, g, offset, m_monoFont);
        }

        protected void PrintText(string str, Graphics g, float offset, Font font)
        {
            // If the text does not fit, the exception escapes before ShrinkArea runs, so the area
            // stays unchanged.
            ShrinkArea(PrintText(str, g, m_area, offset, font).Height);
        }
        protected void PrintText(string str, Graphics g, float offset, Font font, Brush brush)
        {
            ShrinkArea(PrintText(str, g, m_area, offset, font, brush).Height);
        }

        /// <summary>
        /// Creates PrintPreviewDialog. Enables zooming with a mouse scroll and ctrl.
        /// </summary>
        /// <returns>New instance of PrintPreviewDialog. You should assign PrintPreviewDialog.Document.</returns>
        public static PrintPreviewDialog CreatePrintPreviewDialog()
        {
            PrintPreviewDialog previewDlg = new PrintPreviewDialog();
            // Ctrl plus the mouse wheel scales the zoom by Delta/2400: one notch of 120 multiplies
            // it by 1.05, and one notch back multiplies it by 0.95.
            previewDlg.MouseWheel += new MouseEventHandler((sender, args) =>
            {
                if ((Control.ModifierKeys & Keys.Control) != 0)
                {
                    PrintPreviewControl control = ((PrintPreviewDialog)sender).ActiveControl as PrintPreviewControl;

                    if (control == null)
                        return;

                    control.Zoom *= 1 + (((double)args.Delta) / 2400);
                }
            });

            return previewDlg;
        }

    }
}
