// Stand-in for OxyPlot.Wpf's Plot control (OxyPlot.Wpf is not served here; a chart renderer is
// not rebuilt). It holds the plot model it shows and renders itself to a bitmap for printing.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    /// <summary>
    /// A control that shows a <see cref="PlotModel"/>.
    /// </summary>
    public class Plot : Control, IDisposable
    {
        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(PlotModel), typeof(Plot), new PropertyMetadata(null));

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Lays the control out at the given size and renders it at the given resolution.
        /// </summary>
        public BitmapSource ToBitmap(int width, int height, double dpiX, double dpiY)
        {
            var size = new Size(width, height);
            Measure(size);
            Arrange(new Rect(size));
            var bitmap = new RenderTargetBitmap((int)(width * dpiX / 96), (int)(height * dpiY / 96), dpiX, dpiY, PixelFormats.Pbgra32);
            bitmap.Render(this);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Lets go of the model.
        /// </summary>
        public void Dispose()
        {
            ClearValue(ModelProperty);
        }
    }
}
