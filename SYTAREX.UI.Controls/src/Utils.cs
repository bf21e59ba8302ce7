using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Utility functions.
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Clones a binding.
        /// </summary>
        /// <param name="b">The original instance.</param>
        /// <returns>Returns a new instance from the cloned binding.</returns>
        public static Binding CloneBinding(Binding b)
        {
            // Path, Converter, Source and the other settings are shared by reference with the
            // original, not deep-copied. A binding without a path throws here on b.Path.
            var cb = new Binding(b.Path.Path)
            {
                BindingGroupName = b.BindingGroupName,
                BindsDirectlyToSource = b.BindsDirectlyToSource,
                Converter = b.Converter,
                ConverterCulture = b.ConverterCulture,
                ConverterParameter = b.ConverterParameter,
                ElementName = b.ElementName,
                FallbackValue = b.FallbackValue,
                IsAsync = b.IsAsync,
                Mode = b.Mode,
                NotifyOnSourceUpdated = b.NotifyOnSourceUpdated,
                NotifyOnTargetUpdated = b.NotifyOnTargetUpdated,
                NotifyOnValidationError = b.NotifyOnValidationError,
                RelativeSource = b.RelativeSource,
                Source = b.Source,
                StringFormat = b.StringFormat,
                TargetNullValue = b.TargetNullValue,
                UpdateSourceExceptionFilter = b.UpdateSourceExceptionFilter,
                UpdateSourceTrigger = b.UpdateSourceTrigger,
                ValidatesOnDataErrors = b.ValidatesOnDataErrors,
                ValidatesOnExceptions = b.ValidatesOnExceptions,
            };
                // XPath is only copied when non-empty, so a cloned path binding gets no empty
                // XPath.
                if(!string.IsNullOrEmpty(b.XPath))
                    cb.XPath = b.XPath;
            
            return cb;
        }
        
        /// <summary>
        /// Sets readonly attribute on a UI control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="isReadOnly">Readonly string, if "true,"then readonly is true else false.</param>
        public static void SetReadOnly(FrameworkElement control, bool isReadOnly)
        {
            // Only logical children are walked, so elements that exist only in a control template
            // are not reached.
            foreach (var element in LogicalTreeHelper.GetChildren(control))
            {
                // Non-FrameworkElement children such as plain strings in a content tree are
                // skipped.
                var fel = element as FrameworkElement;

                if (fel == null)
                    continue;

                var txtBox = element as System.Windows.Controls.TextBox;
                if (txtBox != null)
                {
                    txtBox.IsReadOnly = isReadOnly;
                    continue;
                }

                var cb = element as System.Windows.Controls.ComboBox;
                if (cb != null)
                {
                    cb.IsReadOnly = isReadOnly;
                    continue;
                }

                var dg = element as System.Windows.Controls.DataGrid;
                if (dg != null)
                {
                    dg.IsReadOnly = isReadOnly;
                    continue;
                }

                // These containers are recursed into rather than disabled, so their children can
                // still be scrolled and read. A container type not on this list falls through and
                // is disabled as a whole.
                if ((element is System.Windows.Controls.GroupBox)
                    || (element is System.Windows.Controls.DockPanel)
                    || (element is System.Windows.Controls.Grid)
                    || (element is System.Windows.Controls.StackPanel)
                    || (element is System.Windows.Controls.TabControl)
                    || (element is TabItem)
                    )
                {

                    SetReadOnly(fel, isReadOnly);
                    continue;
                }

                // Any other element has no read-only mode handled here, so it is disabled instead.
                // The same call with false re-enables it.
                fel.IsEnabled = !isReadOnly;



            }
        }

        /// <summary>
        /// Gets a window.
        /// </summary>
        /// <param name="e">Source object.</param>
        /// <returns>Returns a Window if found else null.</returns>
        public static Window GetWindow(object e)
        {
            var current = e as FrameworkElement;

            // The loop climbs logical parents only. An element whose Parent is null, such as a
            // templated part, returns null even when it is shown inside a window.
            while (current != null)
            {
                if (current is Window)
                {
                    return current as Window;
                }

                current = current.Parent as FrameworkElement;
            }

            return null;
        }


        /// <summary>
        /// Returns an image as a byte array given the file name and the assembly where it is stored. 
        /// This function uses the non-deprecated method that creates a bitmapImage.  It then converts the bitmapImage
        /// to a Bitmap.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>Image as byte array.</returns>
        public static Byte[] GetImageByteArray(string path)
        {
            return GetImageByteArray(path, null);
        }

        /// <summary>
        /// Returns an image as a byte array given the file name and the assembly where it is stored. 
        /// This function uses the non-deprecated method that creates a bitmapImage.  It then converts the bitmapImage
        /// to a Bitmap.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="assemblyName">Assembly in which the image is stored.</param>
        /// <returns>Image as byte array.</returns>
        public static Byte[] GetImageByteArray(string path, string assemblyName)
        {
            // The image is re-encoded as PNG whatever its source format.
            var bi = GetBitmapImage(path, assemblyName);

            if (bi != null)
                return GetPNGFromImageControl(bi);
            else
                return null;
        }
        public static BitmapImage GetBitmapImage(string path)
        {
            return GetBitmapImage(path,null);
        }
        /// <summary>
        /// Gets a BitmapImage given the path and assembly containing the image.
        /// </summary>
        /// <param name="path">Image path.</param>
        /// <param name="assemblyName">Assembly name containing the image..</param>
        /// <returns>A bitmap Image.</returns>
        public static BitmapImage GetBitmapImage(string path, string assemblyName)
        {
            string assemblyToGetImageFrom;

            // With no assembly name, the pack URI points at the application's own component.
            if (string.IsNullOrEmpty(assemblyName))
                //current assembly
                assemblyToGetImageFrom = string.Format("pack://application:,,,/{0}", path);
            else
                //other assemblies.
                assemblyToGetImageFrom = string.Format("pack://application:,,,/{0};component/{1}", assemblyName, path);

            var imgUri =
                    new Uri(assemblyToGetImageFrom, UriKind.Absolute);
            var bi = new BitmapImage();

            // A resource that is missing or cannot be decoded gives null rather than an exception,
            // because EndInit loads the image.
            try
            {
                bi.BeginInit();
                bi.UriSource = imgUri;
                bi.EndInit();
            }
            catch (Exception)
            {
                return null;
            }

            return bi;
        }


        public static byte[] GetJPGFromImageControl(BitmapSource imageC)
        {
            byte[] bit = null;

            using (MemoryStream stream = new MemoryStream())
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                // A fixed quality of 30 trades detail for size.
                encoder.QualityLevel = 30;
                encoder.Frames.Add(BitmapFrame.Create(imageC));
                encoder.Save(stream);

                // GetBuffer returns the whole internal buffer, which can be longer than the
                // encoded data. Trailing bytes after the JPEG end marker may be present.
                bit = stream.GetBuffer();
               
            }

            return bit;
        }

        /// <summary>
        /// Returns a byte array from a PNG.
        /// </summary>
        /// <param name="imageC">Image to be converted.</param>
        /// <returns>Image as a byte array.</returns>
        public static byte[] GetPNGFromImageControl(BitmapSource imageC)
        {
            byte[] bit = null;

            using (MemoryStream stream = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();

                BitmapFrame img = BitmapFrame.Create(imageC);
                encoder.Frames.Add(img);
                encoder.Save(stream);

                // As in the JPEG variant, the array may carry unused capacity past the PNG data.
                bit = stream.GetBuffer();

                stream.Flush();


            }

            return bit;
        }



        /// <summary>
        /// Gets the parent of a control. 
        /// </summary>
        /// <typeparam name="T">Type of contol to look for.</typeparam>
        /// <param name="element">The starting UI element.</param>
        /// <returns>Returns a parent if found, otherwise null.</returns>
        public static T GetParent<T>(UIElement element) where T : FrameworkElement
        {
            UIElement parent = null;

            parent = element;

            // The match is on the exact type, so subclasses of T are not matched. The walk stops
            // at the first ancestor that is not a FrameworkElement.
            while (parent != null && parent.GetType() != typeof(T))
            {
                parent = VisualTreeHelper.GetParent(parent) as FrameworkElement;
            }

            return parent as T;
        }

        private byte[] GetPngFromImage(System.Drawing.Image image)
        {
            //Convert from Image to Bitmap.
            BitmapImage bitmapimage = new BitmapImage();

            using (var memStream = new MemoryStream())
            {
                image.Save(memStream, ImageFormat.Png);

                bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                // The encoded bytes are copied into a second stream because memStream is disposed
                // before the BitmapImage may read it.
                bitmapimage.StreamSource = new MemoryStream(memStream.ToArray());
                bitmapimage.EndInit();
            }

            return GetPNGFromImageControl(bitmapimage);

        }

        /// <summary>
        /// Returns null for null input or for any decode or compression failure.
        /// </summary>
        public static BitmapSource GetImageSource(byte[] imageData,bool compress = false,bool smallElement = false)
        {

            if (imageData == null)
                return null;

            try
            {
                BitmapImage bitmapimage = new BitmapImage();
                // The stream is left open because BitmapImage may read it lazily. It is disposed
                // only on the compress path, after a new image has been produced.
                MemoryStream byteStream = new MemoryStream(imageData);
                byteStream.Seek(0, SeekOrigin.Begin);

                bitmapimage.BeginInit();
                bitmapimage.StreamSource = byteStream;
                bitmapimage.EndInit();

                // Compression is only considered above 100000 bytes of input, or 10000 when
                // smallElement is set. For example, a 50000-byte image is compressed only when
                // smallElement is true.
                int limit = 100000;

                if (smallElement){
                    limit = 10000;
                }

                if (imageData.Length > limit && compress){

                    int level = 75;
                    // A small element larger than 500 pixels in both directions gets the harsher
                    // quality of 30. Otherwise it is 75.
                    if (smallElement && bitmapimage.Height > 500 && bitmapimage.Width > 500){
                        level = 30;
                    }

                    var bitmap = Compress(bitmapimage, level);
                    bitmapimage = null;
                    byteStream.Dispose();
                    return bitmap;
                }

                return bitmapimage;
            }
            catch (Exception)
            {
                return null;
            }


        }
        /// <summary>
        /// Always re-encodes to JPEG, at quality 30, or 15 when both dimensions exceed 500. The
        /// result passes through two JPEG encodings. Returns null on failure.
        /// </summary>
        public static byte[] GetCompressed(byte[] imageData)
        {
        if (imageData == null)
                return null;

            try
            {
                BitmapImage bitmapimage = new BitmapImage();
                MemoryStream byteStream = new MemoryStream(imageData);
                byteStream.Seek(0, SeekOrigin.Begin);

                bitmapimage.BeginInit();
                bitmapimage.StreamSource = byteStream;
                bitmapimage.EndInit();

                int level = 30;

                if (bitmapimage.Height > 500 && bitmapimage.Width > 500)
                {
                    level = 15;
                }

                var bitmap = Compress(bitmapimage, level);
                bitmapimage = null;
                byteStream.Dispose();
                // The buffer comes from GetBuffer and may be longer than the JPEG data.
                var compressed = GetJPGFromImageControl(bitmap);

                // Compress always returns a BitmapImage, so its backing stream is released here
                // once the bytes have been taken.
                BitmapImage bm = bitmap is BitmapImage ? (BitmapImage)bitmap : null;

                if (bm?.StreamSource != null)
                {
                    bm.StreamSource.Dispose();
                    bm.StreamSource = null;
                }

                return compressed;
            }
            catch (Exception)
            {
                return null;
            }
        }

        static BitmapSource Compress(ImageSource image, int level)
        {
            var jpgEncoder = new JpegBitmapEncoder();
            jpgEncoder.QualityLevel = level;

            // Must convert to a BitmapSource before we can push it through JPEG encoder.
            var bmp = BitmapFrame.Create((BitmapSource)image);

            jpgEncoder.Frames.Add(bmp);

            // The stream is left open and owned by the returned image. Disposing it early can
            // break a lazily loaded image.
            var stream = new MemoryStream();
            jpgEncoder.Save(stream);
            stream.Seek(0, SeekOrigin.Begin);

            var newBitmap = new BitmapImage();
            newBitmap.BeginInit();
            newBitmap.StreamSource = stream;
            newBitmap.EndInit();

            return newBitmap;
        }


        /// <summary>
        /// Gets an image given the image byte array.
        /// </summary>
        /// <param name="imageData">Image as a byte array.</param>
        /// <returns>Returns an object containing an Image or null.</returns>
        public static System.Windows.Controls.Image GetImage(byte[] imageData)
        {
            // GetImageSource already handles null data, so the check below only decides whether an
            // Image control is created at all.
            var source = GetImageSource(imageData);

            if (imageData == null)
                return null;

            var img = new System.Windows.Controls.Image();
            img.Source = source;
            // Stretch.None shows the bitmap at its natural size.
            img.Stretch = System.Windows.Media.Stretch.None;

            return img;
        }

        /// <summary>
        /// Returns a byte array of an image.
        /// </summary>
        /// <param name="image">A System.Drawing.Bitmap.</param>
        /// <returns>Byte array result.</returns>
        public static byte[] GetImageByteArray(System.Drawing.Image image)
        {
            byte[] bit = null;

            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Flush();
                stream.Seek(0, SeekOrigin.Begin);
                // ToArray returns exactly the written bytes, unlike GetBuffer above.
                bit = stream.ToArray();
            }

            return bit;
        }


        public static System.Windows.Media.ImageSource GetImageSource(System.Drawing.Image image)
        {
            //Convert from Image to Bitmap.
            var bitmapimage = new BitmapImage();
            bitmapimage.BeginInit();
            // The stream must stay open after EndInit for lazy decoding, so it is not wrapped in
            // using.
            MemoryStream byteStream = new MemoryStream();
            image.Save(byteStream, System.Drawing.Imaging.ImageFormat.Png);
            byteStream.Seek(0, SeekOrigin.Begin);
            bitmapimage.StreamSource = byteStream;
            bitmapimage.EndInit();

            return bitmapimage;
        }

        /// <summary>
        /// Parses the geometry string and returns Geometry instance.
        /// </summary>
        /// <param name="p">Input string.</param>
        /// <returns>Geometry instance.</returns>
        public static System.Windows.Media.Geometry ParseGeometry(string p)
        {
            try
            {
                // This mutates the current culture's NumberFormat, which throws if that instance
                // is read-only. The catch then parses with the culture as it is.
                var oldSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var oldgroupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                try
                {
                    CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                    // also remove group separator they might be confusing the parse 
                    CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                    // If Parse throws here, the separators are restored before the retry runs.
                    return System.Windows.Media.Geometry.Parse(p);
                }
                finally
                {
                    CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = oldSep;
                    CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = oldgroupSep;
                }
            }
            catch
            {
                // A string that is not a valid path throws again here, and that exception reaches
                // the caller.
                return System.Windows.Media.Geometry.Parse(p);
            }
        }

        /// <summary>
        /// Appends a formatted string with culture invariant decimals and comma as number group separator.
        /// </summary>
        /// <param name="sb">StringBuilder.</param>
        /// <param name="format">Format string.</param>
        /// <param name="arg0">Argument 0.</param>
        /// <returns>Returns the parameter StringBuilder containing formatted output.</returns>
        public static StringBuilder AppendFormat(StringBuilder sb, string format, object arg0)
        {
            try
            {
                // As in ParseGeometry, a read-only culture falls to the plain AppendFormat in the
                // catch. A format error thrown after the swap leaves the separators changed.
                var oldSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var oldgroupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                // also remove group separator they might be confusing the parse by user's culture.
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                // With "." and ",", the value 1234.5 formatted "{0:N1}" gives "1,234.5" whatever
                // the user's culture.
                sb.AppendFormat(format, arg0);
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = oldSep;
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = oldgroupSep;
                return sb;
            }
            catch
            {
                sb.AppendFormat(format, arg0);
                return sb;
            }
        }

        /// <summary>
        /// Appends a formatted string with culture invariant decimals and comma as number group separator.
        /// </summary>
        /// <param name="sb">StringBuilder.</param>
        /// <param name="format">Format string.</param>
        /// <param name="args">Arguments array.</param>
        /// <returns>Returns the parameter StringBuilder containing formatted output.</returns>
        public static StringBuilder AppendFormat(StringBuilder sb, string format, params object[] args)
        {
            try
            {
                var oldSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var oldgroupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                // also remove group separator they might be confusing the parse 
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                sb.AppendFormat(format, args);
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = oldSep;
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = oldgroupSep;
                return sb;
            }
            catch
            {
                sb.AppendFormat(format, args);
                return sb;
            }
        }

        /// <summary>
        /// Appends a formatted string with culture invariant decimals and comma as number group separator.
        /// </summary>
        /// <param name="sb">StringBuilder.</param>
        /// <param name="format">Format string.</param>
        /// <param name="arg0">Argument 0.</param>
        /// <param name="arg1">Argument 1.</param>
        /// <returns>Returns the parameter StringBuilder containing formatted output.</returns>
        public static StringBuilder AppendFormat(StringBuilder sb, string format, object arg0, object arg1)
        {
            try
            {
                var oldSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var oldgroupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                // also remove group separator they might be confusing the parse 
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                // Unlike the other overloads, a second failure is swallowed here and sb is
                // returned unchanged.
                sb.AppendFormat(format, arg0, arg1);
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = oldSep;
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = oldgroupSep;
                return sb;
            }
            catch
            {
                try
                {
                    sb.AppendFormat(format, arg0, arg1);
                }
                catch
                {
                }
                return sb;
            }
        }

        /// <summary>
        /// Appends a formatted string with culture invariant decimals and comma as number group separator.
        /// </summary>
        /// <param name="sb">StringBuilder.</param>
        /// <param name="format">Format string.</param>
        /// <param name="arg0">Argument 0.</param>
        /// <param name="arg1">Argument 1.</param>
        /// <param name="arg2">Argument 2.</param>
        /// <returns>Returns the parameter StringBuilder containing formatted output.</returns>
        public static StringBuilder AppendFormat(StringBuilder sb, string format, object arg0, object arg1, object arg2)
        {
            try
            {
                var oldSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                var oldgroupSep = CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
                // also remove group separator they might confusing the parse
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
                sb.AppendFormat(format, arg0, arg1, arg2);
                CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = oldSep;
                CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator = oldgroupSep;
                return sb;
            }
            catch
            {
                sb.AppendFormat(format, arg0, arg1, arg2);
                return sb;
            }
        }

        public static bool IsParent(UIElement control, UIElement targetParent)
        {
            UIElement parent = null;

            parent = control;

            // Walks the visual tree and compares by reference. The element itself counts as its
            // own parent, and a null target is always reached.
            while (parent != null && parent != targetParent)
            {
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            if (parent == targetParent)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gets the clipboard data as text.
        /// </summary>
        /// <param name="tdf">Text format.</param>
        /// <returns>Clipboard data as text if any, else empty string.</returns>
        public static string GetClipboardText(System.Windows.TextDataFormat tdf = System.Windows.TextDataFormat.Text)
        {
            try
            {
                // Clipboard access can throw when another process holds it open. Any failure gives
                // an empty string.
                if (System.Windows.Clipboard.ContainsText(tdf))
                {
                    return System.Windows.Clipboard.GetText(tdf);
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a .NET color corresponding to the hex color.
        /// </summary>
        /// <param name="rgb">Color rgb value.</param>
        /// <param name="alpha">Alpha for the color.</param>
        /// <returns>A System.Windows.Media.Color instance corresponding to the hex color.</returns>
        public static System.Windows.Media.Color GetColor(uint rgb, byte alpha)
        {
            // rgb is laid out as 0xRRGGBB. For 0x336699, red is 0x33, green is 0x66 and blue is
            // 0x99. Bits above 24 are ignored.
            byte blue = (byte)(rgb & 255);
            byte green = (byte)((rgb & 65280) >> 8);
            byte red = (byte)((rgb & 16711680) >> 16);

            return System.Windows.Media.Color.FromArgb(alpha, red, green, blue);
        }
    }
}
