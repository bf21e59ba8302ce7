using SYTAREX.BootStrapperUX.Foundation;
using System;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;

namespace SYTAREX.BootStrapperUX.SeqViews
{
    /// <summary>
    /// Interaction logic for SeqLicenseAggrement.xaml
    /// </summary>
    public partial class SeqLicenseAggrement : UserControl
    {
        public SeqLicenseAggrement()
        {
            InitializeComponent();

            LoadLicenseAggrement();

            // The converter keeps this view, so a step back to it loads the document closed on Unloaded again.
            Loaded += (s, e) => { if (document == null) LoadLicenseAggrement(); };
            Unloaded += SeqLicenseAggrement_Unloaded;
        }

        /// <summary>
        ///     Clean up so the Xps FlowDocument will be release and can be reload into the UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeqLicenseAggrement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (null != document)
            {
                try
                {
                    // A failure to close is ignored so unloading the screen never throws.
                    document.Close();
                }
                catch
                {
                    // Ignore error
                }

                // Cleared so a repeated Unloaded does nothing.
                document = null;
                PackageStore.RemovePackage(packageUri);
            }
        }

        XpsDocument document;
        Uri packageUri;

        /// <summary>
        /// Open License Aggrement file and display in user control
        /// </summary>
        private void LoadLicenseAggrement()
        {
            string assemblyName = Utils.GetAssemblyName();

            Uri uri = new Uri($"pack://application:,,,/{assemblyName};component/Docs/English/License.xps");

            var package = Package.Open(System.Windows.Application.GetResourceStream(uri).Stream);

            // Registers the package under this pack URI so XpsDocument can resolve its parts; the
            // key must match uri.AbsoluteUri passed below. A reload replaces the earlier package.
            PackageStore.RemovePackage(uri);
            PackageStore.AddPackage(uri, package);
            packageUri = uri;
            document = new XpsDocument(package, CompressionOption.Maximum, uri.AbsoluteUri);
            FixedDocumentSequence fds = document.GetFixedDocumentSequence();

            flowDocumentReader.Document = fds;
            // Runs after Document is set so the loaded pages are scaled to the viewer width.
            flowDocumentReader.FitToWidth();
        }
    }
}
