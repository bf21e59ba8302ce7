/*
 * A RepeatButton whose ButtonType key picks the arrow drawn on it. Setting ButtonType runs its
 * coerce callback, which writes a matching geometry into ImagePath as a side effect and leaves the
 * key itself unchanged. The ImagePath getter always hands back a PathGeometry, converting the
 * stored Geometry when needed. A nested TypeConverter maps the words Up, Down, Left and Right to
 * and from the matching Key values.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents the scroll up or down buttons in the System.Windows.Controls.Primitives.ScrollBar.
    /// </summary>
    public class ScrollBarButton : RepeatButton
    {
        /// <summary>
        /// Registered in the static constructor with default Key.None. AffectsMeasure is set, and
        /// CoerceCurrentReading runs when the value is set.
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty;

        /// <summary>
        /// Registered as a plain Geometry with default Geometry.Empty. CoerceCurrentReading writes
        /// it, and the ImagePath setter can write it too.
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty;

        /// <summary>
        /// Values are stored through SetValue, so each assignment goes through
        /// CoerceCurrentReading. That is the only path by which ImagePath follows the key.
        /// </summary>
        public System.Windows.Input.Key ButtonType
        {
            get
            {
                return (Key)GetValue(ScrollBarButton.ButtonTypeProperty);
            }
            set
            {
                SetValue(ScrollBarButton.ButtonTypeProperty, value);
            }
        }

        private static void OnCurrentReadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Always returns value unchanged, so its only effect is the ImagePath write. At most one
        /// branch matches. Keys other than the four arrows, including the default Key.None, leave
        /// ImagePath as it was, so setting Up and then Home keeps the Up figure.
        /// </summary>
        private static object CoerceCurrentReading(DependencyObject d, object value)
        {
            Key selectedPen = (Key)value;
            if (selectedPen == Key.Up)
            {
                // Geometry.Parse builds a closed three-point figure from path markup. Each branch
                // uses its own figure, and the branches differ only in which way the figure
                // points.
                d.SetValue(ImagePathProperty, Geometry.Parse("M7,4L4,10 10,10z"));
            }
            if (selectedPen == Key.Down)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M7,10L4,4 10,4z"));
            }
            if (selectedPen == Key.Left)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M4,7L10,4 10,10z"));
            }
            if (selectedPen == Key.Right)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M10,7L4,4 4,10z"));
            }
            return value;
        }

        /// <summary>
        /// The stored value is typed Geometry and may not be a PathGeometry, for example
        /// Geometry.Empty or the result of Geometry.Parse. In that case
        /// PathGeometry.CreateFromGeometry builds a new PathGeometry on each read.
        /// </summary>
        public System.Windows.Media.PathGeometry ImagePath
        {
            get
            {
                return GetValue(ScrollBarButton.ImagePathProperty) as PathGeometry ?? PathGeometry.CreateFromGeometry((Geometry)GetValue(ScrollBarButton.ImagePathProperty));
            }
            set
            {
                SetValue(ScrollBarButton.ImagePathProperty, value);
            }
        }

        /// <summary>
        /// Recognises only the exact words Up, Down, Left and Right and the four arrow keys.
        /// Everything else is passed to the base TypeConverter.
        /// </summary>
        private class TypeConverterKey : System.ComponentModel.TypeConverter
        {
            public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
                                             Type destinationType)
            {
                // The cast to string throws InvalidCastException for any non-string value. A null
                // string skips the checks and goes to the base class. String == is ordinal and
                // case-sensitive, so "up" also falls through.
                object tempObj;
                tempObj = (string)value;
                if (tempObj != null)
                {
                    if (((string)tempObj) == "Up")
                    {
                        return Key.Up;
                    }
                    else if (((string)tempObj) == "Down")
                    {
                        return Key.Down;
                    }
                    else if (((string)tempObj) == "Left")
                    {
                        return Key.Left;
                    }
                    else if (((string)tempObj) == "Right")
                    {
                        return Key.Right;
                    }
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                               object value)
            {
                object tempObj;
                // Unboxing to Key throws for any non-Key value. Keys other than the four arrows
                // fall through to the base class.
                tempObj = (Key)value;
                if (tempObj != null)
                {
                    if (((Key)tempObj) == Key.Up)
                    {
                        return "Up";
                    }
                    else if (((Key)tempObj) == Key.Down)
                    {
                        return "Down";
                    }
                    else if (((Key)tempObj) == Key.Left)
                    {
                        return "Left";
                    }
                    else if (((Key)tempObj) == Key.Right)
                    {
                        return "Right";
                    }
                }
                return base.ConvertFrom(context, culture, value);
            }
        }

        /// <summary>
        ///     Initializes a new instance of the \<see cref="ScrollBarButton"/> class.
        /// </summary>
        public ScrollBarButton()
            : base()
        {
        }

        /// <summary>
        /// Registers both properties before overriding the default style key. ButtonType's metadata
        /// wires in the change and coerce callbacks.
        /// </summary>
        static ScrollBarButton()
        {
            ButtonTypeProperty = DependencyProperty.Register("ButtonType", typeof(Key),
                                                             typeof(ScrollBarButton),
                                                             new FrameworkPropertyMetadata(
                                                                 Key.None,
                                                                 FrameworkPropertyMetadataOptions.AffectsMeasure,
                                                                 OnCurrentReadingChanged, CoerceCurrentReading));

            ImagePathProperty = DependencyProperty.Register(
                "ImagePath",
                typeof(Geometry),
                typeof(ScrollBarButton),
                new UIPropertyMetadata(Geometry.Empty));

            // Makes WPF look up a style keyed to ScrollBarButton rather than inheriting
            // RepeatButton's default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBarButton), new FrameworkPropertyMetadata(typeof(ScrollBarButton)));
        }
    }
}
