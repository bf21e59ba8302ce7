using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// A control that indicates progress of an operation.
    /// </summary>
    public class ProgressBar : System.Windows.Controls.ProgressBar
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressBar"/> class.
        /// </summary>
        public ProgressBar()
            : base()
        {
        }

        /// <summary>
        /// Initializes static members of the <see cref="ProgressBar"/> class.
        /// </summary>
        static ProgressBar()
        {
            // Points the default style key at this type, so WPF applies the theme style keyed by
            // this ProgressBar rather than the base one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(typeof(ProgressBar)));
        }
    }
}
