/*
 * Routes duplicate-media messages from the UI by type: reading or changing the matching mode,
 * listing duplicate groups, previewing or opening a listed copy, and deleting chosen copies. A
 * review version counter ties each listed snapshot to later requests. Changing the mode or
 * starting a new list bumps it, so stale list results are discarded and deletions from an older
 * review are refused. The copies from the latest list are the lookup table for thumbnail, open and
 * delete requests.
 */
using System.Text.Json;
using sytaRex.Infrastructure;

namespace sytaRex.Desktop;

public partial class MainWindow
{
    private async Task<object?> HandleDuplicateMediaMessageAsync(string type, JsonElement request)
    {
        var repo = new DuplicateMediaRepository(AppPaths.DatabasePath);
        switch (type)
        {
            case "duplicates.mode":
                return new { mode = repo.GetMode() };
            case "duplicates.setMode":
                repo.SetMode(request.GetProperty("mode").GetInt32());
                // Changing the mode invalidates any list still running and the shown review;
                // clearing the copies makes thumbnail or open requests for old ids fail.
                _duplicateReviewVersion++;
                _reviewedDuplicates = new Dictionary<string, DuplicateMediaCopy>();
                return new { mode = repo.GetMode() };
            case "duplicates.list":
            {
                var mode = repo.GetMode();
                // When executionProfileIds is absent, null is passed to FindGroups and echoed back
                // as profileIds.
                var ids = request.TryGetProperty("executionProfileIds", out var scope)
                    ? scope.EnumerateArray().Select(value => value.GetInt64()).ToArray()
                    : null;
                // Bumped before the background search, so a mode change or another list during the
                // search leaves this version behind.
                var version = ++_duplicateReviewVersion;
                var groups = await Task.Run(() =>
                    DuplicateMediaRepository.FindGroups(AppPaths.DatabasePath,
                        Path.Combine(AppPaths.AppDataDirectory, "media-fingerprints.sqlite"),
                        mode, ids));
                // A newer request superseded this one, so empty items are returned and the newer
                // review is not overwritten.
                if (version != _duplicateReviewVersion)
                    return new { mode, items = Array.Empty<DuplicateMediaGroup>(), reviewVersion = version };
                // ToDictionary throws if two copies share an Id across groups.
                _reviewedDuplicates = groups.SelectMany(g => g.Copies).ToDictionary(c => c.Id);
                return new { mode, items = groups, reviewVersion = version, profileIds = ids };
            }
            case "duplicates.thumbnail":
            case "duplicates.open":
            {
                var id = request.GetProperty("id").GetString() ?? "";
                if (!_reviewedDuplicates.TryGetValue(id, out var selected))
                    throw new InvalidOperationException("Cópia não disponível nesta revisão.");
                if (type == "duplicates.open")
                {
                    // A missing file or folder becomes a fileMissing result; other exceptions
                    // propagate.
                    try { return new { path = MediaGalleryService.OpenResolved(MediaGalleryService.ResolveRecorded(selected)) }; }
                    catch (Exception exception) when (exception is FileNotFoundException or DirectoryNotFoundException) { return new { error = "fileMissing" }; }
                }
                var media = MediaGalleryService.ResolveRecorded(selected);
                return await _galleryThumbnailRequests.RunAsync(() => GetGalleryThumbnailAsync(media));
            }
            case "duplicates.apply":
            {
                var applyingReview = request.GetProperty("reviewId").GetInt64();
                // Deletion is refused when the review id is outdated, another delete is running,
                // or any execution, stop, import or media retry is active.
                if (applyingReview != _duplicateReviewVersion || _duplicateDeleteInProgress
                    || _executionQueue.IsActive || IsStopExecutionInProgress() || _unifiedImportService?.IsActive == true
                    || _unifiedImportCancellation is not null || Volatile.Read(ref _mediaRetryInProgress) != 0)
                    throw new InvalidOperationException("Aguarde a conclusão dos downloads antes de excluir.");
                var choices = request.GetProperty("selections").EnumerateArray()
                    .Select(choice => new DuplicateMediaSelection(choice.GetProperty("keepId").GetString() ?? "",
                        choice.GetProperty("deleteIds").EnumerateArray().Select(value => value.GetString() ?? "").ToArray()))
                    .ToArray();
                // Captures the snapshot the user reviewed, so a new list replacing the field
                // during the delete does not change what is checked.
                var expected = _reviewedDuplicates;
                var sameProfileOnly = request.TryGetProperty("sameProfileOnly", out var scope) && scope.GetBoolean();
                // Reset in finally so a failed delete does not block later ones.
                _duplicateDeleteInProgress = true;
                try { return await Task.Run(() => DuplicateMediaService.ResolveAndDelete(repo, expected, choices, sameProfileOnly)); }
                finally { _duplicateDeleteInProgress = false; }
            }
            default:
                throw new InvalidOperationException("Operação de duplicidades inválida.");
        }
    }
}
