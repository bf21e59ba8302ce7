/*
 * Holds the observable state for one selectable installation feature: its id, group, inclusion
 * flag, whether the user may change that flag, and its linked module data. Every setter raises its
 * notification only when the value actually changes. The install view model reads FeatureId and
 * IncludeInInstall to decide the configuration and which packages to install.
 */
using SYTAREX.BootStrapperUX.Foundation;

namespace SYTAREX.BootStrapperUX.ViewModels
{
    public class InstallFeatureData : PropertyNotifyBase
    {
        /// <summary>
        /// The install view model compares these ids to decide client-only status and which product
        /// and prerequisite packages to install.
        /// </summary>
        public enum FeatureIds
        {
            ICC2012Client,
            ICC2012Server,
            ICC2012OPCServer,
            SQLServerLocalDB,
            SQLServerExpress,
            OPCCore,
            SELDELIA,
            IISExpress
        }

        private FeatureIds featureId;
        public FeatureIds FeatureId
        {
            get
            {
                return featureId;
            }
            set
            {
                if (featureId != value)
                {
                    featureId = value;
                    OnPropertyChanged("FeatureId");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string featureGroup = string.Empty;
        public string FeatureGroup
        {
            get
            {
                return featureGroup;
            }
            set
            {
                if (featureGroup != value)
                {
                    featureGroup = value;
                    OnPropertyChanged("FeatureGroup");
                }
            }
        }

        private bool includeInInstall;
        public bool IncludeInInstall
        {
            get
            {
                return includeInInstall;
            }
            set
            {
                if (includeInInstall != value)
                {
                    includeInInstall = value;
                    OnPropertyChanged("IncludeInInstall");
                }
            }
        }

        /// <summary>
        /// Defaults to true, so the feature can be toggled unless something sets this to false.
        /// </summary>
        private bool canChangeSelection = true;
        public bool CanChangeSelection
        {
            get
            {
                return canChangeSelection;
            }
            set
            {
                if (canChangeSelection != value)
                {
                    canChangeSelection = value;
                    OnPropertyChanged("CanChangeSelection");
                }
            }
        }

        private InstallationModuleData moduleData;
        public InstallationModuleData ModuleData
        {
            get
            {
                return moduleData;
            }
            set
            {
                // Compares by reference, so assigning a different object with equal contents still
                // raises the notification.
                if (this.moduleData != value)
                {
                    this.moduleData = value;
                    OnPropertyChanged("ModuleData");
                }
            }
        }
    }
}
