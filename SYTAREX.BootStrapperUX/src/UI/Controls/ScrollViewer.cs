using Control = System.Windows.Controls.ScrollViewer; 
using System.Windows;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// A control that provides the functionality of the <see cref="Control"/>
    /// control.
    /// </summary>
    public class ScrollViewer : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScrollViewer"/> class.
        /// </summary>
        public ScrollViewer()
            : base()
        {
        }

        /// <summary>
        /// Initializes static members of the <see cref="ScrollViewer"/> class.
        /// </summary>
        static ScrollViewer()
        {
            // Makes WPF look up the style keyed by this ScrollViewer type instead of inheriting
            // the base ScrollViewer template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScrollViewer), new FrameworkPropertyMetadata(typeof(ScrollViewer)));
        }
    }
}
