/*
 * Extends the standard toolbar so that it stays locked in its tray and shows its overflow toggle
 * only while items have actually overflowed. The template's OverflowButton is captured in
 * OnApplyTemplate, and after that each size change re-checks HasOverflowItems to show or hide it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace SYTAREX.UI.Controls
{
    public class ToolBar : System.Windows.Controls.ToolBar
    {
        private ToggleButton overflowButton;

        public ToolBar()
        {
            // Locking prevents the user from dragging the toolbar to a new place within its
            // ToolBarTray.
            ToolBarTray.SetIsLocked(this, true);
            this.SizeChanged += ToolBar_SizeChanged;
        }

        static ToolBar()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolBar), new FrameworkPropertyMetadata(typeof(ToolBar)));
        }
         
        /// <summary>
        /// overflowButton stays null until a template supplying OverflowButton has been applied, so
        /// size changes before then do nothing. Hidden, unlike Collapsed, keeps the button's layout
        /// space, so the panel does not shift when the button is toggled.
        /// </summary>
        private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (overflowButton != null)
            {
                if (HasOverflowItems)
                {
                    overflowButton.Visibility = Visibility.Visible;
                }
                else
                {
                    overflowButton.Visibility = Visibility.Hidden;
                }
            }
        }

        #region ApplyTemplate
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            FrameworkElement mainPanel = Template.FindName("Grid", this) as FrameworkElement;
            FrameworkElement toolbarPanel = Template.FindName("PART_ToolBarPanel", this) as FrameworkElement;
            FrameworkElement overflowGrid = Template.FindName("OverflowGrid", this) as FrameworkElement;

            overflowButton = Template.FindName("OverflowButton", this) as ToggleButton;
            if (overflowButton != null)
            {
                // A transparent background lets the toolbar's own background show through the
                // toggle.
                overflowButton.Background = Brushes.Transparent;
                
                // Only hides here; making the button visible again is left to the SizeChanged
                // handler once overflow occurs.
                if (!HasOverflowItems)
                {
                    overflowButton.Visibility = Visibility.Hidden;
                }
            }

            FrameworkElement mainPanelBorder = Template.FindName("MainPanelBorder", this) as FrameworkElement;
        }
        #endregion
        
    }
}
