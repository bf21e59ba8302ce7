/*
 * Picks the content view shown for each step of the installer sequence, for use in a WPF binding.
 * Convert unboxes the bound value as an InstallViewModel.InstallSequence and returns a cached view
 * for it, creating each view the first time its step is asked for. The cache is static, so all
 * converter instances share the same view objects for the life of the process. Only the forward
 * direction is implemented.
 */
using System;
using System.Windows.Data;

namespace SYTAREX.BootStrapperUX.Converters
{
    /// <summary>
    /// Converts the current install step to the appropriate content view.
    /// </summary>
    public class InstallStepToViewConverter : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Static caches, one per view type, shared across every converter instance. A returning
        /// step, such as going back to Options, gets the same object with whatever state it already
        /// holds.
        /// </summary>
        static SeqViews.SeqWelcomeView welcomeView;
        static SeqViews.SeqLicenseAggrement licenseView;
        static SeqViews.SeqInstallationOptionsView installOptionsView;
        static SeqViews.SeqPreviewInstallationView previewInstallView;
        static SeqViews.SeqInstallationView installView;
        static SeqViews.SeqInstallationCompleteView completeInstallView;
        /// <summary>
        /// The unboxing cast throws if value is null or not an InstallSequence. For example, the
        /// first Welcome value builds a SeqWelcomeView and stores it, and later Welcome values
        /// return that stored instance.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch ((InstallViewModel.InstallSequence)value)
            {
                case InstallViewModel.InstallSequence.Welcome:
                    if (welcomeView == null)
                    {
                        welcomeView = new SeqViews.SeqWelcomeView();
                    }
                    return welcomeView;
                case InstallViewModel.InstallSequence.License:
                    if (licenseView == null)
                    {
                        licenseView = new SeqViews.SeqLicenseAggrement();
                    }
                    return licenseView;
                case InstallViewModel.InstallSequence.Options:
                    if (installOptionsView == null)
                    {
                        installOptionsView = new SeqViews.SeqInstallationOptionsView();
                    }
                    return installOptionsView;
                case InstallViewModel.InstallSequence.Preview:
                    if (previewInstallView == null)
                    {
                        previewInstallView = new SeqViews.SeqPreviewInstallationView();
                    }
                    return previewInstallView;
                // PreInstallation and Install both use the installView field, so moving from one
                // step to the other keeps the same view instance on screen.
                case InstallViewModel.InstallSequence.PreInstallation:
                    if (installView == null)
                    {
                        installView = new SeqViews.SeqInstallationView();
                    }
                    return installView;
                case InstallViewModel.InstallSequence.Install:
                    if (installView == null)
                    {
                        installView = new SeqViews.SeqInstallationView();
                    }
                    return installView;
                case InstallViewModel.InstallSequence.Summary:
                    if (completeInstallView == null)
                    {
                        completeInstallView = new SeqViews.SeqInstallationCompleteView();
                    }
                    return completeInstallView;
                // Sequence values with no case here yield null, which leaves the bound content
                // empty.
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
