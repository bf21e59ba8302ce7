using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// This class represents the Selection Sperator control.
    /// </summary>
    public class SelectionSeperator : Control
    {
        /// <summary>
        /// Initilizes the control.
        /// </summary>
        public SelectionSeperator()
        {
        }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static SelectionSeperator()
        {
            // Makes the control look up its own default style keyed by its type instead of the
            // Control style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectionSeperator), new FrameworkPropertyMetadata(typeof(SelectionSeperator)));
        }
    }
}
