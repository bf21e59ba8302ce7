/*
 * Handles backup export, two-step backup restore, and the start and progress reporting of profile
 * update runs for the main window. Dialogs run on the UI thread, while the portable backup service
 * does its work on the thread pool. Inspection stores the chosen archive and a fresh safety backup
 * in two pending fields, and a later restore must match them. After that, restore stops thumbnail
 * work, replaces the data, launches a new process and exits. Green runs queue selected profiles
 * across folders and blue runs queue one profile; both detect the connected account before the
 * execution queue starts. Progress is gathered off the UI thread and posted as an
 * "execution.state" message only while it is still current, and download file conflicts wait as
 * pending task sources keyed by id until the UI answers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;
using Microsoft.Data.Sqlite;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Win32;
using IOPath = System.IO.Path;

namespace sytaRex.Desktop;

public partial class MainWindow : Window
{
    /// <summary>
    /// Lets the user pick a target file, then builds the backup on a background thread. When the
    /// dialog is dismissed it returns an object with canceled=true; otherwise it returns the
    /// created path and the profile and folder counts.
    /// </summary>
    private async Task<object> ExportBackupAsync()
    {
        // A backup is refused while the execution queue is active, so the archive is never taken
        // in the middle of a run.
        if (_executionQueue.IsActive) throw new InvalidOperationException("Pare a execução antes de criar o backup.");
        // The suggested name comes from CreateDefaultBackupPath for the desktop folder and the
        // current local time, but only its file-name part is used.
        var dialog = new SaveFileDialog
        {
            Title = NativeUiText.Get(CurrentUiLanguage(), "exportBackupTitle"),
            Filter = NativeUiText.Get(CurrentUiLanguage(), "backupFilter"),
            DefaultExt = ".iccbackup",
            AddExtension = true,
            FileName = IOPath.GetFileName(PortableBackupService.CreateDefaultBackupPath(
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), DateTime.Now)),
        };
        // ShowDialog returns bool?, so false and null both count as a cancel.
        if (dialog.ShowDialog(this) != true) return new { canceled = true };

        // Create runs on the thread pool to keep the UI thread free; any exception it throws
        // surfaces through the await to the caller.
        var created = await Task.Run(() => _portableBackupService.Create(dialog.FileName));
        return new { canceled = false, path = created.Path, profileCount = created.ProfileCount, folderCount = created.FolderCount };
    }

    /// <summary>
    /// First step of a restore. It accepts an .iccbackup archive or a profile list .txt. For an
    /// archive, it reads the manifest, makes a safety backup of the current data, and stores both
    /// paths so RestoreBackupAsync can confirm it restores the same inspected file.
    /// </summary>
    private async Task<object> InspectBackupForImportAsync()
    {
        if (_executionQueue.IsActive) throw new InvalidOperationException("Pare a execução antes de restaurar um backup.");
        var dialog = new OpenFileDialog
        {
            Title = NativeUiText.Get(CurrentUiLanguage(), "importBackupTitle"),
            Filter = NativeUiText.Get(CurrentUiLanguage(), "backupFilter") + "|" + NativeUiText.Get(CurrentUiLanguage(), "profileListFilter"),
            DefaultExt = ".iccbackup",
            CheckFileExists = true,
            Multiselect = false,
        };
        if (dialog.ShowDialog(this) != true) return new { canceled = true };

        // Both pending paths are cleared first. Picking a text list, or a failure in Inspect or
        // CreateSafetyBackup, therefore leaves no stale pairing that a later restore could accept.
        _pendingRestorePath = null;
        _pendingRestoreSafetyPath = null;
        // A .txt extension, compared case-insensitively, marks a profile list rather than a
        // backup. It is returned with only its path and name, with no inspection and no safety
        // backup.
        if (string.Equals(IOPath.GetExtension(dialog.FileName), ".txt", StringComparison.OrdinalIgnoreCase))
        {
            return new
            {
                canceled = false,
                list = new
                {
                    path = dialog.FileName,
                    fileName = IOPath.GetFileName(dialog.FileName),
                },
            };
        }

        // Inspect runs before the safety backup, so an archive that Inspect rejects throws before
        // any safety copy is made.
        var info = await Task.Run(() => _portableBackupService.Inspect(dialog.FileName));
        var safety = await Task.Run(() => _portableBackupService.CreateSafetyBackup());
        // The pending paths are set only after both steps succeed. RestoreBackupAsync compares
        // info.Path against the full path of its own argument.
        _pendingRestorePath = info.Path;
        _pendingRestoreSafetyPath = safety.Path;
        return new
        {
            canceled = false,
            path = info.Path,
            safetyPath = safety.Path,
            manifest = new
            {
                info.Manifest.BackupFormatVersion,
                info.Manifest.CreatedAt,
                info.Manifest.AppName,
                info.Manifest.AppVersionBuild,
                info.Manifest.DatabaseSchemaVersion,
                info.Manifest.ProfileCount,
                info.Manifest.FolderCount,
                info.Manifest.DatabaseSha256,
            },
        };
    }

    /// <summary>
    /// Second restore step, in this order: license checks, active-run check, match against the
    /// pending paths, stop thumbnail work, restore, clear the pending state, spawn a replacement
    /// process and schedule the exit. The returned object always says restartRequired=true.
    /// </summary>
    private async Task<object> RestoreBackupAsync(string path)
    {
        _licensing.Demand(LicensedOperation.RestoreBackup);
        await ValidateLicensedRestoreAsync(
            path,
            _licensing,
            sytaRex.Infrastructure.AppPaths.TempDirectory,
            sytaRex.Infrastructure.AppPaths.DatabasePath);
        if (_executionQueue.IsActive) throw new InvalidOperationException("Pare a execução antes de restaurar um backup.");
        var sourcePath = IOPath.GetFullPath(path);
        // Full paths are compared case-insensitively. For example, inspecting C:\b\x.iccbackup and
        // restoring c:\B\x.iccbackup matches, while any other file, or a missing safety path,
        // forces the user to inspect again.
        if (!string.Equals(sourcePath, _pendingRestorePath, StringComparison.OrdinalIgnoreCase)
            || string.IsNullOrWhiteSpace(_pendingRestoreSafetyPath))
        {
            throw new InvalidOperationException("Prepare novamente a importação antes de restaurar o backup.");
        }

        // Thumbnail preloading is cancelled and awaited, so it has finished before the restore
        // replaces the data.
        _thumbnailPreloadCancellation.Cancel();
        if (_thumbnailPreloadTask is { } activePreload)
        {
            try
            {
                // Cancellation surfaces as OperationCanceledException, which is expected here and
                // ignored. Any other exception propagates and aborts the restore.
                await activePreload;
            }
            catch (OperationCanceledException)
            {
            }
        }
        // Completing the writer stops new cleanup requests, and WaitThumbnailCleanupAsync then
        // waits for the queued ones. TryComplete does not throw if the writer was already
        // completed.
        _thumbnailCleanupRequests.Writer.TryComplete();
        await WaitThumbnailCleanupAsync();
        // RestorePrepared receives the safety backup path that was created during inspection.
        var result = await Task.Run(() => _portableBackupService.RestorePrepared(sourcePath, _pendingRestoreSafetyPath));
        _pendingRestorePath = null;
        _pendingRestoreSafetyPath = null;
        // The new instance is given this process id through --wait-for-pid, and the exit of this
        // process is scheduled on the next line.
        StartReplacementProcess();
        // This call is not awaited, so the method returns its result while the delayed exit is
        // still pending.
        _ = ExitAfterRestoreResponseAsync();
        return new
        {
            safetyBackupPath = result.SafetyBackupPath,
            profileCount = result.ProfileCount,
            folderCount = result.FolderCount,
            restartRequired = true,
        };
    }

    /// <summary>
    /// Checks that the license allows a restore. Non-trial plans pass after the demand. For the
    /// Trial plan, the archive's iCC.db is copied to a uniquely named temp file and read. A backup
    /// with no profiles passes; a backup with two or more profiles, or whose single profile differs
    /// from a monitored profile in the current database, throws trial_profile_limit.
    /// </summary>
    internal static async Task ValidateLicensedRestoreAsync(
        string path,
        ILicenseGuard licenseGuard,
        string temporaryDirectory,
        string? currentDatabase = null)
    {
        licenseGuard.Demand(LicensedOperation.RestoreBackup);
        // The plan is compared ordinally and case-sensitively with "Trial"; any other value skips
        // the archive checks.
        if (licenseGuard.Status.Plan != "Trial") return;

        // The "N" Guid format gives 32 hex digits. FileMode.CreateNew below would throw rather
        // than overwrite if that name already existed.
        var temporaryDatabase = IOPath.Combine(
            temporaryDirectory,
            $"license-restore-{Guid.NewGuid():N}.db");
        try
        {
            // OpenRead throws for a missing or unreadable zip, and that exception propagates as
            // is, unlike the missing-entry case.
            using (var archive = ZipFile.OpenRead(path))
            {
                // GetEntry matches the full entry name, so the database must sit at the archive
                // root named exactly iCC.db.
                var database = archive.GetEntry("iCC.db")
                    ?? throw new LicenseAuthorizationException("invalid_backup");
                // Length is the uncompressed size recorded in the archive, so an oversized entry
                // is rejected before any byte is written to the temp directory.
                if (database.Length > 17_179_869_184L)
                {
                    throw new LicenseAuthorizationException("invalid_backup");
                }
                // These streams are disposed when the using block ends, before SQLite opens the
                // temp file.
                await using var source = database.Open();
                await using var destination = new FileStream(
                    temporaryDatabase,
                    FileMode.CreateNew,
                    FileAccess.Write,
                    FileShare.None);
                await source.CopyToAsync(destination);
            }

            // The temp copy is opened read-only. Pooling is off so that disposing the connection
            // closes the file, which lets the delete in finally succeed.
            await using var connection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = temporaryDatabase,
                Mode = SqliteOpenMode.ReadOnly,
                Pooling = false,
            }.ToString());
            await connection.OpenAsync();
            await using var command = connection.CreateCommand();
            // LIMIT 2 is enough to tell zero, one and more than one profile apart.
            command.CommandText = "SELECT instagram_pk FROM profiles LIMIT 2;";
            await using var reader = await command.ExecuteReaderAsync();
            // A backup with no profiles cannot exceed the trial limit, so the restore is allowed.
            if (!await reader.ReadAsync()) return;
            var importedPk = reader.GetString(0);
            // The single imported profile must itself be allowed for monitoring under the license.
            licenseGuard.Demand(LicensedOperation.MonitorProfile, importedPk);
            if (await reader.ReadAsync())
            {
                throw new LicenseAuthorizationException("trial_profile_limit");
            }
            // Without a current database path only the archive is checked; RestoreBackupAsync
            // always passes one.
            if (currentDatabase is null) return;

            await using var currentConnection = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = currentDatabase,
                Mode = SqliteOpenMode.ReadOnly,
                Pooling = false,
            }.ToString());
            await currentConnection.OpenAsync();
            await using var currentProfiles = currentConnection.CreateCommand();
            // Looks for any monitored profile in the current data other than the imported one. For
            // example, if the current data monitors pk 111 and the backup holds pk 222, a row is
            // found and the restore is refused; if the backup holds 111, the query returns null.
            currentProfiles.CommandText = """
                SELECT 1
                FROM profiles
                WHERE is_monitored = 1 AND instagram_pk <> $pk
                LIMIT 1;
                """;
            currentProfiles.Parameters.AddWithValue("$pk", importedPk);
            if (await currentProfiles.ExecuteScalarAsync() is not null)
            {
                throw new LicenseAuthorizationException("trial_profile_limit");
            }
        }
        finally
        {
            // Runs on every exit path, and File.Exists covers failures that happen before the temp
            // file was created.
            if (File.Exists(temporaryDatabase)) File.Delete(temporaryDatabase);
        }
    }

    /// <summary>
    /// Launches a new instance of the current executable. With shell execute, Process.Start can
    /// return null when it starts no new process, and that is treated as a failure.
    /// </summary>
    private static void StartReplacementProcess()
    {
        var executable = Environment.ProcessPath
            ?? throw new InvalidOperationException("Não foi possível localizar o executável do iCC.");
        var process = Process.Start(new ProcessStartInfo
        {
            FileName = executable,
            Arguments = $"--wait-for-pid {Environment.ProcessId}",
            UseShellExecute = true,
        });
        if (process is null) throw new InvalidOperationException("Não foi possível reiniciar o iCC.");
    }

    private async Task ExitAfterRestoreResponseAsync()
    {
        await Task.Delay(700);
        // Invoke runs RequestRealExit on the dispatcher thread, whichever thread this continuation
        // resumes on.
        Dispatcher.Invoke(RequestRealExit);
    }

    /// <summary>
    /// The module check comes first, so an empty selection fails before the queue is built or the
    /// account is detected.
    /// </summary>
    private async Task StartGreenExecutionAsync(IEnumerable<long> selectedProfileIds, UpdateModules modules)
    {
        EnsureModulesSelected(modules);
        var queue = QueuePlanner.BuildGreenQueue(
            _folderRepository.List(),
            _profileRepository.List(),
            selectedProfileIds);
        // The context generation is read before detection, so the session is published with the
        // generation that was current when detection started.
        var accountContext = Volatile.Read(ref _instagramContextGeneration);
        var account = await _accountConnectionService.DetectAndAddCurrentAccountAsync();
        PublishInstagramSession("connected", account.Username, accountContext);
        StartExecution(queue, ExecutionMode.Green, modules);
    }

    private async Task StartBlueExecutionAsync(long selectedProfileId, UpdateModules modules)
    {
        EnsureModulesSelected(modules);
        // An empty queue means the id matched no stored profile.
        var queue = QueuePlanner.BuildBlueQueue(_profileRepository.List(), selectedProfileId);
        if (queue.Count == 0)
        {
            throw new InvalidOperationException("O perfil selecionado não existe mais.");
        }

        var accountContext = Volatile.Read(ref _instagramContextGeneration);
        var account = await _accountConnectionService.DetectAndAddCurrentAccountAsync();
        PublishInstagramSession("connected", account.Username, accountContext);
        StartExecution(queue, ExecutionMode.Blue, modules);
    }

    /// <summary>
    /// Records the diagnostic start, begins the downloader's run, then tries to start the queue
    /// through progress publication. A rejected start closes the diagnostic record as "rejected"
    /// before EnsureAccepted throws.
    /// </summary>
    private void StartExecution(IReadOnlyList<QueueItem> queue, ExecutionMode mode, UpdateModules modules)
    {
        // HasFlag(None) is always true, so None and the composite Everything are left out. For
        // example, Feed|Stories is logged as ["Feed","Stories"].
        TryStartDiagnosticExecution(
            mode == ExecutionMode.Green ? "green" : "blue",
            Enum.GetValues<UpdateModules>()
                .Where(value => value is not (UpdateModules.None or UpdateModules.Everything)
                    && modules.HasFlag(value))
                .Select(value => value.ToString()));
        _mediaDownloader.BeginExecution();
        var result = StartProgressPublication(handler => _executionQueue.TryStart(queue, mode, handler, modules));
        if (!result.Accepted) TryEndDiagnosticExecution("rejected");
        EnsureAccepted(result);
    }

    /// <summary>
    /// When the repository is null, nothing is recorded.
    /// </summary>
    private void TryStartDiagnosticExecution(string mode, IEnumerable<string> modules)
    {
        try
        {
            _diagnosticsRepository?.StartExecution(mode, modules);
        }
        catch
        {
            // Execução de perfis não depende da gravação de telemetria.
        }
    }

    /// <summary>
    /// Called in this file with "rejected" or "completed".
    /// </summary>
    private void TryEndDiagnosticExecution(string state)
    {
        try
        {
            _diagnosticsRepository?.EndExecution(state);
        }
        catch
        {
            // Execução de perfis não depende da gravação de telemetria.
        }
    }

    /// <summary>
    /// Asks the UI how to handle a download target that already exists. It registers a task source
    /// under a new id, posts "download.fileConflict" on the UI thread, and waits until
    /// ResolveFileConflict completes the source or the token is cancelled. The entry is removed in
    /// finally in every case.
    /// </summary>
    private async Task<FileConflictDecision> ResolveFileConflictAsync(
        string path,
        CancellationToken cancellationToken)
    {
        var conflictId = Guid.NewGuid().ToString("N");
        // Continuations run asynchronously, so the awaiting download code does not run inline
        // inside TrySetResult while _fileConflictSync is held.
        var source = new TaskCompletionSource<FileConflictDecision>(
            TaskCreationOptions.RunContinuationsAsynchronously);
        lock (_fileConflictSync)
        {
            _fileConflicts[conflictId] = source;
        }

        try
        {
            await Dispatcher.InvokeAsync(() => PostJson(new
            {
                type = "download.fileConflict",
                conflictId,
                path,
                fileName = IOPath.GetFileName(path),
            }));
            // On cancellation, WaitAsync throws and the entry is unregistered, so a late UI answer
            // gets "not found".
            return await source.Task.WaitAsync(cancellationToken);
        }
        finally
        {
            lock (_fileConflictSync)
            {
                _fileConflicts.Remove(conflictId);
            }
        }
    }

    /// <summary>
    /// An unknown action throws before any lookup. A null conflictId becomes an empty string, which
    /// matches no registered id, so it also throws "not found".
    /// </summary>
    private void ResolveFileConflict(JsonElement root)
    {
        var action = root.GetProperty("action").GetString() switch
        {
            "rename" => FileConflictAction.Rename,
            "overwrite" => FileConflictAction.Overwrite,
            "ignore" => FileConflictAction.Ignore,
            "cancel" => FileConflictAction.Cancel,
            _ => throw new InvalidOperationException("Ação de conflito inválida."),
        };
        var conflictId = root.GetProperty("conflictId").GetString() ?? string.Empty;
        lock (_fileConflictSync)
        {
            if (!_fileConflicts.TryGetValue(conflictId, out var source))
            {
                throw new InvalidOperationException("Conflito de arquivo não encontrado.");
            }

            // applyToAll is false for Cancel or when the property is absent. GetBoolean throws if
            // the value is not a JSON boolean, and TrySetResult ignores a second answer for the
            // same id.
            source.TrySetResult(new FileConflictDecision(
                action,
                action != FileConflictAction.Cancel
                    && root.TryGetProperty("applyToAll", out var apply)
                    && apply.GetBoolean()));
        }
    }

    /// <summary>
    /// All four properties are required, and GetProperty throws if one is missing. For example,
    /// feed=true and stories=true with the rest false yields Feed|Stories.
    /// </summary>
    private static UpdateModules ParseUpdateModules(JsonElement root)
    {
        var modules = root.GetProperty("modules");
        var result = UpdateModules.None;
        if (modules.GetProperty("feed").GetBoolean()) result |= UpdateModules.Feed;
        if (modules.GetProperty("reels").GetBoolean()) result |= UpdateModules.Reels;
        if (modules.GetProperty("stories").GetBoolean()) result |= UpdateModules.Stories;
        if (modules.GetProperty("highlights").GetBoolean()) result |= UpdateModules.Highlights;
        return result;
    }

    private static void EnsureModulesSelected(UpdateModules modules)
    {
        if (modules == UpdateModules.None)
        {
            throw new InvalidOperationException("Selecione pelo menos um módulo para atualizar.");
        }
    }

    /// <summary>
    /// A licensing rejection becomes LicenseAuthorizationException with its code, defaulting to
    /// "authorization_rejected". Any other rejection becomes InvalidOperationException with the
    /// error text, which may be null.
    /// </summary>
    internal static void EnsureAccepted(StartExecutionResult result)
    {
        if (!result.Accepted)
        {
            if (result.ErrorOrigin == "licensing")
            {
                throw new LicenseAuthorizationException(result.Error ?? "authorization_rejected");
            }
            throw new InvalidOperationException(result.Error);
        }
    }

    private void OpenProfileInstagram(long profileId)
    {
        var profile = _profileRepository.GetById(profileId)
            ?? throw new InvalidOperationException("O perfil não existe mais.");
        // The username is percent-escaped, so characters such as "/" or "?" stay inside one path
        // segment.
        OpenWithShell("https://www.instagram.com/" + Uri.EscapeDataString(profile.Username) + "/");
    }

    private void OpenProfileFolder(long profileId)
    {
        var profile = _profileRepository.GetById(profileId)
            ?? throw new InvalidOperationException("O perfil não existe mais.");
        var username = InstagramUsernameInput.Normalize(profile.Username);
        // The folder is the normalized username under the full download base path. CreateDirectory
        // does nothing when the folder exists, so the shell always has a folder to open.
        var folder = IOPath.Combine(IOPath.GetFullPath(_downloadSettingsService.GetDownloadBaseDirectory()), username);
        Directory.CreateDirectory(folder);
        OpenWithShell(folder);
    }

    /// <summary>
    /// Shell execute opens a URL in the default browser and a folder in the file manager.
    /// </summary>
    private static void OpenWithShell(string target)
    {
        Process.Start(new ProcessStartInfo(target)
        {
            UseShellExecute = true,
        });
    }

    private void SaveProfileUpdateSummary(ProfileUpdateSummary summary)
    {
        var saved = _profileUpdateSummaryRepository.Save(summary);
        // Nothing is posted when Save returns null or the dispatcher is shutting down. BeginInvoke
        // queues the post without blocking the calling thread.
        if (saved is null || Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
        {
            return;
        }

        Dispatcher.BeginInvoke(new Action(() => PostJson(new
        {
            type = "execution.profileSummary",
            summary = saved,
        })));
    }

    private Task PublishExecutionProgressAsync(ExecutionProgress progress)
    {
        return PublishExecutionProgressAsync(progress, includeProfileDelta: true);
    }

    /// <summary>
    /// The publication object supplies the progress handler that TryStart receives, reads current
    /// progress from the queue, and includes the profile delta in each publish.
    /// </summary>
    private StartExecutionResult StartProgressPublication(
        Func<Func<ExecutionProgress, Task>, StartExecutionResult> start)
    {
        return _executionProgressPublication.Start(
            start,
            () => _executionQueue.CurrentProgress,
            (progress, isCurrent) => PublishExecutionProgressCoreAsync(
                progress,
                includeProfileDelta: true,
                isCurrent));
    }

    private async Task PublishExecutionProgressAsync(
        ExecutionProgress progress,
        bool includeProfileDelta)
    {
        await _executionProgressPublication.PublishCurrentAsync(
            progress,
            () => _executionQueue.CurrentProgress,
            (latest, isCurrent) => PublishExecutionProgressCoreAsync(
                latest,
                includeProfileDelta,
                isCurrent),
            includeProfileDelta).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns false without posting when the progress is stale or the window is shutting down.
    /// Otherwise it gathers data on the thread pool, builds the message, and posts it on the UI
    /// thread.
    /// </summary>
    private async Task<bool> PublishExecutionProgressCoreAsync(
        ExecutionProgress progress,
        bool includeProfileDelta,
        Func<bool> isCurrent)
    {
        // isCurrent is checked again on the UI thread, because newer progress can arrive during
        // the background work.
        if (!isCurrent() || Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished) return false;

        var changes = await Task.Run(() =>
        {
            if (progress.State == ExecutionStatus.Completed) TryEndDiagnosticExecution("completed");
            // ProfileDeltaId takes precedence over CurrentProfileId. With no id, or with
            // includeProfileDelta false, the message carries "profile": null.
            var changedProfile = includeProfileDelta && (progress.ProfileDeltaId ?? progress.CurrentProfileId) is { } changedProfileId
                ? GetChangedProfileForUi(changedProfileId) : null;
            // The version is read before the errors are fetched, and it is stored as last sent
            // only after the message is posted.
            var errorVersion = _profileExecutionErrorRepository.Version;
            var executionErrors = GetChangedExecutionErrors();
            return (changedProfile, executionErrors, errorVersion);
        }).ConfigureAwait(false);
        var changedProfile = changes.changedProfile;
        // Enums map to lowercase strings; unmatched states and stages fall back to "idle" and an
        // unmatched mode to null. Null lists are sent as empty arrays.
        var message = new Dictionary<string, object?>
        {
            ["type"] = "execution.state",
            ["state"] = progress.State switch
            {
                ExecutionStatus.Running => "running",
                ExecutionStatus.Paused => "paused",
                ExecutionStatus.Completed => "completed",
                _ => "idle",
            },
            ["mode"] = progress.Mode switch
            {
                ExecutionMode.Green => "green",
                ExecutionMode.Blue => "blue",
                _ => null,
            },
            ["stage"] = progress.Stage switch
            {
                ExecutionStage.Profile => "profile",
                ExecutionStage.Feed => "feed",
                ExecutionStage.Reels => "reels",
                ExecutionStage.Stories => "stories",
                ExecutionStage.Highlights => "highlights",
                ExecutionStage.Paused => "paused",
                ExecutionStage.Interrupted => "interrupted",
                ExecutionStage.Completed => "completed",
                _ => "idle",
            },
            ["currentProfileId"] = progress.CurrentProfileId,
            ["currentUsername"] = progress.CurrentUsername,
            ["currentIndex"] = progress.CurrentIndex,
            ["total"] = progress.Total,
            ["remaining"] = progress.Remaining,
            ["request"] = progress.Request,
            ["lastResponse"] = progress.LastResponse,
            ["message"] = progress.Message,
            ["licenseInterruptionCode"] = progress.LicenseInterruptionCode,
            ["warnings"] = progress.Warnings ?? [],
            ["feedVerifiedThisRun"] = progress.FeedVerifiedThisRun,
            ["feedNewThisRun"] = progress.FeedNewThisRun,
            ["feedDownloadedThisRun"] = progress.FeedDownloadedThisRun,
            ["reelsVerifiedThisRun"] = progress.ReelsVerifiedThisRun,
            ["reelsNewThisRun"] = progress.ReelsNewThisRun,
            ["reelsDownloadedThisRun"] = progress.ReelsDownloadedThisRun,
            ["storiesVerifiedThisRun"] = progress.StoriesVerifiedThisRun,
            ["storiesNewThisRun"] = progress.StoriesNewThisRun,
            ["storiesDownloadedThisRun"] = progress.StoriesDownloadedThisRun,
            ["highlightsVerifiedThisRun"] = progress.HighlightsVerifiedThisRun,
            ["highlightsNewThisRun"] = progress.HighlightsNewThisRun,
            ["highlightsDownloadedThisRun"] = progress.HighlightsDownloadedThisRun,
            ["newThisSession"] = progress.NewThisSession,
            ["completedWorkUnits"] = progress.CompletedWorkUnits,
            ["totalWorkUnits"] = progress.TotalWorkUnits,
            ["currentHighlightTitle"] = progress.CurrentHighlightTitle,
            ["queueProfileIds"] = progress.QueueProfileIds ?? [],
            ["profile"] = changedProfile,
        };
        var executionErrors = changes.executionErrors;
        // The executionErrors key is left out entirely when there is nothing to send, rather than
        // being sent as null.
        if (executionErrors is not null) message["executionErrors"] = executionErrors;
        // Request/response can be several megabytes. Queue the already-built
        // transport object onto the UI dispatcher instead of serializing here
        // and making the single UI dispatcher deserialize it again.
        return await Dispatcher.InvokeAsync(() =>
        {
            // _isRealExit is also checked, so nothing is posted once the real exit has begun.
            if (!isCurrent() || _isRealExit) return false;
            PostJson(message);
            if (changedProfile is not null)
            {
                lock (_profileUiCacheSync)
                {
                    // The sent profile is cached by id under _profileUiCacheSync.
                    _profileUiCache[changedProfile.Id] = changedProfile;
                }
            }
            if (executionErrors is not null)
            {
                // Interlocked.Exchange stores the version atomically for readers on other threads.
                Interlocked.Exchange(ref _lastExecutionErrorVersionSent, changes.errorVersion);
            }
            NotifyAccountSyncIdle();
            return true;
        }).Task.ConfigureAwait(false);
    }
}
