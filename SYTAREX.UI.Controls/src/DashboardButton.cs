/*
 * A Button subclass that carries a count, a caption and an empty-state brush as dependency
 * properties. Its default style is looked up by its own type rather than Button's.
 */
namespace SYTAREX.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class DashboardButton : Button
    {
        public static readonly DependencyProperty CountProperty = DependencyProperty.Register(
            "Count", typeof(int), typeof(DashboardButton), new FrameworkPropertyMetadata(0, countChanged));

        /// <summary>
        /// This change callback is empty, so a change to Count triggers no code-behind work. Only
        /// bindings or style triggers can react to it.
        /// </summary>
        private static void countChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
        }

        public int Count
        {
            get { return (int)GetValue(CountProperty); }
            set { SetValue(CountProperty, value); }
        }

        /// <summary>
        /// Without this override, the control would pick up the plain Button style instead of a
        /// style keyed by DashboardButton.
        /// </summary>
        static DashboardButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DashboardButton), new FrameworkPropertyMetadata(typeof(DashboardButton)));
        }

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(string), typeof(DashboardButton), new UIPropertyMetadata(string.Empty));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>
        /// The default is a light grey, RGB 245, 245, 245.
        /// </summary>
        public static readonly DependencyProperty EmptyBrushProperty = DependencyProperty.Register(
            "EmptyBrush", typeof(Brush), typeof(DashboardButton), new UIPropertyMetadata(new SolidColorBrush(Color.FromRgb(245, 245, 245))));
        public Brush EmptyBrush
        {
            get { return (Brush)GetValue(EmptyBrushProperty); }
            set { SetValue(EmptyBrushProperty, value); }
        }
    }
}
