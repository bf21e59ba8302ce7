using System.Windows.Controls;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// View of the summary step: the outcome, the restart choice, launching the product and the release notes. Its DataContext is the InstallViewModel.
    /// </summary>
    public partial class SeqInstallationCompleteView : UserControl
    {
        public SeqInstallationCompleteView()
        {
            InitializeComponent();
            // Shown by ShowReleaseNotesCommand (ShowReleaseNotes); the document is the view model's ReleaseNotesDocument.
            releaseNotesViewer.IsVisibleChanged += (s, e) =>
            {
                if (releaseNotesViewer.IsVisible)
                    releaseNotesViewer.Document = (DataContext as InstallViewModel)?.ReleaseNotesDocument?.GetFixedDocumentSequence();
            };
        }
    }
}
