/*
 * A repeat button that draws a small arrow for scrolling, with the arrow chosen through the
 * ButtonType property. Setting ButtonType runs a coerce callback, which writes a matching triangle
 * geometry into ImagePath as a side effect and leaves the key itself unchanged. The ImagePath
 * getter always hands back a PathGeometry, converting whatever geometry is stored. A private
 * converter maps the four arrow keys to and from their names.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Timers;

namespace SYTAREX.UI.Controls
{
    public class ScrollBarButton : RepeatButton
	{
        /// <summary>
        /// Identifies the ButtonType dependency property
        /// </summary>
        public static readonly DependencyProperty ButtonTypeProperty = DependencyProperty.Register("ButtonType", typeof(Key), typeof(ScrollBarButton),
                                                                    new FrameworkPropertyMetadata(Key.None, FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnCurrentReadingChanged), new CoerceValueCallback(CoerceCurrentReading)));

        /// <summary>
        /// Gets or sets the ButtonType of the ScrollBar
        /// </summary>
        public Key ButtonType { get { return (Key)GetValue(ButtonTypeProperty); } set { SetValue(ButtonTypeProperty, value); } }

        private static void OnCurrentReadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// This callback exists only to update ImagePath; it returns the value unchanged, so
        /// ButtonType keeps any Key it is given. Only Up, Down, Left and Right write a geometry.
        /// Any other key, Key.None included, leaves ImagePath as it was.
        /// </summary>
        private static object CoerceCurrentReading(DependencyObject d, object value)
        {
            Key buttonType = (Key)value;

            if (buttonType == Key.Up)
            {
                // Each path is a filled triangle in a 4 to 10 box. For Up, the apex is at (7,4)
                // and the base runs along y=10 from x=4 to x=10, so the arrow points up.
                d.SetValue(ImagePathProperty, Geometry.Parse("M7,4L4,10 10,10z"));
            }


            if (buttonType == Key.Down)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M7,10L4,4 10,4z"));
            }


            if (buttonType == Key.Left)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M4,7L10,4 10,10z"));
            }

            if (buttonType == Key.Right)
            {
                d.SetValue(ImagePathProperty, Geometry.Parse("M10,7L4,4 4,10z"));
            }            

            return value;
        }

        /// <summary>
        /// Identifies the ImagePath dependency property
        /// </summary>
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register("ImagePath", typeof(Geometry), typeof(ScrollBarButton), new UIPropertyMetadata(Geometry.Empty));

        /// <summary>
        /// Gets or sets the ImagePath of the ScrollBar
        /// </summary>
        public PathGeometry ImagePath { get { return GetValue(ImagePathProperty) as PathGeometry ?? PathGeometry.CreateFromGeometry((Geometry)GetValue(ImagePathProperty)); } set { SetValue(ImagePathProperty, value); } }

		
		
		static ScrollBarButton()
		{
			// Points the default style lookup at this type, so a theme style keyed by
			// ScrollBarButton is applied instead of the RepeatButton style.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBarButton), new FrameworkPropertyMetadata(typeof(ScrollBarButton)));

        }

        /// <summary>
        /// Both directions report string support. ConvertTo casts the value to string and maps
        /// "Up", "Down", "Left" or "Right" to the matching Key. ConvertFrom casts the value to Key
        /// and maps those four keys back to their names. Any other input falls through to the base
        /// TypeConverter.
        /// </summary>
        private class TypeConverterKey : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if ((string)value == "Up")
                {
                    return Key.Up;
                }
                else if ((string)value == "Down")
                {
                    return Key.Down;
                }
                else if ((string)value == "Left")
                {
                    return Key.Left;
                }
                else if ((string)value == "Right")
                {
                    return Key.Right;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if ((Key)value == Key.Up)
                {
                    return "Up";
                }
                else if ((Key)value == Key.Down)
                {
                    return "Down";
                }
                else if ((Key)value == Key.Left)
                {
                    return "Left";
                }
                else if ((Key)value == Key.Right)
                {
                    return "Right";
                }
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
