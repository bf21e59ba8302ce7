using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// A non-focusable toolbar button with an image and a centred tooltip.
    /// </summary>
    public class ToolbarButton : Button
    {
        /// <summary>
        /// Identifies the ImageFlowDirectionAsButtonFlowDirection dependency property.
        /// </summary>
        public static readonly DependencyProperty ImageFlowDirectionAsButtonFlowDirectionProperty = DependencyProperty.Register(
            "ImageFlowDirectionAsButtonFlowDirection",
            typeof(bool),
            typeof(ToolbarButton),
            new UIPropertyMetadata(false, new PropertyChangedCallback(OnImageFlowDirectionAsButtonFlowDirectionChanged)));

        /// <summary>
        /// Gets or sets whether the Image's FlowDirection should match the button's FlowDirection.
        /// </summary>
        public bool ImageFlowDirectionAsButtonFlowDirection
        {
            get { return (bool)GetValue(ImageFlowDirectionAsButtonFlowDirectionProperty); }
            set { SetValue(ImageFlowDirectionAsButtonFlowDirectionProperty, value); }
        }

        private static void OnImageFlowDirectionAsButtonFlowDirectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ToolbarButton)d).SetImageFlowDirection();
        }

        /// <summary>
        /// Precedence: an explicit direction from SetImageFlowDirection(FlowDirection?) wins, then
        /// the button's own FlowDirection when the flag is true, otherwise LeftToRight so images
        /// are not mirrored in right-to-left layouts.
        /// </summary>
        private void SetImageFlowDirection()
        {
            // Before the template is applied there is no image; OnApplyTemplate calls this again,
            // so settings made earlier are not lost.
            if (image == null)
                return;

            if (this.imageFlowDirection.HasValue)
                image.FlowDirection = this.imageFlowDirection.Value;
            else if (this.ImageFlowDirectionAsButtonFlowDirection)
                image.FlowDirection = this.FlowDirection;
            else
                image.FlowDirection = FlowDirection.LeftToRight;
        }

        /// <summary>
        /// Identifies the Source dependency property.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(
            "Source",
            typeof(ImageSource),
            typeof(ToolbarButton),
            new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the image in the header area.
        /// </summary>
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the ToolbarButton class using default values for all its properties.
        /// </summary>
        public ToolbarButton()
        {
            // Not focusable so clicking a toolbar button leaves keyboard focus in the document or
            // control that had it.
            this.Focusable = false;
        }
        private static void OnToolTipChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ToolbarButton button = o as ToolbarButton;
            if (button == null)
            {
                return;
            }
            // A ToolTip given directly is kept as is; any other content is wrapped in a new
            // ToolTip that centres it.
            if (e.NewValue == null)
            {
                button.BaseToolTip = null;
            }
            else if (e.NewValue is ToolTip)
            {
                button.BaseToolTip = e.NewValue;
            }
            else
            {
                ToolTip toolTip = new System.Windows.Controls.ToolTip();
                toolTip.VerticalContentAlignment = VerticalAlignment.Center;
                toolTip.HorizontalContentAlignment = HorizontalAlignment.Center;
                toolTip.Content = e.NewValue;
                // Setting ToolTip re-enters OnToolTipChanged with the new ToolTip, which then
                // takes the ToolTip branch, so the wrapping happens only once.
                button.BaseToolTip = toolTip;
            }
        }

        private object BaseToolTip
        {
            get { return this.ToolTip; }
            set { this.ToolTip = value; }
        }

        Image image;
        FlowDirection? imageFlowDirection;

        /// <summary>
        /// Called when the Template's tree has been generated.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.image = GetTemplateChild("image") as Image;
            if (this.image != null)
            {
                // Stretch.None shows the image at its native size, so icons are not scaled by the
                // button layout.
                this.image.Stretch = Stretch.None;
            }
            SetImageFlowDirection();
        }

        /// <summary>
        /// Sets the flow direction of the image in the header.
        /// </summary>
        /// <param name="flowDirection">The flow direction, or null to use the button's flow direction.</param>
        public void SetImageFlowDirection(FlowDirection? flowDirection)
        {
            // Passing null clears the explicit direction and falls back to the
            // ImageFlowDirectionAsButtonFlowDirection rule.
            this.imageFlowDirection = flowDirection;
            SetImageFlowDirection();
        }
       

        static ToolbarButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolbarButton), new FrameworkPropertyMetadata(typeof(ToolbarButton)));
            // The ToolTip property metadata is overridden for this type so every assigned tooltip
            // goes through OnToolTipChanged.
            ToolTipService.ToolTipProperty.OverrideMetadata(typeof(ToolbarButton), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnToolTipChanged)));

        }
    }
}
