using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the pre-installation and installation steps: progress of the engine. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqInstallationView : UserControl
    {
        public SeqInstallationView()
        {
            InitializeComponent();
        }
    }
}
