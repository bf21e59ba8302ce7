/*
 * This partial class runs the WPF bootstrapper screens: it moves between install steps, exposes
 * the Accept, Cancel and Finish button commands, and turns the user's choices into numeric engine
 * variables. The constructor builds every step view, stops early if the OS is not compatible or a
 * restart is pending, and otherwise subscribes to the engine's detect, plan, cache, execute and
 * progress events before showing the Welcome step. UpdateBundleVariables first writes defaults,
 * then writes values for the chosen install type, then raises flags for detected packages that are
 * still marked ToInstall. A one-second DispatcherTimer performs any forced Next click and swaps
 * the displayed image every fifth tick.
 */
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.UX;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Security.Principal;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace SYTAREX.BootStrapperUX
{
	/// <summary>
	/// Provides logic for the WPF install user interface
	/// </summary>
	public partial class InstallViewModel : PropertyNotifyBase
	{
		#region Private Members

		/// <summary>
		/// Keyed by package id. UpdateBundleVariables looks up ids such as "NetFx2Fullx64" or
		/// "OPCCoreX86" and reads InstallationStatus. A missing key leaves the variable as the
		/// install-type branch set it.
		/// </summary>
		private Dictionary<string, InstallationModuleData> installationPackages = new Dictionary<string, InstallationModuleData>();
		private Dictionary<string, List<InstallFeatureData>> installationType = new Dictionary<string, List<InstallFeatureData>>();

		private IntPtr viewHwnd = IntPtr.Zero;
		private bool canStepNext = true;
		private List<string> imagesToDisplay = new List<string>();
		private int currentImageIndex = -1;
		/// <summary>
		/// Counts down timer ticks. It starts at 5 and is reset to 5 after each image swap, so with
		/// the 1000 ms timer the image changes every five seconds.
		/// </summary>
		private int intervals = 5;
		private Dictionary<string, Dictionary<string, FeatureState>> installedFeatures = new Dictionary<string, Dictionary<string, FeatureState>>();

		#endregion Private Members

		#region Public Properties

		private bool selectFullInstalltion = true;

		/// <summary>
		/// Works in three passes. It writes per-machine defaults, then one install-type branch,
		/// then package-status overrides that only ever set a variable to 1. Example: with a
		/// client-only install and VCRedistX86_2010 marked ToInstall, the branch writes
		/// InstallVCRT_2010 = 0 and the later check writes it back to 1. It ends by raising a
		/// change for ShowSqlPassword.
		/// </summary>
		private void UpdateBundleVariables()
		{
			InstallationModuleData module = null;
			// These defaults stay in effect for the full and custom branches. Only the client-only
			// branch switches them to per-user.
			SytarexBootStrapperUX.SetNumericVariable("InstallPerUser", 0);
			SytarexBootStrapperUX.SetNumericVariable("InstallPerMachine", 1);
			SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 1);

			// A full install turns on OPC, NetFx2 and both VC runtimes without looking at feature
			// selections. Only the two SQL flags follow the user's feature choices.
			if (this.SelectFullInstallation)
			{
				int installNetFx2 = 1;
				// Both arms set InstallOPC to 1, so OPC is on here on either bitness.
				if(is64BitsOperatingSystem)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
				}
				if (installNetFx2 != 0)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 1);
				}

				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1);
				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1);
				var sqlFeature = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerExpress);
				// A feature that GetFeatureData cannot find counts as not selected, so the
				// variable becomes 0.
				if (sqlFeature == null || !sqlFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 1);
				}

				sqlFeature = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerLocalDB);
				if (sqlFeature == null || !sqlFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 1);
				}
				// InstallSeldeLia ends up 1 only when isSeldeLiaSiteInstalled returns
				// true.
				var installSeldeLia = 1;
				if (!isSeldeLiaSiteInstalled())
				{
					installSeldeLia = 0;
				}
				SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", installSeldeLia);
			}
			else if (this.SelectClientOnlyInstallation && !forceInstallAsAdministartor)
			{
				// Per-user install with every machine-wide component switched off. InstallNetFx2
				// is not written in this branch, so it keeps its earlier engine value unless a
				// package check below raises it.
				SytarexBootStrapperUX.SetNumericVariable("InstallPerUser", 1);
				SytarexBootStrapperUX.SetNumericVariable("InstallPerMachine", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallSytarexFeatures", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 0);
				SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 0);
				// This overwrites the 0 set for InstallSeldeLia above. The final value is 1
				// exactly when isSeldeLiaSiteInstalled returns true.
				var installSeldeLia = 1;
				if (!isSeldeLiaSiteInstalled())
				{
					installSeldeLia = 0;
				}
				SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", installSeldeLia);
			}
			else
			{
				// The custom branch starts with both VC runtimes on. Unlike OPC, they are not
				// turned off when OPC is deselected.
				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1);
				SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1);
				var opcFeature = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012OPCServer);
				// Deselecting the OPC server turns off both OPC and NetFx2. The VC runtime flags
				// stay at 1 from the lines above.
				if (opcFeature == null || !opcFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 0);
					SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 0);
				}
				else
				{
					if (is64BitsOperatingSystem)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
					}
					else
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
					}
					SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1);
					SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1);
				}

				var sqlFeature = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerExpress);
				if (sqlFeature == null || !sqlFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 1);
				}

				sqlFeature = GetFeatureData(InstallFeatureData.FeatureIds.SQLServerLocalDB);
				if (sqlFeature == null || !sqlFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 1);
				}

				// When SeldeLia is selected and IISVersion is below 6, InstallIISExpress is set to
				// 1. The IISExpress feature check that follows overwrites it either way. Example:
				// SeldeLia selected, IIS version 5, IIS Express unselected: the flag is set to 1
				// here, then to 0 below.
				var webFeature = GetFeatureData(InstallFeatureData.FeatureIds.SELDELIA);
				if (webFeature == null || !webFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallSeldeLia", 1);
					if(IISVersion() < 6)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 1);
					}
				}

				var isFeature = GetFeatureData(InstallFeatureData.FeatureIds.IISExpress);
				if (isFeature == null || !isFeature.IncludeInInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 0);
				}
				else
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallIISExpress", 1);
				}
			}
			// From here on, each check depends only on package detection state. If the
			// bitness-specific package is ToInstall, its variable is forced to 1; none of these
			// checks set a variable to 0.
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("NetFx2Fullx64", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 1);
					}
				}
			}
			else
			{
				if (installationPackages.TryGetValue("NetFx2Fullx86", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallNetFx2", 1);
					}
				}
			}
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("SQLEXPR32X64", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 1);
					}
				}
			}
			else
			{
				if (installationPackages.TryGetValue("SQLEXPR32X86", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallSQL2008", 1);
					}
				}
			}
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("SQLLocalDBX64", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 1);
					}
				}
			}
			else
			{
				if (installationPackages.TryGetValue("SQLLocalDBX86", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallSQLLocalDB", 1);
					}
				}
			}
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("VCRedistX64_2010", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1);
					}
				}
			}
			// The x86 VC runtime is checked on every OS. On a 64-bit system, either the x64 or the
			// x86 package being ToInstall turns InstallVCRT_2010 on.
			if (installationPackages.TryGetValue("VCRedistX86_2010", out module))
			{
				if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2010", 1);
				}
			}
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("VCRedistX64_2015", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1);
					}
				}
			}
			// As with 2010, the x86 2015 runtime is checked regardless of bitness.
			if (installationPackages.TryGetValue("VCRedistX86_2015", out module))
			{
				if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
				{
					SytarexBootStrapperUX.SetNumericVariable("InstallVCRT_2015", 1);
				}
			}
			// Both arms look up the same OPCCoreX86 id, so the OPC override behaves the same on
			// 32- and 64-bit systems.
			if (is64BitsOperatingSystem)
			{
				if (installationPackages.TryGetValue("OPCCoreX86", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
					}
				}
			}
			else
			{
				if (installationPackages.TryGetValue("OPCCoreX86", out module))
				{
					if (module.InstallationStatus == InstallationModuleData.PackageInstallationStatus.ToInstall)
					{
						SytarexBootStrapperUX.SetNumericVariable("InstallOPC", 1);
					}
				}
			}
			// Tells bindings to re-read ShowSqlPassword now that the engine variables have been
			// rewritten.
			OnPropertyChanged("ShowSqlPassword");
		}

		/// <summary>
		/// Returns the canStepNext flag. After changing the flag, callers use RaiseCanStepNext so
		/// bound controls query this again.
		/// </summary>
		private bool CanStepNext()
		{
			return canStepNext;
		}

		/// <summary>
		/// Marshals RaiseCanExecuteChanged onto the view's dispatcher with a synchronous Invoke, so
		/// it can be called from threads other than the UI thread. It does nothing while the view
		/// or its dispatcher is null.
		/// </summary>
		private void RaiseCanStepNext()
		{
			if (SytarexBootStrapperUX.View == null || SytarexBootStrapperUX.View.Dispatcher == null)
			{
				return;
			}
			SytarexBootStrapperUX.View.Dispatcher.Invoke((Action)(() =>
			{
				this.nextCommand.RaiseCanExecuteChanged();
			}));
		}


		#endregion Public Properties

		#region Commands

		/// <summary>
		/// Gets/sets if the AcceptButton is visible
		/// </summary>
		public bool ShowAcceptButton
		{
			get
			{
				return this.showAcceptButton;
			}
			set
			{
				if (this.showAcceptButton != value)
				{
					this.showAcceptButton = value;
					this.OnPropertyChanged("ShowAcceptButton");
				}
			}
		}

		/// <summary>
		/// Gets the bind command for the Accept button
		/// </summary>
		public DelegateCommand AcceptCommand
		{
			// Created on first access; every later get returns the same instance.
			get
			{
				if (this.acceptCommand == null)
				{
					this.acceptCommand = new DelegateCommand(this.Accept, this.CanAccept);
				}

				return this.acceptCommand;
			}
		}

		/// <summary>
		/// Accepts the license and enables moving the user interface forward
		/// </summary>
		private void Accept()
		{
			// Acts only on the License step; on any other step the command does nothing. It builds
			// the installation types, records acceptance, shows Next, re-enables stepping, and
			// then notifies the Next command.
			if (this.currentInstallSequence == InstallSequence.License)
			{
				CreateInstallationTypes();
				LicenseAccepted();
				ShowNextButton = true;
				canStepNext = true;
				RaiseCanStepNext();
			}
		}

		/// <summary>
		/// Determines whether the license can be accepted
		/// </summary>
		/// <returns>Whether the license can be accepted</returns>
		private bool CanAccept()
		{
			// Always true, so this predicate never disables the Accept button.
			return true;
		}

		/// <summary>
		/// Gets/sets if the CancelButton is visible
		/// </summary>
		public bool ShowCancelButton
		{
			get
			{
				return this.showCancelButton;
			}
			set
			{
				if (this.showCancelButton != value)
				{
					this.showCancelButton = value;
					this.OnPropertyChanged("ShowCancelButton");
				}
			}
		}

		/// <summary>
		/// Gets the bind command for the Cancel button
		/// </summary>
		public DelegateCommand CancelCommand
		{
			get
			{
				if (null == this.cancelCommand)
				{
					this.cancelCommand = new DelegateCommand(this.Cancel, this.CanCancel);
				}

				return this.cancelCommand;
			}
		}

		/// <summary>
		/// Cancels the install experience using the UI
		/// </summary>
		private void Cancel()
		{
			// Asks for confirmation first; answering No leaves the installer untouched.
			if (ShowMsgBox("Do you want to abort the installation?", "Abort Installation", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
			{
				// On any step before Summary, a confirmed cancel sets Canceled and quits the
				// engine with exit code 0. On Summary or an unlisted step, a Yes answer has no
				// effect.
				switch (currentInstallSequence)
				{
					case InstallSequence.Welcome:
					case InstallSequence.License:
					case InstallSequence.Options:
					case InstallSequence.Preview:
						this.Canceled = true;
						SytarexBootStrapperUX.Model.Engine.Quit(0);
						break;
					case InstallSequence.PreInstallation:
					case InstallSequence.Install:
						this.Canceled = true;
						SytarexBootStrapperUX.Model.Engine.Quit(0);
						break;
					case InstallSequence.Summary:
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Determines whether the state can be changed
		/// </summary>
		/// <returns>Whether the state can be changed</returns>
		private bool CanCancel()
		{
			return true;
		}

		/// <summary>
		/// Gets/sets if the FinishButton is visible
		/// </summary>
		public bool ShowFinishButton
		{
			get
			{
				return this.showFinishButton;
			}
			set
			{
				if (this.showFinishButton != value)
				{
					this.showFinishButton = value;
					this.OnPropertyChanged("ShowFinishButton");
				}
			}
		}

		/// <summary>
		/// Gets the bind command for the Finish button
		/// </summary>
		public DelegateCommand FinishCommand
		{
			get
			{
				if (null == this.finishCommand)
				{
					this.finishCommand = new DelegateCommand(this.Finish, this.CanFinish);
				}

				return this.finishCommand;
			}
		}

		/// <summary>
		/// Finishes the installation 
		/// </summary>
		private void Finish()
		{
			// When restartNow is set, Reboot is called before Quit(0). Quit runs in both cases.
			if (restartNow)
			{
				SytarexBootStrapperUX.Reboot();
			}
			SytarexBootStrapperUX.Model.Engine.Quit(0);
		}

		/// <summary>
		/// Determines whether the state can be changed
		/// </summary>
		/// <returns>Whether the state can be changed</returns>
		private bool CanFinish()
		{
			return true;
		}

		public bool CanInstallSqlServerLocalDB
		{
			get
			{
				// Always false, whatever the system state.
				return false;
			}
		}

		#endregion Commands

		#region Data for Installation

		public WelcomeViewModel WelcomeViewModel
		{
			get { return this.welcomeViewModel; }
		}

		private string overallProgressText = string.Empty;

		private string operatingSystemNotCompatibleFreindlyMessage = string.Empty;

		private OperatingSystemBrand opertingSystemBrand = OperatingSystemBrand.Unknown;

		private string licenseAgreementDocumentFileName = string.Empty;

		#endregion Data for Installation

		public InstallationState CurrentInstallationState
		{
			get
			{
				return this.currentInstallationState;
			}
			set
			{
				if (currentInstallationState != value)
				{
					this.currentInstallationState = value;
					OnPropertyChanged("CurrentInstallationState");
				}
			}
		}

		/// <summary>
		/// Assigning the current value does nothing, so the step views are not reactivated. On a
		/// real change, ActivateStepView runs before the property notification, so views are
		/// switched before bindings hear about the new step.
		/// </summary>
		public InstallSequence CurrentInstallSequence
		{
			get
			{
				return this.currentInstallSequence;
			}
			set
			{
				if (this.currentInstallSequence != value)
				{
					this.currentInstallSequence = value;
					ActivateStepView();
					OnPropertyChanged("CurrentInstallSequence");
				}
			}
		}


		/// <summary>
		/// Deactivates everything first so only the matching step ends up active. A sequence value
		/// not listed in the switch leaves all steps inactive.
		/// </summary>
		private void ActivateStepView()
		{
			DeactivateAllSteps();
			switch (currentInstallSequence)
			{
				case InstallSequence.Welcome:
					this.ActivateWelcomeStep();
					break;
				case InstallSequence.License:
					this.ActivateLicenseStep();
					break;
				case InstallSequence.Options:
					this.ActivateOptionsStep();
					break;
				case InstallSequence.Preview:
					this.ActivatePreviewInstallationStep();
					break;
				case InstallSequence.PreInstallation:
					this.ActivatePreInstallationStep();
					break;
				case InstallSequence.Install:
					this.ActivateInstallationStep();
					break;
				case InstallSequence.Summary:
					this.ActivateCompleteInstallationStep();
					break;
				default:
					break;
			}

		}


		#region Constructor

		/// <summary>
		/// Step view models are created before any step is activated, and OS data is loaded before
		/// the compatibility check reads it. An incompatible OS or a pending restart sets Canceled
		/// and returns, which skips the engine subscriptions, the Welcome step and the timer.
		/// </summary>
		public InstallViewModel()
		{
			SetWelcomeStage();
			SetLicenseStep();
			SetOptionsStep();
			SetPreviewInstallationStep();
			SetPreInstallationStep();
			SetInstallationStep();
			SetCompleteInstallationStep();
			UpdateOperatingSystemVersionData();
			if (!CheckOperatingSystemCompatability())
			{
				Canceled = true;
				return;
			}
			if (CheckRestartRequired())
			{
				Canceled = true;
				return;
			}

			// Prepares the installer for the action the engine was started with.
			InitializeInstaller(SytarexBootStrapperUX.Model.Command.Action);

			// Handlers are attached before the Welcome step is shown and before the timer starts.
			SytarexBootStrapperUX.Model.Bootstrapper.ApplyBegin += ApplyBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.ApplyComplete += ApplyComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheAcquireBegin += Bootstrapper_CacheAcquireBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheAcquireProgress += ApplyCacheProgress;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheAcquireComplete += Bootstrapper_CacheAcquireComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheBegin += Bootstrapper_CacheBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.CachePackageBegin += Bootstrapper_CachePackageBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.CachePackageComplete += Bootstrapper_CachePackageComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheVerifyBegin += Bootstrapper_CacheVerifyBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.CacheVerifyComplete += Bootstrapper_CacheVerifyComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.DetectBegin += DetectBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.DetectComplete += DetectComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.DetectMsiFeature += Bootstrapper_DetectMsiFeature;
			SytarexBootStrapperUX.Model.Bootstrapper.DetectPackageComplete += DetectedPackage;
			SytarexBootStrapperUX.Model.Bootstrapper.DetectRelatedBundle += DetectedRelatedBundle;
			SytarexBootStrapperUX.Model.Bootstrapper.Error += ExecuteError;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecuteBegin += Bootstrapper_ExecuteBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecuteComplete += Bootstrapper_ExecuteComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecuteFilesInUse += Bootstrapper_ExecuteFilesInUse;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecutePackageBegin += Bootstrapper_ExecutePackageBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecutePackageComplete += Bootstrapper_ExecutePackageComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;
			SytarexBootStrapperUX.Model.Bootstrapper.PlanComplete += PlanComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.PlanMsiFeature += Bootstrapper_PlanMsiFeature;
			SytarexBootStrapperUX.Model.Bootstrapper.PlanPackageBegin += PlanPackageBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.PlanPackageComplete += PlanPackageComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.Progress += ApplyProgress;
			SytarexBootStrapperUX.Model.Bootstrapper.RegisterBegin += Bootstrapper_RegisterBegin;
			SytarexBootStrapperUX.Model.Bootstrapper.RegisterComplete += Bootstrapper_RegisterComplete;
			SytarexBootStrapperUX.Model.Bootstrapper.ResolveSource += ResolveSource;
			SytarexBootStrapperUX.Model.Bootstrapper.RestartRequired += Bootstrapper_RestartRequired;
			// Goes through the property setter, so the Welcome view is activated only if the
			// stored sequence differs from Welcome.
			CurrentInstallSequence = InstallSequence.Welcome;
			// Ticks once per second. Each tick handles a pending forced Next, and every fifth tick
			// changes the image.
			this.imageChangeTimer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(1000) };
			this.imageChangeTimer.Start();
			this.imageChangeTimer.Tick += imageChangeTimer_Elapsed;
		}



		private void Bootstrapper_CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs e)
		{
		}

		private void Bootstrapper_CacheVerifyBegin(object sender, CacheVerifyBeginEventArgs e)
		{
		}

		private void Bootstrapper_CachePackageComplete(object sender, CachePackageCompleteEventArgs e)
		{
		}

		string currentInstallingPackage = string.Empty;
		string currentInstallingPackageDetails = string.Empty;
		private string currentDownloadPayloadId = string.Empty;
		private string currentDownloadPackageURL = string.Empty;
		private string currentCopyPackageURL = string.Empty;
		private bool msiProgressBarUpDirection = true;
		private string completeInstallationText = string.Empty;
		private bool showReleaseNotesButton = true;
		private bool showOverallProgress = true;
		private string sqlServerPassword = "<SQL_SERVER_PASSWORD>";


		/// <summary>
		/// Records the package now being cached and clears the download, payload and copy fields,
		/// so values left from the previous package are not shown for this one.
		/// </summary>
		private void Bootstrapper_CachePackageBegin(object sender, CachePackageBeginEventArgs e)
		{
			CurrentPackage = e.PackageId;
			this.currentDownloadPackageURL = string.Empty;
			this.currentDownloadPayloadId = string.Empty;
			this.currentCopyPackageURL = string.Empty;
		}

		private void Bootstrapper_CacheBegin(object sender, CacheBeginEventArgs e)
		{
		}

		#endregion Constructor

		#region Event Handlers


		/// <summary>
		/// Action to take when the image change timer ticks
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Timer event arguments</param>
		private void imageChangeTimer_Elapsed(object sender, EventArgs e)
		{
			// Decremented on every tick, before the forced-Next check and the interval gate.
			intervals--;
			// Checked on every tick, so a forced Next happens within about one second. The flag is
			// cleared before StepNext, so each request causes exactly one step.
			if (forceClickNext)
			{
				forceClickNext = false;
				SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Standard, "imageChangeTimer_Elapsed. StepNext");
				this.StepNext();
			}
			if (intervals > 0)
			{
				return;
			}
			// Reached when the count hits 0 on the fifth tick: the count goes 5→4→3→2→1→0, then
			// resets to 5 and the image is replaced.
			intervals = 5;
			if (SytarexBootStrapperUX.View != null && SytarexBootStrapperUX.View.Dispatcher != null)
			{
				try
				{
					// Any exception from ReplaceCurrentImage is caught and ignored, so the timer
					// keeps ticking and the forced-Next handling keeps working.
					SytarexBootStrapperUX.View.Dispatcher.Invoke(delegate
					{
						ReplaceCurrentImage();
					}, DispatcherPriority.Normal);
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion Event Handlers
	}
}
