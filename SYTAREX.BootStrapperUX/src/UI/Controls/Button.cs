using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Represents a button for SYTAREX forms.
    /// </summary>
    public class Button : System.Windows.Controls.Button
    {
        /// <summary>
        ///     Initializes a new instance of the \<see cref="Button"/> class.
        /// </summary>
        public Button()
            : base()
        {
        }


        /// <summary>
        /// Initializes static members of the <see cref="Button"/> class.
        /// </summary>
        static Button()
        {
            //This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Button), new FrameworkPropertyMetadata(typeof(Button)));
        }
    }
}
