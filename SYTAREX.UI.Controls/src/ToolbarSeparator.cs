/*
 * A plain Button subclass that exists so a separator-specific default style, keyed by its own
 * type, can be applied.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class ToolbarSeparator : Button
    {
        public ToolbarSeparator()
        {
        }

        static ToolbarSeparator()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolbarSeparator), new FrameworkPropertyMetadata(typeof(ToolbarSeparator)));
        }
    }
}
