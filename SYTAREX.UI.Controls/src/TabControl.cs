using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Adds functionality to the standard TabControl.
    /// </summary>
    public class TabControl : System.Windows.Controls.TabControl
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public TabControl()
        {
        }

        /// <summary>
        /// Static Ctor.
        /// </summary>
        static TabControl()
        {
            // Uses this library's TabControl style instead of the standard one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TabControl), new FrameworkPropertyMetadata(typeof(TabControl)));
        }    
    }
}
