using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the preview step: the components and prerequisites that will be installed. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqPreviewInstallationView : UserControl
    {
        public SeqPreviewInstallationView()
        {
            InitializeComponent();
        }
    }
}
