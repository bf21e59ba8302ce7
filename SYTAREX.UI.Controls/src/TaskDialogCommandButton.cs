using System.Windows;
using System.Windows.Controls.Primitives;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents a button with a title
    /// </summary>
    public class TaskDialogCommandButton : ButtonBase
    {
        /// <summary>
        /// Header Property
        /// </summary>
        public static readonly DependencyProperty HeaderProperty;

        /// <summary>
        /// Static control constructor
        /// </summary>
        static TaskDialogCommandButton()
        {
            // Registered with a null default so an unset Header is null; the property is typed
            // object so any content or element can be supplied.
            HeaderProperty = DependencyProperty.Register("Header", typeof(object),
                typeof(TaskDialogCommandButton), new FrameworkPropertyMetadata(null));
            // Points the default style key at this type so the control picks up its own theme
            // style instead of the ButtonBase one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TaskDialogCommandButton),
                new FrameworkPropertyMetadata(typeof(TaskDialogCommandButton)));
        }

        /// <summary>
        /// Gets or sets Header
        /// </summary>
        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
