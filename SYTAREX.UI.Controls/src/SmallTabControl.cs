/*
 * A TabControl whose only addition is the default style key override, so a theme style keyed by
 * SmallTabControl supplies its look.
 */
using System.Windows.Controls;
using System.Windows;

namespace SYTAREX.UI.Controls
{
    public class SmallTabControl : TabControl
    {
        public SmallTabControl()
        {
        }

        static SmallTabControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallTabControl), new FrameworkPropertyMetadata(typeof(SmallTabControl)));
        }
    }
}
