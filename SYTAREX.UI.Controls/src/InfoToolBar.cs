/*
 * A content control that adds no behavior; its look comes from a theme style keyed to its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public class InfoToolBar : ContentControl
    {
        public InfoToolBar()
            : base()
        {
        }

        static InfoToolBar()
        {
            // Without this override the control would take the ContentControl style instead of one
            // keyed to InfoToolBar.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(InfoToolBar),
                new FrameworkPropertyMetadata(typeof(InfoToolBar)));
        }
    }
}
