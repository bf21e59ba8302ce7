/*
 * Handles the WiX bootstrapper engine callbacks for the installer view model and builds the
 * feature sets the user chooses from. Detection callbacks record each MSI feature's state in
 * installedFeatures and update module data. Planning callbacks then read that map, plus the
 * current Full/ClientOnly/Custom selection through GetFeatureData, to set each feature's requested
 * state. CreateInstallationTypes fills the three named lists in installationType, and the
 * selection properties and installFeature_PropertyChanged keep the Custom choices consistent.
 * Cache and execute callbacks drive the progress text, error boxes, retry or cancel answers and
 * the move to the summary step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Threading;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

using SYTAREX.BootStrapperUX;
using SYTAREX.BootStrapper;
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;

namespace SYTAREX.BootStrapperUX
{
    public partial class InstallViewModel : PropertyNotifyBase
    {
        #region Image/Background handling methods
        /// <summary>
        /// Advances to the next entry in imagesToDisplay and wraps past the last one, so repeated
        /// calls cycle through the images. With three images, index 2 becomes 3, which is reset to
        /// 0. A null or empty collection leaves DisplayImage unchanged.
        /// </summary>
        private void ReplaceCurrentImage()
        {
            // exit if images collection is not initialized.
            if (imagesToDisplay == null || imagesToDisplay.Count == 0)
                return;

            // increment current image index
            currentImageIndex++;
            // check if we hit end of collection and reset to first image if so.
            if (currentImageIndex>= imagesToDisplay.Count)
            {
                currentImageIndex = 0;
            }
            // update visible image.
            DisplayImage = imagesToDisplay[currentImageIndex];
        }
        #endregion
        #region Setup Event handlers
        /// <summary>
        /// Runs when the engine finishes acquiring a package or payload. For the two listed failure
        /// statuses it asks the user whether to retry and passes the answer back through e.Result.
        /// Any other nonzero status only shows an OK error box and leaves e.Result as the engine
        /// set it. A zero status shows nothing.
        /// </summary>
        private void Bootstrapper_CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            // errMessage stays empty on success, and that is what keeps the final message box from
            // appearing.
            string errMessage = string.Empty;

            // Get the ID that best identifies this package.
            string real = e.PackageOrContainerId;
            if (String.IsNullOrEmpty(real))
            {
                real = e.PayloadId;
            }
            // If we cant determine which package this is then just call it 'Unknown.'
            if (String.IsNullOrEmpty(real))
            {
                real = "Unknown Package";
            }

            // If the package call failed then tell the user and ask if we wants to retry.
            if (e.Status != 0)
            {
                // The cast to uint lets the status be compared with the unsigned hex literals.
                // These values have the high bit set, so as a signed int they are negative
                // numbers.
                uint status = (uint)e.Status;
                // Only these two exact statuses are offered a retry. Every other failure falls
                // through to the generic message.
                if (status == 0x80072EE2 || status == 0x80072EE7)
                {
                    // ToString("X") prints the status as uppercase hex with no 0x prefix. For
                    // example, -2147012894 prints as 80072EE2.
                    errMessage = "Error while downloading package " + real + ".\n" + "Status = " + e.Status.ToString("X") + "\nDo you want to try again?";
                    // Cancel marks the whole run as canceled and cancels this acquisition. OK
                    // clears Canceled and asks the engine to retry the acquire.
                    if (this.ShowMsgBox(errMessage, "ICC Installer", MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                    {
                        Canceled = true;
                        e.Result = Result.Cancel;
                    }
                    else
                    {
                        Canceled = false;
                        e.Result = Result.Retry;
                    }

                    // The early return keeps the retry prompt as the only dialog. errMessage is
                    // already set at this point, so falling through would show a second, OK-only
                    // box.
                    return;
                }
                else
                {
                    // Other failures are reported but not retried, and e.Result is not changed for
                    // them.
                    errMessage = "Error while acuiring package " + real + ". Status = " + e.Status.ToString("X");
                }
               
            }

            if (!string.IsNullOrEmpty(errMessage))
            {
                this.ShowMsgBox(errMessage, "ICC Installer", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Only an Error or a Timeout result shows a message; any other result shows nothing.
        /// </summary>
        private void Bootstrapper_ExecutePackageComplete(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecutePackageCompleteEventArgs e)
        {
            if (e.Result == Result.Error)
            {
                // Here e.Status is printed in decimal, unlike the hex used in the cache and plan
                // messages.
                this.ShowMsgBox("Error installing package " + e.PackageId + ". Status = " + e.Status.ToString(), "ICC Installer", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            if (e.Result == Result.Timeout)
            {
                this.ShowMsgBox("Timeout while installing package " + e.PackageId + ". Status = " + e.Status.ToString(), "ICC Installer", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The detail line is cleared after every package, whatever its result.
            CurrentInstallingPackageDetails = string.Empty;
        }

        /// <summary>
        /// Records the package about to run. If its id is found in installationPackages, its
        /// caption is shown; an unknown id leaves CurrentInstallingPackage as it was.
        /// </summary>
        private void Bootstrapper_ExecutePackageBegin(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecutePackageBeginEventArgs e)
        {
            InstallationModuleData moduleData = null;
            CurrentPackage = e.PackageId;
            if (this.installationPackages.TryGetValue(e.PackageId, out moduleData) == true)
            {
                CurrentInstallingPackage = moduleData.Caption;
            }

            // Only the two SQL Express package ids take this path. For them, a pending restart
            // reported by CheckRestartRequired replaces the engine's result with the code below.
            if (e.PackageId == "SQLEXPR32X86" || e.PackageId == "SQLEXPR32X64")
            {
                if (this.CheckRestartRequired())
                {
                    // IDRELOAD (104), which this BootstrapperCore's Result does not name.
                    e.Result = (Result)104;
                }
            }
            CurrentInstallingPackageDetails = string.Empty;
        }

        /// <summary>
        /// Every files-in-use report shows a warning and then answers Error. This handler never
        /// answers retry or ignore.
        /// </summary>
        private void Bootstrapper_ExecuteFilesInUse(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecuteFilesInUseEventArgs e)
        {
            this.ShowMsgBox("There are files in use while installing " + e.PackageId, "ICC Installer", MessageBoxButton.OK, MessageBoxImage.Warning);
            e.Result = Result.Error;
        }
        /// <summary>
        /// Moves the view to the summary step whether execution succeeded or failed.
        /// </summary>
        private void Bootstrapper_ExecuteComplete(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ExecuteCompleteEventArgs e)
        {
            // The launch command is read from the shared static model to find the display mode.
            Command BootstrapperCommand = Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX.Model.Bootstrapper.Command;

            CurrentInstallSequence = InstallSequence.Summary;
            
            // In any display mode other than Full, the engine quits right after execution, with 0
            // on success and e.Status on failure. The summary is never waited on.
            if (BootstrapperCommand.Display != Display.Full)
            {
                Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX.Model.Engine.Quit(Hresult.Succeeded(e.Status) ? 0 : e.Status);
            }
        }

        /// <summary>
        /// Only the first move into the Install step marks the pre-installation step as succeeded.
        /// Later calls while already in Install skip that and only reset the progress fields.
        /// </summary>
        private void Bootstrapper_ExecuteBegin(object sender, ExecuteBeginEventArgs e)
        {
            if (this.currentInstallSequence != InstallSequence.Install)
            {
                this.preInstallationStep.CompleteSuccess = true;
                CurrentInstallSequence = InstallSequence.Install;
            }

            // The progress values are reset because the cache phase uses the same OverallProgress
            // and InstallationProgress fields, as Bootstrapper_CacheAcquireBegin shows.
            OverallProgressText = "Installing Packages. Please wait...";
            OverallProgress = 0;
            InstallationProgress = 0;
            CurrentInstallingPackage = string.Empty;
        }

        /// <summary>
        /// Yes sets e.Restart to true and any other answer sets it to false.
        /// </summary>
        private void Bootstrapper_RestartRequired(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RestartRequiredEventArgs e)
        {
            var userResul = this.ShowMsgBox("The installer must restart now. Click Yes to restart now or No to restart later.\nInstallation will continue after restarting.", "ICC Installer", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (userResul != MessageBoxResult.Yes)
            {
                e.Restart = false;
            }
            else
                e.Restart = true;

            // Canceled is set to true after either answer, so a later restart does not change it.
            Canceled = true;

        }

        /// <summary>
        /// A successful status returns at once. Only a failed plan writes the package id and the
        /// status in hex ({1:X}) into CompleteInstallationText, replacing what it held.
        /// </summary>
        private void PlanPackageComplete(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PlanPackageCompleteEventArgs e)
        {
            // Bail if we are not successful.
            if (Hresult.Succeeded(e.Status))
            {
                return;
            }
            CompleteInstallationText = string.Format("Error planning for Package {0}, Error: 0x{1:X}.\n\nRefere to installation logger for more information", e.PackageId, e.Status);
        }

        /// <summary>
        /// Sets the requested state for one MSI feature. It starts from the state recorded during
        /// detection, or Unknown if the package or feature was never detected. On removal, an
        /// installed Local feature becomes Absent and anything else becomes Unknown. On repair, the
        /// detected state passes through unchanged. On upgrade or new install, the state comes from
        /// the selected installation type. Feature ids not named in the switch keep the detected
        /// state.
        /// </summary>
        private void Bootstrapper_PlanMsiFeature(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.PlanMsiFeatureEventArgs e)
        {
            var currentState = FeatureState.Unknown;

            // Both keys are checked because the inner dictionary exists only for packages that
            // Bootstrapper_DetectMsiFeature has seen. Indexing a missing key would throw
            // KeyNotFoundException.
            if (installedFeatures.ContainsKey(e.PackageId) && installedFeatures[e.PackageId].ContainsKey(e.FeatureId))
            {
                currentState = installedFeatures[e.PackageId][e.FeatureId];
            }

            // removeInstallation is tested first, so it wins if more than one mode flag is set.
            if (this.removeInstallation)
            {
                if (currentState == FeatureState.Local)
                {
                    currentState = FeatureState.Absent;
                }
                else
                    currentState = FeatureState.Unknown;

            }
            else if (this.repairInstallation)
            {

            }
            else if (this.upgrade || this.newInstallation)
            {
                InstallFeatureData installFeatureData = null;
                switch (e.FeatureId)
                {
                    // The client feature is requested on every new install or upgrade, whatever
                    // type is selected.
                    case "ICC_Client":
                        currentState = FeatureState.Local;
                        break;

                    // All three server-side feature ids follow the ICC2012Server entry of the
                    // selected type. In ClientOnly, that list has no server entry, so
                    // GetFeatureData returns null and all three are planned Absent.
                    case "ICC_Server_Host":
                    case "ICC_Server":
                    case "ICC_IRRInet":
                        installFeatureData = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012Server);

                        if (installFeatureData != null && installFeatureData.IncludeInInstall == true)
                        {
                            currentState = FeatureState.Local;
                        }
                        else
                        {
                            currentState = FeatureState.Absent;
                        }

                        break;

                    // The feature is planned Absent both when the selected type has no OPC server
                    // entry and when that entry is unchecked.
                    case "OPCServer":
                        installFeatureData = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012OPCServer);
                        if (installFeatureData != null && installFeatureData.IncludeInInstall == true)
                        {
                            currentState = FeatureState.Local;
                        }
                        else
                        {
                            currentState = FeatureState.Absent;
                        }

                        break;

                    // The site feature follows the SELDELIA entry. In Full that entry exists only
                    // when CreateInstallationTypes found the site installed; otherwise the feature
                    // is planned Absent.
                    case "ElreLioSite":
                        installFeatureData = GetFeatureData(InstallFeatureData.FeatureIds.SELDELIA);
                        if (installFeatureData != null && installFeatureData.IncludeInInstall == true)
                        {
                            currentState = FeatureState.Local;
                        }
                        else
                        {
                            currentState = FeatureState.Absent;
                        }
                        break;
                }
            }

            e.State = currentState;
        }

        /// <summary>
        /// Stores each detected feature state in the two-level installedFeatures map (package id,
        /// then feature id). The inner map is created on first sight, and a repeated detection
        /// overwrites the old value, so Bootstrapper_PlanMsiFeature sees the latest state. For the
        /// five known feature ids, it then finds or creates the module data under a fixed key and
        /// updates that module's state.
        /// </summary>
        private void Bootstrapper_DetectMsiFeature(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.DetectMsiFeatureEventArgs e)
        {
            InstallationModuleData moduleData = null;
            if (!this.installedFeatures.ContainsKey(e.PackageId))
            {
                this.installedFeatures.Add(e.PackageId, new Dictionary<string, FeatureState>());
            }

            if (!installedFeatures[e.PackageId].ContainsKey(e.FeatureId))
            {
                installedFeatures[e.PackageId].Add(e.FeatureId, e.State);
            }
            else
            {
                installedFeatures[e.PackageId][e.FeatureId] = e.State;
            }
            // Track installer packages.
           
            switch (e.FeatureId)
            {
                case "ICC_Client":
                    // On a miss, TryGetValue leaves moduleData null, so CreateModuleData builds
                    // one for this key.
                    if (!this.installationPackages.TryGetValue("SYTAREX2012Client", out moduleData))
                    {
                        moduleData = CreateModuleData("SYTAREX2012Client");
                    }
                    break;
                case "ICC_Server":
                    if (!this.installationPackages.TryGetValue("SYTAREX2012Server", out moduleData))
                    {
                        moduleData = CreateModuleData("SYTAREX2012Server");
                    }
                    break;
                case "OPCServer":
                    if (!this.installationPackages.TryGetValue("SYTAREX2012OPCServer", out moduleData))
                    {
                        moduleData = CreateModuleData("SYTAREX2012OPCServer");
                    }
                    break;
                case "ICC_Server_Host":
                    if (!this.installationPackages.TryGetValue("SYTAREX2012ServerHost", out moduleData))
                    {
                        moduleData = CreateModuleData("SYTAREX2012ServerHost");
                    }
                    break;

                case "ElreLioSite":
                    if (!this.installationPackages.TryGetValue("SELDELIA", out moduleData))
                    {
                        moduleData = CreateModuleData("SELDELIA");
                    }
                    break;
            }

            // record installation state
            PackageState packageState = PackageState.Absent;
            // Maps the feature state to a package state: Local becomes Present, Advertised becomes
            // Cached, and Absent or any other value, including Unknown, becomes Absent.
            switch (e.State)
            {
                case FeatureState.Absent:
                    packageState = PackageState.Absent;
                    break;
                case FeatureState.Advertised:
                    packageState = PackageState.Cached;
                    break;
                case FeatureState.Local:
                    packageState = PackageState.Present;
                    break;
                default:
                    packageState = PackageState.Absent;
                    break;

            }
            // Feature ids outside the switch leave moduleData null, so only the five tracked
            // features update a module.
            if (moduleData != null)
            {
                this.UpdateModuleState(moduleData, packageState);
            }
        }
        #endregion

        /// <summary>
        /// The three selection properties work as a radio group. Setting one to true clears the
        /// other two backing fields directly, without raising their change notifications, and then
        /// calls RefreshInstallationConfiguration. Setting one to false clears only itself, which
        /// can leave all three false; GetFeatureData then falls back to Custom.
        /// </summary>
        public bool SelectFullInstallation
        {
            get
            {
                return this.selectFullInstalltion;
            }

            set
            {
                // The equality guard stops repeated assignments from raising the notification and
                // rebuilding the configuration.
                if (this.selectFullInstalltion!= value)
                {
                    this.selectFullInstalltion = value;
                    if (value == true)
                    {
                        this.selectCustomInstalltion = false;
                        this.selectClientOnlyInstalltion = false;

                    }
                    OnPropertyChanged("SelectFullInstallation");

                    RefreshInstallationConfiguration();
                }

            }
        }

        /// <summary>
        /// Works like SelectFullInstallation; setting it to true clears the Custom and Full fields.
        /// </summary>
        public bool SelectClientOnlyInstallation
        {
            get
            {
                return this.selectClientOnlyInstalltion;
            }

            set
            {
                if (this.selectClientOnlyInstalltion != value)
                {
                    this.selectClientOnlyInstalltion = value;
                    if (value ==true)
                    {
                        this.selectCustomInstalltion = false;
                        this.selectFullInstalltion = false;
                    }
                    OnPropertyChanged("SelectClientOnlyInstallation");
                    RefreshInstallationConfiguration();
                }

            }
        }
        
        /// <summary>
        /// Works like SelectFullInstallation; setting it to true clears the Full and ClientOnly
        /// fields.
        /// </summary>
        public bool SelectCustomInstallation
        {
            get
            {
                return this.selectCustomInstalltion;
            }

            set
            {
                if (this.selectCustomInstalltion != value)
                {
                    this.selectCustomInstalltion = value;
                    if (value == true)
                    {
                        this.selectFullInstalltion = false;
                        this.selectClientOnlyInstalltion = false;
                    }
                    OnPropertyChanged("SelectCustomInstallation");

                    RefreshInstallationConfiguration();

                }

            }
        }

        /// <summary>
        /// Full installation type
        /// </summary>
        public List<InstallFeatureData> FullInstallationFeatures
        {
            // Returns the live list stored in installationType, so changing it changes what
            // GetFeatureData and the planner see. It is null until CreateInstallationTypes has
            // run.
            get
            {
                if (installationType == null)
                    return null;
                // check for installation type by name
                if (installationType.ContainsKey("Full"))
                    return installationType["Full"];

                return null;
            }
        }
        /// <summary>
        /// Client only installation type
        /// </summary>
        public List<InstallFeatureData> ClientOnlyInstallationFeatures
        {
            // Returns the ClientOnly list itself, or null before the types are built or if the key
            // is missing.
            get
            {
                if (installationType == null)
                    return null;
                // check for installation type by name
                if (installationType.ContainsKey("ClientOnly"))
                    return installationType["ClientOnly"];

                return null;
            }
        }
        /// <summary>
        /// Custom installation type
        /// </summary>
        public List<InstallFeatureData> CustomInstallationFeatures
        {
            // This is the list that installFeature_PropertyChanged edits when it enforces feature
            // dependencies.
            get
            {
                if (installationType == null)
                    return null;
                // check for installation type by name
                if (installationType.ContainsKey("Custom"))
                    return installationType["Custom"];

                return null;
            }
        }

        /// <summary>
        /// Force installation as adminsitrator
        /// </summary>
        public bool ForceInstallAsAdministartor
        {
            get
            {
                return this.forceInstallAsAdministartor;
            }
            set
            {
                // There is no equality check, so every assignment raises the notification, even
                // when the value is unchanged.
                this.forceInstallAsAdministartor = value;
                OnPropertyChanged("ForceInstallAsAdministartor");
            }
        }

        #region Automation support
        /// <summary>
        /// Finds featureId in the list of the selected installation type. The flags are tested in
        /// the order Full, ClientOnly, then Custom, which is the fallback when neither flag is set.
        /// Returns the first matching entry, or null when the type has no list or no entry for that
        /// id. For example, ClientOnly asked for ICC2012Server returns null, since that list holds
        /// only the client.
        /// </summary>
        private InstallFeatureData GetFeatureData(InstallFeatureData.FeatureIds featureId)
        {
            List<InstallFeatureData> installationFeatures = null;
            String installationTypeId = String.Empty;

            if (this.SelectFullInstallation == true)
            {
                installationTypeId = "Full";
            }
            else if (this.SelectClientOnlyInstallation == true)
            {
                installationTypeId = "ClientOnly";
            }
            else
            {
                installationTypeId = "Custom";
            }

            if (String.IsNullOrEmpty(installationTypeId) == false)
            {
                // installationType is used directly, so CreateInstallationTypes must have run
                // first. A missing key leaves installationFeatures null, and the check below turns
                // that into a null result.
                this.installationType.TryGetValue(installationTypeId, out installationFeatures);
            }

            if (installationFeatures == null)
                return null;

            foreach (InstallFeatureData feature in installationFeatures)
            {
                if (feature.FeatureId == featureId)
                {
                    return feature;
                }
            }
            return null;
        }

        #endregion

        #region Setup / views helper methods

        /// <summary>
        /// Ceate installation types with features assigned to types
        /// </summary>
        private void CreateInstallationTypes()
        {
            // Full installation
            this.installationType = new Dictionary<string, List<InstallFeatureData>>();

            // Every call starts from a fresh dictionary, so earlier entries and their checked
            // states are discarded along with the old lists.
            this.installationType.Add("Full", new List<InstallFeatureData>());
            this.installationType.Add("ClientOnly", new List<InstallFeatureData>());
            this.installationType.Add("Custom", new List<InstallFeatureData>());
            // get modules to include in the installation.
            InstallationModuleData SqlExpressModData = this.SQLServerExpress;
            // Each module property is read once into a local, so all three lists are built from
            // the same values.
            InstallationModuleData SqlServerLocalDBModData = this.SQLServerLocalDB;
            InstallationModuleData OPCCoreModData = this.OPCCore;
            InstallationModuleData ICC2012ClientModCore = this.ICC2012Client;
            InstallationModuleData ICC2012ServerModCore = this.ICC2012Server;
            InstallationModuleData ICC2012OPCServerModCore = this.ICC2012OPCServer;
            InstallationModuleData SELDELIAModData = this.SELDELIA;


            #region Full installation setup

            var fullInstallFeatures = this.installationType["Full"];

            if (ICC2012ClientModCore != null)
            {
                // Every Full entry is checked and locked (CanChangeSelection false), so the user
                // cannot change the contents of a Full install.
                fullInstallFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012Client,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = ICC2012ClientModCore,
                });
            }
            if (ICC2012ServerModCore != null)
            {
                fullInstallFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012Server,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = ICC2012ServerModCore,
                });
            }
            // OPCServer is optional.
            if (ICC2012OPCServerModCore != null)
            {
                fullInstallFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012OPCServer,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = ICC2012OPCServerModCore,
                });
            }

            // Full gets at most one database entry, chosen in this order: LocalDB if it is already
            // installed; else SQL Express if it is not installed or can be installed; else LocalDB
            // if it can be installed and the OS brand is listed. For example, with LocalDB not
            // installed and Express installed with CanInstall false, the first two branches are
            // skipped and the LocalDB branch is tried.
            if (SqlServerLocalDBModData != null
                && SqlServerLocalDBModData.InstallationStatus == InstallationModuleData.PackageInstallationStatus.Installed)
            {

                fullInstallFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SQLServerLocalDB,
                    FeatureGroup = null,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = SqlServerLocalDBModData
                });

            }
            else if (SqlExpressModData != null && ((SqlExpressModData.InstallationStatus != InstallationModuleData.PackageInstallationStatus.Installed)
                    || SqlExpressModData.CanInstall))
            {
                fullInstallFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SQLServerExpress,
                    FeatureGroup = null,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = SqlExpressModData
                });
            }
            else if (SqlServerLocalDBModData != null && SqlServerLocalDBModData.CanInstall)
            {
                // Only the listed OS brands qualify. Any other brand leaves Full with no database
                // entry.
                if (opertingSystemBrand == OperatingSystemBrand.Vista
                   || opertingSystemBrand == OperatingSystemBrand.Windows7
                   || opertingSystemBrand == OperatingSystemBrand.Windows8
                   || opertingSystemBrand == OperatingSystemBrand.Windows8_1
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008R2
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012
                   || opertingSystemBrand == OperatingSystemBrand.Windows10
                   || opertingSystemBrand == OperatingSystemBrand.Windows10OrNewer
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012R2
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016
                   || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016OrNewer)
                {
                    fullInstallFeatures.Add(new InstallFeatureData()
                    {
                        FeatureId = InstallFeatureData.FeatureIds.SQLServerLocalDB,
                        FeatureGroup = null,
                        IncludeInInstall = true,
                        CanChangeSelection = false,
                        ModuleData = SqlServerLocalDBModData
                    });
                }
            }

            // The web site is part of Full only when isSeldeLiaSiteInstalled() reports it
            // present.
            if (SELDELIA != null && isSeldeLiaSiteInstalled())
            {
                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SELDELIA,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = SELDELIAModData
                };

                fullInstallFeatures.Add(feature);
            }
            #endregion

            // Client only installation
            var clientOnlyInstallationFeatures = this.installationType["ClientOnly"];

            // ClientOnly holds only the locked client entry, so every other feature looks absent
            // to GetFeatureData in this mode.
            if (ICC2012ClientModCore != null)
            {
                clientOnlyInstallationFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012Client,
                    IncludeInInstall = true,
                    CanChangeSelection = false,
                    ModuleData = ICC2012ClientModCore,
                });
            }

            // Custom 
            var customInstallationFeatures = this.installationType["Custom"];
            // Custom entries are unlocked, and the dependent ones subscribe to
            // installFeature_PropertyChanged so that toggling one adjusts the others. The client
            // entry gets no subscription.
            if (ICC2012ClientModCore != null)
            {
                customInstallationFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012Client,
                    IncludeInInstall = true,
                    CanChangeSelection = true,
                    ModuleData = ICC2012ClientModCore,
                });
            }
            if (ICC2012ServerModCore != null)
            {
                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012Server,
                    IncludeInInstall = true,
                    CanChangeSelection = true,
                    ModuleData = ICC2012ServerModCore,
                };
                // Subscribing after the initializer means the initial IncludeInInstall value
                // cannot reach the handler.
                feature.PropertyChanged += installFeature_PropertyChanged;
                customInstallationFeatures.Add(feature);
            }
            if (ICC2012OPCServerModCore != null)
            {
                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.ICC2012OPCServer,
                    IncludeInInstall = true,
                    CanChangeSelection = true,
                    ModuleData = ICC2012OPCServerModCore,
                };
                feature.PropertyChanged += installFeature_PropertyChanged;
                customInstallationFeatures.Add(feature);
            }
            // skipExpressInstall carries LocalDB's installed status over to the Express entry, so
            // only one database starts checked. If LocalDB is installed, LocalDB starts checked
            // and Express unchecked; if not, the reverse, provided Express can install.
            bool skipExpressInstall = false;

            if (SqlServerLocalDBModData != null && SqlServerLocalDBModData.CanInstall)
            {
                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SQLServerLocalDB,
                    FeatureGroup = null,
                    IncludeInInstall = false,
                    CanChangeSelection = true,
                    ModuleData = SqlServerLocalDBModData
                };
                // These IncludeInInstall changes happen before the handler is attached, so they do
                // not trigger the Express/LocalDB exclusion rule.
                if (SqlServerLocalDBModData.InstallationStatus == InstallationModuleData.PackageInstallationStatus.Installed)
                {
                    feature.IncludeInInstall = true;
                    skipExpressInstall = true;
                    feature.IncludeInInstall = true;
                }
                else
                {
                    skipExpressInstall = false;
                    feature.IncludeInInstall = false;
                }

                feature.PropertyChanged += installFeature_PropertyChanged;


                customInstallationFeatures.Add(feature);
            }
            if (SqlExpressModData != null && SqlExpressModData.CanInstall)
            {
                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SQLServerExpress,
                    FeatureGroup = null,
                    IncludeInInstall = (skipExpressInstall == false),
                    CanChangeSelection = true,
                    ModuleData = SqlExpressModData
                };
                feature.PropertyChanged += installFeature_PropertyChanged;

                customInstallationFeatures.Add(feature);
            }
            
            if (SELDELIA != null)
            {
                // The site entry starts checked only when isSeldeLiaSiteInstalled reports the site
                // present, and the module's NeedInstall is set to the same value.
                bool includeIICPROWEB = true;
                if (!isSeldeLiaSiteInstalled())
                {
                    includeIICPROWEB = false;
                }

                InstallFeatureData feature = new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.SELDELIA,
                    IncludeInInstall = includeIICPROWEB,
                    CanChangeSelection = true,
                    ModuleData = SELDELIAModData
                };
                SELDELIAModData.NeedInstall = includeIICPROWEB;
                feature.PropertyChanged += installFeature_PropertyChanged;
                customInstallationFeatures.Add(feature);

            }

            // IIS Express starts unchecked and has no handler of its own. It is turned on by the
            // site rule in installFeature_PropertyChanged.
            if (this.IISExpress != null)
            {
                customInstallationFeatures.Add(new InstallFeatureData()
                {
                    FeatureId = InstallFeatureData.FeatureIds.IISExpress,
                    IncludeInInstall = false,
                    CanChangeSelection = true,
                    ModuleData = IISExpress
                });
            }
            OnPropertyChanged("ShowSqlPassword");
        }

        /// <summary>
        /// Enforces dependencies between Custom entries when one entry's IncludeInInstall changes.
        /// Checking Express or LocalDB unchecks the other and checks the server. Checking the OPC
        /// server checks the client. Checking the site may check IIS Express. Unchecking the server
        /// unchecks both databases and the OPC server. The changes can cascade: unchecking the
        /// server unchecks Express, which re-enters this handler and returns at once through the
        /// unchecked branch.
        /// </summary>
        private void installFeature_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The as-cast relies on this handler being attached only to InstallFeatureData
            // entries.
            InstallFeatureData installFeatureData = sender as InstallFeatureData;
            if (e.PropertyName == "IncludeInInstall")
            {
                List<InstallFeatureData> customInstalationTypeFeatures = this.installationType["Custom"];

                List<InstallFeatureData.FeatureIds> turnOffFeatures = new List<InstallFeatureData.FeatureIds>();
                List<InstallFeatureData.FeatureIds> turnOnFeatures = new List<InstallFeatureData.FeatureIds>();

                if (installFeatureData.IncludeInInstall == true)
                {
                    if (installFeatureData.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress)
                    {
                        turnOffFeatures.Add(InstallFeatureData.FeatureIds.SQLServerLocalDB);
                        // Checking the server here re-enters this handler for the server entry.
                        // Its checked branch matches none of the cases and returns early.
                        turnOnFeatures.Add(InstallFeatureData.FeatureIds.ICC2012Server);
                    }
                    else if (installFeatureData.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB)
                    {
                        turnOffFeatures.Add(InstallFeatureData.FeatureIds.SQLServerExpress);
                        turnOnFeatures.Add(InstallFeatureData.FeatureIds.ICC2012Server);

                    }
                    else if (installFeatureData.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                    {
                        turnOnFeatures.Add(InstallFeatureData.FeatureIds.ICC2012Client);
                    }
                    else if (installFeatureData.FeatureId == InstallFeatureData.FeatureIds.SELDELIA)
                    {

                        // When IISVersion returns less than 6, IIS Express is forced on. The
                        // message is shown only if that entry was unchecked. The id is also added
                        // to turnOnFeatures, so the loop below sets it again.
                        if (IISVersion() < 6)
                        {
                            turnOnFeatures.Add(InstallFeatureData.FeatureIds.IISExpress);
                            InstallFeatureData iisFeature = null;                            
                            foreach (var item in installationType["Custom"])
                            {
                                if (item.FeatureId == InstallFeatureData.FeatureIds.IISExpress)
                                {
                                    iisFeature = item;
                                    break;
                                }
                            }
                            // iisFeature stays null when no IIS Express entry was built, which
                            // happens when the IISExpress module was null.
                            if (iisFeature!=null && iisFeature.IncludeInInstall == false)
                            {
                                iisFeature.IncludeInInstall = true;
                                this.ShowMsgBox("IIS 6 or newer is not installed.\nIIS Express will be installed!", "ICC Installation", MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                    }
                    else
                    {
                        return; // no action required for other features.
                    }
                }
                else
                {
                    // Unchecking any feature other than the server changes nothing else.
                    if (installFeatureData.FeatureId == InstallFeatureData.FeatureIds.ICC2012Server)
                    {
                        turnOffFeatures.Add(InstallFeatureData.FeatureIds.SQLServerLocalDB);
                        turnOffFeatures.Add(InstallFeatureData.FeatureIds.SQLServerExpress);
                        turnOffFeatures.Add(InstallFeatureData.FeatureIds.ICC2012OPCServer);


                    }
                    else
                    {
                        return;
                    }
                }


                // For each entry, turn-off is applied before turn-on. No rule puts the same id in
                // both lists, so each entry ends in one definite state.
                foreach (InstallFeatureData feature in customInstalationTypeFeatures)
                {
                    if (turnOffFeatures.Contains(feature.FeatureId))
                    {
                        feature.IncludeInInstall = false;
                    }
                    if (turnOnFeatures.Contains(feature.FeatureId))
                    {
                        feature.IncludeInInstall = true;
                    }
                }
            }
            // This line is reached for property changes other than IncludeInInstall and after the
            // dependency loop, but not after the early returns above.
            OnPropertyChanged("ShowSqlPassword");

        }

        #region Bootstrapper methods

        /// <summary>
        /// Process CacheAcquireBegin event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bootstrapper_CacheAcquireBegin(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.CacheAcquireBeginEventArgs e)
        {
            // Shows the package or container id, falling back to the payload id, and resets the
            // progress display for the acquisition phase.
            if (!String.IsNullOrEmpty(e.PackageOrContainerId))
            {
                CurrentPackage = e.PackageOrContainerId;
            }
            else
            {
                CurrentPackage = e.PayloadId;
            }
            this.OverallProgress = 0;
            this.OverallProgressText = "Acquire Installation Packages. Please wait...";
            this.InstallationProgress = 0;
            this.CurrentInstallingPackage = string.Empty;
        }
            

        /// <summary>
        /// Process RegisterComplete event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bootstrapper_RegisterComplete(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RegisterCompleteEventArgs e)
        {
        }

        /// <summary>
        /// Process RegisterBegin event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Bootstrapper_RegisterBegin(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.RegisterBeginEventArgs e)
        {
            // From registration on, the overall progress bar is shown in determinate mode.
            ShowOverallProgress = true;
            UndetermindProgress = false;
            CurrentInstallingPackage = "Starting the installation.";
        }

        #endregion

        #endregion

        #region ICC Installation Properties/Methods

        /// <summary>
        /// Global installation progress value (double form)
        /// </summary>
        public double GlobalProgressValue
        {
            // Dividing by 100.0 turns a percentage into a fraction, so 45 gives 0.45. The cast
            // avoids integer division, which would give 0.
            get { return ((Double)OverallProgress) / 100.0;  }
        }
                /// <summary>
        /// Global installation progress value
        /// </summary>
        public int OverallProgress
        {
            get
            {
                return overallProgrss;
            }
            set
            {
                if (overallProgrss != value)
                {
                    overallProgrss = value;
                    OnPropertyChanged("OverallProgress");
                    // GlobalProgressValue has no setter, so its notification is raised here
                    // whenever its source value changes.
                    OnPropertyChanged("GlobalProgressValue");
                }
            }
        }
        /// <summary>
        /// Cache prgress status property
        /// </summary>
        public int CacheProgress
        {
            get
            {
                return cacheProgrss;
            }
            set
            {
                // Like the other progress properties, this notifies only on a real change.
                if (cacheProgrss != value)
                {
                    cacheProgrss = value;
                    OnPropertyChanged("CacheProgress");
                }
            }
        }
        /// <summary>
        /// Installation complete flag
        /// </summary>
        public bool Installed
        {
            get
            {
                return installed;
            }
            set
            {
                if (installed != value)
                {
                    installed = value;
                    OnPropertyChanged("Installed");
                }
            }
        }
        /// <summary>
        /// Downgrade flag
        /// </summary>
        public bool Downgrade
        {
            get
            {
                return downgrade;
            }
            set
            {
                if (downgrade != value)
                {
                    downgrade = value;
                    OnPropertyChanged("Downgrade");
                }
            }
        }
        #endregion

    }
}
