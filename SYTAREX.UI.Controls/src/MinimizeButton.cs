using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents the minimize button on the title bar. 
    /// </summary>
    public class MinimizeButton : Button
    {
        /// <summary>
        /// Creates a new MinimizeButton instance.
        /// </summary>
        public MinimizeButton()
        {
            // Clicking does not take focus from the window content.
            Focusable = false;
        }

        /// <summary>
        /// Static MinimizeButton constructor.
        /// </summary>
        static MinimizeButton()
        {
            // The template comes from the theme style keyed on MinimizeButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MinimizeButton),
                                                     new FrameworkPropertyMetadata(typeof(MinimizeButton)));
        }
    }
}
