using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Ink;
using System.Windows.Automation.Peers;
using System.Globalization;
using System.Windows.Threading;


namespace SYTAREX.UI.Controls
{
    public class WpfCaptcha
    {

        private Random Rand = new Random();
        private int PreviousAngle;
        /// <summary>
        /// create a captcha image randomly
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="min_size">min font size</param>
        /// <param name="max_size">max font size</param>
        /// <param name="wid">image width</param>
        /// <param name="hgt">image height</param>
        /// <returns></returns>
        public BitmapSource MakeCaptchaImge(string txt, int min_size, int max_size, int wid, int hgt)
        {

            // Create the output bitmap and its associated DrawingContext.
            DrawingVisual viz = new DrawingVisual();
            DrawingContext dc = viz.RenderOpen();


            // Draw a white background.
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, wid, hgt));


            // Each character gets a slot narrower than an even split, leaving room for offsets and
            // rotation. Example: width 200 and 4 characters give 200 / 4 / 1.7, so 29. An empty
            // txt divides by zero here.
            int ch_wid = (int)(wid / txt.Length / 1.7);

            for (int i = 0; i < txt.Length; i++)
            {
                // Random.Next excludes its upper bound, so max_size itself is never chosen, and
                // min_size must not exceed max_size.
                float sz = Rand.Next(min_size, max_size);
                DrawCharacter(txt.Substring(i, 1), dc, sz, FontWeights.Bold, i, ch_wid, wid, hgt);
            }

            // The drawing context must be closed before the visual is rendered, or the bitmap
            // comes out without the content.
            dc.Close();


            // Rerender the bitmap.
            RenderTargetBitmap bm = new RenderTargetBitmap(wid, hgt, 96, 96, PixelFormats.Pbgra32);
            bm.Render(viz);

            return  bm;
           
        }

        /// <summary>
        /// draw one char
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="dc"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontWeight"></param>
        /// <param name="X"></param>
        /// <param name="ch_wid"></param>
        /// <param name="wid"></param>
        private void DrawCharacter(string txt, DrawingContext dc, double fontSize, FontWeight fontWeight,
            int X, int ch_wid, int wid, int hgt)
        {
            CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            Typeface typeface = new Typeface("Times New Roman");

            // Random.Next needs a non-negative bound; the integer division runs before the float
            // conversion, so the shifts are whole numbers.
            float ch_vec_x = Rand.Next(ch_wid) / 4;

            float ch_vec_y = Rand.Next(hgt) / 8;

            // different angle for adjacent chars
            int angle;
            // Angles fall in -10..9, and each must differ from the previous one by at least 10, so
            // neighbouring characters tilt visibly apart. Such an angle always exists, so the loop
            // ends.
            do
            {
                angle = Rand.Next(-10, 10);
            } while (Math.Abs(angle - PreviousAngle) < 10);
            PreviousAngle = angle;

            // Rotates about the centre of this character's slot, then adds a small random shift;
            // both are undone by the two Pop calls below, so they never carry over to the next
            // character.
            dc.PushTransform(new RotateTransform(angle, X * ch_wid + ch_wid / 2, hgt / 2));
            dc.PushTransform(new TranslateTransform(ch_vec_x, ch_vec_y));

            dc.DrawText(new FormattedText(txt, culture,
            FlowDirection.LeftToRight,
            new Typeface("Times New Roman"), fontSize, Brushes.Blue), new Point(20 + X * ch_wid, 0));

            dc.Pop();
            dc.Pop();

        }


    }
}
