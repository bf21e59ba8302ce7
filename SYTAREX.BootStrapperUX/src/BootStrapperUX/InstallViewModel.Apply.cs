/*
 * Handles the bootstrapper engine's apply-phase callbacks for the installer view model: cache
 * acquisition progress, execution progress, Windows Installer messages, errors, source resolution
 * and completion. The progress, message and error handlers write bindable properties (overall and
 * per-package progress, current package caption, detail text) that raise change notifications.
 * Each of those handlers also sets the event's Result, so once the Canceled flag is set the
 * engine's next callback gets Result.Cancel. ResolveSource records the payload being fetched in
 * currentDownloadPayloadId, which GetCacheDetail later compares against to choose "Downloading" or
 * "Copying" wording. ApplyComplete sets the final status and text, may copy a setup executable
 * into a shared data folder, and asks ProcessErrorStatus for package-specific error text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using SYTAREX.BootStrapper;
using SYTAREX.BootStrapperUX.Foundation;
using SYTAREX.BootStrapperUX.ViewModels;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Tools.WindowsInstallerXml.UX;

namespace SYTAREX.BootStrapperUX
{
    public partial class InstallViewModel : PropertyNotifyBase
    {
        /// <summary>
        /// Cache acquisition progress handler. It locks on this, as the other progress, message and
        /// error handlers do, so their updates to the shared progress and caption properties do not
        /// interleave.
        /// </summary>
        private void ApplyCacheProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                this.OverallProgressText = "Gathering the installation packages. Please wait...";
                this.OverallProgress = e.OverallPercentage;

                // The guard avoids a double division by zero, which would give infinity or NaN.
                // For example, Progress 512 and Total 2048 give 25.0, while Total 0 gives 0.0.
                if (e.Total > 0)
                {
                    this.InstallationProgress = 100.0 * e.Progress / e.Total;
                }
                else
                {
                    this.InstallationProgress = 0.0;
                }
                // reqistedUpdates starts true, so a package or container id missing from
                // installationPackages is treated like a package that needs installing.
                InstallationModuleData data = null;
                bool reqistedUpdates = true;
                // Set correct action
                if (this.installationPackages.TryGetValue(e.PackageOrContainerId, out data))
                {
                    if (!data.NeedInstall)
                    {
                        reqistedUpdates = false;
                    }
                }
                // A known package whose NeedInstall is false gets Ignore, and every other package
                // gets Ok. A set Canceled flag overrides both and returns Cancel.
                if (reqistedUpdates)
                {
                    e.Result = this.Canceled ? Result.Cancel : Result.Ok;
                }
                else
                {
                    e.Result = this.Canceled ? Result.Cancel : Result.Ignore;
                }

                // The payload id is preferred. When it is empty, the package or container id
                // supplies both the caption and the key that GetCacheDetail uses for its
                // download/copy test.
                string currentPackage = e.PayloadId;
                if (!string.IsNullOrEmpty(e.PayloadId))
                {
                    this.CurrentInstallingPackage = e.PayloadId;
                }
                else
                {
                    this.CurrentInstallingPackage = this.GetPackageName(e.PackageOrContainerId);
                    currentPackage = e.PackageOrContainerId;
                }

                this.CurrentInstallingPackageDetails = this.GetCacheDetail(currentPackage, e.Progress, e.Total);
            }
        }

        /// <summary>
        /// Builds the detail line from raw byte counts. For example, progress 512 and total 2048
        /// for the payload last seen in ResolveSource give "Downloading X (25.0% Completed).
        /// [512/2048]". A zero total reports 0.0%.
        /// </summary>
        private string GetCacheDetail(string currentPackage, long progress, long total)
        {
            string msg = string.Empty;
            double percentage = 0.0;
            if (total > 0)
            {
                percentage = 100.0 * progress / total;
            }

            string package = GetPackageName(currentPackage);
            // currentDownloadPayloadId is written only by ResolveSource. Any other id, including a
            // package id used as the fallback key, gets the "Copying" wording.
            if (currentPackage == currentDownloadPayloadId)
            {
                msg = string.Format("Downloading {0} ({1:##0.0}% Completed). [{2}/{3}]", package, percentage, progress, total);
            }
            else
            {
                msg = string.Format("Copying {0} ({1:##0.0}% Completed). [{2}/{3}]", package, percentage, progress, total);
            }
            return msg;
        }

        /// <summary>
        /// The setter raises a change notification only when the text actually differs, so progress
        /// callbacks that rewrite the same text many times cause no redundant UI updates.
        /// </summary>
        public string OverallProgressText
        {
            get
            {
                return overallProgressText;
            }
            set
            {
                if (this.overallProgressText != value)
                {
                    this.overallProgressText = value;
                    OnPropertyChanged("OverallProgressText");
                }
            }
        }

        /// <summary>
        /// Execution progress handler. The status text depends only on removeInstallation, so
        /// repair and upgrade runs also show the "Installing" wording.
        /// </summary>
        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                if (this.removeInstallation)
                {
                    this.OverallProgressText = "Uninstalling. Please wait...";
                }
                else
                {
                    this.OverallProgressText = "Installing Packages. Please wait...";
                }

                this.OverallProgress = e.OverallPercentage;
                // OverallProgress follows the whole chain, while InstallationProgress follows the
                // current package's percentage as the engine reports it.
                this.InstallationProgress = e.ProgressPercentage;
                InstallationModuleData data = null;
                // The id "SYTAREX2012" gets a fixed caption. Other known ids take their Caption
                // from installationPackages, and unknown ids leave CurrentInstallingPackage as it
                // was.
                if (e.PackageId == "SYTAREX2012")
                {
                    this.CurrentInstallingPackage = "SYTAREX PRO";
                }
                else if (this.installationPackages.TryGetValue(e.PackageId, out data))
                {
                    this.CurrentInstallingPackage = data.Caption;
                }

                e.Result = this.Canceled ? Result.Cancel : Result.Ok;
            }
            // This runs after the lock is released. It mirrors the overall percentage onto the
            // welcome step only while the welcome sequence is still current.
            if (currentInstallSequence == InstallSequence.Welcome)
            {
                welcomeStep.ProgressPercent = e.OverallPercentage;
            }
        }

        /// <summary>
        /// Error handler. Any error that arrives before cancellation marks the installation Failed.
        /// After Canceled is set, later errors change neither the state nor the UI and simply
        /// return Cancel.
        /// </summary>
        private void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            lock (this)
            {
                if (!this.Canceled)
                {
                    this.CurrentInstallationState = InstallationState.Failed;
                    // ERROR_CANCELLED or ERROR_INSTALL_USEREXIT
                    if (e.ErrorCode == 1223 || e.ErrorCode == 1602)
                    {
                        this.Canceled = true;

                    }
                    else
                    {
                        // Dispatcher.Invoke runs the message box synchronously on the view's
                        // dispatcher thread. The handler, and so the engine's error callback,
                        // waits until the box is closed.
                        SytarexBootStrapperUX.View.Dispatcher.Invoke(() => ShowMsgBox(e.ErrorMessage, "SYTAREX PRO Installation", MessageBoxButton.OK, MessageBoxImage.Error));
                    }
                }
            }

            // This is set outside the lock. Either of the two cancel codes above turns this error
            // into Result.Cancel.
            e.Result = this.Canceled ? Result.Cancel : Result.Ok;
        }

        /// <summary>
        /// Maps a Windows Installer message to detail text. Fatal exit, error, warning and
        /// out-of-disk messages show a message box and return null. User, info and non-empty
        /// ActionData messages return their text unchanged. The remaining types return empty. The
        /// caller treats null and empty alike, so only returned text replaces the detail line.
        /// </summary>
        private string ParseMsiMessage(InstallMessage messageType, string message)
        {

            switch (messageType)
            {
                case InstallMessage.FatalExit:
                    ShowMsgBox(message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.None);
                    return null;
                case InstallMessage.Error:
                    ShowMsgBox(message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.None);
                    return null;
                case InstallMessage.Warning:
                    ShowMsgBox(message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.None);
                    return null;
                case InstallMessage.User:
                    return message;
                case InstallMessage.Info:
                    return message;
                case InstallMessage.OutOfDiskSpace:
                    ShowMsgBox(message, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.None);
                    return null;
                case InstallMessage.Terminate:
                    return string.Empty;
                case InstallMessage.Initialize:
                    return string.Empty;
                case InstallMessage.ShowDialog:
                    return string.Empty;
                // Keeps only the text after the first '.'. With no '.', IndexOf returns -1 and
                // Substring(0) keeps the whole message. For example, "Action X: InstallFiles.
                // Copying new files" yields " Copying new files", with the leading space.
                case InstallMessage.ActionStart:
                    {
                        if (string.IsNullOrEmpty(message))
                        {
                            return string.Empty;
                        }
                        int i = message.IndexOf('.');
                        return message.Substring(i + 1);
                    }
                case InstallMessage.ActionData:
                    {
                        if (string.IsNullOrEmpty(message))
                        {
                            return string.Empty;
                        }
                        return message;
                    }
                case InstallMessage.Progress:
                    // A null result or a type of -1 means the progress string could not be parsed.
                    // In that case no progress property changes.
                    int[] ms = ParseProgressMSIMessage(message);
                    if (ms == null || ms[0] == -1)
                    {
                        return string.Empty;
                    }

                    switch (ms[0])
                    {
                        // Type 0 resets the bar. ms[1] becomes the duration, ms[2] equal to 0
                        // selects the upward direction starting at 0, and any other ms[2] starts
                        // at the full duration. InstallationProgress is then the ratio of
                        // msiProgress to the duration.
                        case 0:
                            this.msiProgressBarDuration = ms[1];
                            if (ms[2] == 0)
                            {
                                this.msiProgressBarUpDirection = true;
                            }
                            else
                            {
                                this.msiProgressBarUpDirection = false;
                            }

                            if (this.msiProgressBarUpDirection)
                            {
                                this.msiProgress = 0;
                            }
                            else
                            {
                                this.msiProgress = this.msiProgressBarDuration;
                            }
                            this.InstallationProgress = this.msiProgress / this.msiProgressBarDuration;
                            break;

                        // Type 1 with a non-zero ms[2] republishes the current ratio. msiProgress
                        // itself is never advanced in this code.
                        case 1:
                            if (ms[2] != 0)
                            {
                                this.InstallationProgress = this.msiProgress / this.msiProgressBarDuration;
                            }
                            break;
                    }

                    return string.Empty;

                // Files-in-use notices produce no detail text here, and the caller keeps the
                // previous detail line.
                case InstallMessage.FilesInUse:
                    return string.Empty;

                case InstallMessage.RMFilesInUse:
                    return string.Empty;
            }
            // Any message type not listed above also yields empty text.
            return string.Empty;
        }

        /// <summary>
        /// Reads consecutive ASCII digits starting at offset and advances offset past them through
        /// the ref, so the caller resumes right after the number. A '-' is never consumed. No
        /// digits, or a value too large for int (for example eleven digits), fails TryParse and
        /// returns int.MinValue, although offset has still moved.
        /// </summary>
        private int GetInt(string message, ref int offset)
        {
            string number = string.Empty;
            while (offset < message.Length && char.IsDigit(message[offset]))
            {
                number += message[offset++];
            }

            int result = int.MinValue;
            if (int.TryParse(number, out result))
            {
                return result;
            }
            return int.MinValue;
        }

        /// <summary>
        /// handle progress bar messages
        /// </summary>
        /// <param name="message">the progress message</param>
        /// <returns>
        /// the parsed fields; result[0] is -1 on error
        /// </returns>
        private int[] ParseProgressMSIMessage(string message)
        {
            // Each loop pass reads one character as the field key, then skips the character after
            // it, then dispatches on the key. Key '1' stores the key's own digit (1) as the type,
            // rather than the number after it. For example, "1:2:500" gives key '1' (type 1), then
            // key '2' reads 500 into result[1], and the loop ends with {1, 500, 0, 0}. Any other
            // key sets result[0] to -1 and stops.
            int messageType = 0;
            int[] result = new int[4];
            result[0] = -1;
            if (string.IsNullOrEmpty(message))
            {
                return result;
            }

            char field;
            int offset = 0;

            while (offset < message.Length)
            {
                field = message[offset++];
                offset++;
                switch (field)
                {
                    case '1':
                        messageType = field - '0';
                        result[0] = messageType;
                        break;
                    case '2':
                        result[1] = GetInt(message, ref offset);
                        // Stops early after field 2 only when the recorded type is 2 or 3, and
                        // stops after field 3 when it is 1. Field 4 always ends parsing.
                        if (messageType == 2 || messageType == 3)
                        {
                            return result;
                        }
                        break;
                    case '3':
                        result[2] = GetInt(message, ref offset);
                        if (messageType == 1)
                        {
                            return result;
                        }
                        break;
                    case '4':
                        result[3] = GetInt(message, ref offset);
                        return result;
                    default:
                        result[0] = -1;
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Windows Installer message handler. It picks the package caption the same way
        /// ApplyExecuteProgress does, then passes the message through ParseMsiMessage. Only
        /// non-blank parsed text replaces CurrentInstallingPackageDetails, so ignored message types
        /// leave the previous detail line on screen.
        /// </summary>
        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {

            lock (this)
            {
                InstallationModuleData installingItem;
                if (e.PackageId == "SYTAREX2012")
                {
                    this.CurrentInstallingPackage = "SYTAREX PRO";
                }
                else if (installationPackages.TryGetValue(e.PackageId, out installingItem))
                {
                    this.CurrentInstallingPackage = installingItem.Caption;
                }

                string text = ParseMsiMessage(e.MessageType, e.Message);

                if (string.IsNullOrWhiteSpace(text))
                {
                    text = this.CurrentInstallingPackage;
                }
                else
                {
                    this.CurrentInstallingPackageDetails = text;
                }

                e.Result = this.Canceled ? Result.Cancel : Result.Ok;
            }
        }

        /// <summary>
        /// An id missing from installationPackages shows an error box and returns Ok without
        /// touching the download fields or retry counters.
        /// </summary>
        private void ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            InstallationModuleData installationItem;
            if (!this.installationPackages.TryGetValue(e.PackageOrContainerId, out installationItem))
            {
                ShowMsgBox("Unknown package id " + e.PackageOrContainerId, "SYTAREX Installation", MessageBoxButton.OK, MessageBoxImage.Error);
                e.Result = Result.Ok;
                return;
            }

            // These fields tell GetCacheDetail which payload is being downloaded rather than
            // copied.
            currentDownloadPayloadId = e.PayloadId;
            currentDownloadPackageURL = e.DownloadSource;

            // The counter is per package and grows on every call. With a download source, the
            // first and second calls (counts 1 and 2) return Download. The third and later calls,
            // and any call without a source, fall through and return Ok.
            installationItem.DownloadRetries++;
            if (installationItem.DownloadRetries < 3)
            {
                if (!string.IsNullOrEmpty(e.DownloadSource))
                {
                    e.Result = Result.Download;
                    return;
                }
            }

            if (string.IsNullOrEmpty(e.DownloadSource))
            {
                e.Result = Result.Ok;
            }
            else
            {
                e.Result = Result.Ok;
            }
        }

        /// <summary>
        /// The command is created lazily on first read and cached in rebootCommand. The setter
        /// discards any assigned value.
        /// </summary>
        public DelegateCommand RebootCommand
        {
            get
            {
                if (rebootCommand == null)
                {
                    rebootCommand = new DelegateCommand(Reboot);
                }
                return rebootCommand;
            }
            set
            {

            }
        }

        /// <summary>
        /// Reboot on the bootstrapper is called before the engine is told to quit with exit code 0.
        /// </summary>
        private void Reboot()
        {
            SytarexBootStrapperUX.Reboot();
            SytarexBootStrapperUX.Model.Engine.Quit(0);
        }

        /// <summary>
        /// Completion handler. restart is true for any restart kind other than None, and a failing
        /// HRESULT status marks the state Failed before the success and failure branches below.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            bool fault = false;
            bool restart = (e.Restart != ApplyRestart.None);
            string message = string.Empty;

            this.CurrentInstallationState = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;

            // This block runs for every non-removal apply and comes before the success check, so
            // it also runs after a failed apply. Any exception in it is logged and does not stop
            // the final status from being set.
            if (!removeInstallation)
            {
                try
                {
                    // If SQL Server express installed before or now 
                    // Create client setup
                    InstallationModuleData packageInfo;
                    // A server install counts when the "SYTAREX2012Server" package has NeedInstall
                    // set, or when the matching feature is included in the install.
                    bool installSqlServer = false;
                    if (installationPackages.TryGetValue("SYTAREX2012Server", out packageInfo))
                    {
                        if (packageInfo.NeedInstall)
                        {
                            installSqlServer = true;
                        }
                    }

                    if (!installSqlServer)
                    {
                        InstallFeatureData feature = GetFeatureData(InstallFeatureData.FeatureIds.ICC2012Server);
                        if (feature != null)
                        {
                            if (feature.IncludeInInstall)
                            {
                                installSqlServer = true;
                            }
                        }
                    }

                    if (installSqlServer)
                    {
                        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Server installation. Create client installation file");
                        int id = Process.GetCurrentProcess().Id;
                        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Current Process Id: " + id.ToString());
                        // Searches other processes with this process's name, skipping this one and
                        // those without a main module. The last one whose MainModule can be read
                        // supplies the file path. Reading MainModule can throw for some processes,
                        // which the inner catch logs before moving on. If no process qualifies,
                        // the path stays empty and the File.Copy below throws into the outer
                        // catch.
                        var processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                        string currentProcessFolder = string.Empty;
                        foreach (var process in processes)
                        {
                            try
                            {
                                if (process.Id == id)
                                {
                                    continue;
                                }

                                if (process.MainModule == null)
                                {
                                    continue;
                                }
                                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Process Id: " + process.Id.ToString());
                                currentProcessFolder = process.MainModule.FileName;
                                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Setup file name: " + currentProcessFolder);
                            }
                            catch (Exception ex)
                            {
                                SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Saving file__ " + ex.ToString());
                            }
                        }

                        // The fixed subfolder sits under the machine-wide common application data
                        // folder. CreateDirectory does nothing if it already exists.
                        string appDataFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ObtaRio\\ICCPRO");
                        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Create data folder: " + appDataFolder);
                        Directory.CreateDirectory(appDataFolder);

                        string file = Path.Combine(appDataFolder, "SytarexClientInstaller.dat");
                        SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Creating client installation file: " + file);
                        // An existing file is deleted first. If that fails, the read-only
                        // attribute is cleared and the delete is retried, and a second failure is
                        // swallowed. File.Copy with overwrite then still runs, but it throws if
                        // the destination is still read-only.
                        if (File.Exists(file))
                        {
                            try
                            {
                                File.Delete(file);
                            }
                            catch
                            {
                                try
                                {
                                    var attributes = File.GetAttributes(file);
                                    if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    {
                                        attributes &= ~FileAttributes.ReadOnly;
                                    }
                                    File.SetAttributes(file, attributes);

                                    File.Delete(file);
                                }
                                catch
                                {

                                }
                            }

                        }
                        File.Copy(currentProcessFolder, file, true);

                        // When NeedStoreSQLPassword is true, sqlServerPassword is written as plain
                        // text to a second file in the same folder.
                        if (NeedStoreSQLPassword)
                        {
                            file = System.IO.Path.Combine(appDataFolder, "sqlpassword.dat");
                            SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Creating sql password file: " + file);
                            File.WriteAllText(file, this.sqlServerPassword);
                        }
                    }
                }
                catch (Exception ex)
                {
                    SytarexBootStrapperUX.Model.Engine.Log(LogLevel.Error, "Saving file " + ex.ToString());
                }
            }

            // On success the mode is chosen with precedence removal, then repair, then upgrade,
            // then fresh install. Removal is the only mode that offers neither the launch button
            // nor the release notes button.
            if (this.CurrentInstallationState == InstallationState.Applied)
            {
                installationStep.CompleteSuccess = true;

                if (this.removeInstallation)
                {
                    this.FinalStatus = FinalInstallationStatus.SuccessUninstall;
                    this.CompleteInstallationText = "Uninstalling SYTAREX PRO Finished Successfuly";
                }
                else if (this.repairInstallation)
                {
                    this.FinalStatus = FinalInstallationStatus.SuccessRepair;
                    this.CompleteInstallationText = "Repairing SYTAREX PRO Finished Successfuly";
                    this.ShowLaunchApplication = true;
                }
                else if (this.upgrade)
                {
                    this.FinalStatus = FinalInstallationStatus.SuccessUpgrade;
                    this.CompleteInstallationText = "Upgrading SYTAREX PRO Finished Successfuly";
                    this.ShowLaunchApplication = true;
                    this.ShowReleaseNotesButton = true;
                }
                else
                {
                    this.FinalStatus = FinalInstallationStatus.SuccessInstall;
                    this.CompleteInstallationText = "Installing SYTAREX PRO Finished Successfuly";
                    this.ShowLaunchApplication = true;
                    this.ShowReleaseNotesButton = true;
                }
            }
            else
            {
                // ProcessErrorStatus may downgrade the failure by setting fault to false, and may
                // set restart and supply a message. Without a downgrade the wizard jumps to the
                // summary sequence. With one, the installation step is still marked complete.
                fault = true;
                this.ShowLaunchApplication = false;
                this.ShowReleaseNotesButton = true;
                ProcessErrorStatus(this.CurrentPackage, e.Status, ref fault, ref restart, out message);
                if (!fault)
                {
                    installationStep.CompleteSuccess = true;
                }
                else
                {
                    this.CurrentInstallSequence = InstallSequence.Summary;
                }
                // For removal and repair the fixed failure text is used, and any message from
                // ProcessErrorStatus is ignored.
                if (this.removeInstallation)
                {
                    this.FinalStatus = FinalInstallationStatus.FailureUninstall;
                    this.CompleteInstallationText = "Uninstalling SYTAREX PRO Failed.";
                }
                else if (this.repairInstallation)
                {
                    this.FinalStatus = FinalInstallationStatus.FailureRepair;
                    this.CompleteInstallationText = "Repairing SYTAREX PRO Failed.";
                }
                else if (this.upgrade)
                {
                    // An upgrade failure that needs a restart reports RestartRequire instead of
                    // FailureUpgrade. Without a specific message, the text names the current
                    // package and the status in hex: a status of 255 shows "0xFF", and a negative
                    // status shows all eight hex digits of its bit pattern.
                    this.CompleteInstallationText = "Upgrading SYTAREX PRO Failed.";
                    if (restart)
                    {
                        this.FinalStatus = FinalInstallationStatus.RestartRequire;
                    }
                    else
                    {
                        this.FinalStatus = FinalInstallationStatus.FailureUpgrade;
                    }
                    if (string.IsNullOrEmpty(message))
                    {
                        if (!restart)
                        {
                            this.CompleteInstallationText = string.Format("Upgrading SYTAREX PRO Failed while installing {0}.\nError = 0x{1:X}", GetPackageName(CurrentPackage), e.Status);
                        }
                        else
                        {

                            this.CompleteInstallationText = string.Format("Upgrading SYTAREX PRO Failed while installing {0}.\nError = 0x{1:X}\nYou must restart the machine now.", GetPackageName(CurrentPackage), e.Status);

                        }
                    }
                    else
                    {
                        // Result.Restart is requested only when a specific message exists and a
                        // restart is needed. The generic restart text only tells the user to
                        // restart.
                        this.CompleteInstallationText = message;
                        if (restart)
                        {
                            e.Result = Result.Restart;
                        }
                    }
                }
                else
                {
                    // A fresh install follows the same rules as the upgrade branch, with install
                    // wording and FailureInstall.
                    if (restart)
                    {
                        this.FinalStatus = FinalInstallationStatus.RestartRequire;
                    }
                    else
                    {
                        this.FinalStatus = FinalInstallationStatus.FailureInstall;
                    }
                    if (string.IsNullOrEmpty(message))
                    {
                        if (!restart)
                        {
                            this.CompleteInstallationText = string.Format("Installing SYTAREX PRO Failed while installing {0}.\nError = 0x{1:X}", GetPackageName(CurrentPackage), e.Status);
                        }
                        else
                        {
                            this.CompleteInstallationText = string.Format("Installing SYTAREX PRO Failed while installing {0}.\nError = 0x{1:X}\nYou must restart the machine now.", GetPackageName(CurrentPackage), e.Status);
                        }
                    }
                    else
                    {
                        this.CompleteInstallationText = message;
                        if (restart)
                        {
                            e.Result = Result.Restart;
                        }
                    }
                }
            }

            // RestartRequired is set after every branch, including success, whenever the engine
            // reported any restart kind or ProcessErrorStatus set one.
            if (restart)
            {
                RestartRequired = true;
            }
        }

        /// <summary>
        /// Only the two listed package ids get specific text. For any other package, message stays
        /// empty and fault and restart are unchanged, so ApplyComplete falls back to its generic
        /// formatted text.
        /// </summary>
        private void ProcessErrorStatus(string packageId, int status, ref bool fault, ref bool restart, out string message)
        {
            message = string.Empty;
            if (packageId == "SQLEXPR32X86" || packageId == "SQLEXPR32X64")
            {
                ProcessSQLServer2008ExpError(status, ref fault, ref restart, out message);
            }
        }

        private void ProcessSQLServer2008ExpError(int status, ref bool fault, ref bool restart, out string message)
        {
            message = string.Empty;
            // The cast keeps the status's bit pattern, so negative HRESULT-style ints compare
            // equal to the unsigned case constants above int.MaxValue.
            switch ((uint)status)
            {
                case 2227044353:
                case 2227044883:
                case 2227044889:
                    message = "The operating system not match the SQL Server requirements";
                    break;
                case 2227044359:
                    message = "SQL Server setup require administrator privilege";
                    break;
                // This is the only case that sets restart. With fault cleared, ApplyComplete marks
                // the step complete, and on install or upgrade it also returns Result.Restart,
                // because the message is not empty.
                case 2227047362:
                    message = "You must restart the computer before installing SQL Server";
                    restart = true;
                    fault = false;
                    break;
                case 2227044355:
                    message = "The WMI service must run to install SQL Server";
                    break;
                case 2227044863:
                    message = "A previous version of SQL Server prevent installing SQL Server or you do not have permissions to access the SQL Server registry keys."
                        + "\nStop any running instance of SQL Server and try again."
                        + "\nIf this not help, try removing the previous version of SQL Server and try again.\n"
                        + "If this not help, or no previous version of SQL Server installed, verify that you have full access to the 'HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Microsoft SQL Server' registry key.";
                    break;
                case 2227044361:
                    message = "The media path is too long.";
                    break;
                case 2227044877:
                    message = "SQL Server 7.0 installed. SQL Server 2008 and newer cannot installed when SQL Server 7.0 installed"
                        + "\nPlease uninstall SQL Server 7.0 and try again.";
                    break;
                case 2227044356:
                    message = "There is a problem with Performance Counter Library values."
                        + "\nPlease follow the instructions at http://support.microsoft.com/kb/300956";
                    break;
                case 2227044357:
                    message = "Previous releases of SQL Server Business Intelligence Development Studio exists."
                        + "\nPlease uninstall the previous version and try again";
                    break;
                case 2227044858:
                    message = "SQL Server Community Technology Preview (CTP) installation exists"
                        + "\nPlease uninstall any previous version and try again";
                    break;
                case 2227044865:
                    message = "The computer is a domain controller. Installing SQL Server on a domain controller is not recommanded";
                    break;
                case 2227047377:
                    message = "SQL Server setup require an internet connection.";
                    break;
                case 2227044884:
                    message = "Please install Windows PowerShell before installing SQL Server";
                    break;
                // This case and the volume-format case below clear fault without setting restart.
                // The apply then counts as a completed step, with the message shown as the
                // completion text on install or upgrade.
                case 2227047378:
                    message = "The Windows Firewall is enabled. Make sure the appropriate ports are open to enable remote access. See the rules documentation at http://go.microsoft.com/fwlink/?LinkId=94001 for information about ports to open for each feature.";
                    fault = false;
                    break;
                case 2227044866:
                    message = "The CPU architecture do not match your installation";
                    break;
                case 2227044864:
                case 2227044869:
                    message = "You have an installation of SQL Server with different langauage";
                    break;
                case 2227044888:
                    message = "A previous installation of SQL Server 2005 prevent installing SQL Server";
                    break;
                case 2227044937:
                    message = "Installing on FAT32 volume is not recommanded";
                    fault = false;
                    break;
                case 2227044938:
                    message = "A previous version of SQL Server 2000 Analisys Services is installed."
                        + "\nPlease remove the SQL Server 2000 Analisys Services before installing SQL Server";
                    break;
                case 2227044939:
                    message = "The named instance is allready installed."
                        + "\nPlease remove the installed instance before installing the new one.";
                    break;
                case 2227044940:
                    message = "A previous release of Microsoft Visual Studio 2008 is installed on this computer. Upgrade Microsoft Visual Studio 2008 to the SP1 before installing SQL Server.";
                    break;
                case 2227044867:
                    message = "A previous release of Microsoft Visual Studio 2008 with different CPU architecture is installed on this computer.";
                    break;
                case 2227044852:
                    message = "A previous release of Microsoft Visual Studio 2000 is not upgradable.";
                    break;
                case 2227046353:
                    message = "A previous version of SQL Server exists and the SQL Server service is disabled";
                    break;
                case 2227046357:
                    message = "A previous version of SQL Server exists and SQL Server cannot restart the service";
                    break;
                case 2227046356:
                    message = "Cannot access all system databases";
                    break;
                // Unrecognized codes still produce a specific message, for example status 1 gives
                // "Error 0x1 occured while installing SQL Server Express.", so ApplyComplete never
                // uses its generic text for these packages.
                default:
                    message = string.Format("Error 0x{0:X} occured while installing SQL Server Express.", status);
                    break;
            }
        }

        /// <summary>
        /// Like the other bindable properties, this raises a change notification only when the
        /// value changes.
        /// </summary>
        public bool OperatingSystemNotCompatible
        {
            get
            {
                return this.operatingSystemNotCompatible;
            }
            set
            {
                if (this.operatingSystemNotCompatible != value)
                {
                    this.operatingSystemNotCompatible = value;
                    OnPropertyChanged("OperatingSystemNotCompatible");
                }
            }
        }

        /// <summary>
        /// Holds the text shown with the compatibility flag above, and notifies only when the text
        /// changes.
        /// </summary>
        public string OperatingSystemNotCompatibleFreindlyMessage
        {
            get
            {
                return this.operatingSystemNotCompatibleFreindlyMessage;
            }
            set
            {
                if (this.operatingSystemNotCompatibleFreindlyMessage != value)
                {
                    this.operatingSystemNotCompatibleFreindlyMessage = value;
                    OnPropertyChanged("OperatingSystemNotCompatibleFreindlyMessage");
                }
            }
        }
    }
}
