using System.Windows;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// A control that provides the functionality of the <see cref="System.Windows.Controls.Primitives.ScrollBar"/>
    /// control.
    /// </summary>
    public class ScrollBar : System.Windows.Controls.Primitives.ScrollBar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollBar"/> class.
        /// </summary>
        public ScrollBar()
            : base()
        {
        }

        /// <summary>
        /// Initializes static members of the <see cref="ScrollBar"/> class.
        /// </summary>
        static ScrollBar()
        {
            // Without this override the control would pick up the stock ScrollBar style instead of
            // the one keyed by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollBar), new FrameworkPropertyMetadata(typeof(ScrollBar)));
        }
    }
}
