/*
 * A WPF header control that shows its move-up and move-down buttons only while the pointer is over
 * the logging grid, and reports its group-number text as its string form.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace SYTAREX.UI.Controls
{
    public partial class IrrProgHeaderView : UserControl
    {
        public IrrProgHeaderView()
        {
            InitializeComponent();
        }

        private void GridLogging_MouseEnter(object sender, MouseEventArgs e)
        {
            MoveDownButton.Opacity = 1;
            MoveUpButton.Opacity = 1;
        }

        private void GridLogging_MouseLeave(object sender, MouseEventArgs e)
        {
            // Opacity is set just above zero, so the buttons look hidden but stay in the layout.
            MoveDownButton.Opacity = 0.001;
            MoveUpButton.Opacity = 0.001;
        }

        public override string ToString()
        {
            // Any display that calls ToString on this control shows the group number text.
            return this.txtGroupNum.Text;
        }
    }
}
