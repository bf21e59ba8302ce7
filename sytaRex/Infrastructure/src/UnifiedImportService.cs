/*
 * Runs a batch import of Instagram profiles and standalone media (posts, reels, stories,
 * highlights) in phases. PrepareProfiles checks profiles locally, VerifyAsync checks items through
 * the browser bridge, and ProcessAsync adds profiles or downloads media. The first two phases
 * record each item's state and any resolved media under an id, in verifiedStates and
 * preparedMedia. ProcessAsync reads them back under its planId, so the caller must pass the same
 * id, and it discards them when it finishes. The three phases share one semaphore permit and fail
 * at once instead of waiting. Per-asset download errors build up in a concurrent dictionary that
 * callers can list or clear.
 */
using System.Collections.Concurrent;
namespace sytaRex.Infrastructure;
public sealed class UnifiedImportService(ProfileRepository profiles, FolderRepository folders, ProfileUpdateService profileUpdate, InstagramAccountRepository accounts, Application.IBrowserBridge bridge, StandaloneMediaDownloadService standalone, Application.ILicenseGuard? licenseGuard = null)
{
    private ProfileRepository profiles = profiles; private FolderRepository folders = folders; private ProfileUpdateService profileUpdate = profileUpdate; private InstagramAccountRepository accounts = accounts;
    private Application.IBrowserBridge bridge = bridge; private StandaloneMediaDownloadService standalone = standalone;
    /// <summary>
    /// When no guard is supplied, the shared UnavailableLicenseGuard instance is used, so the field
    /// is never null and every Demand call has a target.
    /// </summary>
    private readonly Application.ILicenseGuard _licenseGuard = licenseGuard ?? Application.UnavailableLicenseGuard.Instance;
    /// <summary>
    /// Holds a single permit. The phases take it with a zero timeout, so a second phase started
    /// while one is running throws instead of queuing.
    /// </summary>
    private readonly SemaphoreSlim gate = new(1, 1);
    /// <summary>
    /// Keyed by media key and asset position, so a second error for the same asset of the same
    /// media overwrites the first. ProcessItemAsync removes a media key's entries once its download
    /// returns.
    /// </summary>
    private readonly ConcurrentDictionary<(string Key, int Position), StandaloneProgressiveError> standaloneErrors = new();
    /// <summary>
    /// Returns a snapshot sorted by URL with ordinal comparison, then by position, so the listing
    /// is stable. Entries with a null URL sort first.
    /// </summary>
    public IReadOnlyList<StandaloneProgressiveError> ListStandaloneErrors() => [.. standaloneErrors.Values.OrderBy(error => error.Url, StringComparer.Ordinal).ThenBy(error => error.Position)];
    /// <summary>
    /// Removes every recorded error, including those of downloads that are still running.
    /// </summary>
    public void ClearStandaloneErrors() => standaloneErrors.Clear();
    /// <summary>
    /// True only while one of the three phases holds the gate. Each finally block resets it before
    /// releasing the permit.
    /// </summary>
    public bool IsActive { get; private set; }
    /// <summary>
    /// True from the time PrepareProfiles or VerifyAsync stores states under this id until Discard
    /// runs, which ProcessAsync does after a completed run.
    /// </summary>
    public bool HasVerifiedPlan(string planId) => verifiedStates.ContainsKey(planId);
    /// <summary>
    /// Removes both maps for the id together. An unknown id is a no-op, because Dictionary.Remove
    /// just returns false.
    /// </summary>
    public void Discard(string planId) { preparedMedia.Remove(planId); verifiedStates.Remove(planId); }
    /// <summary>
    /// Local-only preparation for profile items. It makes no bridge call: it normalizes each
    /// username and checks the profile repository. The batch is all-or-nothing on shape, but a bad
    /// username only marks its own item.
    /// </summary>
    public IReadOnlyList<UnifiedImportVerificationItem> PrepareProfiles(IReadOnlyList<UnifiedImportRequestItem> items, string planId)
    {
        _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
        ArgumentNullException.ThrowIfNull(items);
        ArgumentException.ThrowIfNullOrWhiteSpace(planId);
        // The zero timeout makes this non-blocking. A false result means another phase already
        // holds the permit.
        if (!gate.Wait(0)) throw new InvalidOperationException("Uma importação unificada já está em andamento.");
        IsActive = true;
        try
        {
            var ids = new HashSet<string>(StringComparer.Ordinal);
            // Rejects the whole batch if it is empty, or if any item is null, is not a PROFILE,
            // has a blank id or repeats an id. HashSet.Add returns false on a repeat, so ids "a",
            // "a" fail on the second item.
            if (items.Count == 0 || items.Any(item => item is null || item.Kind != "PROFILE" || string.IsNullOrWhiteSpace(item.Id) || !ids.Add(item.Id)))
                throw new ArgumentException("A preparação local exige perfis com IDs únicos e não vazios.", nameof(items));
            var results = new List<UnifiedImportVerificationItem>();
            foreach (var item in items)
            {
                string candidate;
                try
                {
                    // A null username is passed as an empty string. Normalize signals rejected
                    // input with InvalidOperationException, which is caught below so only this
                    // item becomes ERROR.
                    candidate = Application.InstagramUsernameInput.Normalize(item.Username ?? "");
                }
                catch (InvalidOperationException exception)
                {
                    results.Add(new UnifiedImportVerificationItem(item.Id, "ERROR", exception.Message));
                    continue;
                }
                // An existing profile gives ALREADY_EXISTS. Otherwise the item gets
                // READY_TO_CHECK, which IsExecutionEligible accepts, so ProcessAsync will add it
                // without a bridge verification.
                results.Add(profiles.FindByUsername(candidate) is not null
                    ? new UnifiedImportVerificationItem(item.Id, "ALREADY_EXISTS", "Já existente.")
                    : new UnifiedImportVerificationItem(item.Id, "READY_TO_CHECK", "A verificar"));
            }
            // Profile items need no prepared media, so an empty map is stored. It replaces
            // anything stored earlier under the same id.
            preparedMedia[planId] = [];
            // Ids were proven unique above, so ToDictionary cannot hit a duplicate key here.
            verifiedStates[planId] = results.ToDictionary(result => result.Id, result => result.State);
            return results;
        }
        finally { IsActive = false; gate.Release(); }
    }
    /// <summary>
    /// Verifies items one at a time through the bridge and reports VERIFYING and VERIFIED progress
    /// for each. States and resolved media are stored under operationId for a later ProcessAsync
    /// call with the same id. Item ids, including the generated child ids, must be unique, because
    /// ToDictionary throws on a duplicate key.
    /// </summary>
    public async Task<IReadOnlyList<UnifiedImportVerificationItem>> VerifyAsync(IReadOnlyList<UnifiedImportRequestItem> items, string operationId, Action<UnifiedImportProgress>? progress, CancellationToken cancellationToken)
    {
        _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
        if (!await gate.WaitAsync(0, cancellationToken)) throw new InvalidOperationException("Uma importação unificada já está em andamento.");
        IsActive = true;
        try
        {
            // expected is the active account's Instagram pk, or null when no account is active.
            // VerifyItemAsync turns a null or blank value into NOT_LOGGED_IN for any item that
            // needs the bridge.
            var account = accounts.GetActive(); var expected = account?.InstagramPk;
            var results = new List<UnifiedImportVerificationItem>(); var prepared = new Dictionary<string, PreparedMedia>(); string? globalFailure = null; var completed = 0;
            foreach (var item in items)
            {
            // The license is demanded again before each item, not only once at the start.
            _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
                // The progress label uses the first identifier present, in the same order as Label
                // below.
                var label = item.Username ?? item.Shortcode ?? item.MediaId ?? item.HighlightId ?? item.Id;
                // Once cancellation is requested, every remaining item still gets a
                // NOT_PROCESSED_CANCELLED result, so the output covers all inputs.
                if (cancellationToken.IsCancellationRequested)
                {
                    results.Add(new UnifiedImportVerificationItem(item.Id, "NOT_PROCESSED_CANCELLED", "Não processado.")); continue;
                }
                progress?.Invoke(new UnifiedImportProgress(operationId, items.Count, completed, item.Id, label, "VERIFYING", "VERIFYING"));
                UnifiedImportVerificationItem result;
                // After a session-level failure, GetContinuationState yields NOT_PROCESSED_GLOBAL
                // and the bridge is no longer called for later items.
                if (GetContinuationState(globalFailure) is { } continuationState)
                    result = new(item.Id, continuationState, "Não processado porque a sessão do Instagram precisa ser reconectada.");
                else result = await VerifyItemAsync(item, expected, prepared, cancellationToken);
                // NOT_PROCESSED_GLOBAL is not itself a global failure, so the first session-level
                // state stays recorded.
                if (IsGlobalFailure(result.State)) globalFailure = result.State;
                results.Add(result);
                // Story and highlight children are flattened into the results right after their
                // parent. Their ids then get recorded states and can be submitted to ProcessAsync
                // on their own.
                if (result.Children is { Count: > 0 })
                    foreach (var child in result.Children) results.Add(new UnifiedImportVerificationItem(child.Id, child.State, child.Result));
                // Counts top-level items only, matching the items.Count total in the progress
                // reports. Children do not advance it.
                completed++;
                progress?.Invoke(new UnifiedImportProgress(operationId, items.Count, completed, item.Id, label, "VERIFIED", result.State, new UnifiedImportResultItem(item.Id, result.State, result.Result, null, result.FailureCode)));
            }
            // Maps item ids and child ids to the media they resolved to. Profile items and failed
            // items have no entry.
            preparedMedia[operationId] = prepared;
            verifiedStates[operationId] = results.ToDictionary(result => result.Id, result => result.State);
            return results;
        }
        finally { IsActive = false; gate.Release(); }
    }
    /// <summary>
    /// Runs the eligible items of a verified plan in input order and writes each result at its
    /// input index. A run of consecutive items that CanRunConcurrently accepts is downloaded with
    /// up to 20 in flight. Every other item runs on its own, and ineligible items get an ERROR
    /// result. The plan is discarded only when the loop completes.
    /// </summary>
    public async Task<IReadOnlyList<UnifiedImportResultItem>> ProcessAsync(
        IReadOnlyList<UnifiedImportRequestItem> items,
        long? folderId,
        string? newFolderName,
        string planId,
        Action<UnifiedImportProgress>? progress,
        CancellationToken cancellationToken,
        bool newMovementsOnly = false,
        InitialDownloadChoice? initialDownloads = null)
    {
        // Options are checked before the gate is taken, so invalid options fail without blocking
        // other phases.
        initialDownloads?.Validate();
        // initialDownloads only feeds the full profile add, while newMovementsOnly takes a
        // different add path. The two cannot be combined.
        if (initialDownloads is not null && newMovementsOnly)
            throw new ArgumentException("As opções iniciais são mutuamente exclusivas.");
        _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
        if (!await gate.WaitAsync(0, cancellationToken)) throw new InvalidOperationException("Uma importação unificada já está em andamento.");
        IsActive = true;
        try
        {
        // The plan must have been stored by PrepareProfiles or VerifyAsync under this id, and must
        // not yet have been discarded.
        if (!verifiedStates.TryGetValue(planId, out var states))
            throw new InvalidOperationException("O plano verificado não existe mais.");
        // Ineligible items are not dropped; the sequential path below marks them ERROR. At least
        // one eligible item is still required.
        var eligibleItems = items.Where(item =>
            states.TryGetValue(item.Id, out var state) && IsExecutionEligible(state)).ToArray();
        if (eligibleItems.Length == 0) throw new InvalidOperationException("Nenhum item verificado foi selecionado para execução.");
        cancellationToken.ThrowIfCancellationRequested();
        var destination = folderId;
        // A new folder is created only when some eligible item is a profile. It is created once,
        // before any item runs, and replaces folderId.
        if (eligibleItems.Any(item => item.Kind == "PROFILE") && !string.IsNullOrWhiteSpace(newFolderName))
            destination = folders.Create(newFolderName).Id;
        // Guards against a folderId that does not exist. A null destination skips the check.
        if (destination is not null && !folders.List().Any(folder => folder.Id == destination))
            throw new InvalidOperationException("Escolha uma pasta existente ou crie uma nova pasta.");
        var account = accounts.GetActive(); var expected = account?.InstagramPk;
        // A missing entry leaves preparedItems null. The sequential path then resolves media
        // again, and CanRunConcurrently rejects every item.
        preparedMedia.TryGetValue(planId, out var preparedItems);
        // results is sized to the input and filled by index, so concurrent completions in any
        // order still land in input order.
        var results = new UnifiedImportResultItem[items.Count]; string? globalFailure = null; var completed = 0;
        var itemIndex = 0;
        // Each pass handles either one run of concurrently eligible items or a single item on the
        // sequential path.
        while (itemIndex < items.Count)
        {
            var item = items[itemIndex];
            if (CanRunConcurrently(item))
            {
                // end is the exclusive bound of the run of concurrently eligible items. For kinds
                // [POST, POST, PROFILE] starting at 0, with both posts prepared, end becomes 2.
                var end = itemIndex;
                while (end < items.Count && CanRunConcurrently(items[end])) end++;
                // A linked source lets this batch cancel its own outstanding downloads without
                // cancelling the caller's token.
                using var transferCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                // Maps each running task to its input index, so its result goes into the right
                // slot and its progress names the right item.
                var active = new Dictionary<Task<UnifiedImportResultItem>, int>();
                try
                {
                    while (itemIndex < end || active.Count > 0)
                    {
                        // Starts items while fewer than 20 are running. CanRunConcurrently is
                        // checked again for each item, so a cancellation or a global failure
                        // reported by a finished task stops new starts. The items left over then
                        // go to the sequential path, which records them as not processed.
                        while (itemIndex < end && active.Count < 20 && CanRunConcurrently(items[itemIndex]))
                        {
            _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
                            var current = items[itemIndex];
                            progress?.Invoke(new UnifiedImportProgress(planId, items.Count, completed, current.Id, Label(current), "PROCESSING", "PROCESSING"));
                            // The null-forgiving access relies on CanRunConcurrently, which has
                            // just confirmed that preparedItems contains this id.
                            var task = ProcessItemAsync(current, destination, expected, preparedItems![current.Id], transferCancellation.Token, newMovementsOnly, initialDownloads);
                            // A task that finished synchronously is recorded at once and never
                            // enters the active map.
                            if (task.IsCompleted)
                            {
                                var index = itemIndex++;
                                UpdateCompletedIndependent(index, await task);
                            }
                            else active.Add(task, itemIndex++);
                        }
                        // Leaves the batch when nothing is running and nothing more could start.
                        // The outer loop resumes at the current itemIndex.
                        if (active.Count == 0) break;
                        // Awaiting the finished task rethrows anything ProcessItemAsync lets
                        // escape, such as a license authorization error. The finally block then
                        // handles the tasks that are still running.
                        var completedTask = await Task.WhenAny(active.Keys);
                        var completedIndex = active[completedTask];
                        active.Remove(completedTask);
                        UpdateCompletedIndependent(completedIndex, await completedTask);
                    }
                }
                finally
                {
                    // Active tasks remain here only when an exception is leaving the batch. They
                    // are cancelled and awaited with their own exceptions swallowed, so the
                    // original exception is the one that propagates.
                    if (active.Count > 0)
                    {
                        await transferCancellation.CancelAsync();
                        try { await Task.WhenAll(active.Keys); }
                        catch { }
                    }
                }
                // itemIndex is now either end or the first item that could not start concurrently.
                continue;
            }
            _licenseGuard.Demand(Application.LicensedOperation.ListIntegrity);
            progress?.Invoke(new UnifiedImportProgress(planId, items.Count, completed, item.Id, Label(item), "PROCESSING", "PROCESSING"));
            UnifiedImportResultItem result;
            // The checks run in order of precedence: an unverified item gives ERROR, then
            // cancellation gives NOT_PROCESSED_CANCELLED, then an earlier session failure gives
            // NOT_PROCESSED_GLOBAL. Only after those is the item processed. Profiles, unprepared
            // items and leftovers from a stopped batch all arrive here.
            if (!states.TryGetValue(item.Id, out var itemState) || !IsExecutionEligible(itemState))
                result = new UnifiedImportResultItem(item.Id, "ERROR", "O item precisa ser verificado antes da execução.");
            else if (cancellationToken.IsCancellationRequested) result = new UnifiedImportResultItem(item.Id, "NOT_PROCESSED_CANCELLED", "Não processado.");
            else if (GetContinuationState(globalFailure) is { } continuationState) result = new UnifiedImportResultItem(item.Id, continuationState, "Não processado porque a sessão do Instagram precisa ser reconectada.");
            else result = await ProcessItemAsync(item, destination, expected, preparedItems?.GetValueOrDefault(item.Id), cancellationToken, newMovementsOnly, initialDownloads);
            UpdateCompletedIndependent(itemIndex++, result);
        }
        // Runs only after every item has a result. If an exception escapes earlier, the plan stays
        // stored.
        Discard(planId);
        return results;
        // Shared by both paths. It records the result, remembers a session-level failure so later
        // items are skipped, and reports COMPLETED progress with the incremented counter.
        void UpdateCompletedIndependent(int index, UnifiedImportResultItem result)
        {
            if (IsGlobalFailure(result.State)) globalFailure = result.State;
            results[index] = result;
            var item = items[index];
            progress?.Invoke(new UnifiedImportProgress(planId, items.Count, Interlocked.Increment(ref completed), item.Id, Label(item), "COMPLETED", result.State, result));
        }
        // An item qualifies for concurrent download only while nothing is cancelled, no session
        // failure has occurred and an account is active. It must also not be a profile, must have
        // prepared media and must hold an eligible state.
        bool CanRunConcurrently(UnifiedImportRequestItem item)
            => !cancellationToken.IsCancellationRequested && globalFailure is null && !string.IsNullOrWhiteSpace(expected)
               && item.Kind != "PROFILE" && (preparedItems?.ContainsKey(item.Id) ?? false)
               && states.TryGetValue(item.Id, out var state) && IsExecutionEligible(state);
        }
        finally { IsActive = false; gate.Release(); }
    }
    private static string Label(UnifiedImportRequestItem item) => item.Username ?? item.Shortcode ?? item.MediaId ?? item.HighlightId ?? item.Id;
    /// <summary>
    /// Verifies a single item and returns its state instead of throwing, except for license
    /// authorization errors. Profiles are resolved on the bridge and bound to the license. Media is
    /// resolved by shortcode, by story media id, as all of a user's stories or as a highlight's
    /// items. Resolved media is written into prepared under the item id or under generated child
    /// ids.
    /// </summary>
    private async Task<UnifiedImportVerificationItem> VerifyItemAsync(UnifiedImportRequestItem item, string? expected, Dictionary<string, PreparedMedia> prepared, CancellationToken cancellationToken)
    {
        try
        {
            if (item.Kind == "PROFILE")
            {
                if (string.IsNullOrWhiteSpace(item.Username))
                    return new UnifiedImportVerificationItem(item.Id, "ERROR", "Entrada inválida.");
                // An existing profile stops here. The next lookup passes false as a second
                // argument, and a match there also counts as verified without a bridge call.
                if (profiles.FindByUsername(item.Username) is not null)
                    return new UnifiedImportVerificationItem(item.Id, "ALREADY_EXISTS", "Já existente.");
                if (profiles.FindByUsername(item.Username, false) is not null)
                    return new UnifiedImportVerificationItem(item.Id, "VERIFIED", "Pronto para adicionar.");
                if (string.IsNullOrWhiteSpace(expected))
                    return new UnifiedImportVerificationItem(item.Id, "NOT_LOGGED_IN", "Selecione uma conta conectada do Instagram.", FailureCode: "not_logged_in");
                // Normalize may throw InvalidOperationException. The general catch below turns
                // that into ERROR with the exception's message.
                var candidate = Application.InstagramUsernameInput.Normalize(item.Username);
                _licenseGuard.Demand(Application.LicensedOperation.AddProfile);
                // A profile reservation is taken before the bridge lookup, then bound to the
                // instagram pk the bridge returns.
                var reservation = await _licenseGuard.ReserveProfileAsync(candidate, cancellationToken);
                var profile = await bridge.GetProfileAsync(candidate, expected, cancellationToken: cancellationToken);
                await _licenseGuard.BindProfileAsync(candidate, profile.InstagramPk, reservation, cancellationToken);
                return new UnifiedImportVerificationItem(item.Id, "VERIFIED", "Pronto para adicionar.");
            }
            if (string.IsNullOrWhiteSpace(expected))
                return new UnifiedImportVerificationItem(item.Id, "NOT_LOGGED_IN", "Selecione uma conta conectada do Instagram.", FailureCode: "not_logged_in");
            Application.InstagramStandaloneMediaResult media;
            // A missing shortcode is sent to the bridge as an empty string.
            if (item.Kind is "POST" or "REEL") media = await bridge.ResolveMediaByShortcodeAsync(item.Shortcode ?? "", expected, cancellationToken);
            else if (item.Kind == "STORY" && !string.IsNullOrWhiteSpace(item.MediaId))
            {
                // Single throws when the bridge returns zero items or more than one. The general
                // catch turns that into ERROR.
                var selected = (await bridge.GetStoryMediaForStandaloneAsync(item.MediaId, expected, cancellationToken)).Items.Single();
                media = new Application.InstagramStandaloneMediaResult(selected.MediaPk, null, item.Username, selected.MediaType, [PreviewAsset(selected)]);
            }
            else if (item.Kind == "STORY") return await ResolveStoryVerificationAsync();
            else if (item.Kind == "HIGHLIGHT") return await ResolveHighlightVerificationAsync();
            else return new UnifiedImportVerificationItem(item.Id, "ERROR", "Tipo de item inválido.");
            // Story items pass no owner username. On the Trial plan VerifyMediaOwnerAsync then
            // throws a license authorization exception, which is rethrown below and ends the
            // verification run.
            var verifiedOwner = await VerifyMediaOwnerAsync(item.Kind == "STORY" ? null : media.OwnerUsername, expected, cancellationToken);
            // ProcessItemAsync reuses this entry instead of resolving the media and its owner
            // again.
            prepared[item.Id] = new PreparedMedia(media, verifiedOwner);
            return new UnifiedImportVerificationItem(item.Id, "VERIFIED", "Pronto para baixar.");
        }
        catch (Application.LicenseAuthorizationException)
        {
            // License errors are not turned into item states; they escape to the caller.
            throw;
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) { return new UnifiedImportVerificationItem(item.Id, "CANCELLED", "Cancelado."); }
        catch (Exception exception)
        {
            // Looks one level into InnerException for an InstagramProfileException. Its code is
            // then mapped to a state through ClassifyFailure.
            var profileException = exception as Application.InstagramProfileException ?? exception.InnerException as Application.InstagramProfileException;
            if (profileException is null)
                return new UnifiedImportVerificationItem(item.Id, "ERROR", exception.Message);
            return new UnifiedImportVerificationItem(item.Id, ClassifyFailure(profileException.Code, item.Kind), profileException.Message, FailureCode: profileException.Code);
        }

        // Takes the username from the item, or asks the bridge for the story currently active. It
        // reserves and binds that profile and demands Download for its pk. Then it fetches the
        // stories and prepares one child per unique media pk. The parent id itself gets no
        // prepared entry.
        async Task<UnifiedImportVerificationItem> ResolveStoryVerificationAsync()
        {
            var username = item.Username;
            if (string.IsNullOrWhiteSpace(username)) username = (await bridge.DetectActiveStoryAsync(cancellationToken)).Username;
            var reservation = await _licenseGuard.ReserveProfileAsync(username, cancellationToken);
            var profile = await bridge.GetProfileAsync(username, expected, cancellationToken: cancellationToken);
            await _licenseGuard.BindProfileAsync(username, profile.InstagramPk, reservation, cancellationToken);
            _licenseGuard.Demand(Application.LicensedOperation.Download, profile.InstagramPk);
            var stories = await bridge.GetStoriesForStandaloneAsync(profile.InstagramPk, expected!, cancellationToken);
            var children = new List<UnifiedImportVerificationChild>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            // The index counts every story, duplicates included, so labels keep their original
            // positions. For pks [a, b, a, c], the children are Item 1, Item 2 and Item 4.
            for (var index = 0; index < stories.Items.Count; index++)
            {
                var selected = stories.Items[index];
                if (!seen.Add(selected.MediaPk)) continue;
                var childId = $"{item.Id}:item:{selected.MediaPk}";
                // The profile pk is stored as the owner, so ProcessItemAsync can demand Download
                // for it without another owner lookup.
                prepared[childId] = new PreparedMedia(new Application.InstagramStandaloneMediaResult(selected.MediaPk, null, username, selected.MediaType, [PreviewAsset(selected)]), profile.InstagramPk);
                children.Add(new UnifiedImportVerificationChild(childId, $"Item {index + 1}", "VERIFIED", "Pronto para baixar.", index, selected.MediaType, selected.Url, selected.MediaPk, selected.ThumbnailCandidates, selected.VideoPreviewUrl));
            }
            return new UnifiedImportVerificationItem(item.Id, "VERIFIED", "Stories prontos para baixar.", children);
        }
        // Fetches the highlight's items and verifies their owner once. It then stores a parent
        // entry holding every asset, plus one entry per unique child media pk, all sharing that
        // owner.
        async Task<UnifiedImportVerificationItem> ResolveHighlightVerificationAsync()
        {
            var highlight = await bridge.GetHighlightItemsForStandaloneAsync(item.HighlightId ?? "", "Highlight", expected!, cancellationToken);
            var owner = await VerifyMediaOwnerAsync(highlight.OwnerUsername, expected!, cancellationToken);
            // The parent entry uses the highlight id as its media pk and "highlight" as its media
            // type. ProcessAsync can therefore download the whole highlight as a single item.
            prepared[item.Id] = new PreparedMedia(new Application.InstagramStandaloneMediaResult(item.HighlightId ?? "", null, highlight.OwnerUsername, "highlight", highlight.Items.Select(PreviewAsset).ToArray()), owner);
            var children = new List<UnifiedImportVerificationChild>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            for (var index = 0; index < highlight.Items.Count; index++)
            {
                var selected = highlight.Items[index];
                if (!seen.Add(selected.MediaPk)) continue;
                var childId = $"{item.Id}:item:{selected.MediaPk}";
                var childMedia = new Application.InstagramStandaloneMediaResult(selected.MediaPk, null, highlight.OwnerUsername, selected.MediaType, [PreviewAsset(selected)]);
                prepared[childId] = new PreparedMedia(childMedia, owner);
                children.Add(new UnifiedImportVerificationChild(childId, $"Item {index + 1}", "VERIFIED", "Pronto para baixar.", index, selected.MediaType, selected.Url, selected.MediaPk, selected.ThumbnailCandidates, selected.VideoPreviewUrl));
            }
            return new UnifiedImportVerificationItem(item.Id, "VERIFIED", "Highlight pronto para baixar.", children);
        }
    }
    /// <summary>
    /// Executes a single item. Profiles are added through ProfileUpdateService, in full or
    /// new-movements-only mode. Other kinds are downloaded through the standalone service, using
    /// prepared media when it is present and resolving on the bridge otherwise. Failures become
    /// result states in the same way as in VerifyItemAsync.
    /// </summary>
    private async Task<UnifiedImportResultItem> ProcessItemAsync(UnifiedImportRequestItem item, long? destination, string? expected, PreparedMedia? prepared, CancellationToken cancellationToken, bool newMovementsOnly, InitialDownloadChoice? initialDownloads)
    {
        try
        {
            if (item.Kind == "PROFILE")
            {
                if (string.IsNullOrWhiteSpace(item.Username))
                    return new UnifiedImportResultItem(item.Id, "ERROR", "Entrada inválida.");
                if (profiles.FindByUsername(item.Username) is not null)
                    return new UnifiedImportResultItem(item.Id, "ALREADY_EXISTS", "Já existente.");
                // A per-item folder name overrides the batch destination. It reuses a folder whose
                // name matches case-insensitively and otherwise creates one.
                if (item.ImportFolderName is not null)
                {
                    var name = item.ImportFolderName.Trim();
                    // A whitespace-only name throws, and the general catch reports it as ERROR for
                    // this item.
                    if (name.Length == 0) throw new InvalidOperationException("Informe o nome da pasta.");
                    destination = folders.List().FirstOrDefault(folder => string.Equals(folder.Name, name, StringComparison.OrdinalIgnoreCase))?.Id ?? folders.Create(name).Id;
                }
                string? baselineFailureCode = null;
                // In new-movements mode, the callback captures a baseline failure code so it can
                // be returned with the ADDED_PENDING result.
                var profile = newMovementsOnly
                    ? await profileUpdate.AddProfileNewMovementsAsync(item.Username, destination, cancellationToken, code => baselineFailureCode = code)
                    : await profileUpdate.AddProfileAsync(item.Username, destination, cancellationToken, initialDownloads);
                // ADDED_PENDING applies only to new-movements adds whose identity is verified,
                // whose status is ready and which still have pending new movements. Every other
                // add falls through to ADDED.
                if (newMovementsOnly && profile.IdentityVerified && profile.ProfileStatus == "ready" && profiles.HasPendingNewMovements(profile.Id))
                    return new UnifiedImportResultItem(item.Id, "ADDED_PENDING", "Adicionado. Referência inicial pendente; downloads bloqueados até a conclusão.", FailureCode: baselineFailureCode);
                var result = profile.ProfileStatus switch { "private" => "Adicionado. Perfil privado.", "not_found" => "Adicionado. Perfil não encontrado.", "unavailable" => "Adicionado. Perfil indisponível.", _ => "Adicionado." };
                return new UnifiedImportResultItem(item.Id, "ADDED", result);
            }
            // Thrown rather than returned, so the catch maps it through ClassifyFailure to
            // NOT_LOGGED_IN. IsGlobalFailure then treats that as session-wide and skips the later
            // items.
            if (string.IsNullOrWhiteSpace(expected)) throw new Application.InstagramProfileException("not_logged_in", "Selecione uma conta conectada do Instagram.");
            Application.InstagramStandaloneMediaResult media;
            if (prepared is not null) media = prepared.Media;
            else if (item.Kind is "POST" or "REEL") media = await bridge.ResolveMediaByShortcodeAsync(item.Shortcode ?? "", expected, cancellationToken);
            else if (item.Kind == "STORY")
            {
                var chosen = (await bridge.GetStoryMediaForStandaloneAsync(item.MediaId ?? "", expected, cancellationToken)).Items.Single();
                media = new Application.InstagramStandaloneMediaResult(chosen.MediaPk, null, item.Username, chosen.MediaType, [PreviewAsset(chosen)]);
            }
            else if (item.Kind == "HIGHLIGHT") return new UnifiedImportResultItem(item.Id, "ERROR", "Os dados preparados do Highlight não estão mais disponíveis.");
            else return new UnifiedImportResultItem(item.Id, "ERROR", "Tipo de item inválido.");
            // A prepared owner pk is reused. It may be null, because VerifyMediaOwnerAsync returns
            // null outside the Trial plan.
            var verifiedOwner = prepared is not null ? prepared.ProfilePk : await VerifyMediaOwnerAsync(item.Kind == "STORY" ? null : media.OwnerUsername, expected, cancellationToken);
            _licenseGuard.Demand(Application.LicensedOperation.Download, verifiedOwner);
            // Identifies the media for error tracking. A post with pk 123 and no highlight gives
            // "POST::123".
            var mediaKey = $"{item.Kind}:{item.HighlightId}:{media.MediaPk}";
            var download = await standalone.DownloadAsync(media.OwnerUsername, item.Kind, media.Shortcode ?? media.MediaPk, media.Assets.Select(asset => new StandaloneAsset(asset.AssetId, asset.Type, asset.Url, asset.Position) { VideoSources = asset.VideoSources, VideoPlan = asset.VideoPlan }).ToArray(), cancellationToken, verifiedOwner, (asset, code) =>
            {
                var url = GetStandaloneMediaUrl(item, media, asset);
                // A position is reported only for POST or REEL media with more than one asset.
                // Single assets and stories get null.
                int? reportedPosition = media.Assets.Count > 1 && item.Kind is "POST" or "REEL" ? asset.Position : null;
                standaloneErrors[(mediaKey, asset.Position)] = new StandaloneProgressiveError(url, reportedPosition, code);
            });
            // Removes every entry for this media key once DownloadAsync returns. Entries stay only
            // when the download throws.
            foreach (var key in standaloneErrors.Keys.Where(key => key.Key == mediaKey))
                standaloneErrors.TryRemove(key, out _);
            // Any new file gives DOWNLOADED. A download that wrote nothing gives
            // FILE_ALREADY_EXISTS, together with the folder path.
            return new UnifiedImportResultItem(item.Id, download.Downloaded > 0 ? "DOWNLOADED" : "FILE_ALREADY_EXISTS", download.Downloaded > 0 ? "Baixado." : "Arquivo já existente.", download.FolderPath);
        }
        catch (Application.LicenseAuthorizationException)
        {
            throw;
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested) { return new UnifiedImportResultItem(item.Id, "CANCELLED", "Cancelado."); }
        catch (Exception exception)
        {
            var profileException = exception as Application.InstagramProfileException ?? exception.InnerException as Application.InstagramProfileException;
            if (profileException is null)
                return new UnifiedImportResultItem(item.Id, "ERROR", exception.Message);
            var state = ClassifyFailure(profileException.Code, item.Kind);
            return new UnifiedImportResultItem(item.Id, state, profileException.Message, FailureCode: profileException.Code);
        }
    }
    /// <summary>
    /// Builds a public Instagram URL for an error entry. It falls back to the request's shortcode
    /// and username, and returns null when the identifiers fail the format checks below.
    /// </summary>
    private static string? GetStandaloneMediaUrl(UnifiedImportRequestItem item, Application.InstagramStandaloneMediaResult media, StandaloneAsset asset)
    {
        var shortcode = media.Shortcode ?? item.Shortcode;
        var username = media.OwnerUsername ?? item.Username;
        // A video asset id such as "987:video" supplies "987" as the story media id. Any other
        // asset id falls back to the request's MediaId.
        var mediaId = asset.Id.EndsWith(":video", StringComparison.Ordinal) ? asset.Id[..^":video".Length] : item.MediaId;
        return item.Kind switch
        {
            "POST" when IsShortcode(shortcode) => $"https://www.instagram.com/p/{shortcode}/",
            "REEL" when IsShortcode(shortcode) => $"https://www.instagram.com/reel/{shortcode}/",
            "STORY" when IsUsername(username) && IsStoryMediaPk(media.MediaPk) => $"https://www.instagram.com/stories/{username}/{media.MediaPk}/",
            "HIGHLIGHT" when IsStoryMediaPk(item.HighlightId) && IsStoryMediaPk(mediaId) => $"https://www.instagram.com/stories/highlights/{item.HighlightId}/?story_media_id={mediaId}",
            "HIGHLIGHT" when IsStoryMediaPk(item.HighlightId) => $"https://www.instagram.com/stories/highlights/{item.HighlightId}/",
            _ => null
        };
    }
    /// <summary>
    /// Returns null outside the Trial plan after the Download demand. On Trial it requires an owner
    /// username, reserves that profile and resolves its pk on the bridge. It requires the pk to be
    /// all digits, then binds the pk and demands Download for it.
    /// </summary>
    private async Task<string?> VerifyMediaOwnerAsync(string? ownerUsername, string expected, CancellationToken cancellationToken)
    {
        _licenseGuard.Demand(Application.LicensedOperation.Download);
        if (_licenseGuard.Status.Plan != "Trial") return null;
        if (string.IsNullOrWhiteSpace(ownerUsername)) throw new Application.LicenseAuthorizationException("trial_media_owner_unknown");
        var owner = Application.InstagramUsernameInput.Normalize(ownerUsername);
        var reservation = await _licenseGuard.ReserveProfileAsync(owner, cancellationToken);
        var profile = await bridge.GetProfileAsync(owner, expected, cancellationToken: cancellationToken);
        // A pk such as "12345" passes. An empty pk or "12a" is rejected.
        if (string.IsNullOrWhiteSpace(profile.InstagramPk) || profile.InstagramPk.Any(character => character < '0' || character > '9')) throw new Application.LicenseAuthorizationException("trial_media_owner_unknown");
        await _licenseGuard.BindProfileAsync(owner, profile.InstagramPk, reservation, cancellationToken);
        _licenseGuard.Demand(Application.LicensedOperation.Download, profile.InstagramPk);
        return profile.InstagramPk;
    }
    /// <summary>
    /// Copies a preview item into an asset result, carrying its size and video data over.
    /// </summary>
    private static Application.InstagramStandaloneAssetResult PreviewAsset(Application.InstagramStandalonePreviewItemResult value)
        => new(value.AssetId, value.Type, value.Url, value.Position, value.Width, value.Height) { VideoSources = value.VideoSources, VideoPlan = value.VideoPlan };
    /// <summary>
    /// Media resolved during verification, paired with the owner's instagram pk when the Trial
    /// owner check ran, and null otherwise.
    /// </summary>
    private sealed record PreparedMedia(Application.InstagramStandaloneMediaResult Media, string? ProfilePk);

    /// <summary>
    /// Keyed by plan or operation id, then by item or child id.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, PreparedMedia>> preparedMedia = [];
    /// <summary>
    /// Keyed by plan or operation id, then item id to state. ProcessAsync checks each item's
    /// eligibility against these states.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, string>> verifiedStates = [];
    /// <summary>
    /// Maps a bridge failure code to a result state. rate_limited becomes VERIFY_UNAVAILABLE for
    /// profiles and RATE_LIMITED for everything else. Unknown or null codes give ERROR.
    /// </summary>
    public static string ClassifyFailure(string? code, string kind) => code switch
    {
        "profile_not_found" or "username_not_found" => "NOT_FOUND",
        "media_unavailable" => "MEDIA_REMOVED",
        "rate_limited" when kind == "PROFILE" => "VERIFY_UNAVAILABLE",
        "rate_limited" => "RATE_LIMITED",
        "profile_unavailable" => "VERIFY_UNAVAILABLE",
        "network_error" => "NETWORK_ERROR",
        "bridge_disconnected" => "BRIDGE_DISCONNECTED",
        "not_logged_in" => "NOT_LOGGED_IN",
        "account_mismatch" => "ACCOUNT_MISMATCH",
        "session_invalid" => "SESSION_INVALID",
        "stories_viewer_unavailable" => "STORIES_VIEWER_UNAVAILABLE",
        "invalid_response" or "instagram_probe_failed" => "INVALID_RESPONSE",
        _ => "ERROR"
    };
    /// <summary>
    /// These four states mean the session itself is unusable, so every later item in the same run
    /// is marked NOT_PROCESSED_GLOBAL.
    /// </summary>
    public static bool IsGlobalFailure(string? state) => state is "NOT_LOGGED_IN" or "ACCOUNT_MISMATCH" or "BRIDGE_DISCONNECTED" or "SESSION_INVALID";
    public static string? GetContinuationState(string? previousState) => previousState is not null && IsGlobalFailure(previousState)
        ? "NOT_PROCESSED_GLOBAL" : null;
    /// <summary>
    /// READY_TO_CHECK counts as eligible, so profiles prepared locally can run without bridge
    /// verification.
    /// </summary>
    public static bool IsExecutionEligible(string state) => state is "VERIFIED" or "READY_TO_CHECK";
    /// <summary>
    /// True gives the state for the item that was in progress, false the state for items never
    /// started.
    /// </summary>
    public static string GetCancelledState(bool currentItem) => currentItem ? "CANCELLED" : "NOT_PROCESSED_CANCELLED";
    /// <summary>
    /// Accepts 1 to 32 ASCII digits only.
    /// </summary>
    internal static bool IsStoryMediaPk(string? value)
        => value is { Length: > 0 and <= 32 } && value.All(char.IsAsciiDigit);
    /// <summary>
    /// Accepts 1 to 32 ASCII letters, digits, hyphens or underscores.
    /// </summary>
    internal static bool IsShortcode(string? value)
        => value is { Length: > 0 and <= 32 } && value.All(character => char.IsAsciiLetterOrDigit(character) || character is '-' or '_');
    /// <summary>
    /// Accepts 1 to 30 ASCII letters, digits, dots or underscores, except the exact values "." and
    /// "..".
    /// </summary>
    internal static bool IsUsername(string? value)
        => value is { Length: > 0 and <= 30 } and not ("." or "..") && value.All(character => char.IsAsciiLetterOrDigit(character) || character is '.' or '_');
}
