/*
 * A button that swaps its Source image for HoverSource while the pointer is over it. On mouse
 * enter and leave it remembers the original Source and the hover image in private fields the first
 * time it needs them, then assigns one or the other back to the Source property. NoBackground and
 * ImageFlowDirection are only registered and stored here; no logic in this class reads them. The
 * static constructor registers all four properties and gives the type its own default style key.
 */
using Control = System.Windows.Controls.Button;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    public class SmallImageOnlyButton : Control
    {
        public static readonly DependencyProperty NoBackgroundProperty;

        public static readonly DependencyProperty SourceProperty;

        public static readonly DependencyProperty ImageFlowDirectionProperty;

        /// <summary>
        /// Captured once, from Source, the first time enter or leave runs while HoverSource is set
        /// and Source is not null. It is not refreshed, so a Source set later is replaced by this
        /// value on the next mouse leave.
        /// </summary>
        private ImageSource normalSource;

        /// <summary>
        /// Captured once from HoverSource and not refreshed afterwards, so a later change to
        /// HoverSource does not show on hover.
        /// </summary>
        private ImageSource hoverSource;

        public static readonly DependencyProperty HoverSourceProperty;

        /// <summary>
        /// Defaults to false. This class only stores the value.
        /// </summary>
        public bool NoBackground
        {
            get
            {
                return (bool)GetValue(SmallImageOnlyButton.NoBackgroundProperty);
            }

            set
            {
                SetValue(SmallImageOnlyButton.NoBackgroundProperty, value);
            }
        }

        public ImageSource Source
        {
            get
            {
                return (ImageSource)GetValue(SmallImageOnlyButton.SourceProperty);
            }

            set
            {
                SetValue(SmallImageOnlyButton.SourceProperty, value);
            }
        }

        public System.Windows.FlowDirection ImageFlowDirection
        {
            get
            {
                return (FlowDirection)GetValue(SmallImageOnlyButton.ImageFlowDirectionProperty);
            }

            set
            {
                SetValue(SmallImageOnlyButton.ImageFlowDirectionProperty, value);
            }
        }

        public ImageSource HoverSource
        {
            get
            {
                return (ImageSource)GetValue(SmallImageOnlyButton.HoverSourceProperty);
            }

            set
            {
                SetValue(SmallImageOnlyButton.HoverSourceProperty, value);
            }
        }

        public SmallImageOnlyButton()
            : base()
        {
        }

        /// <summary>
        /// Does nothing special unless HoverSource is set. For example, with Source A and
        /// HoverSource B, the first enter stores A and B, then sets Source to B. If Source was null
        /// at that moment, normalSource stays null.
        /// </summary>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            if (HoverSource != null)
            {
                if (this.normalSource == null && Source != null)
                {
                    this.normalSource = Source;
                }
                if (this.hoverSource == null)
                {
                    this.hoverSource = HoverSource;
                }
                Source = this.hoverSource;
            }
            base.OnMouseEnter(e);
        }

         /// <summary>
         /// Mirrors OnMouseEnter's capture steps, then restores normalSource. In the example above
         /// Source returns to A. If nothing was captured, Source is set to null.
         /// </summary>
         protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            if (HoverSource != null)
            {
                if (this.normalSource == null && Source != null)
                {
                    this.normalSource = Source;
                }
                if (this.hoverSource == null)
                {
                    this.hoverSource = HoverSource;
                }
                Source = this.normalSource;
            }
            base.OnMouseLeave(e);
        }

       
        /// <summary>
        /// Defaults: NoBackground false, Source and HoverSource null, ImageFlowDirection
        /// LeftToRight. The DefaultStyleKey override makes WPF look for a style keyed to this type
        /// instead of Button's.
        /// </summary>
        static SmallImageOnlyButton()
        {
            NoBackgroundProperty = DependencyProperty.Register("NoBackground", typeof(bool), typeof(SmallImageOnlyButton), new UIPropertyMetadata(false));
            SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(SmallImageOnlyButton), new UIPropertyMetadata(null));
            ImageFlowDirectionProperty = DependencyProperty.Register("ImageFlowDirection", typeof(FlowDirection), typeof(SmallImageOnlyButton), new UIPropertyMetadata(FlowDirection.LeftToRight));
            HoverSourceProperty = DependencyProperty.Register("HoverSource", typeof(ImageSource), typeof(SmallImageOnlyButton), new UIPropertyMetadata(null));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallImageOnlyButton), new FrameworkPropertyMetadata(typeof(SmallImageOnlyButton)));
        }
    }
}
