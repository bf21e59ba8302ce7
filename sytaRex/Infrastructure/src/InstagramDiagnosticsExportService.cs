/*
 * Exports a diagnostics SQLite database as a ZIP archive. Export takes an online backup of the
 * live database into a temporary file. For the LastExecution scope it then deletes every row
 * outside the newest execution. It adds indexes for the HTTP 429 report, reopens the copy
 * read-only, has InstagramDiagnosticsRepository verify delivery, and writes manifest.json, the
 * text summary resumo.txt and one CSV per table. ExportAsync first waits for pending repository
 * writes and runs Export on the thread pool. It can then run a compatibility probe and add that
 * probe's files to the finished archive by replacing the archive with an updated copy. All
 * filtering and index creation touch only the temporary copy, which is deleted afterwards.
 */
using System.Globalization;
using System.IO.Compression;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class InstagramDiagnosticsExportService
{
    /// <summary>
    /// Path of the live diagnostics database. Export only reads it, as the source of the backup.
    /// </summary>
    private readonly string source;
    /// <summary>
    /// Written verbatim into both the main manifest and the compatibility manifest.
    /// </summary>
    private readonly string appVersion;

    /// <summary>
    /// Stores both values without validation. The database path is resolved to a full path each
    /// time Open is called.
    /// </summary>
    public InstagramDiagnosticsExportService(string databasePath, string appVersion)
    {
        source = databasePath; this.appVersion = appVersion;
    }

    /// <summary>
    /// Full scope with no caller integrity and no extension identity, so the manifest gets no
    /// "extension" key.
    /// </summary>
    public InstagramDiagnosticsExportResult Export(string destinationPath)
        => Export(destinationPath, InstagramDiagnosticsExportScope.Full, null, null);

    public InstagramDiagnosticsExportResult Export(
        string destinationPath,
        InstagramDiagnosticsExportScope scope,
        InstagramDiagnosticIntegrity? integrity = null,
        InstagramExtensionIdentity? extension = null)
    {
        // Enum.IsDefined rejects integers cast to the enum outside its declared values, so a bad
        // scope fails before any file or directory is touched.
        if (!Enum.IsDefined(scope))
            throw new ArgumentOutOfRangeException(nameof(scope));

        // Resolving the full path first gives GetDirectoryName a real parent directory, which is
        // created if missing.
        var destination = Path.GetFullPath(destinationPath);
        Directory.CreateDirectory(Path.GetDirectoryName(destination)!);
        // The snapshot lives in the system temp folder under a fresh GUID, so concurrent exports
        // never share a file.
        var temp = Path.Combine(Path.GetTempPath(), $"icc-diagnostics-{Guid.NewGuid():N}.db");
        try
        {
            // The SQLite online backup copies a consistent snapshot of the live database into the
            // empty temp file. Every later delete and index then changes only the copy.
            using (var live = Open(source, false))
            using (var copy = Open(temp, false))
                live.BackupDatabase(copy);
            // For the Full scope selected stays null, so every later query covers the whole
            // snapshot and the repository receives a null execution id.
            var selected = scope == InstagramDiagnosticsExportScope.LastExecution
                ? FilterLastExecution(temp) : null;
            // Runs after filtering so the indexes cover only the remaining rows. It must also run
            // before the read-only connection below, because creating an index needs write access.
            PrepareSnapshotIndexes(temp);
            using var connection = Open(temp, true);
            // The caller's integrity goes in and the repository's answer replaces it. That
            // returned value is the one written to the manifest and to the result.
            integrity = InstagramDiagnosticsRepository.VerifyDeliverySnapshot(connection, integrity, selected?.ExecutionId);
            // Requests and errors are narrowed to int because the result and BuildSummary take
            // ints. The checked cast throws OverflowException instead of wrapping.
            var requestsCount = checked((int)Scalar(connection, "SELECT COUNT(*) FROM diagnostic_requests;"));
            var errorsCount = checked((int)Scalar(connection, "SELECT COUNT(*) FROM diagnostic_errors;"));
            var stagesCount = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_stages;");
            var resultsCount = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_module_results;");
            // The video and file download tables may not exist. Their existence is checked in
            // sqlite_master, and a missing table counts as 0.
            var videosCount = HasVideoDownloads(connection)
                ? Scalar(connection, "SELECT COUNT(*) FROM diagnostic_video_downloads;") : 0L;
            var filesCount = HasFileDownloads(connection)
                ? Scalar(connection, "SELECT COUNT(*) FROM diagnostic_file_downloads;") : 0L;
            var sessions = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_sessions;");
            var executionsCount = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_executions;");
            // Each download table with rows adds one UNION ALL arm to the period subqueries. With
            // both tables populated, the MIN and MAX each read four sources.
            var downloadTables = videosCount > 0
                ? " UNION ALL SELECT recorded_at FROM diagnostic_video_downloads" : "";
            if (filesCount > 0) downloadTables += " UNION ALL SELECT recorded_at FROM diagnostic_file_downloads";
            // With a selected execution, the period is that execution's own start and end.
            // Otherwise it is the smallest stored start text across sessions, requests and the
            // populated download tables.
            var start = selected?.StartedAt ?? TextScalar(connection,
                "SELECT MIN(value) FROM (SELECT started_at value FROM diagnostic_sessions UNION ALL SELECT started_at FROM diagnostic_requests" + downloadTables + ");");
            // COALESCE lets a session that never ended contribute its start time instead of being
            // ignored by MAX.
            var end = selected?.EndedAt ?? TextScalar(connection,
                "SELECT MAX(value) FROM (SELECT COALESCE(ended_at,started_at) value FROM diagnostic_sessions UNION ALL SELECT started_at FROM diagnostic_requests" + downloadTables + ");");

            // ZipArchiveMode.Create opens the file with CreateNew, which fails on an existing
            // file, so any previous archive at this path is removed first.
            if (File.Exists(destination)) File.Delete(destination);
            // The archive is disposed, and so finalized, when the try block exits, before the
            // finally block deletes the snapshot.
            using var archive = ZipFile.Open(destination, ZipArchiveMode.Create);
            // Serialized to a JsonNode rather than straight to text so that optional keys can be
            // attached afterwards. Default options keep the property names exactly as written
            // here.
            var generatedArchive = JsonSerializer.SerializeToNode(new
            {
                format = "icc-instagram-diagnostics-v1",
                exportedAt = DateTimeOffset.UtcNow.ToString("O"),
                appName = "iCC",
                appVersion,
                period = new { start, end },
                sessions,
                executions = executionsCount,
                requests = requestsCount,
                errors = errorsCount,
                diagnosticVersion = 1,
                stages = stagesCount,
                moduleResults = resultsCount,
                videoDownloads = videosCount,
                fileDownloads = filesCount
            });
            // Integrity and extension use the camelCase options, while the surrounding manifest
            // keeps the anonymous type's names.
            if (integrity is not null)
                generatedArchive!["diagnosticIntegrity"] = JsonSerializer.SerializeToNode(integrity, CompatibilityJsonOptions);
            // Delivery evidence is always present. When an execution was selected, it is limited
            // to that execution.
            generatedArchive!["deliveryEvidence"] = JsonSerializer.SerializeToNode(
                InstagramDiagnosticsRepository.DeliveryEvidence(connection, selected?.ExecutionId));
            if (extension is not null)
                generatedArchive["extension"] = JsonSerializer.SerializeToNode(
                    extension, CompatibilityJsonOptions);
            // Only LastExecution manifests carry "scope" and "executionId". A Full manifest has
            // neither key.
            if (selected is not null)
            {
                generatedArchive["scope"] = "LastExecution";
                generatedArchive["executionId"] = selected.ExecutionId;
            }
            // The indentation setting passed to ToJsonString decides the final layout of the whole
            // combined node.
            Write(archive, "manifest.json", generatedArchive.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            Write(archive, "resumo.txt", BuildSummary(connection, start, end, sessions, executionsCount, requestsCount, errorsCount));
            // The four core tables are always exported, even when empty, in which case the CSV
            // holds only a header.
            WriteCsv(archive, connection, "diagnostic_requests");
            WriteCsv(archive, connection, "diagnostic_errors");
            WriteCsv(archive, connection, "diagnostic_stages");
            WriteCsv(archive, connection, "diagnostic_module_results");
            // Import items are exported only when the table has rows. The download tables follow
            // the counts taken above.
            if (Scalar(connection, "SELECT COUNT(*) FROM diagnostic_import_items;") > 0)
                WriteCsv(archive, connection, "diagnostic_import_items");
            if (videosCount > 0) WriteCsv(archive, connection, "diagnostic_video_downloads");
            if (filesCount > 0) WriteCsv(archive, connection, "diagnostic_file_downloads");
            // The returned DeliveryIntegrity is the repository-verified value, not the argument
            // passed in.
            return new InstagramDiagnosticsExportResult(destination, requestsCount, errorsCount)
            {
                DeliveryIntegrity = integrity
            };
        }
        finally
        {
            // Connections are opened with pooling off. Clearing the pools as well leaves no handle
            // that could keep the snapshot file open before deletion.
            SqliteConnection.ClearAllPools();
            // Failure to delete the temp file is swallowed, so cleanup never replaces the export's
            // own result or exception.
            try { if (File.Exists(temp)) File.Delete(temp); } catch { }
        }
    }

    public async Task<InstagramDiagnosticsExportResult> ExportAsync(
        string destinationPath,
        InstagramDiagnosticsExportScope scope,
        InstagramDiagnosticsRepository repository,
        InstagramExtensionIdentity extension,
        Func<CancellationToken, Task<InstagramCompatibilityReport>>? runCompatibility = null,
        CancellationToken cancellationToken = default,
        Func<InstagramExtensionIdentity>? extensionIdentityProvider = null)
    {
        // Waits at most 3 s for writes the repository has received. CancellationToken.None means
        // the caller's token cannot cut this wait short; that token reaches only the compatibility
        // probe.
        var verification = await repository.WaitForReceivedWritesAsync(
            TimeSpan.FromSeconds(3), System.Threading.CancellationToken.None);
        var integrity = verification;
        // A provider, when supplied and returning non-null, overrides the extension argument. It
        // is read after the wait, so the identity is taken at export time.
        extension = extensionIdentityProvider?.Invoke() ?? extension;
        // The synchronous Export runs on the thread pool and does not observe the cancellation
        // token.
        var result = await Task.Run(() => Export(destinationPath, scope, integrity, extension));
        if (runCompatibility is null) return result;

        InstagramCompatibilityReport report;
        // Any exception from the probe, cancellation included, becomes a NotExecuted report with a
        // fresh run id, the current time, 0 duration and the reason "cancelled" or
        // "compatibility_failed". The archive therefore still receives compatibility files.
        try { report = await runCompatibility(cancellationToken); }
        catch (Exception ex)
        {
            report = InstagramCompatibilityService.NotExecuted(
                Guid.NewGuid().ToString("D"), DateTimeOffset.UtcNow, 0,
                ex is OperationCanceledException ? "cancelled" : "compatibility_failed",
                null, extension);
        }

        // Prefers the integrity verified inside Export and falls back to the value from the wait.
        integrity = result.DeliveryIntegrity
            ?? integrity;
        await Task.Run(() => AppendCompatibility(result.Path, report, integrity));
        return result;
    }

    /// <summary>
    /// camelCase with indentation, shared by the manifest's integrity and extension keys and by
    /// every compatibility file.
    /// </summary>
    private static readonly JsonSerializerOptions CompatibilityJsonOptions = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        WriteIndented = true
    };

    /// <summary>
    /// Works on a copy next to the archive and moves it over the original only after all entries
    /// are written. A failure partway leaves the exported archive untouched, and staying in the
    /// same directory keeps the move on the same volume.
    /// </summary>
    private void AppendCompatibility(
        string destination,
        InstagramCompatibilityReport report,
        InstagramDiagnosticIntegrity integrity)
    {
        var temp = destination + $".{Guid.NewGuid():N}.tmp";
        try
        {
            // File.Copy throws if the target exists, and the GUID in the temp name prevents that
            // clash.
            File.Copy(destination, temp);
            using (var archive = ZipFile.Open(temp, ZipArchiveMode.Update))
            {
                // Every compatibility entry is placed under this folder inside the ZIP, apart from
                // the main export's files.
                const string compatibilityRoot = "compatibilidade/";
                // requestCap and delayMs are literal values written as-is, not read from the
                // report.
                Write(archive, compatibilityRoot + "manifest.json", JsonSerializer.Serialize(new
                {
                    format = "icc-instagram-compatibility-v1",
                    appVersion,
                    report.CompatibilityRunId,
                    report.StartedAt,
                    report.DurationMs,
                    report.RequestCount,
                    requestCap = 15,
                    delayMs = 120_000,
                    report.StopReason,
                    report.TargetProfilePk,
                    report.Extension,
                    semanticState = report.IntegrityState,
                    deliveryIntegrity = integrity,
                    coverage = "bounded_read_only_probes_not_a_guarantee_for_all_instagram_content"
                }, CompatibilityJsonOptions));
                // Holds the report's full module, event and delivery-evidence data.
                Write(archive, compatibilityRoot + "verificacoes.json", JsonSerializer.Serialize(new
                {
                    report.CompatibilityRunId,
                    modules = report.Modules,
                    events = report.Events,
                    deliveryEvidence = report.DeliveryEvidence
                }, CompatibilityJsonOptions));
                // Keeps only the module name, status, reason and details for each module.
                Write(archive, compatibilityRoot + "diferencas-estruturais.json", JsonSerializer.Serialize(new
                {
                    report.CompatibilityRunId,
                    comparisonState = "observed_parser_evidence_only_not_a_universal_json_comparison",
                    modules = report.Modules.Select(module => new
                    {
                        module.Module,
                        module.Status,
                        module.Reason,
                        module.Details
                    })
                }, CompatibilityJsonOptions));
                // Plain-text summary. A null build id prints "indisponível" and a null request
                // count prints "não comprovadas", and the count uses the invariant culture.
                var text = new StringBuilder("TESTES DE COMPATIBILIDADE — SOMENTE LEITURA\n")
                    .AppendLine($"Sondagem: {report.CompatibilityRunId}")
                    .AppendLine($"Build carregado: {report.Extension.ExtensionBuildId ?? "indisponível"}")
                    .AppendLine($"Entrega dos eventos operacionais no recorte exportado: {integrity.State}")
                    .AppendLine($"Integridade dos eventos da sondagem (avaliação separada): {report.IntegrityState}")
                    .AppendLine($"Requisições: {(report.RequestCount?.ToString(CultureInfo.InvariantCulture) ?? "não comprovadas")}/15; duração: {report.DurationMs} ms")
                    .AppendLine($"Interrupção: {report.StopReason}")
                    .AppendLine("Cobertura limitada: não garante compatibilidade de todos os conteúdos ou páginas.");
                // One line per module. Coverage is a JsonElement whose raw JSON text is printed
                // unchanged.
                foreach (var module in report.Modules)
                    text.AppendLine($"{module.Module}: {module.Status}; {module.Reason}; cobertura={module.Coverage.GetRawText()}");
                Write(archive, compatibilityRoot + "resumo.txt", text.ToString());
            }
            // Replaces the exported archive. After a successful move the temp file no longer
            // exists, so the cleanup below only acts when something failed.
            File.Move(temp, destination, true);
        }
        finally { if (File.Exists(temp)) File.Delete(temp); }
    }

    /// <summary>
    /// The format has day-month-year and 24-hour time separated only by '-' and '_'. It contains no
    /// ':' or '/', which are not allowed in Windows file names.
    /// </summary>
    public static string CreateDefaultFileName(DateTime value)
        => $"iCC-diagnostico-{value:dd-MM-yyyy_HH-mm}.zip";

    /// <summary>
    /// The execution kept by LastExecution filtering. Its id and session id drive the deletes, and
    /// its start and end become the manifest period.
    /// </summary>
    private sealed record SelectedExecution(
        string ExecutionId,
        string SessionId,
        string StartedAt,
        string EndedAt);

    /// <summary>
    /// Opens the snapshot writable, picks the execution with the greatest started_at text, breaking
    /// ties by the later rowid, and deletes every other row in one transaction.
    /// </summary>
    private static SelectedExecution FilterLastExecution(string snapshot)
    {
        using var connection = Open(snapshot, false);
        SelectedExecution selected;
        using (var command = connection.CreateCommand())
        {
            command.CommandText = """
SELECT execution_id, session_id, started_at, ended_at, final_state
FROM diagnostic_executions
ORDER BY started_at DESC, rowid DESC
LIMIT 1;
""";
            using var reader = command.ExecuteReader();
            // An empty executions table throws here. Export's finally block still removes the
            // snapshot.
            if (!reader.Read()) throw new InvalidOperationException("diagnostics_no_closed_execution");
            // A null ended_at is replaced with the current UTC time, so an execution still running
            // has a period ending at export time.
            selected = new(
                reader.GetString(0),
                reader.GetString(1),
                reader.GetString(2),
                reader.IsDBNull(3) ? DateTimeOffset.UtcNow.ToString("O") : reader.GetString(3));
        }

        // All deletes commit together, so the snapshot is never left partly filtered.
        using var transaction = connection.BeginTransaction();
        using var delete = connection.CreateCommand();
        delete.Transaction = transaction;
        // A row is kept only if both its execution and its session match. "IS NULL" is tested
        // explicitly because "<>" against NULL yields NULL, which DELETE treats as false.
        // Microsoft.Data.Sqlite runs every statement in this text.
        delete.CommandText = """
DELETE FROM diagnostic_requests WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;
DELETE FROM diagnostic_errors WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;
DELETE FROM diagnostic_stages WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;
DELETE FROM diagnostic_module_results WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;
DELETE FROM diagnostic_import_items WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;
DELETE FROM diagnostic_executions WHERE execution_id <> $execution;
DELETE FROM diagnostic_sessions WHERE session_id <> $session;
""";
        delete.Parameters.AddWithValue("$execution", selected.ExecutionId);
        delete.Parameters.AddWithValue("$session", selected.SessionId);
        delete.ExecuteNonQuery();
        // The optional tables get separate commands because a statement naming a missing table
        // would make the batch fail.
        if (HasVideoDownloads(connection))
        {
            using var deleteVideos = connection.CreateCommand();
            deleteVideos.Transaction = transaction;
            deleteVideos.CommandText = "DELETE FROM diagnostic_video_downloads WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;";
            deleteVideos.Parameters.AddWithValue("$execution", selected.ExecutionId);
            deleteVideos.Parameters.AddWithValue("$session", selected.SessionId);
            deleteVideos.ExecuteNonQuery();
        }
        if (HasFileDownloads(connection))
        {
            using var deleteFiles = connection.CreateCommand();
            deleteFiles.Transaction = transaction;
            deleteFiles.CommandText = "DELETE FROM diagnostic_file_downloads WHERE execution_id IS NULL OR execution_id <> $execution OR session_id <> $session;";
            deleteFiles.Parameters.AddWithValue("$execution", selected.ExecutionId);
            deleteFiles.Parameters.AddWithValue("$session", selected.SessionId);
            deleteFiles.ExecuteNonQuery();
        }
        transaction.Commit();
        return selected;
    }

    private static string BuildSummary(SqliteConnection connection, string? start, string? end,
        long sessions, long executions, int requests, int errors)
    {
        // The predicate is concatenated into SQL, so it is only ever given the constant strings
        // below.
        long Videos(string predicate) =>
            Scalar(connection, "SELECT COUNT(*) FROM diagnostic_video_downloads WHERE " + predicate + ";");
        // Sections are appended in a fixed order. Each section issues its own queries against the
        // already filtered snapshot.
        var b = new StringBuilder();
        b.AppendLine("PERÍODO").AppendLine($"Início: {start ?? "-"}").AppendLine($"Fim: {end ?? "-"}").AppendLine();
        b.AppendLine("SESSÕES").AppendLine($"Sessões: {sessions}").AppendLine($"Execuções: {executions}").AppendLine();
        b.AppendLine("REQUISIÇÕES").AppendLine($"Total geral: {requests}");
        AppendGroups(b, connection, "Total por conta Instagram", "account_instagram_pk");
        AppendGroups(b, connection, "Total por módulo", "module");
        AppendGroups(b, connection, "Total por operação", "operation");
        // Casting to text lets NULL statuses group under 'sem HTTP' and lets numeric statuses be
        // read as strings.
        AppendGroups(b, connection, "Total por HTTP", "COALESCE(CAST(http_status AS TEXT),'sem HTTP')");
        // COALESCE yields 0 instead of NULL when there are no requests.
        b.AppendLine($"Máximo de concorrência: {Scalar(connection, "SELECT COALESCE(MAX(concurrency),0) FROM diagnostic_requests;")}").AppendLine();
        b.AppendLine("RANKING DE OPERAÇÕES");
        using (var command = connection.CreateCommand())
        {
            // Success counts resolved, success and empty. Failure counts any non-success outcome
            // or a listed failure result, so a row with outcome 'error' and result 'resolved'
            // counts in both. Ties in attempts are ordered by operation name.
            command.CommandText = """
SELECT operation,COUNT(*),SUM(CASE WHEN functional_result IN ('resolved','success','empty') THEN 1 ELSE 0 END),
       SUM(CASE WHEN outcome<>'success' OR functional_result IN ('no_asset','invalid','parse_failed','rate_limited','http_error','network_error') THEN 1 ELSE 0 END),
       SUM(CASE WHEN http_status=429 THEN 1 ELSE 0 END)
FROM diagnostic_requests GROUP BY operation ORDER BY COUNT(*) DESC,operation;
""";
            using var r = command.ExecuteReader();
            while (r.Read())
            {
                var total = r.GetInt64(1);
                var success = r.GetInt64(2);
                b.AppendLine($"{r.GetString(0)}: tentativas={total}; sucesso funcional={success}; falhas={r.GetInt64(3)}; HTTP 429={r.GetInt64(4)}; taxa={Percent(success, total)}");
            }
        }
        b.AppendLine().AppendLine("FALLBACKS");
        using (var command = connection.CreateCommand())
        {
            // Here only resolved and success count as resolved, and everything else, NULL
            // included, counts as a failure. The two sums always add up to the attempt count.
            command.CommandText = """
SELECT fallback_from_operation,operation,COUNT(*),
  SUM(CASE WHEN functional_result='resolved' OR functional_result='success' THEN 1 ELSE 0 END),
  SUM(CASE WHEN functional_result NOT IN ('resolved','success') OR functional_result IS NULL THEN 1 ELSE 0 END),
  SUM(CASE WHEN http_status=429 THEN 1 ELSE 0 END)
FROM diagnostic_requests WHERE is_fallback=1 GROUP BY fallback_from_operation,operation ORDER BY COUNT(*) DESC;
""";
            using var r = command.ExecuteReader();
            while (r.Read())
            {
                var total = r.GetInt64(2);
                var resolved = r.GetInt64(3);
                // Every fallback attempt is itself an extra request, so "requests extras" repeats
                // the attempt count.
                b.AppendLine($"{r.GetString(0)} -> {r.GetString(1)}: tentativas={total}; resolvidos={resolved}; falhas={r.GetInt64(4)}; taxa={Percent(resolved, total)}; HTTP 429={r.GetInt64(5)}; requests extras={total}");
            }
        }
        b.AppendLine().AppendLine("REELS — HIDRATAÇÃO");
        b.AppendLine($"Reels listados: {Scalar(connection, "SELECT COALESCE(SUM(items_count),0) FROM diagnostic_requests WHERE operation IN ('REELS_GRAPHQL','REELS_LEGACY');")}");
        b.AppendLine($"Precisaram hidratação: {Scalar(connection, "SELECT COALESCE(SUM(missing_assets_count),0) FROM diagnostic_requests WHERE operation IN ('REELS_GRAPHQL','REELS_LEGACY');")}");
        // The same sums as the two lines above, queried again for the arithmetic.
        var discovered = Scalar(connection, "SELECT COALESCE(SUM(items_count),0) FROM diagnostic_requests WHERE operation IN ('REELS_GRAPHQL','REELS_LEGACY');");
        var missing = Scalar(connection, "SELECT COALESCE(SUM(missing_assets_count),0) FROM diagnostic_requests WHERE operation IN ('REELS_GRAPHQL','REELS_LEGACY');");
        // Clamped at 0: with 10 listed and 12 missing, the line shows 0 rather than -2.
        b.AppendLine($"Reels já completos na listagem: {Math.Max(0, discovered - missing)}");
        var mediaInfo = CountOperation(connection, "REELS_HYDRATION_MEDIA_INFO");
        var shortcode = CountOperation(connection, "REELS_HYDRATION_SHORTCODE");
        b.AppendLine($"MEDIA_INFO tentativas: {mediaInfo}");
        b.AppendLine($"MEDIA_INFO resolvidos: {CountFunctional(connection, "REELS_HYDRATION_MEDIA_INFO", "resolved")}");
        // Unresolved is attempts minus 'resolved' rows: 8 attempts with 5 resolved gives 3. This
        // includes rows with any other result or a NULL result.
        b.AppendLine($"MEDIA_INFO nao resolvidos: {mediaInfo - CountFunctional(connection, "REELS_HYDRATION_MEDIA_INFO", "resolved")}");
        b.AppendLine($"MEDIA_INFO HTTP 429: {Scalar(connection, "SELECT COUNT(*) FROM diagnostic_requests WHERE operation='REELS_HYDRATION_MEDIA_INFO' AND http_status=429;")}");
        b.AppendLine($"SHORTCODE tentativas: {shortcode}");
        b.AppendLine($"SHORTCODE resolvidos: {CountFunctional(connection, "REELS_HYDRATION_SHORTCODE", "resolved")}");
        b.AppendLine($"SHORTCODE nao resolvidos: {shortcode - CountFunctional(connection, "REELS_HYDRATION_SHORTCODE", "resolved")}");
        b.AppendLine($"SHORTCODE HTTP 429: {Scalar(connection, "SELECT COUNT(*) FROM diagnostic_requests WHERE operation='REELS_HYDRATION_SHORTCODE' AND http_status=429;")}");
        // Both hydration operations are extra requests beyond the listing calls.
        b.AppendLine($"Requests extras de hidratação: {mediaInfo + shortcode}");
        // In LIKE, '_' matches any single character, so the pattern also accepts names that differ
        // from the prefix in those positions.
        b.AppendLine($"Máximo de concorrência da hidratação: {Scalar(connection, "SELECT COALESCE(MAX(concurrency),0) FROM diagnostic_requests WHERE operation LIKE 'REELS_HYDRATION_%';")}").AppendLine();
        b.AppendLine("PRIMEIRO 429");
        using (var command = connection.CreateCommand())
        {
            // Finds the earliest 429 for each account and execution pair. For each one it counts
            // requests in the same session and execution in the 2 s and 10 s before it, since
            // 2.0/86400.0 is two seconds in julianday days. The strict '<' leaves out the 429
            // request itself.
            command.CommandText = """
SELECT r.source_sequence,r.started_at,r.module,r.operation,r.endpoint,
  COALESCE(r.account_instagram_pk,''),COALESCE(r.execution_id,''),COALESCE(r.target_username,r.target_profile_pk,''),r.concurrency,r.retry_after,
  (SELECT COUNT(*) FROM diagnostic_requests p WHERE p.session_id=r.session_id AND COALESCE(p.execution_id,'')=COALESCE(r.execution_id,'') AND julianday(p.started_at) < julianday(r.started_at) AND julianday(p.started_at) >= julianday(r.started_at)-2.0/86400.0),
  (SELECT COUNT(*) FROM diagnostic_requests p WHERE p.session_id=r.session_id AND COALESCE(p.execution_id,'')=COALESCE(r.execution_id,'') AND julianday(p.started_at) < julianday(r.started_at) AND julianday(p.started_at) >= julianday(r.started_at)-10.0/86400.0)
FROM diagnostic_requests r WHERE r.http_status=429 AND r.id = (
  SELECT r2.id FROM diagnostic_requests r2 WHERE r2.http_status=429 AND COALESCE(r2.account_instagram_pk,'')=COALESCE(r.account_instagram_pk,'') AND COALESCE(r2.execution_id,'')=COALESCE(r.execution_id,'') ORDER BY r2.started_at,r2.source_sequence,r2.id LIMIT 1)
ORDER BY r.started_at;
""";
            using var r = command.ExecuteReader();
            // Columns are printed out of select order. A NULL Retry-After prints "-".
            while (r.Read())
                b.AppendLine($"sequência={r.GetInt64(0)} horário={r.GetString(1)} conta={r.GetString(5)} execution_id={r.GetString(6)} módulo={r.GetString(2)} operação={r.GetString(3)} endpoint={r.GetString(4)} perfil={r.GetString(7)} concorrência={r.GetInt32(8)} anteriores 2s={r.GetInt64(10)} anteriores 10s={r.GetInt64(11)} Retry-After={(r.IsDBNull(9) ? "-" : r.GetString(9))}");
        }
        b.AppendLine().AppendLine("ERROS OPERACIONAIS").AppendLine($"Total: {errors}");
        AppendErrorGroups(b, connection, "Total por módulo", "module");
        AppendErrorGroups(b, connection, "Total por error_code", "error_code");
        b.AppendLine().AppendLine("DIAGNÓSTICO ESTRUTURADO");
        var stages = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_stages;");
        var results = Scalar(connection, "SELECT COUNT(*) FROM diagnostic_module_results;");
        b.AppendLine($"Etapas registradas: {stages}");
        b.AppendLine($"Resultados de módulos registrados: {results}");
        // The group breakdowns appear only when the table has rows.
        if (stages > 0)
        {
            AppendStructuredGroups(b, connection, "Etapas por módulo", "diagnostic_stages", "module");
            AppendStructuredGroups(b, connection, "Etapas por status", "diagnostic_stages", "stage_status");
        }
        if (results > 0)
        {
            AppendStructuredGroups(b, connection, "Resultados por módulo", "diagnostic_module_results", "module");
            AppendStructuredGroups(b, connection, "Resultados por estado final", "diagnostic_module_results", "final_state");
        }
        // The video section appears whenever the table exists, even with zero rows. Export writes
        // the video CSV only when the table has rows.
        if (HasVideoDownloads(connection))
        {
            b.AppendLine().AppendLine("TRANSFERÊNCIAS DE VÍDEO — RESULTADO INDIVIDUAL");
            b.AppendLine($"Vídeos concluídos via DASH: {Videos("status='completed' AND completed_method='dash'")}");
            b.AppendLine($"Vídeos concluídos via progressivo: {Videos("status='completed' AND completed_method='progressive'")}");
            b.AppendLine($"Fallback progressivo -> DASH (concluídos): {Videos("status='completed' AND fallback=1 AND initial_method='progressive' AND completed_method='dash' AND fallback_direction='progressive_to_dash'")}");
            b.AppendLine($"Fallback DASH -> progressivo (concluídos): {Videos("status='completed' AND fallback=1 AND initial_method='dash' AND completed_method='progressive' AND fallback_direction='dash_to_progressive'")}");
            b.AppendLine($"Transferências de vídeo que falharam: {Videos("status='failed'")}");
            // Quality is unknown for a completed download when any of the four width or height
            // values is NULL.
            b.AppendLine($"Casos sem metadados suficientes para comparar qualidade: {Videos("status='completed' AND (dash_width IS NULL OR dash_height IS NULL OR progressive_width IS NULL OR progressive_height IS NULL)")}");
            b.AppendLine("A contagem de qualidade desconhecida considera somente downloads concluídos, não arquivos existentes ou falhas.");
            b.AppendLine("Qualidades progressive_* e dash_*: metadados recebidos, não medições do arquivo.");
            b.AppendLine("Qualidade selecionada: preferred_method; resultado real: completed_method. NULL significa desconhecido.");
            b.AppendLine("validated_*: somente dados confirmados pelas validações já existentes, sem sondagens adicionais.");
        }
        if (HasFileDownloads(connection))
        {
            b.AppendLine().AppendLine("ARQUIVOS IDENTIFICADOS — FOTOS E VÍDEOS");
            AppendStructuredGroups(b, connection, "Resultados por arquivo", "diagnostic_file_downloads", "status");
            b.AppendLine("downloads_arquivos.csv contém caminhos locais: revise antes de compartilhar.");
            b.AppendLine("history_completed é informação do histórico, não nova verificação física. Caminhos locais podem identificar pastas pessoais; revise antes de compartilhar.");
            b.AppendLine("Referências CDN contêm somente a origem HTTPS recebida: caminho, query e fragmento foram removidos. URLs originais podem expirar; esta referência não baixa o arquivo.");
            b.AppendLine("url_observed_at é a leitura dos metadados já disponíveis, não a obtenção original da URL.");
            b.AppendLine("Campos desconhecidos permanecem vazios; URLs indisponíveis: não disponível. Nenhuma consulta extra é realizada.");
        }
        return b.ToString();
    }

    /// <summary>
    /// Table and column are spliced into the SQL text, so only constant names are passed. Groups
    /// are ordered by count, with ties broken by value.
    /// </summary>
    private static void AppendStructuredGroups(StringBuilder builder, SqliteConnection connection,
        string title, string table, string column)
    {
        builder.AppendLine(title + ":");
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {column},COUNT(*) FROM {table} GROUP BY {column} ORDER BY COUNT(*) DESC,{column};";
        using var reader = command.ExecuteReader();
        while (reader.Read()) builder.AppendLine($"- {reader.GetString(0)}: {reader.GetInt64(1)}");
    }

    /// <summary>
    /// The expression appears in both SELECT and GROUP BY so computed groupings such as the HTTP
    /// cast work. A NULL group prints '-'.
    /// </summary>
    private static void AppendGroups(StringBuilder builder, SqliteConnection connection, string title, string expression)
    {
        builder.AppendLine(title + ":");
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT COALESCE({expression},'-'),COUNT(*) FROM diagnostic_requests GROUP BY {expression} ORDER BY COUNT(*) DESC;";
        using var reader = command.ExecuteReader();
        while (reader.Read()) builder.AppendLine($"- {reader.GetString(0)}: {reader.GetInt64(1)}");
    }

    /// <summary>
    /// Same grouping for diagnostic_errors, without NULL substitution or a tie order.
    /// </summary>
    private static void AppendErrorGroups(StringBuilder builder, SqliteConnection connection, string title, string column)
    {
        builder.AppendLine(title + ":");
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {column},COUNT(*) FROM diagnostic_errors GROUP BY {column} ORDER BY COUNT(*) DESC;";
        using var reader = command.ExecuteReader();
        while (reader.Read()) builder.AppendLine($"- {reader.GetString(0)}: {reader.GetInt64(1)}");
    }

    /// <summary>
    /// A single argument binds as $value in Scalar, matching this query's parameter name.
    /// </summary>
    private static long CountOperation(SqliteConnection c, string operation) =>
        Scalar(c, "SELECT COUNT(*) FROM diagnostic_requests WHERE operation=$value;", operation);

    /// <summary>
    /// Two arguments bind as $operation and $result, in that order.
    /// </summary>
    private static long CountFunctional(SqliteConnection c, string operation, string result) =>
        Scalar(c, "SELECT COUNT(*) FROM diagnostic_requests WHERE operation=$operation AND functional_result=$result;", operation, result);

    /// <summary>
    /// Zero attempts gives "0,0%" instead of dividing by zero. pt-BR formatting uses a comma, so 3
    /// of 8 prints "37,5%".
    /// </summary>
    private static string Percent(long value, long total) => total == 0 ? "0,0%" :
        (100.0 * value / total).ToString("0.0", CultureInfo.GetCultureInfo("pt-BR")) + "%";

    /// <summary>
    /// Adds indexes to the temporary export copy only. The 429 query relates one
    /// request to the preceding requests in its own session, account and execution;
    /// the window index avoids repeatedly scanning the complete table for each 429.
    /// </summary>
    private static void PrepareSnapshotIndexes(string snapshot)
    {
        using var connection = Open(snapshot, false);
        // Without any 429 row, the 429 query has nothing to scan, so no index is built.
        if (Scalar(connection, "SELECT EXISTS(SELECT 1 FROM diagnostic_requests WHERE http_status=429);") == 0)
            return;
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // The first partial index matches the key order of the earliest-429 subquery. The second
        // matches the window subqueries. SQLite uses an expression index only when the query
        // repeats the same expressions, and IF NOT EXISTS makes a second run harmless.
        command.CommandText = """
CREATE INDEX IF NOT EXISTS ix_export_429_first
ON diagnostic_requests(
    COALESCE(account_instagram_pk,''),
    COALESCE(execution_id,''),
    started_at,
    source_sequence,
    id
)
WHERE http_status=429;

CREATE INDEX IF NOT EXISTS ix_export_429_windows
ON diagnostic_requests(
    session_id,
    COALESCE(execution_id,''),
    julianday(started_at)
);
""";
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    private static void WriteCsv(ZipArchive archive, SqliteConnection connection, string table)
    {
        // An unknown table throws before any entry is created in the archive.
        var name = table switch
        {
            "diagnostic_requests" => "requisicoes.csv",
            "diagnostic_errors" => "erros.csv",
            "diagnostic_stages" => "etapas.csv",
            "diagnostic_module_results" => "resultados_modulos.csv",
            "diagnostic_import_items" => "itens_importacao.csv",
            "diagnostic_video_downloads" => "downloads_video.csv",
            "diagnostic_file_downloads" => "downloads_arquivos.csv",
            _ => throw new ArgumentOutOfRangeException(nameof(table))
        };

        // UTF-8 without a byte-order mark and CRLF line endings. The using ends the entry before
        // the next one opens, because Create mode allows only one open entry stream at a time.
        using var stream = archive.CreateEntry(name, CompressionLevel.Optimal).Open();
        using var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n" };
        void WriteValue(string value)
        {
            // Neutralize spreadsheet-interpreted formulas in both regular and
            // quoted CSV cells. Ignore leading whitespace and invisible Unicode
            // Format controls commonly used to obscure the first formula
            // character. URLs/paths are observed evidence, so the original value
            // is preserved behind this export-only prefix.
            if ((value.SkipWhile(c => char.IsWhiteSpace(c) ||
                            char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.Format).FirstOrDefault() is
                        var firstVisible && (firstVisible == '=' || firstVisible == '+' ||
                        firstVisible == '-' || firstVisible == '@')))
                value = "'" + value;
            // Every cell is quoted and inner quotes are doubled, so a"b becomes "a""b". Header
            // names go through the same path.
            writer.Write('"');
            writer.Write(value.Replace("\"", "\"\""));
            writer.Write('"');
        }
        using var command = connection.CreateCommand();
        // File downloads use an explicit base column list. Every other table exports all its
        // columns in table order.
        string columns = table == "diagnostic_file_downloads"
            ? "id,session_id,execution_id,event_id,recorded_at,module,profile_pk,profile_username,media_type,publication_id,media_id,asset_id,asset_row_id,position,source_reference,planned_name,planned_path,selected_path,final_name,final_path,existing_name,existing_path,extension,file_size,publication_url,media_url_reference,url_received_at,url_observed_at,url_may_expire,url_redacted,status,reason,conflict_action,http_status,transfer_method"
            : "*";
        if (table == "diagnostic_file_downloads" &&
            Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('diagnostic_file_downloads') WHERE name = 'total_ms';") != 0)
            columns += ",total_ms,active_transfers_at_start,video_transfer_ms,video_bytes,audio_transfer_ms,audio_bytes,progressive_transfer_ms,progressive_bytes,mux_wait_ms,mux_ms,validation_ms,decode_ms,transferred_bytes,transfer_bytes_per_second";
        if (table == "diagnostic_file_downloads" &&
            Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('diagnostic_file_downloads') WHERE name = 'progressive_validation_ms';") != 0)
            columns += ",progressive_validation_ms,progressive_validation_result";
        // Download tables are ordered by recorded time and then id. The others are ordered by id
        // alone.
        command.CommandText = $"SELECT {columns} FROM {table} ORDER BY {(table == "diagnostic_video_downloads" || table == "diagnostic_file_downloads" ? "recorded_at,id" : "id")};";
        using var reader = command.ExecuteReader();
        for (var i = 0; i < reader.FieldCount; i++) { if (i > 0) writer.Write(','); WriteValue(reader.GetName(i)); }
        writer.WriteLine();
        while (reader.Read())
        {
            for (var i = 0; i < reader.FieldCount; i++)
            {
                if (i > 0) writer.Write(',');
                // A NULL URL column prints "não disponível" and any other NULL prints an empty
                // cell. Values are formatted with the invariant culture, so decimals use '.'.
                bool urlField = table == "diagnostic_file_downloads" &&
                    (reader.GetName(i) == "publication_url" || reader.GetName(i) == "media_url_reference");
                WriteValue(reader.IsDBNull(i) ? (urlField ? "não disponível" : "") :
                    Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture) ?? "");
            }
            writer.WriteLine();
        }
    }
    /// <summary>
    /// Writes text without a byte-order mark and closes the entry on return, before the caller
    /// opens another.
    /// </summary>
    private static void Write(ZipArchive archive, string name, string content)
    {
        using var stream = archive.CreateEntry(name, CompressionLevel.Optimal).Open();
        using var writer = new StreamWriter(stream, new UTF8Encoding(false));
        writer.Write(content);
    }

    private static SqliteConnection Open(string path, bool readOnly)
    {
        // ReadWriteCreate creates the file when it is missing, which is how the empty backup
        // target comes into being. Pooling is off so that closing the connection releases the
        // file.
        var connection = new SqliteConnection($"Data Source={Path.GetFullPath(path)};Mode={(readOnly ? "ReadOnly" : "ReadWriteCreate")};Pooling=False");
        connection.Open();
        return connection;
    }

    /// <summary>
    /// Every query passed here returns COUNT, EXISTS or a COALESCE'd value, so the result is never
    /// NULL before conversion.
    /// </summary>
    private static long Scalar(SqliteConnection c, string sql, params object[] values)
    {
        using var command = c.CreateCommand();
        command.CommandText = sql;
        for (var i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue(i == 0 && values.Length == 1 ? "$value" : i == 0 ? "$operation" : "$result", values[i]);
        return Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);
    }

    private static string? TextScalar(SqliteConnection c, string sql)
    {
        // "as string" turns a NULL result into null, so an empty period prints "-" in the summary
        // and null in the manifest.
        using var command = c.CreateCommand(); command.CommandText = sql; return command.ExecuteScalar() as string;
    }

    /// <summary>
    /// Checks sqlite_master for the table itself, not for rows. Both helpers guard queries on
    /// tables a database may lack.
    /// </summary>
    private static bool HasVideoDownloads(SqliteConnection connection) =>
        Scalar(connection, "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='diagnostic_video_downloads';") != 0;

    private static bool HasFileDownloads(SqliteConnection connection) =>
        Scalar(connection, "SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name='diagnostic_file_downloads';") != 0;
}
