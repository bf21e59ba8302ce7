using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the summary step: the outcome, the restart choice and launching the product. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqInstallationCompleteView : UserControl
    {
        public SeqInstallationCompleteView()
        {
            InitializeComponent();
        }
    }
}
