using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the options step: full, client-only or custom installation, the custom features and the SQL Server password. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqInstallationOptionsView : UserControl
    {
        public SeqInstallationOptionsView()
        {
            InitializeComponent();
        }
    }
}
