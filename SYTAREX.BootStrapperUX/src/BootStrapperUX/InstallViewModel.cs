/*
 * Drives the bootstrapper wizard's page sequence and, when the user leaves the Preview page, turns
 * the chosen features into package flags and Burn numeric variables before asking the engine to
 * plan. NextCommand and PreviousCommand move currentInstallSequence between Welcome, License,
 * Options, Preview and PreInstallation, and silent and client-only runs advance by calling
 * StepNext recursively. For a new install or upgrade the order is fixed: feature selection sets
 * NeedInstall on the shared installationPackages entries, the install variables are cleared and
 * rebuilt, the SQL privilege and OPC .NET 3.5 checks run, and Plan is called only if both pass. A
 * failed check quits the engine.
 */
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.UX;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SYTAREX.BootStrapperUX;
using System.Management;
using System.Windows.Xps.Packaging;

namespace SYTAREX.BootStrapperUX
{
    /// <summary>
    /// View model for the install page.
    /// </summary>
    public partial class InstallViewModel : PropertyNotifyBase
    {
        private FinalInstallationStatus finalStatus;
        /// <summary>
        /// Any nonzero value of the Burn variable SytarexInstallClientOnly counts as client-only,
        /// so 1 and -1 both give true and only 0 gives false.
        /// </summary>
        internal bool IsClientOnlyInstallation()
        {
            if (SytarexBootStrapperUX.GetNumericVariable("SytarexInstallClientOnly") != 0)
                return true;
   
            return false;
        }

        public FinalInstallationStatus FinalStatus
        {
            get
            {
                return this.finalStatus;
            }

            // There is no equality check here, so assigning the same status again still raises
            // PropertyChanged for FinalStatus, unlike the other properties in this class, which
            // compare first.
            set
            {
                this.finalStatus = value;
                this.OnPropertyChanged("FinalStatus");
            }
        }

        private bool canceled;
        public bool Canceled
        {
            get { return this.canceled; }

            set
            {
                // Notification fires only on a real change, so assigning the current value again
                // stays silent.
                if (this.canceled != value)
                {
                    this.canceled = value;
                    this.OnPropertyChanged("Canceled");
                }
            }
        }

        private InstallationState currentInstallationState;

        private InstallSequence currentInstallSequence;

        private bool showPreviousButton;
        public bool ShowPreviousButton
        {
            get { return this.showPreviousButton; }

            set
            {
                if (this.showPreviousButton != value)
                {
                    this.showPreviousButton = value;
                    this.OnPropertyChanged("ShowPreviousButton");

                }
            }
        }

        private DelegateCommand previousCommand;
        public DelegateCommand PreviousCommand
        {
            get
            {
                // The command is built on first access and reused afterwards, so every binding
                // shares one instance whose CanExecute is CanStepPrevious.
                if (this.previousCommand == null)
                {
                    this.previousCommand = new DelegateCommand(this.StepPrevious, this.CanStepPrevious);
                }

                return this.previousCommand;
            }
        }



        /// <summary>
        /// Moves one page back. Preview returns to License instead of Options when
        /// InstallConfigurationClientOnly is set, because client-only runs pass through Options
        /// without stopping there. Welcome, PreInstallation and Install stay where they are.
        /// </summary>
        private void StepPrevious()
        {
            switch (this.currentInstallSequence)
            {

                case InstallSequence.Welcome:
                    break;
                case InstallSequence.License:
                    {
                        this.CurrentInstallSequence = InstallSequence.Welcome;
                    }
                    break;
                case InstallSequence.Options:
                    {
                        this.CurrentInstallSequence = InstallSequence.License;
                    }
                    break;
                case InstallSequence.Preview:
                    {
                        if (this.InstallConfigurationClientOnly)
                        {
                            this.CurrentInstallSequence = InstallSequence.License;
                        }
                        else
                        {
                            
                            this.CurrentInstallSequence = InstallSequence.Options;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This always returns true, so CanExecute never disables the Previous command.
        /// </summary>
        private bool CanStepPrevious()
        {
            
            return true;
        }

        private bool showNextButton;
        public bool ShowNextButton
        {
            get { return this.showNextButton; }

            set
            {
                if (this.showNextButton != value)
                {
                    this.showNextButton = value;
                    this.OnPropertyChanged("ShowNextButton");

                }
            }
        }

        private DelegateCommand nextCommand;
        public DelegateCommand NextCommand
        {
            get
            {
                if (this.nextCommand == null)
                {
                    // Built lazily like PreviousCommand; CanStepNext decides when Next is enabled.
                    this.nextCommand = new DelegateCommand(this.StepNext, this.CanStepNext);
                }

                return this.nextCommand;
            }
        }

        /// <summary>
        /// Advances from the current page and, at Welcome and Preview, chooses what Burn should
        /// plan. Silent and client-only runs call StepNext again from inside a case, so one click
        /// can walk several pages. Each recursive call acts on whatever step is current by then,
        /// including any change Accept makes.
        /// </summary>
        internal void StepNext()
        {
            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "StepNext " + this.currentInstallSequence);
            switch (this.currentInstallSequence)
            {
                // Next has no effect once the sequence has reached Install.
                case InstallSequence.Install:
                    break;
                case InstallSequence.Welcome:
                    {
                        this.welcomeStep.CompleteSuccess = true;
                        
                        // Removal skips License, Options and Preview. It goes straight to Install,
                        // sets every install switch to 1 through SetAllInstallationVariables, and
                        // plans an uninstall.
                        if (this.removeInstallation)
                        {
                            this.CurrentInstallSequence = InstallSequence.Install;
                            this.SetAllInstallationVariables();
                            this.Plan(LaunchAction.Uninstall);
                        }
                        else
                        {
                            // The directory of the running bootstrapper executable (for example
                            // C:\Setup for C:\Setup\setup.exe) is stored as the Burn string
                            // variable INSTALLERSOURCEDIR before any plan is made.
                            String installerSourcePath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                            SytarexBootStrapperUX.SetStringVariable("INSTALLERSOURCEDIR", installerSourcePath);


                            if (this.repairInstallation)
                            {
                                this.CurrentInstallSequence = InstallSequence.PreInstallation;
                                // Every switch is cleared and only InstallSytarexFeatures is
                                // turned back on, so a repair covers the product features but no
                                // prerequisite.
                                this.ClearAllInstallationVariables();

                                SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 1L);
                                this.Plan(LaunchAction.Repair);
                            }
                            else
                            {
                               
                                // For a fresh install or upgrade the wizard moves to License.
                                // Client-only and silent runs then accept and recurse, so they do
                                // not stop on that page.
                                this.CurrentInstallSequence = InstallSequence.License;
                                if (InstallConfigurationClientOnly||SilentInstall)
                                {
                                    this.Accept();
                                    this.StepNext();
                                }
                            }
                        }
                    }
                    break;
                case InstallSequence.License:
                    // In an interactive, non-silent run, Next does nothing while License is
                    // current.
                    if (this.SilentInstall)
                    {
                        this.Accept();
                        this.StepNext();
                    }
                    break;
                case InstallSequence.Options:
                    {
                        // Both progress values are reset to zero as Options is left, before any
                        // later install reports progress.
                        this.OverallProgress = 0;
                        this.InstallationProgress = 0d;

                        this.optionsStep.CompleteSuccess = true;
                        this.CurrentInstallSequence = InstallSequence.Preview;
                        // Bundle variables are refreshed as Preview becomes current. Client-only
                        // and silent runs then recurse and leave Preview at once.
                        this.UpdateBundleVariables();
                        if (InstallConfigurationClientOnly||SilentInstall)
                        {
                            this.StepNext();
                        }

                    }
                    break;
                case InstallSequence.Preview:
                    {
                        // The image index is set to -1 just before ReplaceCurrentImage runs, so
                        // that call starts from the reset index rather than one left by an earlier
                        // pass.
                        this.currentImageIndex = -1;
                        this.ReplaceCurrentImage();

                        this.OverallProgress = 0;
                        this.InstallationProgress = 0d;

                        this.previewInstallationStep.CompleteSuccess = true;
                        this.CurrentInstallSequence = InstallSequence.PreInstallation;

                        
                        // Elevation is requested for every run except a client-only one that is
                        // not forced to run as administrator. For example, client-only with
                        // forceInstallAsAdministartor false skips the request, while a full
                        // install or a forced client-only run asks. A refused request quits before
                        // anything is planned.
                        if (!this.InstallConfigurationClientOnly||this.forceInstallAsAdministartor)
                        {
                            if (!RequestAdminPreveleges())
                            {
                                SytarexBootStrapperUX.Model.Engine.Quit(-20); //GENERIC_ERROR_USER_CANCELED_BEFORE_START
                                return;

                            }
                        }
                        // At most one plan is made, chosen in this order: repair, remove, upgrade,
                        // new installation. If none of these flags is set, Plan is not called
                        // here.
                        if (this.RepairInstallation)
                        {
                            this.Plan(LaunchAction.Repair);
                        }
                        else if (this.RemoveInstallation)
                        {
                            this.Plan(LaunchAction.Uninstall);
                        }
                        else if (this.Upgrade)
                        {
                            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "Preview ... Upgrade");
                            // The order matters. NeedInstall flags are set from the selected
                            // features first, then UpdateInstallVariableFromPackageFlag clears and
                            // rebuilds the install variables, and only after that do the checks
                            // read InstallSQL2008 and InstallOPC.
                            this.UpdateIncludeInInstallationFlag();
                            this.UpdateInstallVariableFromPackageFlag();
                            if (!CheckSQLServerSYTAREX_WATERCONTROL())
                            {
                                SytarexBootStrapperUX.Model.Engine.Quit(-20); //GENERIC_ERROR_USER_CANCELED_BEFORE_START
                                return;
                            }
                            // VerifyOpcRequirements returns null when nothing blocks, false when
                            // the user cancels, and true when the user pressed OK on the .NET 3.5
                            // message. A true result loops and checks again, so the user can turn
                            // the feature on and retry without restarting setup.
                            while (true)
                            {
                                bool? result= VerifyOpcRequirements();
                                if (result != null)
                                {
                                    if (!((bool)result))
                                    {
                                        SytarexBootStrapperUX.Model.Engine.Quit(-20);//GENERIC_ERROR_USER_CANCELED_BEFORE_START
                                        return;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            
                            this.Plan(LaunchAction.Install);
                        }
                        else if (this.NewInstallation)
                        {

                            // This follows the same sequence as the upgrade branch above.
                            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "Preview ... New Installation");
                            this.UpdateIncludeInInstallationFlag();
                            this.UpdateInstallVariableFromPackageFlag();
                            
                            if (!CheckSQLServerSYTAREX_WATERCONTROL())
                            {
                                SytarexBootStrapperUX.Model.Engine.Quit(-20); //GENERIC_ERROR_USER_CANCELED_BEFORE_START
                                return;
                            }
                            while (true)
                            {
                                bool? result = VerifyOpcRequirements();
                                if (result!=null)
                                {
                                    if (!((bool)result))
                                    {
                                        SytarexBootStrapperUX.Model.Engine.Quit(-20);//GENERIC_ERROR_USER_CANCELED_BEFORE_START
                                        return;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            this.Plan(LaunchAction.Install);
                        }
                        // In a silent run StepNext is called again. With the sequence at
                        // PreInstallation that call falls to the default case, so it advances
                        // nothing unless the sequence has changed by then.
                        if (this.SilentInstall)
                        {
                            StepNext();
                        }

                    }
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Tri-state check made before planning OPC. Null means go ahead; true means the .NET
        /// Framework 3.5 warning was acknowledged with OK and the caller should check again; false
        /// means the user chose Cancel. The registry check is reached only on 64-bit systems with
        /// InstallOPC nonzero and no installed OPCCoreX64 package.
        /// </summary>
        private bool? VerifyOpcRequirements()
        {
            
            if (!this.is64BitsOperatingSystem)
            {
                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - not 64 bit");
                return null;
            }
            if (SytarexBootStrapperUX.GetNumericVariable("InstallOPC") == 0)
            {
                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - not use OPC");
                return null;
            }
                
            // Package install states are refreshed from Burn variables first, so the OPCCoreX64
            // status read below is current rather than left from an earlier pass.
            this.FillPackageInstallStateByBurnVariable();
            
            bool opcCoreInstalled=false;
            if (this.installationPackages.ContainsKey("OPCCoreX64"))
            {
                // A package id missing from installationPackages counts as not installed.
                opcCoreInstalled = installationPackages["OPCCoreX64"].InstallationStatus == InstallationModuleData.PackageInstallationStatus.Installed;
            }
            
            if ( opcCoreInstalled)
            {
                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - opc core already installed");
                return null;
            }
            // RegistryView.Default follows the process bitness, so a 32-bit bootstrapper on 64-bit
            // Windows reads the redirected 32-bit view of HKLM. A missing v3.5 key, an Install
            // value other than 1, or a value that fails conversion (which is logged) all fall
            // through to the warning below.
            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
            {
                using (RegistryKey key = rk.OpenSubKey(@"SOFTWARE\Microsoft\Net Framework Setup\NDP\v3.5", false))
                {
                    if (key != null)
                    {
                        try
                        {
                            if (key.GetValueNames().Contains("Install") && Convert.ToInt32(key.GetValue("Install")) == 1)
                            {
                                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - netfx2 already installed");
                                return null;
                            }
                        }
                        catch (Exception ex2)
                        {
                            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, ex2.ToString());
                        }
                    }
                }
            }
            string errorMsg = "You need to install .NET Framework 3.5 before installing the OPC Core X64 component.\nPlease turn the .NET Framework 3.5 feature. On Windows server 2008 use the Server Manager console. On Windows 7 use the Program and Features console and click on 'Turn Windows features on or off'";
            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, errorMsg);


            // OK returns true, so the caller's loop calls this method again; Cancel returns false,
            // and the caller quits.
            if (this.ShowMsgBox(errorMsg, "SYTAREX Installer", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
            {
                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - return false");
                return false;
            }
            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "VerifyOpcRequirements - return true");
            return true;
            
        }

        /// <summary>
        /// These privilege names are passed to Utils.SetPrivilegeStatus when SQL Server is to be
        /// installed.
        /// </summary>
        private const string SE_BACKUP_NAME = "SeBackupPrivilege";
        private const string SE_DEBUG = "SeDebugPrivilege";
        private const string SE_SECURITY = "SeSecurityPrivilege";

        /// <summary>
        /// Returns true without any check when InstallSQL2008 is 0 or SYTAREX_WATERCONTROLInstalled
        /// is exactly 1. Otherwise it tries to enable the backup, debug and security privileges for
        /// this process and adds one line, with the returned message, for each that fails. Any
        /// failure shows the combined list and quits the engine with -30. An exception instead asks
        /// Yes/No: Yes returns true and No quits.
        /// </summary>
        private bool CheckSQLServerSYTAREX_WATERCONTROL()
        {
            long installSQL = SytarexBootStrapperUX.GetNumericVariable("InstallSQL2008");

            long sytarexWaterControlAlreadyInstalled=SytarexBootStrapperUX.GetNumericVariable("SYTAREX_WATERCONTROLInstalled");

            // No privilege check is made when SQL is not being installed or when
            // SYTAREX_WATERCONTROL is already present.
            if (installSQL == 0 || sytarexWaterControlAlreadyInstalled == 1)
            {
                return true;
            }
            string resultMsg = string.Empty;

            bool backupFilePriviligue = false;
            bool debugPriviligue = false;
            bool securityPriviligue = false;
            try
            {
                int currentProccessId = Process.GetCurrentProcess().Id;
                string message = "You need the following privileges: ";
                // Each call overwrites resultMsg, so each appended line carries the message for
                // the privilege it names. For example, if only SeDebugPrivilege fails, the dialog
                // shows the header plus one "Debug programs" line.
                backupFilePriviligue = SYTAREX.BootStrapperUX.Foundation.Utils.SetPrivilegeStatus(currentProccessId, SE_BACKUP_NAME, out resultMsg);
                if (!backupFilePriviligue)
                {
                    message += string.Format("\nBackup files and directories (SeBackupPrivilege). [{0}]", resultMsg);
                }

                debugPriviligue = SYTAREX.BootStrapperUX.Foundation.Utils.SetPrivilegeStatus(currentProccessId, SE_DEBUG, out resultMsg);
                if (!debugPriviligue)
                {
                    message += string.Format("\nDebug programs (SeDebugPrivilege). [{0}]", resultMsg);
                }

                securityPriviligue = SYTAREX.BootStrapperUX.Foundation.Utils.SetPrivilegeStatus(currentProccessId, SE_SECURITY, out resultMsg);
                if (!securityPriviligue)
                {
                    message += string.Format("\nManage auditing and security log (SeSecurityPrivilege). [{0}]", resultMsg);

                }
                // All three privileges must succeed for true. The error dialog has only OK, so
                // after it the method falls through to the Quit below.
                if (!backupFilePriviligue || !debugPriviligue || !securityPriviligue)
                {
                    ShowMsgBox(message, "SYTAREX Installer", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                // An exception from the privilege calls is the only case the user can override and
                // continue.
                resultMsg = string.Format("Cannot get privilege status to install SQL Server.\n{0}\nDo you want to continue?", ex.Message);
                if (this.ShowMsgBox(resultMsg, "SYTAREX Installer", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    return true;
                }

            }

            SytarexBootStrapperUX.Model.Engine.Quit(-30);//GENERIC_ERROR_EXPECTED_FAILURE
            return false;
        }

        /// <summary>
        /// Clearing first means a switch set on an earlier pass does not survive unless
        /// UpdateBundleVariables sets it again.
        /// </summary>
        private void UpdateInstallVariableFromPackageFlag()
        {
            //setting variables for modules are not or selected to be installed
            this.ClearAllInstallationVariables();

            this.UpdateBundleVariables();
        }

        /// <summary>
        /// Resets NeedInstall on every package, then, for a new installation only, marks the
        /// packages of one feature list. That list is full, or client-only, or custom when neither
        /// of the first two is selected. For anything other than a new installation every flag is
        /// left false.
        /// </summary>
        private void UpdateIncludeInInstallationFlag()
        {
            foreach (InstallationModuleData module in this.installationPackages.Values)
            {
                module.NeedInstall = false;
            }

            if (this.newInstallation)
            {
                if (this.selectFullInstalltion)
                {
                    foreach (InstallFeatureData fullInstallFeature in this.FullInstallationFeatures)
                    {
                        this.UpdateIncludeInInstallationFlag(fullInstallFeature.FeatureId);
                    }
                }
                else if (this.selectClientOnlyInstalltion)
                {
                    foreach (InstallFeatureData clientInstallFeature in this.ClientOnlyInstallationFeatures)
                    {
                        this.UpdateIncludeInInstallationFlag(clientInstallFeature.FeatureId);
                    }
                }
                else
                {
                    foreach (InstallFeatureData custInst in this.CustomInstallationFeatures)
                    {
                        this.UpdateIncludeInInstallationFlag(custInst.FeatureId);
                    }
                }

            }
        }

        /// <summary>
        /// Maps one feature id to its packages by bundle package id and sets NeedInstall on each
        /// one present in installationPackages. Package ids missing from the dictionary are skipped
        /// silently, and an unlisted feature id changes nothing. Several cases pick packages by
        /// is64BitsOperatingSystem.
        /// </summary>
        private void UpdateIncludeInInstallationFlag(InstallFeatureData.FeatureIds featureIds)
        {
            InstallationModuleData data = null;

            switch (featureIds)
            {
                case InstallFeatureData.FeatureIds.ICC2012Client:
                    if (this.installationPackages.TryGetValue("SYTAREX2012Client", out data))
                    {
                        data.NeedInstall = true;
                    }

                    break;
                // The server feature marks both the server package and its host package.
                case InstallFeatureData.FeatureIds.ICC2012Server:
                    {
                        if (this.installationPackages.TryGetValue("SYTAREX2012Server", out data))
                        {
                            data.NeedInstall = true;
                        }

                        if (this.installationPackages.TryGetValue("SYTAREX2012ServerHost", out data))
                        {
                            data.NeedInstall = true;
                        }

                        break;
                    }
                case InstallFeatureData.FeatureIds.SQLServerExpress:
                    // Only one SQL Express package is chosen, by OS bitness. ShowSqlPassword is
                    // raised afterwards in both cases so bindings re-read it.
                    if (this.is64BitsOperatingSystem)
                    {
                        if (this.installationPackages.TryGetValue("SQLEXPR32X64", out data))
                        {
                            data.NeedInstall = true;
                        }
                    }
                    else
                    {
                        if (this.installationPackages.TryGetValue("SQLEXPR32X86", out data))
                        {
                            data.NeedInstall = true;
                        }
                    }

                    OnPropertyChanged("ShowSqlPassword");
                    break;
                case InstallFeatureData.FeatureIds.SQLServerLocalDB:
                    // The CLR types and shared management objects packages are the X86 ones on
                    // both bitnesses; only the LocalDB package switches between X64 and X86.
                    if (this.is64BitsOperatingSystem)
                    {
                        if (this.installationPackages.TryGetValue("SQLSrvr2012ClrTypesX86", out data))
                        {
                            data.NeedInstall = true;
                        }

                        if (this.installationPackages.TryGetValue("SQLSrvr2012SharedManagementObjectsX86", out data))
                        {
                            data.NeedInstall = true;
                        }

                        if (this.installationPackages.TryGetValue("SQLLocalDBX64", out data))
                        {
                            data.NeedInstall = true;
                        }
                    }
                    else
                    {
                        if (this.installationPackages.TryGetValue("SQLSrvr2012ClrTypesX86", out data))
                        {
                            data.NeedInstall = true;
                        }

                        if (this.installationPackages.TryGetValue("SQLSrvr2012SharedManagementObjectsX86", out data))
                        {
                            data.NeedInstall = true;
                        }

                        if (this.installationPackages.TryGetValue("SQLLocalDBX86", out data))
                        {
                            data.NeedInstall = true;
                        }
                    }

                    OnPropertyChanged("ShowSqlPassword");
                    break;
                case InstallFeatureData.FeatureIds.ICC2012OPCServer:
                    {
                        if (this.installationPackages.TryGetValue("SYTAREX2012OPCServer", out data))
                        {
                            data.NeedInstall = true;
                        }

                        // On 64-bit Windows, the 2010 and 2015 runtimes are marked in both x64 and
                        // x86 form alongside OPCCoreX86. On 32-bit Windows only the x86 runtimes
                        // are marked.
                        if (this.is64BitsOperatingSystem)
                        {
                            if (this.installationPackages.TryGetValue("OPCCoreX86", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX64_2015", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX86_2015", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX64_2010", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX86_2010", out data))
                            {
                                data.NeedInstall = true;
                            }
                        }
                        else
                        {
                            if (this.installationPackages.TryGetValue("OPCCoreX86", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX86_2010", out data))
                            {
                                data.NeedInstall = true;
                            }

                            if (this.installationPackages.TryGetValue("VCRedistX86_2015", out data))
                            {
                                data.NeedInstall = true;
                            }
                        }

                        break;
                    }
                case InstallFeatureData.FeatureIds.SELDELIA:
                    {
                        // This is read before the lookup. IISVersion returns 0 when IIS is absent,
                        // so a machine without IIS counts as older than 6.
                        int iisVersion = this.IISVersion();
                        if (this.installationPackages.TryGetValue("SELDELIA", out data))
                        {
                            bool iisExpressIncluded = false;
                            InstallFeatureData iisComponentFeature = null;
                            // The SELDELIA entry of the Custom list decides inclusion.
                            // iisExpressIncluded is true only when that entry exists and its
                            // IncludeInInstall is set.
                            foreach (InstallFeatureData feature in this.installationType["Custom"])
                            {
                                if (feature.FeatureId == InstallFeatureData.FeatureIds.SELDELIA)
                                {
                                    iisComponentFeature = feature;
                                    break;
                                }
                            }
                            if (iisComponentFeature!=null && iisComponentFeature.IncludeInInstall)
                            {
                                iisExpressIncluded = true;
                            }
                            data.NeedInstall = true;
                            // Example: SELDELIA is included in Custom and IIS is absent (0) or at
                            // major version 5. Then the IISExpress package is marked, and if the
                            // IISExpress custom feature was not yet included it is switched on and
                            // the notice is shown. A later call finds it already included and
                            // shows no notice. With IIS 7 only SELDELIA is marked.
                            if ((iisVersion < 6) && iisExpressIncluded)
                            {
                                // TryGetValue sets data to null when IISExpress is absent, and the
                                // null check below relies on that.
                                this.installationPackages.TryGetValue("IISExpress", out data);
                                if (data != null)
                                {
                                    iisComponentFeature = null; 
                                    foreach (InstallFeatureData feature in this.installationType["Custom"])
                                    {
                                        if (feature.FeatureId == InstallFeatureData.FeatureIds.IISExpress)
                                        {
                                            iisComponentFeature = feature;
                                            break;
                                        }
                                    }
                                    if (iisComponentFeature!=null && iisComponentFeature.IncludeInInstall!=true)
                                    {
                                        iisComponentFeature.IncludeInInstall = true;
                                        ShowMsgBox("IIS 6 or newer is not installed.\nIIS Express will be installed!", "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                    

                                    data.NeedInstall = true;
                                }
                            }
                        }
                        break;
                    }
                case InstallFeatureData.FeatureIds.IISExpress:
                    {
                        if (this.installationPackages.TryGetValue("IISExpress", out data))
                        {
                            data.NeedInstall = true;
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the IIS major version from HKLM\Software\Microsoft\InetStp and caches it in
        /// iisVersion after the first successful read. A missing key, a missing MajorVersion or
        /// MinorVersion (defaulted to -1), or a value whose cast throws all give 0. In those cases
        /// the cache stays empty, so the registry is read again on the next call.
        /// </summary>
        private int IISVersion()
        {
            if (this.iisVersion != null)
            {
                return this.iisVersion.Major;
            }

            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp", false))
                {
                    if (key != null)
                    {
                        // The (int) cast needs a DWORD value; any other type throws, and the empty
                        // catch swallows it.
                        int majorVersion = (int)key.GetValue("MajorVersion", -1);
                        int minorVersion = (int)key.GetValue("MinorVersion", -1);
                        if (majorVersion != -1 && minorVersion != -1)
                        {
                            this.iisVersion = new System.Version(majorVersion, minorVersion);
                        }
                    }
                }
            }
            catch
            {
            }

            if (this.iisVersion != null)
            {
                return this.iisVersion.Major;
            }

            return 0;
        }

        /// <summary>
        /// A plain handle holder that raises no change notification.
        /// </summary>
        public IntPtr ViewHwnd
        {
            get
            {
                return this.viewHwnd;
            }

            set
            {
                this.viewHwnd = value;
            }
        }

        /// <summary>
        /// Removal profile: per-machine on, only InstallSytarexFeatures enabled, and every
        /// prerequisite switch off.
        /// </summary>
        private void SetRemoveInstallationVariables()
        {
            SytarexBootStrapperUX.SetNumericVariable("InstallPerUser", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallPerMachine", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 0L);
        }

        /// <summary>
        /// Every switch on, per-machine; the Welcome removal path calls this before planning an
        /// uninstall.
        /// </summary>
        private void SetAllInstallationVariables()
        {
            SytarexBootStrapperUX.SetNumericVariable("InstallPerUser", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallPerMachine", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 1L);
        }

        /// <summary>
        /// Unlike the other two setters, this one flips scope to per-user (InstallPerUser 1,
        /// InstallPerMachine 0) while turning every feature off. The repair path afterwards sets
        /// only InstallSytarexFeatures back to 1, so the per-user scope remains.
        /// </summary>
        private void ClearAllInstallationVariables()
        {
            SytarexBootStrapperUX.SetNumericVariable("InstallPerUser", 1L);
            SytarexBootStrapperUX.SetNumericVariable("InstallPerMachine", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 0L);
            SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 0L);
        }



        /// <summary>
        /// GetVersionEx fills the struct passed by ref. Under the Windows API the caller must set
        /// the struct's size field before the call, or the call fails.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX osVersionInfo);

        /* The GetSystemMetrics function retrieves various system metrics and configuration settings. 
         * System metrics are the dimensions of various Windows display elements, in pixels. Metrics also specify 
         * various behaviors of the system. Use this function to retrieve information about the system and its configuration. 
         * http://msdn.microsoft.com/en-us/library/windows/desktop/ms724385.aspx (visited on march 29th 2013)
         */
        [DllImport("user32")]
        public static extern int GetSystemMetrics(int nIndex);

        /// <summary>
        /// These values match the Windows SDK definitions: product type codes for
        /// OSVERSIONINFOEX.wProductType, bit flags for wSuiteMask, and the SM_SERVERR2 index for
        /// GetSystemMetrics.
        /// </summary>
        private const int VER_NT_WORKSTATION = 1;
        private const int VER_NT_DOMAIN_CONTROLLER = 2;
        private const int VER_NT_SERVER = 3;
        private const int VER_SUITE_SMALLBUSINESS = 1;
        private const int VER_SUITE_ENTERPRISE = 2;
        private const int VER_SUITE_TERMINAL = 16;
        private const int VER_SUITE_DATACENTER = 128;
        private const int VER_SUITE_SINGLEUSERTS = 256;
        private const int VER_SUITE_PERSONAL = 512;
        private const int VER_SUITE_BLADE = 1024;
        private const int SM_SERVERR2 = 89;



        /// <summary>
        /// One SeqStepData per wizard page. StepNext sets CompleteSuccess on the welcome, options
        /// and preview steps as those pages are left.
        /// </summary>
        private SeqStepData welcomeStep;
        private XpsDocument licenseAgreementDocument;
        private SeqStepData licenseStep;
        private SeqStepData optionsStep;
        private SeqStepData previewInstallationStep;
        private SeqStepData preInstallationStep;
        private SeqStepData installationStep;
        private SeqStepData completeInstallationStep;
        private double installationProgress;

        private int msiProgressBarDuration;

        private double msiProgress;
        
        private bool restartRequired;

        private bool restartNow;

        private bool restartLater;
        
        private DelegateCommand launchApplicationCommand;

        private bool showLaunchApplication;

        private DelegateCommand showReleaseNotesCommand;

        private bool showReleaseNotes;
        private string displayImage;

        private IntPtr hwnd;

        private XpsDocument releaseNotesDocument;
        private bool? elevated;
        private Thread waitForElevationThread;
        private bool selectClientOnlyInstalltion;
        private bool selectCustomInstalltion ;  
        private bool forceInstallAsAdministartor;

        private bool downgrade;

        private bool undetermindProgress;

        /// <summary>
        /// Cache for IISVersion; it stays null until a read of both registry values succeeds.
        /// </summary>
        private System.Version iisVersion;

        private bool showAcceptButton;

        private DelegateCommand acceptCommand;

        private bool showCancelButton;

        private DelegateCommand cancelCommand;

        private bool showFinishButton;

        private DelegateCommand finishCommand;

        private LaunchAction plannedAction;

        private int overallProgrss;

        private int cacheProgrss;

        private int totalPackages;

        private int detectedPackages;

        private WelcomeViewModel welcomeViewModel;
        private bool newInstallation;
        private bool canRepairInstallation;
        private bool repairInstallation;
        private bool canRemoveInstallation;
        private bool removeInstallation;
        private bool upgrade;
        private DispatcherTimer imageChangeTimer;
        private bool forceClickNext;

        private bool installed;

        private DelegateCommand rebootCommand;

        private bool operatingSystemNotCompatible;

        private string operatingSystemFreindlyName;

        private int operatingsystemServicePack;

        /// <summary>
        /// Chooses between x64 and x86 packages in UpdateIncludeInInstallationFlag. When it is
        /// false, VerifyOpcRequirements returns null at once.
        /// </summary>
        private bool is64BitsOperatingSystem;

        /// <summary>
        /// Only the existence of web.config under inetpub\wwwroot\iccpro on the Windows drive
        /// decides the result. For example, Windows in C:\Windows gives
        /// C:\inetpub\wwwroot\iccpro\web.config. The nested Path.Combine calls join two parts at a
        /// time.
        /// </summary>
        private bool isSeldeLiaSiteInstalled()
        {
            if (File.Exists(Path.Combine(Path.Combine(Path.Combine(Path.Combine(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows)), "inetpub"), "wwwroot"), "iccpro"), "web.config")))
            {
                return true;
            }
            return false;
        }
    }
}
