using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents a close button for the TaskDialog
    /// </summary>
    public class CloseButton : Button
    {
        /// <summary>
        /// Creates a new CloseButton instance.
        /// </summary>
        public CloseButton()
        {
            // Not focusable, so clicking it leaves keyboard focus where it was.
            Focusable = false;
        }

        /// <summary>
        /// Static CloseButton constructor.
        /// </summary>
        static CloseButton()
        {
            // Makes the control look up its own default style keyed by this type instead of
            // Button's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseButton),
                                                     new FrameworkPropertyMetadata(typeof(CloseButton)));
        }
    }
}
