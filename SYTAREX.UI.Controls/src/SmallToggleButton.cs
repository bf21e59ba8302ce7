/*
 * Declares a ToggleButton subclass with three extra styling properties for its style or template
 * to read: an arrow flag, a minimum content width and a content alignment. It adds no behavior
 * beyond ToggleButton's.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;

namespace SYTAREX.UI.Controls
{
    public class SmallToggleButton : ToggleButton
    {
        /// <summary>
        /// Declared without initializers; the static constructor registers all three.
        /// </summary>
        public static readonly DependencyProperty ShowArrowProperty;
        public static readonly DependencyProperty MinimumContentWidthProperty;
        public static readonly DependencyProperty ContentAlignmentProperty;

        public SmallToggleButton()
            : base()
        {
        }

        public bool ShowArrow
        {
            get { return (bool)GetValue(ShowArrowProperty); }
            set { SetValue(ShowArrowProperty, value); }
        }

        public double MinimumContentWidth
        {
            get { return (double)GetValue(MinimumContentWidthProperty); }
            set { SetValue(MinimumContentWidthProperty, value); }
        }

        public System.Windows.TextAlignment ContentAlignment
        {
            get { return (System.Windows.TextAlignment)GetValue(ContentAlignmentProperty); }
            set { SetValue(ContentAlignmentProperty, value); }
        }
        
        /// <summary>
        /// None of the registrations has a change callback, so a new value matters only where the
        /// style or template binds to it. The defaults are no arrow, a width of 0.0 and left
        /// alignment.
        /// </summary>
        static SmallToggleButton()
        {
           ShowArrowProperty = DependencyProperty.Register("ShowArrow", typeof(bool), typeof(SmallToggleButton),
            new UIPropertyMetadata(false));

           MinimumContentWidthProperty = DependencyProperty.Register("MinimumContentWidth", typeof(double), typeof(SmallToggleButton),
            new UIPropertyMetadata(0.0));

           ContentAlignmentProperty = DependencyProperty.Register("ContentAlignment", typeof(System.Windows.TextAlignment), typeof(SmallToggleButton),
            new UIPropertyMetadata(System.Windows.TextAlignment.Left));

           // Makes WPF look up the default style keyed by SmallToggleButton instead of
           // ToggleButton's, so the button's look comes from a style keyed by this type.
           DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallToggleButton), new FrameworkPropertyMetadata(typeof(SmallToggleButton)));
        }
    }
}
