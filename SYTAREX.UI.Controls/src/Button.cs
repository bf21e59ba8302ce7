/*
 * Provides a WPF button whose default theme style is looked up by this subclass's own type.
 */
namespace SYTAREX.UI.Controls
{
    public class Button : System.Windows.Controls.Button
    {
        public Button()
        {
        }

        static Button()
        {
            // Without this override, the theme style of the base WPF button would apply instead.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new System.Windows.FrameworkPropertyMetadata(typeof(Button)));
        }
    }
}
