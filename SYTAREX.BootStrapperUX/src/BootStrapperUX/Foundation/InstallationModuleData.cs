namespace SYTAREX.BootStrapperUX.Foundation
{
    /// <summary>
    /// One package of the bundle as the wizard lists and plans it, kept in the view model under
    /// its package id. Caption is the package's translated name; InstallationStatus is what
    /// detection found; CanInstall says whether the package suits this system; NeedInstall marks
    /// it as part of the chosen installation; DownloadRetries counts source resolutions.
    /// </summary>
    public class InstallationModuleData : PropertyNotifyBase
    {
        public enum PackageInstallationStatus
        {
            NotAvailable,
            AvailableLocal,
            ToInstall,
            Installed
        }

        private string caption;
        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption != value)
                {
                    caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        private PackageInstallationStatus installationStatus;
        public PackageInstallationStatus InstallationStatus
        {
            get { return installationStatus; }
            set
            {
                if (installationStatus != value)
                {
                    installationStatus = value;
                    OnPropertyChanged("InstallationStatus");
                }
            }
        }

        private bool canInstall;
        public bool CanInstall
        {
            get { return canInstall; }
            set
            {
                if (canInstall != value)
                {
                    canInstall = value;
                    OnPropertyChanged("CanInstall");
                }
            }
        }

        private bool needInstall;
        public bool NeedInstall
        {
            get { return needInstall; }
            set
            {
                if (needInstall != value)
                {
                    needInstall = value;
                    OnPropertyChanged("NeedInstall");
                }
            }
        }

        public int DownloadRetries { get; set; }
    }
}
