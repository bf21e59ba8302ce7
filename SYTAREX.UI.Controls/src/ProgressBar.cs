using System.Windows;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// Control qui affiche une barre de progression.
    /// </summary>
    public class ProgressBar : System.Windows.Controls.ProgressBar
    {
        #region Constructors

        /// <summary>
        /// Constructeur par défaut.
        /// </summary>
        public ProgressBar()
        {
        }

        static ProgressBar()
        {
            // Makes WPF look up this control's theme style keyed by this type, not the base
            // ProgressBar style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(typeof(ProgressBar)));
        }
        #endregion
    }
}
