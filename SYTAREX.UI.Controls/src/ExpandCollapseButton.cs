using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents a expand/collapse button for the TaskDialog
    /// </summary>
    public class ExpandCollapseButton : Button
    {
        /// <summary>
        /// Identified for the IsExpanded dependency property
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty;

        /// <summary>
        /// Gets/sets the IsExpanded property. True if the button state is
        /// expanded else false.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }
            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }

        /// <summary>
        /// Creates a new ExpandCollapseButton instance.
        /// </summary>
        public ExpandCollapseButton()
        {
            Focusable = false;
            // The button toggles its own state on click, so a binding on IsExpanded sees the
            // change without any handler in the host.
            this.Click += new RoutedEventHandler(ExpandCollapseButton_Click);
        }

        /// <summary>
        /// Changes the IsExpanded property to the opposite of the
        /// current state.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event args.</param>
        private void ExpandCollapseButton_Click(object sender, RoutedEventArgs e)
        {
            IsExpanded = !IsExpanded;
        }

        /// <summary>
        /// Static contstructor for the ExpandCollapseButton.
        /// </summary>
        static ExpandCollapseButton()
        {
            IsExpandedProperty =
                DependencyProperty.Register("IsExpanded",
                                            typeof(bool),
                                            typeof(ExpandCollapseButton),
                                            new UIPropertyMetadata(true));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandCollapseButton),
                                                     new FrameworkPropertyMetadata(typeof(ExpandCollapseButton)));
        }

    }
}
