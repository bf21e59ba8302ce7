using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the welcome step: product version, and the repair or uninstall choice for an installed product. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqWelcomeView : UserControl
    {
        public SeqWelcomeView()
        {
            InitializeComponent();
        }
    }
}
