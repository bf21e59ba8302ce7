/*
 * Receives JSON messages from the WebView2 page, dispatches each one by its "type" string to a
 * handler, and posts back a "<type>.result" message carrying the same requestId with either ok and
 * data or a failure built by CreateRequestFailure. Before dispatch, a request bumps shared
 * interlocked counters that record whether it conflicts with updates, compatibility tests or
 * account sync, and the finally block undoes each bump. Busy flags and those counters decide which
 * requests may run at the same time. Bootstrap sets _initialBootstrapResponseSent only after its
 * response is posted, and the later "ui.initialSnapshotRendered" notice starts background work
 * only once that flag is set.
 */
using System;
using System.Buffers.Text;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using sytaRex.Application;
using sytaRex.Core;
using sytaRex.Infrastructure;

namespace sytaRex.Desktop;

#pragma warning disable CA1031

public partial class MainWindow : Window
{
    /// <summary>
    /// The handler is async void, so callers cannot await it. Once the try block is entered, a
    /// handler exception becomes a failure response instead of leaving this method, except when
    /// posting that failure itself throws for a non-update request.
    /// </summary>
    private async void OnWebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
    {
        // A null result from ReadWebMessage drops the message silently, with no reply.
        if (ReadWebMessage(e.WebMessageAsJson) is not { } envelope) return;
        // The document stays undisposed until the whole method finishes, because root is a
        // JsonElement that is still read after the awaits below.
        using (envelope)
        {
        var root = envelope.RootElement;
        var type = root.GetProperty("type").GetString();
        // This notice has no requestId and gets no reply. It only starts maintenance, the
        // automatic update check and thumbnail preloading when it comes from a trusted source and
        // the bootstrap response has already gone out.
        if (type == "ui.initialSnapshotRendered")
        {
            if (!IsTrustedUpdateSource(e.Source)) return;
            if (_initialBootstrapResponseSent) StartDiagnosticsMaintenance();
            if (_initialBootstrapResponseSent) CheckUpdatesAutomaticallyAsync();
            if (_initialBootstrapResponseSent) StartThumbnailPreload();
            return;
        }
        // "ui.ready" is answered with an unsolicited status message rather than a "*.result"
        // reply.
        if (type == "ui.ready") { StartupTiming.Mark("ui.ready"); PostJson(new { type = "app.status", app = "iCC", appVersion = CurrentBuildVersion, running = true, reloadComplete = true }); return; }
        // Every remaining message needs a non-blank type and a string requestId; otherwise it is
        // ignored without a response.
        if (string.IsNullOrWhiteSpace(type) || !root.TryGetProperty("requestId", out var idProp) || idProp.ValueKind != JsonValueKind.String) return;
        var id = idProp.GetString();
        // The generation is captured before any await, so a session state published in the failure
        // path is tied to the Instagram context that was current when the request arrived.
        var instagramContextGeneration = Volatile.Read(ref _instagramContextGeneration);
        var isUpdateRequest = type.StartsWith("updates.", StringComparison.Ordinal);
        // Duplicate, update and companion requests from an untrusted source are dropped silently,
        // before any counter is touched.
        if (type.StartsWith("duplicates.", StringComparison.Ordinal) && !IsTrustedUpdateSource(e.Source)) return;
        if ((isUpdateRequest || type.StartsWith("companion.", StringComparison.Ordinal)) && !IsTrustedUpdateSource(e.Source)) return;
        // Everything except update requests and "companion.status" counts as conflicting with an
        // update.
        var isUpdateConflictingRequest = !isUpdateRequest && type != "companion.status";
        if (isUpdateConflictingRequest) Interlocked.Increment(ref _updateConflictingRequests);
        // Only a literal JSON true counts. A string "true", a false value or a missing property
        // leaves this false.
        var exportDiagnosticsIncludesCompatibility = type == "settings.exportDiagnostics"
            && root.TryGetProperty("includeCompatibility", out var compatibilityToggle)
            && compatibilityToggle.ValueKind == JsonValueKind.True;
        // The listed types may run during compatibility tests; any other type raises the
        // compatibility counter.
        var isCompatibilityConflictingRequest = type switch
        {
            "settings.exportDiagnostics" or "diagnostics.cancelCompatibility"
                or "app.bootstrap" or "settings.refresh" or "companion.status"
                or "media.list" or "media.thumbnail" or "download.resolveFileConflict" => false,
            _ => true
        };
        if (isCompatibilityConflictingRequest) Interlocked.Increment(ref _compatibilityConflictingRequests);
        // Example: "settings.exportDiagnostics" with includeCompatibility true takes the default
        // arm and yields true. With it false, or for "media.list", the result is false.
        var isAccountSyncProtectedRequest = type switch
        {
            "execution.startGreen" or "unifiedImport.verify" or "unifiedImport.cancel"
                or "backup.inspectImport"
                or "execution.startBlue" or "execution.continue" or "execution.stop"
                or "backup.restore" or "unifiedImport.process" or "unifiedImport.discard"
                or "backup.export" or "errors.retryMedia" => true,
            _ => exportDiagnosticsIncludesCompatibility
        };
        if (isAccountSyncProtectedRequest) Interlocked.Increment(ref _accountSyncProtectedRequests);
        // Each counter bumped above is decremented in finally, so every exit path, including a
        // thrown gate below, restores the counts.
        try
        {
            // Busy gates are checked in order, and the first one that matches supplies the failure
            // text. The duplicate-delete gate applies even to update requests, while the
            // compatibility, media-retry and backup gates skip them.
            if (_duplicateDeleteInProgress && type is not ("duplicates.thumbnail" or "duplicates.open" or "duplicates.list")) throw new InvalidOperationException("Aguarde a conclusão da exclusão de duplicidades.");
            // While an installation is pending, only "updates.*" requests are allowed through.
            if (_updateInstallationPending && !isUpdateRequest) throw new InvalidOperationException("update_installation_pending");
            if (_companionReloadInProgress && ConflictsWithCompanionReload(type, exportDiagnosticsIncludesCompatibility)) throw new InvalidOperationException("Aguarde a atualização do iCC Instagram Downloader terminar.");
            if (!isUpdateRequest && Volatile.Read(ref _compatibilityExportInProgress) != 0 && type is not ("diagnostics.cancelCompatibility" or "app.bootstrap" or "settings.refresh" or "media.list" or "media.thumbnail" or "download.resolveFileConflict")) throw new InvalidOperationException("Aguarde os testes de compatibilidade terminarem.");
            if (!isUpdateRequest && Volatile.Read(ref _mediaRetryInProgress) != 0 && type is not ("download.resolveFileConflict" or "media.list" or "media.thumbnail" or "app.bootstrap" or "unifiedImport.openUrl")) throw new InvalidOperationException("Aguarde a retentativa de mídia terminar.");
            if (!isUpdateRequest && Volatile.Read(ref _backupOperationInProgress) != 0 && type is not ("backup.export" or "backup.inspectImport" or "backup.restore")) throw new InvalidOperationException("Aguarde a operação de backup terminar.");
            // Licensing is checked only after the request has passed every busy gate.
            DemandLicensedRequest(type);
            object? data;
            if (isUpdateRequest)
            {
                data = await HandleUpdateRequestAsync(type, root);
            }
            else if (type == "app.openPlansWebsite")
            {
                data = OpenPlansWebsite(root, uri => OpenWithShell(uri.AbsoluteUri));
            }
            else if (type.StartsWith("companion.", StringComparison.Ordinal))
            {
                data = await HandleCompanionRequestAsync(type, root);
            }
            else if (type.StartsWith("license.", StringComparison.Ordinal))
            {
                data = await HandleLicenseRequestAsync(type, root);
            }
            else if (type == "errors.retryMedia")
            {
                data = await RetryMediaAsync(root);
            }
            else if (type.StartsWith("oneTimeDownloads.", StringComparison.Ordinal))
            {
                data = await HandleOneTimeDownloadsAsync(type, root);
            }
            else if (type == "media.list")
            {
                // A missing or non-numeric profileId throws here and is answered as a failed
                // request.
                var profileId = root.GetProperty("profileId").GetInt64();
                // Listing runs on the thread pool so the UI thread stays free while the gallery is
                // read.
                data = await Task.Run(() => _mediaGalleryService.List(profileId));
            }
            else if (type.StartsWith("duplicates.", StringComparison.Ordinal))
            {
                data = await HandleDuplicateMediaMessageAsync(type, root);
            }
            else if (type == "media.thumbnail")
            {
                var profileId = root.GetProperty("profileId").GetInt64();
                var name = root.GetProperty("name").GetString() ?? string.Empty;
                data = await _galleryThumbnailRequests.RunAsync(() => LoadGalleryThumbnailBoundedAsync(profileId, name));
            }
            else if (type == "media.open")
            {
                var profileId = root.GetProperty("profileId").GetInt64();
                var name = root.GetProperty("name").GetString() ?? string.Empty;
                data = new { opened = _mediaGalleryService.Open(profileId, name) };
            }
            else if (type == "settings.exportProfileList")
            {
                data = await ExportProfileListAsync(root.GetProperty("format").GetString() ?? string.Empty);
            }
            else if (type == "settings.exportDiagnostics")
            {
                var scope = root.TryGetProperty("scope", out var scopeValue) && scopeValue.ValueKind == JsonValueKind.String
                    ? scopeValue.GetString()
                    : null;
                data = await ExportDiagnosticsAsync(scope, exportDiagnosticsIncludesCompatibility);
            }
            else if (type == "diagnostics.cancelCompatibility")
            {
                // The reply is "cancelling" even when no compatibility run exists to cancel.
                _compatibilityCancellation?.Cancel();
                data = new { cancelling = true };
            }
            else if (type == "unifiedImport.chooseFile")
            {
                var dialog = new OpenFileDialog
                {
                    Filter = NativeUiText.Get(CurrentUiLanguage(), "profileListFilter"),
                    CheckFileExists = true,
                    Multiselect = false
                };
                // ShowDialog returns a nullable bool; only true counts, so cancelling the dialog
                // yields an empty path and name.
                var opened = dialog.ShowDialog(this) == true;
                data = new
                {
                    path = opened ? dialog.FileName : "",
                    name = opened ? Path.GetFileName(dialog.FileName) : ""
                };
            }
            else if (type == "unifiedImport.readFile")
            {
                var value = GetNullableString(root, "path");
                // Only a fully qualified path ending in ".txt" (any case) is accepted, which keeps
                // relative or other-typed paths away from the file read below.
                if (string.IsNullOrWhiteSpace(value) || !Path.IsPathFullyQualified(value) || !string.Equals(Path.GetExtension(value), ".txt", StringComparison.OrdinalIgnoreCase)) throw new InvalidOperationException(NativeUiText.Get(CurrentUiLanguage(), "selectProfileFile"));
                var info = new FileInfo(value);
                if (!info.Exists) throw new InvalidOperationException("O arquivo selecionado não existe mais. Escolha outro arquivo.");
                // The limit is 5 × 1024 × 1024 = 5,242,880 bytes, so a file of exactly that size
                // is still read.
                if (info.Length > 5 * 1024 * 1024) throw new InvalidOperationException("O arquivo TXT excede o limite de 5 MB.");
                data = new { content = await File.ReadAllTextAsync(value) };
            }
            else if (type == "unifiedImport.prepareProfiles")
            {
                // Preparation is refused while the execution queue or an import is active, or
                // while an import cancellation source still exists.
                if (_executionQueue.IsActive || _unifiedImportService.IsActive || _unifiedImportCancellation is not null) throw new InvalidOperationException("Aguarde a execução atual terminar.");
                if (!root.TryGetProperty("planId", out var planIdElement) || planIdElement.ValueKind != JsonValueKind.String || string.IsNullOrWhiteSpace(planIdElement.GetString()) || !root.TryGetProperty("items", out var profileItems) || profileItems.ValueKind != JsonValueKind.Array) throw new InvalidOperationException("Solicitação de preparação de perfis inválida.");
                var prepareItems = profileItems.EnumerateArray().Select(item =>
                {
                    // Each item must be an object with a string id, kind exactly "PROFILE" and a
                    // string username. Because ToArray evaluates all items first, one bad item
                    // fails the whole request before anything is prepared.
                    if (item.ValueKind != JsonValueKind.Object || !item.TryGetProperty("id", out var itemId) || itemId.ValueKind != JsonValueKind.String || !item.TryGetProperty("kind", out var itemKind) || itemKind.ValueKind != JsonValueKind.String || itemKind.GetString() != "PROFILE" || !item.TryGetProperty("username", out var username) || username.ValueKind != JsonValueKind.String) throw new InvalidOperationException("A preparação local aceita somente perfis válidos.");
                    return new sytaRex.Infrastructure.UnifiedImportRequestItem(itemId.GetString()!, "PROFILE", username.GetString(), null, null, null, null, null, null);
                }).ToArray();
                // A diagnostics failure is swallowed so that preparation still runs.
                try { _diagnosticsRepository?.InterruptImportUnless(planIdElement.GetString()); } catch { /* the scope precondition must survive diagnostics unavailability */ }
                data = new { items = _unifiedImportService.PrepareProfiles(prepareItems, planIdElement.GetString()!) };
            }
            else if (type == "unifiedImport.verify" || type == "unifiedImport.process")
            {
                if (_executionQueue.IsActive || _unifiedImportService.IsActive || _unifiedImportCancellation is not null) throw new InvalidOperationException("Aguarde a execução atual terminar.");
                var requestItems = root.GetProperty("items");
                // A missing "id" property throws, while an id that is JSON null gets a fresh GUID.
                var items = requestItems.EnumerateArray().Select(item => new sytaRex.Infrastructure.UnifiedImportRequestItem(
                    item.GetProperty("id").GetString() ?? Guid.NewGuid().ToString("N"),
                    item.GetProperty("kind").GetString() ?? string.Empty,
                    GetNullableString(item, "username"),
                    GetNullableString(item, "shortcode"),
                    GetNullableString(item, "mediaId"),
                    GetNullableString(item, "highlightId"),
                    GetNullableString(item, "canonicalUrl"),
                    GetNullableString(item, "highlightItemId"),
                    GetNullableString(item, "importFolderName"))).ToArray();
                // The plan id comes from planId, then operationId, then a new GUID.
                var planId = GetNullableString(root, "planId")
                    ?? GetNullableString(root, "operationId")
                    ?? Guid.NewGuid().ToString("N");
                var diagnosticPhase = type == "unifiedImport.verify" ? "Verify" : "Process";
                InstagramDiagnosticsContext? diagnosticContext = null;
                // If diagnostics cannot begin, the context stays null, and that turns off per-item
                // recording below.
                try { diagnosticContext = _diagnosticsRepository?.BeginImport(planId, diagnosticPhase); } catch { diagnosticContext = null; }
                bool? diagnosticNewMovementsOnly = null;
                // Repeated ids keep their first item, which avoids the duplicate-key exception
                // ToDictionary would otherwise throw. Example: two items with id "a" map to the
                // first one.
                var diagnosticItems = items.GroupBy(item => item.Id).ToDictionary(group => group.Key, group => group.First());
                // Results are recorded only when a diagnostics context exists and the id was part
                // of this request. Recording errors are swallowed.
                void RecordDiagnosticResult(string itemId, string state, string? failureCode)
                {
                    if (diagnosticContext is null || !diagnosticItems.TryGetValue(itemId, out var requestItem)) return;
                    try { _diagnosticsRepository?.RecordImportItem(planId, requestItem, diagnosticPhase, state, diagnosticNewMovementsOnly, failureCode, diagnosticContext); } catch { /* audit writes must not alter user flow */ }
                }
                // A fresh source per run. Its non-null presence is what blocks other imports and
                // discards, and what lets "unifiedImport.cancel" reach this run.
                _unifiedImportCancellation?.Dispose();
                _unifiedImportCancellation = new CancellationTokenSource();
                // Each progress report becomes a snapshot sized by the current physical and text
                // zoom. A null snapshot posts nothing.
                Action<sytaRex.Infrastructure.UnifiedImportProgress> progress = unifiedImportProgress =>
                {
                    var scale = GetPhysicalUiZoom();
                    var textZoom = GetTextUiZoom();
                    // The reflection lookup only decides the payload shape. If the property is
                    // found, the snapshot fields are copied into an anonymous object with Bounds
                    // flattened into plain values; otherwise the snapshot is posted unchanged.
                    var bounds = typeof(sytaRex.Infrastructure.ProgressVisualBounds).GetProperty(nameof(sytaRex.Infrastructure.ProgressVisualBounds.TargetBounds), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    var snapshot = unifiedImportProgress.ToSnapshot(scale, diagnosticItems, NativeUiText.Get(CurrentUiLanguage(), unifiedImportProgress.PhysicalFailureReasonKey), textZoom: textZoom);
                    if (snapshot is null) return;
                    var payload = bounds is null ? snapshot : (object)new
                    {
                        snapshot.command, snapshot.phase, snapshot.id, snapshot.kind, snapshot.username, snapshot.mediaId, snapshot.title, snapshot.detail, snapshot.currentProgress, snapshot.totalProgress, snapshot.priority, snapshot.success, snapshot.exhausted, snapshot.failed, snapshot.backoff, snapshot.next, snapshot.nextProfile, snapshot.nextHighlight, snapshot.nextPost, snapshot.indexProgress, snapshot.done, snapshot.total, snapshot.failures, snapshot.failuresText, snapshot.textZoom, snapshot.failureSummary, snapshot.accessSummary, snapshot.accessWarning, Bounds = new { snapshot.Bounds.X, snapshot.Bounds.Y, snapshot.Bounds.Width, snapshot.Bounds.Height, snapshot.Bounds.Right, snapshot.Bounds.Bottom, snapshot.Bounds.IsValid }
                    };
                    PostJson(payload);
                };
                try
                {
                    if (diagnosticPhase == "Verify")
                    {
                        // Verification first detects and adds the currently connected account,
                        // then verifies the items under the same cancellation token.
                        await _accountConnectionService.DetectAndAddCurrentAccountAsync(_unifiedImportCancellation.Token);
                        var verifiedItems = await _unifiedImportService.VerifyAsync(items, planId, progress, _unifiedImportCancellation.Token);
                        if (diagnosticContext is not null) try { _diagnosticsRepository?.RecordImportVerificationResults(planId, items, verifiedItems, diagnosticContext); } catch { /* audit writes must not alter user flow */ }
                        data = new
                        {
                            items = verifiedItems
                        };
                    }
                    else
                    {
                        // newMovementsOnly defaults to false. When present it must be a JSON
                        // boolean, otherwise the request fails before any processing.
                        var newMovementsOnly = false;
                        if (root.TryGetProperty("newMovementsOnly", out var newMovementsOnlyElement))
                        {
                            if (newMovementsOnlyElement.ValueKind is not (JsonValueKind.True or JsonValueKind.False))
                                throw new InvalidOperationException("newMovementsOnly deve ser um booleano JSON.");
                            newMovementsOnly = newMovementsOnlyElement.GetBoolean();
                        }
                        // Set before processing so that the per-item diagnostics records carry the
                        // chosen mode.
                        diagnosticNewMovementsOnly = newMovementsOnly;
                        var initialDownloads = ReadInitialDownloads(root);
                        // The active session is validated before any item is processed. A failure
                        // here skips ProcessAsync and ends diagnostics as failed.
                        await _profileUpdateService.ValidateActiveSessionAsync(_unifiedImportCancellation.Token);
                        var processedItems = await _unifiedImportService.ProcessAsync(
                            items,
                            GetNullableInt64(root, "folderId"),
                            GetNullableString(root, "newFolderName"),
                            planId,
                            progress,
                            _unifiedImportCancellation.Token,
                            newMovementsOnly,
                            initialDownloads);
                        // Each processed item is recorded with its final state and failure code.
                        foreach (var processed in processedItems)
                            RecordDiagnosticResult(processed.Id, processed.State, processed.FailureCode);
                        data = new
                        {
                            snapshot = GetSnapshot(),
                            items = processedItems
                        };
                    }
                    // A completed verification does not end the diagnostics import; it stays open
                    // under this planId. Process runs always end it, as do verifications that were
                    // cancelled without throwing.
                    if (diagnosticPhase == "Process" || _unifiedImportCancellation.IsCancellationRequested)
                        try { _diagnosticsRepository?.EndImport(planId, _unifiedImportCancellation.IsCancellationRequested ? "cancelled" : "completed"); } catch { /* diagnostics are optional */ }
                }
                catch (OperationCanceledException)
                {
                    // The cancellation is recorded, then rethrown so the outer catch sends a
                    // failure response.
                    try { _diagnosticsRepository?.EndImport(planId, "cancelled"); } catch { /* cancellation wins */ }
                    throw;
                }
                catch
                {
                    // Any other failure ends diagnostics as "failed" and is rethrown unchanged.
                    try { _diagnosticsRepository?.EndImport(planId, "failed"); } catch { /* original failure wins */ }
                    throw;
                }
                finally
                {
                    // Clearing the field marks the import as finished, so a later cancel reports
                    // accepted false and discard is allowed again.
                    _unifiedImportCancellation.Dispose();
                    _unifiedImportCancellation = null;
                }
            }
            else if (type == "unifiedImport.cancel")
            {
                _unifiedImportCancellation?.Cancel();
                // With no run active, a supplied planId still gets its diagnostics import ended as
                // cancelled.
                if (_unifiedImportCancellation is null)
                {
                    var planId = GetNullableString(root, "planId");
                    if (planId is not null) try { _diagnosticsRepository?.EndImport(planId, "cancelled"); } catch { /* diagnostics are optional */ }
                }
                data = new { accepted = _unifiedImportCancellation is not null };
            }
            else if (type == "unifiedImport.discard")
            {
                var planId = GetNullableString(root, "planId");
                // Discarding is refused while a run still holds a cancellation source.
                if (_unifiedImportCancellation is not null) throw new InvalidOperationException("Aguarde o processamento terminar antes de descartar.");
                if (planId is not null) try { _diagnosticsRepository?.EndImport(planId, "discarded"); } catch { /* diagnostics are optional */ }
                // Only a plan id with non-whitespace text is discarded, and the reply reports
                // whether that happened.
                if (!string.IsNullOrWhiteSpace(planId)) _unifiedImportService.Discard(planId);
                data = new { discarded = !string.IsNullOrWhiteSpace(planId) };
            }
            else if (type == "backup.export")
            {
                data = await RunBackupOperationAsync(ExportBackupAsync);
            }
            else if (type == "backup.inspectImport")
            {
                data = await RunBackupOperationAsync(InspectBackupForImportAsync);
            }
            else if (type == "backup.restore")
            {
                data = await RunBackupOperationAsync(() => RestoreBackupAsync(root.GetProperty("path").GetString() ?? string.Empty));
            }
            else
            {
                // Every other type goes through HandleRequestAsync first. Bootstrap then builds
                // the snapshot on the thread pool and publishes the current execution progress,
                // and other types build their data afterwards.
                if (type == "app.bootstrap") StartupTiming.Mark("bootstrap.received");
                await HandleRequestAsync(type, root);
                if (type == "app.bootstrap")
                {
                    StartupTiming.Mark("bootstrap.snapshot.begin");
                    data = await Task.Run(() => GetSnapshot());
                    StartupTiming.Mark("bootstrap.snapshot.end");
                    StartupTiming.Mark("bootstrap.progress.begin");
                    await PublishExecutionProgressAsync(_executionQueue.CurrentProgress, false);
                    StartupTiming.Mark("bootstrap.progress.end");
                }
                else
                {
                    data = await BuildResponseDataAsync(type);
                }
            }
            if (type == "app.bootstrap") StartupTiming.Mark("bootstrap.response.begin");
            // Success reply: the type with ".result" appended, the original requestId, ok true and
            // the handler's data.
            PostJson(new { type = $"{type}.result", requestId = id, ok = true, data });
            // The exit is queued on the dispatcher after the install response has been posted, and
            // only when an exit ticket exists.
            if (type == "updates.install" && _updateExitTicket is not null) Dispatcher.BeginInvoke(RequestRealExit);
            if (type == "app.bootstrap")
            {
                // Set only after the bootstrap response is posted. It gates the background work
                // started by "ui.initialSnapshotRendered".
                _initialBootstrapResponseSent = true;
                StartupTiming.Mark("bootstrap.response.end");
                StartupTiming.Complete();
                StartStartupAccountSync();
            }
        }
        catch (Exception ex)
        {
            // A failed install aborts the prepared update unless a real exit has already begun.
            if (type == "updates.install" && !_isRealExit)
                AbortPreparedUpdate();
            if (type == "app.bootstrap")
            {
                StartupTiming.Mark("bootstrap.failed");
                StartupTiming.SaveIncomplete();
            }
            if (ex is InstagramAccountDetectionException detection)
            {
                // Detection codes map to public session states. For example, "session_invalid"
                // becomes "not_logged_in", and any unknown code becomes "extension_disconnected".
                var publicState = detection.Code switch
                {
                    "bridge_disconnected" => "extension_disconnected",
                    "instagram_tab_not_found" => "instagram_not_open",
                    "not_logged_in" or "session_invalid" => "not_logged_in",
                    _ => "extension_disconnected"
                };
                PublishInstagramSession(publicState, null, instagramContextGeneration);
            }
            // If sending the failure itself throws for an update request, the error is only
            // traced, so the failure can never be read as permission to install.
            try { PostJson(CreateRequestFailure(type, id, ex)); }
            catch (Exception) when (isUpdateRequest)
            {
                Trace.TraceWarning("Update response unavailable; no installation authorized by this failure.");
            }
        }
        finally
        {
            // Each counter is decremented only if this request incremented it, which keeps the
            // counts balanced.
            if (isUpdateConflictingRequest)
                Interlocked.Decrement(ref _updateConflictingRequests);
            if (isCompatibilityConflictingRequest)
                Interlocked.Decrement(ref _compatibilityConflictingRequests);
            if (isAccountSyncProtectedRequest)
                Interlocked.Decrement(ref _accountSyncProtectedRequests);
            // After the counters are released, account sync may be woken, depending on the request
            // type.
            if (ShouldWakeAccountSyncAfterRequest(type))
                NotifyAccountSyncIdle();
        }
        }
    }

}
