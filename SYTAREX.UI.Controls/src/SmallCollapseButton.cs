/*
 * A toggle button that redraws the arrow path in its template on every check and uncheck. When
 * checked, the arrow is a triangle pointing up; when unchecked, it points down.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;

namespace SYTAREX.UI.Controls
{
    public class SmallCollapseButton : ToggleButton
    {
        public SmallCollapseButton()
        {
            this.Checked += ToggleButton_Checked;
            // Both events share one handler, which reads IsChecked to pick the shape.
            this.Unchecked += ToggleButton_Checked;
        }

        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            // Before the template is applied the part is missing and nothing changes, so the arrow
            // shown at first comes from the template itself.
            Path collapse = this.GetTemplateChild("PART_ExpanderArrow") as Path;

            if (collapse != null)
            {
                if (this.IsChecked == true)
                {
                    // Points (0,6), (4,2), (8,6): the apex sits at the top of an 8-wide shape, so
                    // the arrow points up.
                    collapse.Data = Utils.ParseGeometry("M 0 6 L 4 2 L 8 6 Z");
                }
                else
                {
                    // Points (0,2), (4,6), (8,2): the apex sits at the bottom, so the arrow points
                    // down.
                    collapse.Data = Utils.ParseGeometry("M 0 2 L 4 6 L 8 2 Z");
                }
            }
        }

        static SmallCollapseButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SmallCollapseButton), new FrameworkPropertyMetadata(typeof(SmallCollapseButton)));
        }
    }
}
