/*
 * Partial view-model state behind the installer's progress, completion and elevation screens.
 * Computed getters turn the current feature selection and the OS bitness into lists of
 * installation packages: product components, then prerequisites. The setters raise change
 * notifications for the bound UI. The completion page can launch the installed application or show
 * release notes loaded from an embedded XPS resource. RequestAdminPreveleges asks the bootstrapper
 * engine to elevate. It then pumps the dispatcher while a background thread polls the engine
 * variable WixBundleElevated, and that thread sets the shared `elevated` flag the UI loop waits
 * on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps.Packaging;
using System.Diagnostics;
using Microsoft.Tools.WindowsInstallerXml.UX;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Threading;
using System.Threading;
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;
using System.IO;
using System.Reflection;

namespace SYTAREX.BootStrapperUX
{
    public partial class InstallViewModel : PropertyNotifyBase
    {
        /// <summary>
        /// True when the client-only option is selected. For a custom selection it is true unless a
        /// server-side feature is included. For example, a custom set of Client plus SELDELIA gives
        /// true, and adding SQLServerLocalDB gives false.
        /// </summary>
        public bool InstallConfigurationClientOnly
        {
            get
            {
                if (selectClientOnlyInstalltion == true) return true;
                // Custom path: any included server, SQL Express, LocalDB or OPC server feature
                // makes the result false. Other feature ids, such as SELDELIA, OPCCore or
                // IISExpress, do not affect it.
                if (selectCustomInstalltion == true)
                {
                    var data = GetCustomFeatures();
                    // No custom feature list counts as not client-only, while an empty list leaves
                    // clientOnly at true.
                    if (data == null) return false;
                    bool clientOnly = true;
                    foreach (var d in data)
                    {
                        if (d.IncludeInInstall == true)
                        {
                            if (d.FeatureId == InstallFeatureData.FeatureIds.ICC2012Server ||
                                d.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress ||
                                d.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB ||
                                d.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                            {
                                clientOnly = false;
                            }
                        }
                    }
                    return clientOnly;
                }
                // Neither client-only nor custom is selected.
                return false;
            }
        }

        /// <summary>
        /// These configuration properties are computed getters without setters, so the UI sees a
        /// selection change only when this raises the notifications explicitly. ShowSqlPassword
        /// also depends on the selection.
        /// </summary>
        public void RefreshInstallationConfiguration()
        {
            OnPropertyChanged("InstallConfigurationFull");
            OnPropertyChanged("InstallConfigurationClientOnly");
            OnPropertyChanged("InstallConfigurationClientServerOnly");
            OnPropertyChanged("InstallConfigurationClientServerOpc");
            OnPropertyChanged("InstallConfigurationClientServerDB");
            OnPropertyChanged("ShowSqlPassword");
        }


        /// <summary>
        /// Builds a new list on each read, in a fixed order: client, server, OPC server, SELDELIA.
        /// A key missing from installationPackages is skipped without error.
        /// </summary>
        public List<InstallationModuleData> IccComponents
        {
            get
            {
                List<InstallationModuleData> components = new List<InstallationModuleData>();
                InstallationModuleData d;

                // The client package is added whenever it exists, independent of any feature
                // selection.
                if(installationPackages.TryGetValue("SYTAREX2012Client", out d) == true)
                {
                    components.Add(d);
                }

                var server = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012Server);
                if (server != null && server.IncludeInInstall == true)
                {
                    if (installationPackages.TryGetValue("SYTAREX2012Server", out d) == true)
                    {
                        components.Add(d);
                    }
                }

                var opc = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012OPCServer);
                if (opc != null && opc.IncludeInInstall == true)
                {
                    if (installationPackages.TryGetValue("SYTAREX2012OPCServer", out d) == true)
                    {
                        components.Add(d);
                    }
                }

                var web = GetFeatureData(InstallFeatureData.FeatureIds.SELDELIA);
                if (web != null && web.IncludeInInstall == true)
                {
                    if (installationPackages.TryGetValue("SELDELIA", out d) == true)
                    {
                        components.Add(d);
                    }
                }

                return components;
            }
        }

        /// <summary>
        /// Builds the prerequisite package list on each read from the included features and the OS
        /// bitness. For example, a 64-bit OS with only the OPC server included yields
        /// VCRedistX86_2010, VCRedistX64_2010, VCRedistX86_2015, VCRedistX64_2015 and OPCCoreX64,
        /// in that order, when all keys are present.
        /// </summary>
        public List<InstallationModuleData> PrerequisitesComponents
        {
            get
            {
                List<InstallationModuleData> components = new List<InstallationModuleData>();
                InstallationModuleData d;

                var express = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerExpress);
                if (express != null && express.IncludeInInstall == true)
                {
                    // Only one SQL Express package is chosen: the x64 key on a 64-bit OS,
                    // otherwise the x86 key.
                    if (is64BitsOperatingSystem)
                    {
                        if (installationPackages.TryGetValue("SQLEXPR32X64", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                    else if(installationPackages.TryGetValue("SQLEXPR32X86", out d) == true)
                    {
                        components.Add(d);
                    }
                }

                var localDB = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerLocalDB);
                if (localDB != null && localDB.IncludeInInstall == true)
                {
                    // LocalDB uses the bitness-specific engine package, but both branches add the
                    // x86 CLR types and x86 shared management objects packages.
                    if (is64BitsOperatingSystem)
                    {
                        if (installationPackages.TryGetValue("SQLLocalDBX64", out d) == true)
                        {
                            components.Add(d);
                        }
                        if (installationPackages.TryGetValue("SQLSrvr2012ClrTypesX86", out d) == true)
                        {
                            components.Add(d);
                        }
                        if (installationPackages.TryGetValue("SQLSrvr2012SharedManagementObjectsX86", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                    else
                    {
                        if (installationPackages.TryGetValue("SQLLocalDBX86", out d) == true)
                        {
                            components.Add(d);
                        }
                        if (installationPackages.TryGetValue("SQLSrvr2012ClrTypesX86", out d) == true)
                        {
                            components.Add(d);
                        }
                        if (installationPackages.TryGetValue("SQLSrvr2012SharedManagementObjectsX86", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                }


                // The x86 runtimes are added on every OS; the x64 runtimes are added only on a
                // 64-bit OS.
                var opcServer = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012OPCServer);
                if (opcServer != null && opcServer.IncludeInInstall == true)
                {
                    if (installationPackages.TryGetValue("VCRedistX86_2010", out d) == true)
                    {
                        components.Add(d);
                    }
                    if (is64BitsOperatingSystem)
                    {
                        if (installationPackages.TryGetValue("VCRedistX64_2010", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                    if (installationPackages.TryGetValue("VCRedistX86_2015", out d) == true)
                    {
                        components.Add(d);
                    }
                    if (is64BitsOperatingSystem)
                    {
                        if (installationPackages.TryGetValue("VCRedistX64_2015", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                }

                // The OPC core package comes after the runtimes in the list, and exactly one
                // bitness variant is chosen.
                var opc = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012OPCServer);
                if (opc != null && opc.IncludeInInstall == true)
                {
                    if (is64BitsOperatingSystem)
                    {
                        if (installationPackages.TryGetValue("OPCCoreX64", out d) == true)
                        {
                            components.Add(d);
                        }
                    }
                    else if (installationPackages.TryGetValue("OPCCoreX86", out d) == true)
                    {
                        components.Add(d);
                    }
                }

                return components;
            }
        }

        public string CurrentInstallingPackage
        {
            get { return currentInstallingPackage; }
            set
            {
                if (currentInstallingPackage != value)
                {
                    currentInstallingPackage = value;
                    OnPropertyChanged("CurrentInstallingPackage");
                }
            }
        }

        public string CurrentInstallingPackageDetails
        {
            get { return currentInstallingPackageDetails; }
            set
            {
                if (currentInstallingPackageDetails != value)
                {
                    currentInstallingPackageDetails = value;
                    OnPropertyChanged("CurrentInstallingPackageDetails");
                }
            }
        }

        public double InstallationProgress
        {
            get { return installationProgress; }
            set
            {
                if (installationProgress != value)
                {
                    installationProgress = value;
                    OnPropertyChanged("InstallationProgress");
                }
            }
        }

        public string CompleteInstallationText
        {
            get { return completeInstallationText; }
            set
            {
                if (completeInstallationText != value)
                {
                    completeInstallationText = value;
                    OnPropertyChanged("CompleteInstallationText");
                }
            }
        }

        /// <summary>
        /// Setting this to true also selects restart-now and hides the release notes and launch
        /// buttons. Setting it to false leaves those three properties as they were.
        /// </summary>
        public bool RestartRequired
        {
            get { return restartRequired; }
            set
            {
                if (restartRequired != value)
                {
                    restartRequired = value;
                    if (value == true)
                    {
                        RestartNow = true;
                        ShowReleaseNotesButton = false;
                        ShowLaunchApplication = false;
                    }
                    OnPropertyChanged("RestartRequired");
                }
            }
        }

        public bool RestartNow 
        {
            get { return restartNow; }
            set
            {
                if (restartNow != value)
                {
                    restartNow = value;
                    OnPropertyChanged("RestartNow");
                }
            }
        }

        public bool RestartLater 
        {
            get { return restartLater; }
            set
            {
                if (restartLater != value)
                {
                    restartLater = value;
                    OnPropertyChanged("RestartLater");
                }
            }
        }

        /// <summary>
        /// Created lazily on first read and then reused; assignments are ignored.
        /// </summary>
        public DelegateCommand LaunchApplicationCommand
        {
            get 
            {
                if (launchApplicationCommand == null)
                {
                    launchApplicationCommand = new DelegateCommand(LaunchApplication);
                }
                return launchApplicationCommand;
            }
            set
            {
                //nop               
            }
        }

        /// <summary>
        /// Starts the installed executable, then quits the engine with exit code 0.
        /// </summary>
        private void LaunchApplication()
        {
            string path = string.Empty;
            try
            {

                if (is64BitsOperatingSystem == true)
                {
                    // A client-only install not forced to run as administrator lives under the
                    // per-user local application data folder. Every other install lives under the
                    // machine program files folder.
                    if (selectClientOnlyInstalltion == true && forceInstallAsAdministartor == false)
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ICC PRO\ICC.exe");
                    }
                    else
                    {
                        // On a 64-bit OS the application is placed under the 32-bit program files
                        // folder.
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"ICC PRO\ICC.exe");
                    }
                }
                else
                {
                    if (selectClientOnlyInstalltion == true && forceInstallAsAdministartor == false)
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"ICC PRO\ICC.exe");
                    }
                    else
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"ICC PRO\ICC.exe");
                    }
                }
                // If the start throws, Quit is not reached and the installer stays open showing
                // the path and error message.
                Process.Start(path);
                SytarexBootStrapperUX.Model.Engine.Quit(0);
            }
            catch (Exception ex)
            {
                ShowMsgBox(string.Format("Cannot start ICC PRO\n{0}\n{1}", path, ex.Message), "ICC Installer",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public bool ShowLaunchApplication
        {
            get { return showLaunchApplication; }
            set
            {
                if (showLaunchApplication != value)
                {
                    showLaunchApplication = value;
                    OnPropertyChanged("ShowLaunchApplication");
                }
            }
        }

        /// <summary>
        /// Created lazily like LaunchApplicationCommand; assignments are ignored.
        /// </summary>
        public DelegateCommand ShowReleaseNotesCommand
        {
            get
            {
                if (showReleaseNotesCommand == null)
                {
                    showReleaseNotesCommand = new DelegateCommand(ViewReleaseNotes);
                }
                return showReleaseNotesCommand;
            }
            set
            {
                //nop               
            }
        }
        /// <summary>
        /// Raises the notification on every set, even when the value does not change.
        /// </summary>
        public bool ShowReleaseNotes
        {
            get { return showReleaseNotes; }
            set
            {
                showReleaseNotes = value;
                OnPropertyChanged("ShowReleaseNotes");
            }
        }
        private void ViewReleaseNotes()
        {
            ShowReleaseNotes = true;
        }

        public bool ShowReleaseNotesButton
        {
            get
            {
                return showReleaseNotesButton;
            }
            set
            {
                if (showReleaseNotesButton != value)
                {
                    showReleaseNotesButton = value;
                    OnPropertyChanged("ShowReleaseNotesButton");
                }
            }
        }
        public string DisplayImage
        {
            get { return displayImage; }
            set
            {
                if (displayImage != value)
                {
                    displayImage = value;
                    OnPropertyChanged("DisplayImage");
                }
            }
        }

        /// <summary>
        /// Fills the image rotation with 14 relative paths that alternate between irr and app
        /// images. app2 and app4 appear twice, so their slots come up twice per cycle.
        /// </summary>
        private void FillInstallationImages()
        {
            List<string> images = new List<string>();
            images.Add(@"Publication\irr1.png");
            images.Add(@"Publication\app1.png");
            images.Add(@"Publication\irr2.png");
            images.Add(@"Publication\app2.png");
            images.Add(@"Publication\irr3.png");
            images.Add(@"Publication\app3.png");
            images.Add(@"Publication\irr4.png");
            images.Add(@"Publication\app4.png");
            images.Add(@"Publication\irr5.png");
            images.Add(@"Publication\app5.png");
            images.Add(@"Publication\irr6.png");
            images.Add(@"Publication\app2.png");
            images.Add(@"Publication\irr7.png");
            images.Add(@"Publication\app4.png");

            this.imagesToDisplay = images;
        }

        /// <summary>
        /// Loaded lazily and cached once it succeeds. After a failure the field stays null, so the
        /// next read tries the load again.
        /// </summary>
        public XpsDocument ReleaseNotesDocument
        {
            get
            {
                if (releaseNotesDocument == null)
                {
                    Stream releaseNotesStream = null;
                    try
                    {
                        releaseNotesStream = GetType().Assembly.GetManifestResourceStream("ICC.BootStrapperUX.Docs.English.ICC PRO ReleaseNotes.xps");
                        // The package wraps the resource stream, so the stream must stay open for
                        // as long as the document is in use.
                        var package = System.IO.Packaging.Package.Open(releaseNotesStream);
                        if (package != null)
                        {
                            // GetFixedDocumentSequence reads the parts through the PackageStore under the document's URI.
                            var uri = new Uri("memorystream://ReleaseNotes.xps");
                            System.IO.Packaging.PackageStore.AddPackage(uri, package);
                            releaseNotesDocument = new XpsDocument(package, System.IO.Packaging.CompressionOption.Maximum, uri.AbsoluteUri);
                        }
                    }
                    catch (Exception)
                    {
                        // On any exception while loading, the stream is closed and the getter
                        // returns null instead of throwing.
                        if (releaseNotesStream != null)
                        {
                            releaseNotesStream.Close();
                            releaseNotesStream.Dispose();
                        }
                    }
                }
                return releaseNotesDocument;
            }
        }

        /// <summary>
        /// Runs a nested dispatcher loop until the queued Background-priority ExitFrame callback
        /// runs. Work already queued at higher priority, such as input and rendering, is processed
        /// first, which keeps the window responsive inside a blocking loop.
        /// </summary>
        public void DoEvents()
        {
            DispatcherFrame f = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), f);
            Dispatcher.PushFrame(f);
        }

        /// <summary>
        /// Ends the nested loop that DoEvents pushed by clearing the frame's Continue flag.
        /// </summary>
        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        #region Structures

        /// <summary>
        /// Declared in this order, the members take the values 0 to 7, from None through Summary.
        /// </summary>
        public enum InstallSequence
        {
            None,
            Welcome,
            License,
            Options,
            Preview,
            PreInstallation,
            Install,
            Summary
        }

        /// <summary>
        /// Sequential layout keeps the fields in the declared order for marshalling to native code.
        /// szCSDVersion is marshalled as an inline fixed buffer of 128 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize;
            public int dwMajorVersion;
            public int dwMinorVersion;
            public int dwBuildNumber;
            public int dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor;
            public short wServicePackMinor;
            public short wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        #endregion

        #region Administrative Elevation Assistance Functions

        /// <summary>
        /// Blocks the calling UI thread until `elevated` has a value, returning that value. The
        /// nested dispatcher pumping keeps the window responsive while it waits.
        /// </summary>
        private bool RequestAdminPreveleges()
        {             
            
            // The flag is cleared before the poll thread starts, so a value left over from an
            // earlier request cannot end the wait loop immediately.
            elevated = null;
            waitForElevationThread = null;

            // Next is disabled while the elevation request is pending.
            canStepNext = false;
            RaiseCanStepNext();

            // viewHwnd is passed to the engine as the window handle for the elevation request.
            SytarexBootStrapperUX.Model.Engine.Elevate(viewHwnd);

            waitForElevationThread = new Thread(CheckElevationThread);
            waitForElevationThread.Start();
            
            // The UI thread polls every 50 ms and pumps the dispatcher between polls. The only
            // value set in this code is true, from CheckElevationThread.
            while (elevated.HasValue == false)
            {
                Thread.Sleep(50);
                DoEvents();
            }

            return elevated.Value;
        }

        /// <summary>
        /// Thread that is checking if elevation has been granted
        /// </summary>
        private void CheckElevationThread()
        {
            // Polls the engine every 50 ms on a background thread until elevation is reported or
            // the user cancels.
            while (true)
            {
                //--- if cancel was pressede quit the program
                if (this.Canceled == true)
                {
                    // Cancellation ends the installer through the engine with exit code -5.
                    SytarexBootStrapperUX.Model.Engine.Quit(-5);
                    return;
                }

                long elevatedVariable = SytarexBootStrapperUX.GetNumericVariable("WixBundleElevated");
                if (elevatedVariable != 0)
                {
                    // Refresh runs before the flag is set, so it finishes before
                    // RequestAdminPreveleges returns. It runs on this background thread, not the
                    // UI thread.
                    Bootstrapper_Elevated();
                    elevated = true;
                    break;
                }
                Thread.Sleep(50);
            }
        }

        private void Bootstrapper_Elevated()
        {
            Refresh();
        }

        #endregion

        public string CurrentPackage { get; set; }

        /// <summary>
        /// Raises the notification on every set.
        /// </summary>
        public bool UndetermindProgress
        {
            get { return undetermindProgress; }
            set
            {
                undetermindProgress = value;
                OnPropertyChanged("UndetermindProgress");
            }
        }

        /// <summary>
        /// Raises the notification on every set.
        /// </summary>
        public bool ShowOverallProgress
        {
            get { return showOverallProgress; }
            set
            {
                showOverallProgress = value;
                OnPropertyChanged("ShowOverallProgress");
            }
        }

        public MainWindow MainWindow { get; set; }

        public bool SilentInstall { get; internal set; }

        /// <summary>
        /// Each assignment is also written to the engine string variable SQLPassword, with no check
        /// for an unchanged value.
        /// </summary>
        public string SqlServerPassword
        {
            get { return sqlServerPassword; }
            set
            {
                sqlServerPassword = value;
                SytarexBootStrapperUX.SetStringVariable("SQLPassword", value);
            }
        }

        /// <summary>
        /// Hidden for client-only installs and when the engine reports SYTAREX_WATERCONTROLInstalled as
        /// 1. Otherwise shown only when SQL Express is included; LocalDB alone does not show it.
        /// Reads the engine variable on every access.
        /// </summary>
        public bool ShowSqlPassword
        {
            get
            {
                // The client-only check comes first, so the engine variable is not read for
                // client-only installs.
                if (SelectClientOnlyInstallation == true) return false;
                if (SytarexBootStrapperUX.GetNumericVariable("SYTAREX_WATERCONTROLInstalled") == 1) return false;
                var srvr = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerExpress);
                if (srvr != null && srvr.IncludeInInstall == true) return true;
                return false;
            }
        }
        public bool NeedStoreSQLPassword { get; private set; } = false;
    }
}
