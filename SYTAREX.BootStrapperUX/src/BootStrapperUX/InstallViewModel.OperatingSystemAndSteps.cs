/*
 * Works out which Windows edition, service pack and architecture the machine runs, stops the
 * installer when that system or a pending reboot rules it out, and manages the wizard's step
 * objects and package lookups. UpdateOperatingSystemVersionData fills the friendly name and 64-bit
 * flag from WMI, then the brand and service pack number from Environment and GetVersionEx.
 * CheckOperatingSystemCompatability and the architecture-keyed package properties read those
 * fields, so they must come after it. Each wizard step is created lazily by its Set method and
 * shown by its Activate method, which sets Active and which buttons are visible. The
 * InstallConfiguration properties classify the chosen setup from the selection flags and the
 * Custom feature list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.UX;
using System.ComponentModel;
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Documents;
using System.Security.Principal;
using Microsoft.Win32;
using System.Management;
using System.Security;

namespace SYTAREX.BootStrapperUX
{
    public partial class InstallViewModel : PropertyNotifyBase
    {
        #region PreConditions
        /// <summary>
        /// Maps the brand found by GetOperatingSystemDataUsingEnvironmentData to a pass or a fail,
        /// so that method must run first. A failing brand sets OperatingSystemNotCompatible and a
        /// message naming OperatingSystemFreindlyName. On a fail the user sees a message box and
        /// the engine is asked to quit with -1. Returns true only when the flag read at the end is
        /// false. Example: Windows7 with service pack 0 fails with the Service Pack 1 message, and
        /// with 1 it passes.
        /// </summary>
        private bool CheckOperatingSystemCompatability()
        {
            switch (opertingSystemBrand)
            {
                // An unknown brand fails with a fixed message that leaves out the friendly name.
                case OperatingSystemBrand.Unknown:
                    {
                        OperatingSystemNotCompatible = true;
                        OperatingSystemNotCompatibleFreindlyMessage = "Unknown operating system";
                        break;
                    }
                // These legacy brands fail whatever their service pack.
                case OperatingSystemBrand.XP:
                case OperatingSystemBrand.WindowsServer2003:
                case OperatingSystemBrand.WindowsServer2003R2:
                case OperatingSystemBrand.Win95:
                case OperatingSystemBrand.Win98:
                case OperatingSystemBrand.Win98SE:
                case OperatingSystemBrand.WinME:
                case OperatingSystemBrand.WinNT:
                case OperatingSystemBrand.Win2000:
                    {
                        OperatingSystemNotCompatible = true;
                        // The message inserts the friendly name built by the WMI pass, so it shows
                        // the full caption rather than the brand.
                        OperatingSystemNotCompatibleFreindlyMessage = String.Format("ICC PRO cannot install on the installed operating system ({0})." +
                            "\nICC PRO require Vista, Win-7, Win-8, Windows server 2008/2012 or newer operating system", OperatingSystemFreindlyName);
                        break;
                    }
                // For this brand and the three after it, operatingsystemServicePack is compared
                // with a minimum. Example: Server 2008 at service pack 1 gives 1 < 2, so it fails.
                case OperatingSystemBrand.WindowsServer2008:
                    {
                        if (operatingsystemServicePack < 2)
                        {
                            OperatingSystemNotCompatible = true;
                            OperatingSystemNotCompatibleFreindlyMessage = String.Format("ICC PRO cannot install on the installed operating system ({0})." +
                                "\nICC PRO require Windows Server 2008 with Service Pack 2 or newer operating system", OperatingSystemFreindlyName);
                        }
                        break;
                    }
                case OperatingSystemBrand.Windows7:
                    {
                        if (operatingsystemServicePack < 1)
                        {
                            OperatingSystemNotCompatible = true;
                            OperatingSystemNotCompatibleFreindlyMessage = String.Format("ICC PRO cannot install on the installed operating system ({0})." +
                                "\nICC PRO require Windows 7 with Service Pack 1 or newer operating system", OperatingSystemFreindlyName);
                        }
                        break;
                    }
                case OperatingSystemBrand.WindowsServer2008R2:
                    {
                        if (operatingsystemServicePack < 1)
                        {
                            OperatingSystemNotCompatible = true;
                            OperatingSystemNotCompatibleFreindlyMessage = String.Format("ICC PRO cannot install on the installed operating system ({0})." +
                                "\nICC PRO require Windows Server 2008 R2 with Service Pack 1 or newer operating system", OperatingSystemFreindlyName);
                        }
                        break;
                    }
                case OperatingSystemBrand.Vista:
                    {
                        if (operatingsystemServicePack < 2)
                        {
                            OperatingSystemNotCompatible = true;
                            OperatingSystemNotCompatibleFreindlyMessage = String.Format("ICC PRO cannot install on the installed operating system ({0})." +
                                "\nICC PRO require Windows Vista with Service Pack 2 or newer operating system", OperatingSystemFreindlyName);
                        }
                        break;
                    }
                // The listed supported brands leave the flag and message as they were before this
                // call.
                case OperatingSystemBrand.WindowsServer2012:
                case OperatingSystemBrand.WindowsServer2012R2:
                case OperatingSystemBrand.WindowsServer2016:
                case OperatingSystemBrand.WindowsServer2016OrNewer:
                case OperatingSystemBrand.Windows8:
                case OperatingSystemBrand.Windows10:
                case OperatingSystemBrand.Windows10OrNewer:
                    {
                        //These are fine
                        break;
                    }
                // Any brand not listed above, Windows8_1 among them, lands here. This branch
                // clears the flag and the message, so the brand passes.
                default:
                    {
                        OperatingSystemNotCompatible = false;
                        OperatingSystemNotCompatibleFreindlyMessage = string.Empty;
                        break;
                    }
            }

            // The decision reads the field operatingSystemNotCompatible, not the property assigned
            // in the switch.
            if (operatingSystemNotCompatible)
            {
                ShowMsgBox(operatingSystemNotCompatibleFreindlyMessage, "Installation Failure", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Quit is only requested here; the method still goes on to return false to its
                // caller.
                SytarexBootStrapperUX.Model.Engine.Quit(-1);
            }

            return !operatingSystemNotCompatible;
        }

        /// <summary>
        /// Reports a pending reboot without any UI by checking sources in order. First it reads the
        /// engine's RebootPending numeric variable. Then it opens the HKLM key at Session
        /// Manager\PendingFileRenameOperations read-only. The first source that signals a reboot
        /// returns true and the rest are skipped.
        /// </summary>
        private bool CheckRestartRequiredNoMessageBox()
        {
            // Any nonzero value counts as a pending reboot, not just 1.
            if (SytarexBootStrapperUX.GetNumericVariable("RebootPending") != 0)
            {
                return true;
            }
            // Opened as a subkey path with write access false. A missing key gives null rather
            // than an exception, which the next check turns into false.
            RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\PendingFileRenameOperations", false);
            if (baseKey == null)
            {
                return false;
            }
            // Any value under the key is enough to report a reboot. With no values, its subkeys
            // are checked next.
            if (baseKey.ValueCount > 0)
            {
                return true;
            }

            string[] subKeys = baseKey.GetSubKeyNames();
            if (subKeys == null)
            {
                return false;
            }
            // A key that exists but has no values and no subkeys ends with false.
            if (subKeys.Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows a message box and returns the button the user chose. Null or empty text and
        /// caption become string.Empty first. It uses MainWindow when one exists. Otherwise, or if
        /// the MainWindow call throws, the exception is discarded and the WPF MessageBox is shown
        /// instead, so the user still gets the prompt.
        /// </summary>
        private MessageBoxResult ShowMsgBox(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    text = string.Empty;
                }
                if (string.IsNullOrEmpty(caption))
                {
                    caption = string.Empty;
                }
                // With no MainWindow the try block falls through to the MessageBox.Show call
                // below.
                if (MainWindow != null)
                {
                    return MainWindow.ShowMsgBox(text, caption, button, icon);
                }
            }
            catch
            {

            }

            return MessageBox.Show(text, caption, button, icon);
        }

        /// <summary>
        /// Asks the user to restart when CheckRestartRequiredNoMessageBox reports a pending reboot.
        /// Yes calls SytarexBootStrapperUX.Reboot, and either answer then asks the engine to quit
        /// with -1. The method returns false on every path, including after a quit request.
        /// </summary>
        private bool CheckRestartRequired()
        {   
            if (CheckRestartRequiredNoMessageBox())
            {
                if(ShowMsgBox("Cannot proceed with the installation as a system reboot is required." +
                "\nPlease reboot the system." +
                "\nDo you want to restart now?", "ICC Installation", MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
                {
                    // Reboot is requested before Quit, so a Yes answer makes both calls in that
                    // order.
                    SytarexBootStrapperUX.Reboot();
                }
                SytarexBootStrapperUX.Model.Engine.Quit(-1);
            }

            return false;
        }

        /// <summary>
        /// Raises the change notification only when the new text differs. Setting the same name
        /// twice notifies bindings once.
        /// </summary>
        public string OperatingSystemFreindlyName
        {
            get
            {
                return operatingSystemFreindlyName;
            }
            set
            {
                if (operatingSystemFreindlyName != value)
                {
                    operatingSystemFreindlyName = value;
                    OnPropertyChanged("OperatingSystemFreindlyName");

                }
            }
        }

        /// <summary>
        /// WMI runs first and supplies the friendly name and is64BitsOperatingSystem. The
        /// environment pass then supplies opertingSystemBrand and operatingsystemServicePack. The
        /// WMI method's result is not checked here, so a failed query leaves the friendly name as
        /// it was.
        /// </summary>
        private void UpdateOperatingSystemVersionData()
        {
            GetOperatingSystemDataUsingWMI();
            GetOperatingSystemDataUsingEnvironmentData();
        }

        /// <summary>
        /// Sorts the running system into an OperatingSystemBrand by the major and minor numbers of
        /// Environment.OSVersion. The product type from GetVersionEx tells workstation editions of
        /// a version from server editions. Example: Win32NT at version 6.1 with product type
        /// VER_NT_WORKSTATION gives Windows7, while the same version with any other product type
        /// gives WindowsServer2008R2. Platforms other than Win32Windows and Win32NT leave the brand
        /// as it was.
        /// </summary>
        private void GetOperatingSystemDataUsingEnvironmentData()
        {
            OperatingSystem os = Environment.OSVersion;
            OSVERSIONINFOEX version = new OSVERSIONINFOEX();
            // GetVersionEx needs dwOSVersionInfoSize set to the structure's marshalled size before
            // the call.
            version.dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX));
            byte ProductType = 0;
            // If GetVersionEx fails, ProductType stays 0, and every VER_NT_WORKSTATION comparison
            // below sees 0.
            if(GetVersionEx(ref version))
            {
                ProductType = version.wProductType;
            }
            Version osVersion = os.Version;
            String osName = String.Empty;
            // 95, 98, ME
            if (os.Platform == PlatformID.Win32Windows)
            {
                // Minor 0 is 95, 10 is 98 or 98SE, and 90 is Me. Any other minor falls back to
                // Win95.
                switch (osVersion.Minor)
                {
                    case 0:
                        osName = "95";
                        opertingSystemBrand = OperatingSystemBrand.Win95;
                        break;
                    case 10:
                        if (osVersion.Revision.ToString() == "2222A")
                        {
                            osName = "98SE";
                            opertingSystemBrand = OperatingSystemBrand.Win98SE;
                        }
                        else
                        {
                            osName = "98";
                            opertingSystemBrand = OperatingSystemBrand.Win98;
                        }
                        break;
                    case 90:
                        osName = "Me";
                        opertingSystemBrand = OperatingSystemBrand.WinME;
                        break;
                    default:
                        osName = "95";
                        opertingSystemBrand = OperatingSystemBrand.Win95;
                        break;
                }
            }
            // NT, 2000, XP, 2003
            else if (os.Platform == PlatformID.Win32NT)
            {
                // Major 3 and 4 map to WinNT. Major 5 covers 2000, XP and 2003, major 6 covers
                // Vista through 8.1 and their servers, and major 10 covers Windows 10 and Server
                // 2016. Any other major is treated as Windows 10 or newer, or Server 2016 or
                // newer, by product type.
                switch (osVersion.Major)
                {
                    case 3:
                        osName = "NT 3.51";
                        opertingSystemBrand = OperatingSystemBrand.WinNT;
                        break;
                    case 4:
                        osName = "NT 4.0";
                        opertingSystemBrand = OperatingSystemBrand.WinNT;
                        break;
                    case 5:
                        // Under major 5 only minors 0, 1 and 2 set a brand; any other minor leaves
                        // the brand as it was.
                        if (osVersion.Minor == 0)
                        {
                            osName = "2000";
                            opertingSystemBrand = OperatingSystemBrand.Win2000;
                        }
                        else if (osVersion.Minor == 1)
                        {
                            osName = "XP";
                            opertingSystemBrand = OperatingSystemBrand.XP;
                        }
                        else if (osVersion.Minor == 2)
                        {
                            // Version 5.2 is shared by 64-bit XP and Server 2003, and the product
                            // type separates them. For servers, GetSystemMetrics with SM_SERVERR2
                            // then separates 2003 from 2003 R2.
                            if(ProductType == VER_NT_WORKSTATION)  // it's a desktop product
                            {
                                osName = "XP 64Bits";
                                opertingSystemBrand = OperatingSystemBrand.XP;
                            }
                            else
                            {
                                if (GetSystemMetrics(SM_SERVERR2) == 0)
                                {
                                    osName = "Server 2003";
                                    opertingSystemBrand = OperatingSystemBrand.WindowsServer2003;
                                }
                                else // = SM_SERVERR2 nonzero
                                {
                                    osName = "Server 2003 R2";
                                    opertingSystemBrand = OperatingSystemBrand.WindowsServer2003R2;
                                }
                            }
                            
                        }
                        break;
                    case 6:
                        // Under major 6 each minor pairs a workstation brand with a server brand:
                        // 0 is Vista or 2008, 1 is Windows 7 or 2008 R2, 2 is Windows 8 or 2012,
                        // and 3 is Windows 8.1 or 2012 R2.
                        if (osVersion.Minor == 0)
                        {
                            if(ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Vista";
                                opertingSystemBrand = OperatingSystemBrand.Vista;
                            }
                            else
                            {
                                osName = "Server 2008";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2008;
                            }
                        }
                        else if (osVersion.Minor == 1)
                        {
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 7";
                                opertingSystemBrand = OperatingSystemBrand.Windows7;
                            }
                            else
                            {
                                osName = "Server 2008 R2";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2008R2;
                            }
                        }
                        else if (osVersion.Minor == 2)
                        {
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 8";
                                opertingSystemBrand = OperatingSystemBrand.Windows8;
                            }
                            else
                            {
                                osName = "Server 2012";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2012;
                            }
                        }
                        else if(osVersion.Minor == 3)
                        {
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 8.1";
                                opertingSystemBrand = OperatingSystemBrand.Windows8_1;
                            }
                            else
                            {
                                osName = "Server 2012 R2";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2012R2;
                            }
                        }
                        else
                        {
                            // Minors above 3 under major 6 get the same brands as minor 3.
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 8.1";
                                opertingSystemBrand = OperatingSystemBrand.Windows8_1;
                            }
                            else
                            {
                                osName = "Server 2012 R2";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2012R2;
                            }
                        }
                        break;
                    case 10:
                        // Version 10.0 splits into Windows10 or WindowsServer2016. A nonzero minor
                        // under major 10 maps to the OrNewer brands instead.
                        if (osVersion.Minor == 0)
                        {
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 10";
                                opertingSystemBrand = OperatingSystemBrand.Windows10;
                            }
                            else
                            {
                                osName = "Server 2016";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2016;
                            }
                        }
                        else
                        {
                            if (ProductType == VER_NT_WORKSTATION)
                            {
                                osName = "Windows 10 or Newer";
                                opertingSystemBrand = OperatingSystemBrand.Windows10OrNewer;
                            }
                            else
                            {
                                osName = "Server 2016 or Newer";
                                opertingSystemBrand = OperatingSystemBrand.WindowsServer2016OrNewer;
                            }
                        }
                        break;
                    default:
                        if (ProductType == VER_NT_WORKSTATION)
                        {
                            osName = "Windows 10 or Newer";
                            opertingSystemBrand = OperatingSystemBrand.Windows10OrNewer;
                        }
                        else
                        {
                            osName = "Server 2016 or Newer";
                            opertingSystemBrand = OperatingSystemBrand.WindowsServer2016OrNewer;
                        }
                        break; 
                }
            }

            // including os service pack
            if (osName != "")
            {
                // A non-blank service pack string from GetOSServicePackLegacy is appended after a
                // space. Example: "Windows 7" becomes "Windows 7 Service Pack 1" when the system
                // reports that string.
                osName = osName + GetOSServicePackLegacy();
            }

            // The number that CheckOperatingSystemCompatability compares is Version.MajorRevision,
            // read again from Environment.OSVersion. It is set even when no brand matched.
            operatingsystemServicePack = Environment.OSVersion.Version.MajorRevision;
        }

        /// <summary>
        /// Returns the ServicePack text of Environment.OSVersion with one leading space. It returns
        /// an empty string when that text is null, empty or a single space, so callers can append
        /// the result without checking it.
        /// </summary>
        private string GetOSServicePackLegacy()
        {
            string csdVersion = Environment.OSVersion.ServicePack;
            if ((csdVersion != null) && (csdVersion.ToString() != "") && (csdVersion.ToString() != " "))
            {
                return " " + csdVersion.ToString();
            }
            return "";
        }

        /// <summary>
        /// Builds a friendly name from the Win32_OperatingSystem WMI class. It takes the Caption
        /// with every character other than ASCII letters, digits and spaces removed, adds "Service
        /// Pack N" when ServicePackMajorVersion is not 0, then adds OSArchitecture. Example:
        /// caption "Microsoft® Windows 7 Professional", service pack 1 and architecture "64-bit"
        /// give "Microsoft Windows 7 Professional Service Pack 1 64-bit" and set the 64-bit flag.
        /// The name goes into OperatingSystemFreindlyName, with a true result, only when it is
        /// non-empty.
        /// </summary>
        private bool GetOperatingSystemDataUsingWMI()
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");
            String osVersionName = string.Empty;
            try
            {
                // Each instance rebuilds osVersionName from its own Caption. With several
                // instances, the last one that has a Caption decides the name.
                foreach (ManagementObject mo in mos.Get())
                {
                    //Read OS Name
                    Object obVersionName;
                    obVersionName = mo.GetPropertyValue("Caption");
                    if (obVersionName != null)
                    {
                        // The regex drops symbols such as trademark signs and punctuation, and
                        // Trim then removes the spaces left at either end.
                        string ossource = Regex.Replace(obVersionName.ToString(), "[^A-Za-z0-9 ]", "");
                            osVersionName = ossource.Trim();

                        // The service pack is read only when the cleaned caption is not empty.
                        if (!string.IsNullOrEmpty(osVersionName))
                        {
                            //Read OS Service Pack
                            Object obVersionServicePack = null;
                            try
                            {
                                obVersionServicePack = mo.GetPropertyValue("ServicePackMajorVersion");
                                if (obVersionServicePack != null && (obVersionServicePack.ToString() != "0"))
                                {
                                    osVersionName = osVersionName + " " + "Service Pack " + obVersionServicePack.ToString();
                                }

                            }
                            catch (Exception)
                            {
                                // A failure reading the service pack returns false at once. That
                                // skips the architecture read and leaves
                                // OperatingSystemFreindlyName unchanged.
                                return false;
                            }
                        }

                        Object obOsArchitecture = null;
                        //Read OS Architecture
                        try
                        {
                            // The architecture is appended even when the caption cleaned down to
                            // nothing, so the name can still come out non-empty.
                            obOsArchitecture = mo.GetPropertyValue("OSArchitecture");
                            if (obOsArchitecture != null)
                            {
                                osVersionName = osVersionName + " " + obOsArchitecture.ToString();
                                // Any architecture text containing "64" marks the system as
                                // 64-bit, and that flag picks the X64 or X86 package keys below.
                                // If OSArchitecture is null or cannot be read, the flag keeps its
                                // previous value.
                                if (obOsArchitecture.ToString().Contains("64"))
                                {
                                    is64BitsOperatingSystem = true;
                                }
                                else
                                {
                                    is64BitsOperatingSystem = false;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //Can't get OS Architecture. Nothing to do here
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Mostly very unlikely to get here. this is to capture Win32_OperatingSystem instantiation exceptions
            }

            // Exceptions from the query or the enumeration end up here with whatever name was
            // built so far.
            if (!string.IsNullOrEmpty(osVersionName))
            {
                OperatingSystemFreindlyName = osVersionName;
                return true;
            }

            return false;

        }
        #endregion

        #region Step Management
        /// <summary>
        /// Clears Active on all seven step objects. Each must already exist through its Set method,
        /// or this throws NullReferenceException.
        /// </summary>
        private void DeactivateAllSteps()
        {
            welcomeStep.Active = false;
            licenseStep.Active = false;
            optionsStep.Active = false;
            previewInstallationStep.Active = false;
            preInstallationStep.Active = false;
            installationStep.Active = false;
            completeInstallationStep.Active = false;
        }

        #region WelcomeStep
        /// <summary>
        /// Exposes the step object for binding; it stays null until SetWelcomeStage runs.
        /// </summary>
        public SeqStepData WelcomeStep
        {
            get
            {
                return welcomeStep;
            }
        }

        /// <summary>
        /// Creates the welcome step on the first call only and notifies bindings of the new object.
        /// That first call also disables Next until ActivateWelcomeStep enables it. Later calls
        /// only reset the caption.
        /// </summary>
        private void SetWelcomeStage()
        {
            if (welcomeStep == null)
            {
                welcomeStep = new SeqStepData();
                OnPropertyChanged("WelcomeStep");
                canStepNext = false;
                // canStepNext is a plain field, so RaiseCanStepNext is needed after each change
                // for the UI to query it again.
                RaiseCanStepNext();
            }
            welcomeStep.Caption = "Welcome";
        }

        /// <summary>
        /// Shows the first page with only Cancel and Next visible, and enables Next.
        /// SetWelcomeStage must have run first, since welcomeStep is dereferenced.
        /// </summary>
        private void ActivateWelcomeStep()
        {
            welcomeStep.Active = true;
            ShowAcceptButton = false;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = true;
            canStepNext = true;
            RaiseCanStepNext();
            ShowPreviousButton = false;
        }
        #endregion

        #region LicenseStep
        /// <summary>
        /// Loads the license XPS document on first read. The embedded resource is copied into bytes
        /// and written to a new temporary file, whose path is kept in
        /// licenseAgreementDocumentFileName. That file is opened read-only as an XpsDocument, which
        /// is then closed and cached. Any exception, including a missing resource leaving the
        /// stream null, is discarded. Null is then returned, and the next read tries again.
        /// </summary>
        public XpsDocument LicenseAgreementDocument
        {
            get
            {
                if (licenseAgreementDocument == null)
                {
                    try
                    {
                        string resourceLocation = "ICC.BootStrapperUX.Docs.English.License.xps";
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        using (var stream = assembly.GetManifestResourceStream(resourceLocation))
                        {
                            // The buffer is sized from stream.Length and filled by a single Read
                            // call.
                            byte[] byteData = new byte[stream.Length];
                            stream.Read(byteData, 0, (int)stream.Length);

                            // Path.GetTempFileName creates a new empty file with a unique name,
                            // which WriteAllBytes then overwrites.
                            licenseAgreementDocumentFileName = Path.GetTempFileName();

                            File.WriteAllBytes(licenseAgreementDocumentFileName, byteData);

                            licenseAgreementDocument = new XpsDocument(licenseAgreementDocumentFileName, FileAccess.Read);
                             licenseAgreementDocument.Close();
                        }
                    }
                    catch (Exception)
                    { }
                }
                return licenseAgreementDocument;
            }
        }

        public SeqStepData LicenseStep
        {
            get
            {
                return licenseStep;
            }
        }

        /// <summary>
        /// Uses the same lazy pattern as the welcome step: create once, notify, then set the
        /// caption on every call.
        /// </summary>
        private void SetLicenseStep()
        {
            if (licenseStep == null)
            {
                licenseStep = new SeqStepData();
                OnPropertyChanged("LicenseStep");
            }
            licenseStep.Caption = "License";
        }

        /// <summary>
        /// The license page shows Accept in place of Next, along with Previous and Cancel. Moving
        /// on goes through LicenseAccepted.
        /// </summary>
        private void ActivateLicenseStep()
        {
            licenseStep.Active = true;
            ShowAcceptButton = true;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = false;
            ShowPreviousButton = true;
        }

        /// <summary>
        /// Picks the next sequence after acceptance. A client-only setup skips the options and goes
        /// straight to Preview; any other setup goes to Options. The step is marked complete after
        /// the sequence is switched.
        /// </summary>
        private void LicenseAccepted()
        {
            if (InstallConfigurationClientOnly)
            {
                CurrentInstallSequence = InstallSequence.Preview;
            }
            else
            {
                CurrentInstallSequence = InstallSequence.Options;
            }

            licenseStep.CompleteSuccess = true;
        }

        #endregion

        #region OptionsStep
        public SeqStepData OptionsStep
        {
            get
            {
                return optionsStep;
            }
        }

        private void SetOptionsStep()
        {
            if (optionsStep == null)
            {
                optionsStep = new SeqStepData();
                OnPropertyChanged("OptionsStep");
            }
            optionsStep.Caption = "Installation Options";
           
        }

        /// <summary>
        /// The options page shows Next, Previous and Cancel, with Accept and Finish hidden.
        /// </summary>
        private void ActivateOptionsStep()
        {
            optionsStep.Active = true;
            ShowAcceptButton = false;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = true;
            ShowPreviousButton = true;
        }

        #endregion

        #region PreviewInstallationStep
        public SeqStepData PreviewInstallationStep
        {
            get
            {
                return previewInstallationStep;
            }
        }

        private void SetPreviewInstallationStep()
        {
            if (previewInstallationStep == null)
            {
                previewInstallationStep = new SeqStepData();
                OnPropertyChanged("PreviewInstallationStep");
            }
            previewInstallationStep.Caption = "Preview Installation";
        }

        /// <summary>
        /// The preview page has the same buttons as the options page.
        /// </summary>
        private void ActivatePreviewInstallationStep()
        {
            previewInstallationStep.Active = true;
            ShowAcceptButton = false;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = true;
            ShowPreviousButton = true;
        }
        #endregion


        #region PreInstallationStep
        public SeqStepData PreInstallationStep
        {
            get
            {
                return preInstallationStep;
            }
        }

        private void SetPreInstallationStep()
        {
            if (preInstallationStep == null)
            {
                preInstallationStep = new SeqStepData();
                OnPropertyChanged("PreInstallationStep");
            }
            preInstallationStep.Caption = "PreInstallation";
        }

        /// <summary>
        /// Starts the installation image rotation. The image list is filled, and the timer is
        /// stopped and started again. currentImageIndex is reset to -1 before ReplaceCurrentImage
        /// picks the image to show. Only Cancel stays visible; Next and Previous are hidden.
        /// </summary>
        private void ActivatePreInstallationStep()
        {
            FillInstallationImages();
            imageChangeTimer.Stop();
            imageChangeTimer.Start();
            currentImageIndex = -1;
            ReplaceCurrentImage();

            preInstallationStep.Active = true;
            ShowAcceptButton = false;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = false;
            ShowPreviousButton = false;
        }

        #endregion

        #region InstallationStep
        public SeqStepData InstallationStep
        {
            get
            {
                return installationStep;
            }
        }

        private void SetInstallationStep()
        {
            if (installationStep == null)
            {
                installationStep = new SeqStepData();
                OnPropertyChanged("InstallationStep");
            }
            installationStep.Caption = "Installing";
        }

        /// <summary>
        /// Sets up the image rotation the same way as the pre-installation step, but sets Active
        /// before the image index is reset. Only Cancel remains visible.
        /// </summary>
        private void ActivateInstallationStep()
        {
            FillInstallationImages();
            imageChangeTimer.Stop();
            imageChangeTimer.Start();
            installationStep.Active = true;
            currentImageIndex = -1;
            ReplaceCurrentImage();

            ShowAcceptButton = false;
            ShowCancelButton = true;
            ShowFinishButton = false;
            ShowNextButton = false;
            ShowPreviousButton = false;
        }

        #endregion

        #region CompleteInstallationStep
        public SeqStepData CompleteInstallationStep
        {
            get
            {
                return completeInstallationStep;
            }
        }

        private void SetCompleteInstallationStep()
        {
            if (completeInstallationStep == null)
            {
                completeInstallationStep = new SeqStepData();
                OnPropertyChanged("CompleteInstallationStep");
            }
            completeInstallationStep.Caption = "Final";
        }

        /// <summary>
        /// The final page shows only Finish, with Cancel hidden as well.
        /// </summary>
        private void ActivateCompleteInstallationStep()
        {
            completeInstallationStep.Active = true;

            ShowAcceptButton = false;
            ShowCancelButton = false;
            ShowFinishButton = true;
            ShowNextButton = false;
            ShowPreviousButton = false;
        }
        #endregion
        #endregion

        #region Refresh
        /// <summary>
        /// Clears Canceled and asks the engine to run detection. An exception goes first to
        /// CheckRestartRequireException, and when that returns true the method simply returns.
        /// Otherwise the message is shown to the user, the full exception text is logged at error
        /// level, and the engine is asked to quit with -1.
        /// </summary>
        public void Refresh()
        {
            Canceled = false;
            try
            {
                Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX.Model.Engine.Detect();
            }
             catch(Exception ex)
            {
                if(CheckRestartRequireException(ex))
                {
                    return;
                }
                else
                {
                    ShowMsgBox(ex.Message, "ICC Installation", MessageBoxButton.OK, MessageBoxImage.Hand);

                    Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, ex.ToString());
                    Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX.Model.Engine.Quit(-1);
                    return;
                }
            }
        }
        #endregion

        #region Installation Modules

        #region Access Data installation Packages and status
        /// <summary>
        /// Returns the package registered in installationPackages under SQLLocalDBX64 or
        /// SQLLocalDBX86, chosen by is64BitsOperatingSystem, or null when that key is absent. The
        /// flag comes from the WMI pass, so this must be read after
        /// UpdateOperatingSystemVersionData.
        /// </summary>
        public InstallationModuleData SQLServerLocalDB
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                if (is64BitsOperatingSystem)
                {
                    key = "SQLLocalDBX64";
                }
                else
                {
                    key = "SQLLocalDBX86";
                }
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        /// <summary>
        /// The CLR types, management objects and product packages each use one fixed key, whatever
        /// the architecture. A missing key gives null.
        /// </summary>
        public InstallationModuleData SQLServer2012ClrTypes
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                key = "SQLSrvr2012ClrTypesX86";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        public InstallationModuleData SQLServer2012ManagementObjects
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                key = "SQLSrvr2012SharedManagementObjectsX86";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        /// <summary>
        /// Makes the same architecture choice as SQLServerLocalDB, between OPCCoreX64 and
        /// OPCCoreX86.
        /// </summary>
        public InstallationModuleData OPCCore
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                if (is64BitsOperatingSystem)
                {
                    key = "OPCCoreX64";
                }
                else
                {
                    key = "OPCCoreX86";
                }
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        public InstallationModuleData ICC2012Client
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                key = "SYTAREX2012Client";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        public InstallationModuleData ICC2012Server
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                key = "SYTAREX2012Server";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        public InstallationModuleData ICC2012OPCServer
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                key = "SYTAREX2012OPCServer";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        /// <summary>
        /// Chooses SQLEXPR32X64 or SQLEXPR32X86 by the same 64-bit flag.
        /// </summary>
        public InstallationModuleData SQLServerExpress
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = string.Empty;
                if (is64BitsOperatingSystem)
                {
                    key = "SQLEXPR32X64";
                }
                else
                {
                    key = "SQLEXPR32X86";
                }
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        /// <summary>
        /// Fixed-key lookups that give null when installationPackages has no entry under the key.
        /// </summary>
        public  InstallationModuleData SELDELIA
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = "SELDELIA";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        public InstallationModuleData IISExpress
        {
            get
            {
                InstallationModuleData moduleBundle;
                string key = "IISExpress";
                if (!installationPackages.TryGetValue(key, out moduleBundle))
                {
                    return null;
                }
                return moduleBundle;
            }
        }

        /// <summary>
        /// True for a full installation. It is also true for a custom one whose included features
        /// contain a database (SQL Server Express or LocalDB) and the OPC server. The selection
        /// flags are tested in the order full, client-only, custom, so the first flag set decides.
        /// Example: custom with LocalDB and the OPC server gives true, while the OPC server alone
        /// gives false. With no flag set, or no Custom list, the result is false.
        /// </summary>
        public bool InstallConfigurationFull
        {
            get
            {
                if (selectFullInstalltion)
                {
                    return true;
                }
                else if(selectClientOnlyInstalltion)
                {
                    return false;
                }
                else if(selectCustomInstalltion)
                {
                    // The Custom list is fetched on every read, so the result follows the
                    // features' current IncludeInInstall values.
                    List<InstallFeatureData> laFeaturesChecked = GetCustomFeatures();
                    if (laFeaturesChecked == null)
                    {
                        return false;
                    }
                    bool db = false;
                    bool opc = false;
                    foreach (var fet in laFeaturesChecked)
                    {
                        // Features whose IncludeInInstall is false are ignored, whatever their id.
                        if(fet.IncludeInInstall)
                        {
                            if(fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress ||
                               fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB)
                            {
                                db = true;
                            }
                            if(fet.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                            {
                                opc = true;
                            }
                        }
                    }
                    if (db && opc)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only for a custom setup whose included features contain the server but neither a
        /// database nor the OPC server. Full and client-only selections always give false. Example:
        /// the server alone gives true; adding SQL Server Express makes it false.
        /// </summary>
        public bool InstallConfigurationClientServerOnly
        {
            get
            {
                if (selectFullInstalltion)
                {
                    return false;
                }
                else if (selectClientOnlyInstalltion)
                {
                    return false;
                }
                else if (selectCustomInstalltion)
                {
                    List<InstallFeatureData> laFeaturesChecked = GetCustomFeatures();
                    if (laFeaturesChecked == null)
                    {
                        return false;
                    }
                    
                    bool server = false;
                    bool db = false;
                    bool opc = false;

                    foreach (var fet in laFeaturesChecked)
                    {
                        if (fet.IncludeInInstall)
                        {
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.ICC2012Server)
                            {
                                server = true;
                            }
                            
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress ||
                               fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB)
                            {
                                db = true;
                            }
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                            {
                                opc = true;
                            }
                        }
                    }
                    if ((server) && (!db && !opc))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only for a custom setup that includes the OPC server without any database; the
        /// server feature is not checked here. Example: with the server and the OPC server included
        /// this gives true, while InstallConfigurationClientServerOnly gives false for the same
        /// list.
        /// </summary>
        public bool InstallConfigurationClientServerOpc
        {
            get
            {
                if (selectFullInstalltion)
                {
                    return false;
                }
                else if (selectClientOnlyInstalltion)
                {
                    return false;
                }
                else if (selectCustomInstalltion)
                {
                    List<InstallFeatureData> laFeaturesChecked = GetCustomFeatures();
                    if (laFeaturesChecked == null)
                    {
                        return false;
                    }
                    bool db = false;
                    bool opc = false;
                    foreach (var fet in laFeaturesChecked)
                    {
                        if (fet.IncludeInInstall)
                        {
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress ||
                               fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB)
                            {
                                db = true;
                            }
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                            {
                                opc = true;
                            }
                        }
                    }
                    if (!db && opc)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Mirrors InstallConfigurationClientServerOpc: a custom setup with a database (Express or
        /// LocalDB) and no OPC server gives true. For one custom list, at most one of the four
        /// InstallConfiguration properties is true, since each needs a different combination of
        /// database and OPC.
        /// </summary>
        public bool InstallConfigurationClientServerDB
        {
            get
            {
                if (selectFullInstalltion)
                {
                    return false;
                }
                else if (selectClientOnlyInstalltion)
                {
                    return false;
                }
                else if (selectCustomInstalltion)
                {
                    List<InstallFeatureData> laFeaturesChecked = GetCustomFeatures();
                    if (laFeaturesChecked == null)
                    {
                        return false;
                    }
                    bool db = false;
                    bool opc = false;
                    foreach (var fet in laFeaturesChecked)
                    {
                        if (fet.IncludeInInstall)
                        {
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerExpress ||
                               fet.FeatureId == InstallFeatureData.FeatureIds.SQLServerLocalDB)
                            {
                                db = true;
                            }
                            if (fet.FeatureId == InstallFeatureData.FeatureIds.ICC2012OPCServer)
                            {
                                opc = true;
                            }
                        }
                    }
                    if (db && !opc)
                    {
                        return true;
                    }                    
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the feature list stored in installationType under "Custom", or null when there
        /// is none. Every custom check above treats that null as false.
        /// </summary>
        private List<InstallFeatureData> GetCustomFeatures()
        {
            if (!installationType.ContainsKey("Custom"))
            {
                return null;
            }
            return installationType["Custom"];
        }
        #endregion
        
        #endregion

    }
}
