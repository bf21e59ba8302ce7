/*
 * Drives the detect, plan and apply phases of the bootstrapper UI through handlers that take WiX
 * Burn event arguments. Detection handlers size the welcome progress bar, record per-package
 * module data in installationPackages, and turn related-bundle and launch-action information into
 * the NewInstallation, RepairInstallation, RemoveInstallation and Upgrade flags, which in turn
 * show or hide the wizard steps. Plan runs the engine plan on the view's dispatcher and stores the
 * window handle, and PlanComplete hands that handle to Engine.Apply. Engine failures go through
 * CheckRestartRequireException first, then to a message box, a log entry and Quit(-1), while
 * cancellations quit with -10.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using SYTAREX.BootStrapper;
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.Translation.en_US;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.UX;

namespace SYTAREX.BootStrapperUX
{
  public partial class InstallViewModel : PropertyNotifyBase
  {
    /// <summary>
    /// Runs SafePlan synchronously on the view's dispatcher when a view exists, so the
    /// WindowInteropHelper handle read there is taken on the UI thread; with no view, it plans on
    /// the calling thread.
    /// </summary>
    private void Plan(LaunchAction action)
    {

      if (SytarexBootStrapperUX.View != null)
      {
        SytarexBootStrapperUX.View.Dispatcher.Invoke(() => {
          SafePlan(action);
        });
      }
      else
      {
        SafePlan(action);
      }
    }
    /// <summary>
    /// Stores the action and the owner window handle that PlanComplete later passes to
    /// Engine.Apply. With no view, the handle is IntPtr.Zero.
    /// </summary>
    private void SafePlan(LaunchAction action)
    {
      plannedAction = action;
      hwnd = SytarexBootStrapperUX.View == null ? IntPtr.Zero : new WindowInteropHelper(SytarexBootStrapperUX.View).Handle;
      // Resets the cancel flag so a cancel left over from an earlier run does not make
      // ApplyProgress return Result.Cancel for this one.
      Canceled = false;
      try
      {
        SytarexBootStrapperUX.Model.Engine.Plan(plannedAction);
      }
      catch (Exception ex)
      {
        // A reboot-required failure is fully handled inside the check, including the quit, so the
        // generic error path must not run after it.
        if (CheckRestartRequireException(ex))
          return;

        ShowMsgBox(ex.Message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.Error);
        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, ex.ToString());
        SytarexBootStrapperUX.Model.Engine.Quit(-1);
      }
    }

    /// <summary>
    /// Returns true only for a COMException whose ErrorCode equals the given constant and whose
    /// message contains "reboot is required". In that case it asks the user, calls Reboot on Yes,
    /// and quits with -1 whatever the answer. Any other exception returns false with no side
    /// effects, so the caller shows its own error.
    /// </summary>
    private bool CheckRestartRequireException(Exception ex)
    {
      COMException comEx = ex as COMException;
      if (comEx == null)
        return false;

      if (comEx.ErrorCode != -2147024546)
        return false;

      if (!comEx.Message.Contains("reboot is required"))
        return false;

      if (ShowMsgBox("Cannot proceed with the installation as a system reboot is required.\nPlease reboot the system.\nDo you want to restart now?", "SYTAREX Installation", MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes )
      {
        SytarexBootStrapperUX.Reboot();
      }
      SytarexBootStrapperUX.Model.Engine.Quit(-1);
      return true;
    }

    /// <summary>
    /// Hides every wizard step. The installation-type setters below switch individual steps back on
    /// as needed.
    /// </summary>
    private void HideSteps()
    {
      welcomeStep.Visible = false;
      licenseStep.Visible = false;
      optionsStep.Visible = false;
      previewInstallationStep.Visible = false;
      preInstallationStep.Visible = false;
      installationStep.Visible = false;
      CompleteInstallationStep.Visible = false;
    }

    //
    // Summary:
    //     Start detection
    internal void Detect()
    {
      // When the client-only check holds, only SelectClientOnlyInstallation is set, and
      // canStepNext is left unchanged. Otherwise Next is enabled and its change is raised.
      Refresh();
      if (IsClientOnlyInstallation())
      {
        SelectClientOnlyInstallation = true;
        return;
      }
      canStepNext = true;
      RaiseCanStepNext();
    }
    //
    // Summary:
    //     Detect begin event
    // Parameters:
    //   sender:
    //
    //   e:
    private void DetectBegin(object sender, DetectBeginEventArgs e)
    {
      // Resets the counters that DetectedPackage uses to compute the welcome progress percentage.
      // totalPackages comes from the engine's package count for this detection pass.
      CurrentInstallationState = InstallationState.Initializing;
      totalPackages = e.PackageCount;
      detectedPackages = 0;
      welcomeStep.ShowProgressBar = true;
      welcomeStep.ProgressPercent = 0;
      welcomeStep.Visible = true;
    }

    //
    // Summary:
    //     New Installation
    public bool NewInstallation
    {
      get
      { 
        return newInstallation; 
      }
      set
      {
        // Acts only on a real change, so assigning the same value raises no notification. Setting
        // it to false leaves step visibility as it was.
        if (newInstallation != value)
        {
          newInstallation = value;
          OnPropertyChanged("NewInstallation");
          if (newInstallation)
          {
            licenseStep.Visible = true;
            optionsStep.Visible = true;
            previewInstallationStep.Visible = true;
            preInstallationStep.Visible = true;
            installationStep.Visible = true;
            completeInstallationStep.Visible = true;
          }
        }
      }
    }

    //
    // Summary:
    //     Repair Installation
    public bool CanRepairInstallation
    {
      get
      {
        return canRepairInstallation;
      }
      set
      {
        // ShowRepairOrUninstall is notified here as well, so bindings on it re-read whenever this
        // flag changes.
        if(canRepairInstallation != value)
        {
          canRepairInstallation = value;
          OnPropertyChanged("CanRepairInstallation");
          OnPropertyChanged("ShowRepairOrUninstall");
        }
      }
    }

    //
    // Summary:
    //     Repair Installation
    public bool RepairInstallation
    {
      get
      {
        return repairInstallation;
      }
      set
      {
        if (repairInstallation != value)
        {
          repairInstallation = value;
          OnPropertyChanged("RepairInstallation");
          // Repair skips the license, options and preview steps but keeps pre-installation.
          // RemoveInstallation below also hides pre-installation. Both change the installation
          // step caption, and neither restores the caption when set back to false.
          if (value)
          {
            licenseStep.Visible = false;
            optionsStep.Visible = false;
            previewInstallationStep.Visible = false;
            preInstallationStep.Visible = true;
            installationStep.Visible = true;
            installationStep.Caption = "Reinstaling";
            CompleteInstallationStep.Visible = true;
          }
          OnPropertyChanged("ShowRepairOrUninstall");
        }
      }
    }

    /// <summary>
    /// Computed only from repairInstallation and removeInstallation. It has no backing field, so
    /// every setter that can change its result notifies it by name.
    /// </summary>
    public bool ShowRepairOrUninstall
    {
      get { return repairInstallation || removeInstallation; }
    }
    //
    // Summary:
    //     Can remove Installation
    public bool CanRemoveInstallation
    {
      get
      {
        return canRemoveInstallation;
      }
      set
      {
        if (canRemoveInstallation != value)
        {
          canRemoveInstallation = value;
          OnPropertyChanged("CanRemoveInstallation");
          OnPropertyChanged("ShowRepairOrUninstall");
        }
      }
    }

    //
    // Summary:
    //     Remove Installation
    public bool RemoveInstallation
    {
      get
      {
        return removeInstallation;
      }
      set
      {
        if (removeInstallation != value)
        {
          removeInstallation = value;
          OnPropertyChanged("RemoveInstallation");
          if (value)
          {
            licenseStep.Visible = false;
            optionsStep.Visible = false;
            previewInstallationStep.Visible = false;
            preInstallationStep.Visible = false;
            installationStep.Visible = true;
            installationStep.Caption = "Uninstalling";
            CompleteInstallationStep.Visible = true;
          }
          OnPropertyChanged("ShowRepairOrUninstall");
        }
      }
    }

    //
    // Summary:
    //     Upgrade Installation
    public bool Upgrade
    {
      get
      {
        return upgrade;
      }
      set
      {
        if (upgrade != value)
        {
          upgrade = value;
          OnPropertyChanged("Upgrade");
          // Upgrade shows the same steps as a new installation and leaves the installation step
          // caption unchanged.
          if (value)
          {
            licenseStep.Visible = true;
            optionsStep.Visible = true;
            previewInstallationStep.Visible = true;
            preInstallationStep.Visible = true;
            installationStep.Visible = true;
            CompleteInstallationStep.Visible = true;
          }
        }
      }
    }

    /// <summary>
    /// Goes through the setters rather than the fields, so each flag that was true raises its
    /// change notification. Clearing does not undo step visibility set earlier.
    /// </summary>
    private void ClearInstallationType()
    {
      NewInstallation = false;
      Downgrade = false;
      Upgrade = false;
      RemoveInstallation = false;
      RepairInstallation = false;
      CanRemoveInstallation = false;
      CanRepairInstallation = false;
    }

    private void InitializeInstaller(LaunchAction lanchAction)
    {
      // Clearing first means only the flags chosen by the switch below end up set, whatever an
      // earlier call selected.
      ClearInstallationType();

      bool resumeInstallAction = false;
      // An Install or Unknown action started with ResumeType.Arp is treated as a repair, with
      // repair and remove both offered. Any other resume type gives a new installation.
      if (SytarexBootStrapperUX.Model.Command.Resume == ResumeType.Arp)
      {
        resumeInstallAction = true;
      }
      switch (lanchAction)
      {
        case LaunchAction.Unknown:
        case LaunchAction.Install:
          if (!resumeInstallAction)
          {
            NewInstallation = true;
          }
          else
          {
            RepairInstallation = true;
            CanRepairInstallation = true;
            CanRemoveInstallation = true;
          }
          break;
        case LaunchAction.Modify:
        case LaunchAction.Repair:
          RepairInstallation = true;
          CanRepairInstallation = true;
          CanRemoveInstallation = true;
          break;
        case LaunchAction.Uninstall:
          RemoveInstallation = true;
          CanRepairInstallation = true;
          CanRemoveInstallation = true;
          break;
        // Help, Layout and Cache leave every installation-type flag cleared.
        case LaunchAction.Help:
        case LaunchAction.Layout:
        case LaunchAction.Cache:
          break;
      }

    }
    //
    // Summary:
    //     Deteced a related bundle
    // Parameters:
    //   sender:
    //
    //   e:
    private void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
    {
      // Each related bundle that is reported starts again from cleared flags, so the last bundle
      // reported decides the installation type.
      ClearInstallationType();
      // Downgrade cancels detection: Canceled makes DetectComplete quit with -10, and e.Result
      // tells the engine to stop.
      if (e.Operation == RelatedOperation.Downgrade)
      {
        ShowMsgBox("A newer version of the product is already installed.\nPlease use the Programs and Feature to remove the product before installing the product", "SYTAREX Installer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        Canceled = true;
        e.Result = Result.Cancel;
        SytarexBootStrapperUX.Model.Engine.Quit(-10);
        return;
      }
      // Compares the related bundle's product code with this bundle's WixBundleProviderKey
      // variable.
      string bundleProductCode = SytarexBootStrapperUX.GetStringVariable("WixBundleProviderKey");
      bool differentProductCode = e.ProductCode != bundleProductCode;


      Command modelCommand = SytarexBootStrapperUX.Model.Bootstrapper.Command;
      if (modelCommand.Action != LaunchAction.Uninstall)
      {
        // Outside an uninstall, a related bundle with a different product code is accepted only as
        // a MajorUpgrade or MinorUpdate. Any other operation cancels the same way as a downgrade.
        if (differentProductCode && (e.Operation != RelatedOperation.MajorUpgrade && e.Operation != RelatedOperation.MinorUpdate))
        {
          ShowMsgBox("A product with same version is already installed and this installer is different than the installed one.\nPlease use the Programs and Feature to handle the product", "SYTAREX Installer", MessageBoxButton.OK, MessageBoxImage.Exclamation);
          Canceled = true;
          e.Result = Result.Cancel;
          SytarexBootStrapperUX.Model.Engine.Quit(-10);
          return;
        }
      }

      // For Repair, Uninstall and Modify commands, the switch on the related operation below is
      // skipped.
      if (modelCommand.Action == LaunchAction.Repair || modelCommand.Action == LaunchAction.Uninstall || modelCommand.Action == LaunchAction.Modify)
      {
        return;
      }
      switch (e.Operation)
      {
        // None and Repair both map to a repair, with remove also offered. Install sets no flag, so
        // a new installation is not selected here.
        case RelatedOperation.None:
          RepairInstallation = true;
          CanRepairInstallation = true;
          CanRemoveInstallation = true;
          break;
        case RelatedOperation.Repair:
          RepairInstallation = true;
          CanRepairInstallation = true;
          CanRemoveInstallation = true;
          break;
        case RelatedOperation.Remove:
          RemoveInstallation = true;
          CanRepairInstallation = true;
          CanRemoveInstallation = true;
          break;
        case RelatedOperation.Downgrade:
          Downgrade = true;
          break;
        case RelatedOperation.Install:
          break;
        case RelatedOperation.MinorUpdate:
        case RelatedOperation.MajorUpgrade:
          Upgrade = true;
          break;
      }
    }
    //
    // Summary:
    //     Detect package complete
    // Parameters:
    //   sender:
    //
    //   e:
    private void DetectedPackage(object sender, DetectPackageCompleteEventArgs e)
    {
      // The per-package error text is kept: DetectComplete only writes its own generic text when
      // CompleteInstallationText is still empty.
      if (!Hresult.Succeeded(e.Status))
      {
        CompleteInstallationText = string.Format("Error detecting Package {0}, Error: 0x{1:X}.\n\nRefere to installation logger for more information", e.PackageId, e.Status);
      }
      // The Installed flag, which DetectComplete branches on, follows only the SYTAREX2012 package
      // being Present.
      if (e.PackageId.Equals("SYTAREX2012", StringComparison.Ordinal))
      {
        Installed = e.State == PackageState.Present;
      }

      // Create Package Installatio Data.
      InstallationModuleData packageData = null;
      // Module data is created once per id. If an entry already exists for this package id,
      // nothing is created or updated.
      if (!installationPackages.TryGetValue(e.PackageId, out packageData))
      {
        string moduleId = e.PackageId;
        // The SYTAREX2012 package id is recorded as three module entries, Client, Server and
        // OPCServer, each created only if missing. No package state is applied to them here.
        if (e.PackageId == "SYTAREX2012")
        {
          if (!installationPackages.TryGetValue("SYTAREX2012Client", out packageData))
          {
            packageData = CreateModuleData("SYTAREX2012Client");
          }
          if (!installationPackages.TryGetValue("SYTAREX2012Server", out packageData))
          {
            packageData = CreateModuleData("SYTAREX2012Server");
          }
          if (!installationPackages.TryGetValue("SYTAREX2012OPCServer", out packageData))
          {
            packageData = CreateModuleData("SYTAREX2012OPCServer");
          }
        }
        else
        {
          // Other packages get one entry named after their id, with the detected state mapped onto
          // it.
          packageData = CreateModuleData(moduleId);
          this.UpdateModuleState(packageData, e.State);
        }
      }
      detectedPackages++;
      // Float division gives a fractional percentage. For example, 3 of 12 detected packages gives
      // 3 / 12 * 100 = 25.
      welcomeStep.ProgressPercent = (float)detectedPackages / (float)totalPackages * 100.0f;
    }

    /// <summary>
    /// Only PackageState.Present maps to Installed. Absent, Cached, Unknown, Obsolete and
    /// Superseded all map to AvailableLocal.
    /// </summary>
    private void UpdateModuleState(InstallationModuleData moduleData, PackageState state)
    {
      switch (state)
      {
        case PackageState.Absent:
          moduleData.InstallationStatus = InstallationModuleData.PackageInstallationStatus.AvailableLocal;
          break;
        case PackageState.Cached:
          moduleData.InstallationStatus = InstallationModuleData.PackageInstallationStatus.AvailableLocal;
          break;
        case PackageState.Present:
          moduleData.InstallationStatus = InstallationModuleData.PackageInstallationStatus.Installed;
          break;
        case PackageState.Unknown:
        case PackageState.Obsolete:
        case PackageState.Superseded:
          moduleData.InstallationStatus = InstallationModuleData.PackageInstallationStatus.AvailableLocal;
          break;
      }
    }

    /// <summary>
    /// New entries start as NotAvailable until UpdateModuleState or
    /// FillPackageInstallStateByBurnVariable changes them. Callers check TryGetValue first, so each
    /// id is added once.
    /// </summary>
    private InstallationModuleData CreateModuleData(string packageId)
    {
      InstallationModuleData moduleData = new InstallationModuleData();
      moduleData.Caption = GetPackageName(packageId);
      moduleData.InstallationStatus = InstallationModuleData.PackageInstallationStatus.NotAvailable;
      moduleData.CanInstall = GetCanInstallPackage(packageId);
      installationPackages.Add(packageId, moduleData);
      return moduleData;
    }
    /// <summary>
    /// Decides per package id whether it may be offered, based on the detected OS bitness and brand
    /// fields. For example, on a 64-bit system SQLEXPR32X86 and OPCCoreX86 give false, while
    /// SQLEXPR32X64, OPCCoreX64 and both X64 VC redistributables give true.
    /// </summary>
    private bool GetCanInstallPackage(string packageId)
    {
      switch (packageId)
      {
        case "SQLEXPR32X86":
          return is64BitsOperatingSystem == true ? false : true;
        case "SQLEXPR32X64":
          return is64BitsOperatingSystem == false ? false : true;
        case "SQLSrvr2012ClrTypesX86":
          if (opertingSystemBrand == OperatingSystemBrand.Vista ||
              opertingSystemBrand == OperatingSystemBrand.Windows7 || opertingSystemBrand == OperatingSystemBrand.Windows8 ||
              opertingSystemBrand == OperatingSystemBrand.Windows8_1 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008 ||
              opertingSystemBrand == OperatingSystemBrand.WindowsServer2008R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012 ||
              opertingSystemBrand == OperatingSystemBrand.Windows10 || opertingSystemBrand == OperatingSystemBrand.Windows10OrNewer ||
              opertingSystemBrand == OperatingSystemBrand.WindowsServer2012R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016 ||
              opertingSystemBrand == OperatingSystemBrand.WindowsServer2016OrNewer)
          {
            return true;
          }
          return false;
        case "SQLSrvr2012SharedManagementObjectsX86":
          if (opertingSystemBrand == OperatingSystemBrand.Vista ||
            opertingSystemBrand == OperatingSystemBrand.Windows7 || opertingSystemBrand == OperatingSystemBrand.Windows8 ||
            opertingSystemBrand == OperatingSystemBrand.Windows8_1 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2008R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012 ||
            opertingSystemBrand == OperatingSystemBrand.Windows10 || opertingSystemBrand == OperatingSystemBrand.Windows10OrNewer ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2012R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2016OrNewer)
          {
            return true;
          }
          return false;
        // LocalDB is filtered twice: a wrong bitness returns false before the OS brand list is
        // checked.
        case "SQLLocalDBX86":
          if (is64BitsOperatingSystem == true ) return false;
          if (opertingSystemBrand == OperatingSystemBrand.Vista ||
            opertingSystemBrand == OperatingSystemBrand.Windows7 || opertingSystemBrand == OperatingSystemBrand.Windows8 ||
            opertingSystemBrand == OperatingSystemBrand.Windows8_1 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2008R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012 ||
            opertingSystemBrand == OperatingSystemBrand.Windows10 || opertingSystemBrand == OperatingSystemBrand.Windows10OrNewer ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2012R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2016OrNewer)
          {
            return true;
          }
          return false;
        case "SQLLocalDBX64":
          if (is64BitsOperatingSystem == false) return false;
          if (opertingSystemBrand == OperatingSystemBrand.Vista ||
            opertingSystemBrand == OperatingSystemBrand.Windows7 || opertingSystemBrand == OperatingSystemBrand.Windows8 ||
            opertingSystemBrand == OperatingSystemBrand.Windows8_1 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2008 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2008R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2012 ||
            opertingSystemBrand == OperatingSystemBrand.Windows10 || opertingSystemBrand == OperatingSystemBrand.Windows10OrNewer ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2012R2 || opertingSystemBrand == OperatingSystemBrand.WindowsServer2016 ||
            opertingSystemBrand == OperatingSystemBrand.WindowsServer2016OrNewer)
          {
            return true;
          }
          return false;

        case "SYTAREX2012Client":
          return true;
        case "SYTAREX2012Server":
          return true;

        case "OPCCoreX86":
          return is64BitsOperatingSystem == false ? true : false;
        case "OPCCoreX64":
          return is64BitsOperatingSystem == true ? true : false;

        // The X86 VC redistributables are allowed on every system, while the X64 ones need a
        // 64-bit OS.
        case "VCRedistX86_2010":
          return true;

        case "VCRedistX86_2015":
          return true;

        case "VCRedistX64_2010":
          return is64BitsOperatingSystem == true ? true : false;

        case "VCRedistX64_2015":
          return is64BitsOperatingSystem == true ? true : false;

        default:
          // If the default behavior is false,
          // new packages need to explicitely allow installing
          return true;
      }
    }
    /// <summary>
    /// Looks up "Package_" plus the id in the translation resources; for example, "OPCCoreX64"
    /// looks up "Package_OPCCoreX64". When the resource is missing or empty, the raw package id is
    /// used as the caption.
    /// </summary>
    private string GetPackageName(string packageId)
    {
      ResourceManager resourceManager = GetCurrentResourceManager();

      string name = packageId;
      string resourceName = string.Format("Package_{0}", packageId);

      name = resourceManager.GetString(resourceName);
      if (!string.IsNullOrEmpty(name))
        return name;
      return packageId;
    }

    private ResourceManager GetCurrentResourceManager()
    {
      return Translations.ResourceManager;
    }

    //
    // Summary:
    //     Detect Complete event
    // Parameters:
    //   sender:
    //
    //   e:
    private void DetectComplete(object sender, DetectCompleteEventArgs e)
    {
      // Update our global state so we know what kind of install we're doing
      bool forceStepNext = false;
      // On success, a detected downgrade sets DetectedNewer without enabling Next. Installed and
      // absent products both enable Next.
      if (Hresult.Succeeded(e.Status))
      {
        if (Downgrade)
        {
          CurrentInstallationState = InstallationState.DetectedNewer;
        }
        else if (Installed)
        {
          CurrentInstallationState = InstallationState.DetectedPresent;
          canStepNext = true;
          RaiseCanStepNext();
          // If silentInstall, or Configuration detection of client install was detected go next step.
          if (InstallConfigurationClientOnly || SilentInstall)
          {
            forceStepNext = true;
          }
        }
        else
        {
          CurrentInstallationState = InstallationState.DetectedAbsent;
          canStepNext = true;
          RaiseCanStepNext();
          if (InstallConfigurationClientOnly || SilentInstall)
          {
            forceStepNext = true;
          }
        }
      }
      else
      {
        // A failed detection goes straight to the summary step as a failed install. A
        // package-level message written by DetectedPackage takes priority over this generic text.
        if (string.IsNullOrEmpty(CompleteInstallationText))
        {
          CompleteInstallationText = string.Format("Error detecting package, Error: 0x{0:X}.\n\nPlease refer the installation logger for more information", e.Status);
        }
        CurrentInstallationState = InstallationState.Failed;
        FinalStatus = FinalInstallationStatus.FailureInstall;
        CurrentInstallSequence = InstallSequence.Summary;
      }
      welcomeStep.ShowProgressBar = false;
      // Canceled is set by DetectedRelatedBundle when it rejects a related bundle. Quitting with
      // -10 here ends the run once detection has finished.
      if (Canceled)
      {
        SytarexBootStrapperUX.Model.Engine.Quit(-10);
        return;
      }
      Command modelCommand = SytarexBootStrapperUX.Model.Bootstrapper.Command;

      // An uninstall launched with anything other than full display selects removal and advances
      // automatically, without waiting for the user.
      if (modelCommand.Action == LaunchAction.Uninstall && modelCommand.Display != Display.Full)
      {
        RemoveInstallation = true;
        StepNext();
      }
      // Version text is re-notified so bindings re-read the engine variable after detection.
      OnPropertyChanged("SytarexFullVersion");
      OnPropertyChanged("FormattedSytarexFullVersion");
      if (forceStepNext)
      {
        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "forceStepNext...");
        forceClickNext = true;
      }
    }

    public string FormattedSytarexFullVersion { get { return string.Format("Version {0}", SytarexFullVersion); } }
    /// <summary>
    /// Falls back to "SYTAREX PRO" when the model or engine is not yet available, or when
    /// PRODUCTFULLVERSION is empty.
    /// </summary>
    public string SytarexFullVersion
    {
      get
      {
        if (SytarexBootStrapperUX.Model == null || SytarexBootStrapperUX.Model.Engine == null)
          return "SYTAREX PRO";

        string version = SytarexBootStrapperUX.GetStringVariable("PRODUCTFULLVERSION");
        if (string.IsNullOrEmpty(version))
          return "SYTAREX PRO";
        return version;
      }
    }

    //
    // Summary:
    //     Plan package event
    // Parameters:
    //   sender:
    //
    //   e:
    private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
    { 
    }
    //
    // Summary:
    //     Plan complete event
    // Parameters:
    //   sender:
    //
    //   e:
    private void PlanComplete(object sender, PlanCompleteEventArgs e)
    {
      if (Hresult.Succeeded(e.Status))
      {
        if (currentInstallSequence == InstallSequence.PreInstallation)
        {
          if (repairInstallation)
          {
            CurrentInstallationState = InstallationState.Applying;
          }
        }
        else if (currentInstallSequence == InstallSequence.Install)
        {
          if (removeInstallation)
          {
            // Removal runs SetRemoveInstallationVariables before Apply, and ShowSqlPassword is
            // re-notified because ApplyBegin copies its value.
            SetRemoveInstallationVariables();
            CurrentInstallationState = InstallationState.Applying;
            OnPropertyChanged("ShowSqlPassword");
          }
        }
        try
        {
          SytarexBootStrapperUX.Model.Engine.Apply(hwnd);
        }
        catch(Exception ex)
        {
          // Apply failures are handled exactly like plan failures in SafePlan: reboot check first,
          // then message, log and Quit(-1).
          if (CheckRestartRequireException(ex))
            return;

          ShowMsgBox(ex.Message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.Error);
          SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, ex.ToString());
          SytarexBootStrapperUX.Model.Engine.Quit(-1);
        }
      }
      else
      {
        // A failed plan ends on the summary step as a failed install, keeping any error text that
        // was already set.
        if (string.IsNullOrEmpty(CompleteInstallationText))
        {
          CompleteInstallationText = string.Format("Error planing package, Error: 0x{0:X}.\n\nPlease refer the installation logger for more information", e.Status);
        }
        CurrentInstallationState = InstallationState.Failed;
        FinalStatus = FinalInstallationStatus.FailureInstall;
        CurrentInstallSequence = InstallSequence.Summary;
      }
    }

    /// <summary>
    /// Marks the OPC core module matching the OS bitness as Installed when the opcVersion variable
    /// is at least 1.10.105; for example, 1.10.106 qualifies and 1.9.200 does not. Any exception
    /// while reading the variable leaves opcversion null, so nothing changes. The entry for that
    /// module is expected to exist already in installationPackages.
    /// </summary>
    private void FillPackageInstallStateByBurnVariable()
    {
      Version opcversion = null;
      try
      {
        opcversion = SytarexBootStrapperUX.GetVersionVariable("opcVersion");
      }
      catch(Exception)
      {

      }

      if (opcversion != null && opcversion.CompareTo(new Version("1.10.105")) >= 0)
      {
        if (is64BitsOperatingSystem == true)
        {
          installationPackages["OPCCoreX64"].InstallationStatus = InstallationModuleData.PackageInstallationStatus.Installed;
        }
        else
        {
          installationPackages["OPCCoreX86"].InstallationStatus = InstallationModuleData.PackageInstallationStatus.Installed;
        }

      }
    }
    //
    // Summary:
    //     Apply begin event
    // Parameters:
    //   sender:
    //
    //   e:
    private void ApplyBegin(object sender, ApplyBeginEventArgs e)
    {
      // Progress is shown as indeterminate until ApplyProgress reports percentages.
      ShowOverallProgress = false;
      UndetermindProgress = true;
      CurrentInstallingPackage = "Preparing. Please wait...";
      // Takes a snapshot of ShowSqlPassword at the start of apply.
      NeedStoreSQLPassword = ShowSqlPassword;
    }

    //
    // Summary:
    //     On apply progress report
    // Parameters:
    //   sender:
    //
    //   e:
    private void ApplyProgress(object sender, ProgressEventArgs e)
    {
      // The lock serialises reads of Canceled and currentInstallSequence with other code that
      // locks on this instance. Returning Result.Cancel is how a user cancel reaches the engine
      // during apply.
      lock (this)
      {
        e.Result = Canceled ? Result.Cancel : Result.Ok;
        // The overall percentage drives the welcome progress bar only while the welcome sequence
        // is current.
        if (currentInstallSequence == InstallSequence.Welcome)
        {
          welcomeStep.ProgressPercent = e.OverallPercentage;
        }
      }
    }
  }
}
