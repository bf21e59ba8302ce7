/*
 * A templated control that holds blink, colour and fill settings as dependency properties and
 * caches one Ellipse from its template. Nothing in this class reads IsBlink, Blink, Color,
 * FillBall or Fill, so any effect they have comes from the control template. The static
 * constructor makes the theme style keyed by Ball apply. OnApplyTemplate then looks up the
 * template part named "ellipse".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SYTAREX.UI.Controls
{
    public class Ball : Control
    {
        /// <summary>
        /// Assigned in OnApplyTemplate. It stays null until the template is applied, or when the
        /// template has no Ellipse named "ellipse".
        /// </summary>
        private Ellipse ellipse;

        #region Dependency Properties

        public static readonly DependencyProperty IsBlinkProperty =
            DependencyProperty.Register("IsBlink", typeof(Boolean), typeof(Ball),
            new UIPropertyMetadata(false));

        public Boolean IsBlink
        {
            get { return (Boolean)GetValue(IsBlinkProperty); }
            set { SetValue(IsBlinkProperty, value); }
        }

        /// <summary>
        /// Color is an Int32 with default 0, not a WPF Color. How the number maps to a colour is
        /// not defined in this class.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
        DependencyProperty.Register("Color", typeof(Int32), typeof(Ball),
        new UIPropertyMetadata(0));

        public Int32 Color
        {
            get { return (Int32)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// FillBall defaults to true, while Fill defaults to a transparent brush. With no other
        /// settings, a filled ball therefore gets a see-through brush.
        /// </summary>
        public static readonly DependencyProperty FillBallProperty =
            DependencyProperty.Register("FillBall", typeof(Boolean), typeof(Ball),
            new UIPropertyMetadata(true));

        public Boolean FillBall
        {
            get { return (Boolean)GetValue(FillBallProperty); }
            set { SetValue(FillBallProperty, value); }
        }

        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register("Fill", typeof(Brush), typeof(Ball),
            new UIPropertyMetadata(Brushes.Transparent));

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// Blink is registered separately from IsBlink. Both default to false and have no change
        /// callbacks.
        /// </summary>
        public static readonly DependencyProperty BlinkProperty =
            DependencyProperty.Register("Blink", typeof(Boolean), typeof(Ball),
            new UIPropertyMetadata(false));

        public Boolean Blink
        {
            get { return (Boolean)GetValue(BlinkProperty); }
            set { SetValue(BlinkProperty, value); }
        }

        #endregion

        static Ball()
        {
            // Without this override the control would look up the style for plain Control and get
            // no template. With it, the theme style keyed by Ball supplies the visuals.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Ball), new FrameworkPropertyMetadata(typeof(Ball)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The "as" cast gives null rather than throwing when the part is missing or is not an
            // Ellipse.
            ellipse = GetTemplateChild("ellipse") as Ellipse;
        }
    }
}
