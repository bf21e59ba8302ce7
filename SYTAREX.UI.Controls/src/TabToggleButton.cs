/*
 * A toggle button that swaps the Data of a Path in its template between two geometries, one for
 * the checked state and one for the unchecked state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace SYTAREX.UI.Controls
{
    public class TabToggleButton : ToggleButton
    {
        public TabToggleButton()
        {
            this.Checked += TabToggleButton_Checked;
            this.Unchecked += TabToggleButton_Unchecked;
        }

        /// <summary>
        /// Both handlers need the applied template to hold a Path named PART_ExpanderPath;
        /// otherwise the cast gives null.
        /// </summary>
        private void TabToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            (this.GetTemplateChild("PART_ExpanderPath") as Path).Data = Utils.ParseGeometry("M 0 6 L 4 2 L 8 6 Z");
        }

        private void TabToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            (this.GetTemplateChild("PART_ExpanderPath") as Path).Data = Utils.ParseGeometry("M 0 2 L 4 6 L 8 2 Z");
        }

        /// <summary>
        /// The default template is looked up under the TabToggleButton key instead of
        /// ToggleButton's.
        /// </summary>
        static TabToggleButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TabToggleButton), new FrameworkPropertyMetadata(typeof(TabToggleButton)));
        }
    }
}
