using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents the maximize button on the title bar. 
    /// </summary>
    public class MaximizeButton:Button
    {
        /// <summary>
        /// Creates a new MaximizeButton instance.
        /// </summary>
        public MaximizeButton()
        {
            // Kept out of the focus order, like the other title bar buttons.
            Focusable = false;
        }

        /// <summary>
        /// Static MaximizeButton constructor.
        /// </summary>
        static MaximizeButton()
        {
            // The template comes from the theme style keyed on MaximizeButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaximizeButton),
                                                     new FrameworkPropertyMetadata(typeof(MaximizeButton)));
        }

    }
}
