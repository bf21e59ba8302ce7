/*
 * Persists Instagram compatibility diagnostics in SQLite: sessions, executions, request, stage and
 * module-result events, mirrored errors, import items, delivery manifests and download records.
 * The constructor builds the schema, closes rows left open earlier, starts a session and, unless
 * deferred, imports old errors and applies retention. Current session and execution ids sit under
 * one lock and are captured as InstagramDiagnosticsContext snapshots that each write carries. Most
 * event inserts share one dedicated connection under a write lock, while download records pass
 * through a bounded channel drained by one background writer. Dispose drains that queue, ends the
 * session, then closes the connection.
 */
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

// Observability is best-effort by design: compatibility handlers and business
// paths retain their current responses if these writes are unavailable.
public sealed class InstagramDiagnosticsRepository : IDisposable
{
    /// <summary>
    /// Guards sessionId, executionId and importPlanId so the execution lifecycle methods change
    /// them together; CaptureContext reads both ids under it in one step.
    /// </summary>
    private readonly object sync = new();
    /// <summary>
    /// Serializes RunStartupMaintenance so the error import and retention are not run by two
    /// threads at once and the completion flag is read and set consistently.
    /// </summary>
    private readonly object maintenanceSync = new();
    /// <summary>
    /// Held around every write made by DeliveryWrite and ExecuteDiagnosticInsert, so at most one of
    /// those writes runs at a time; it also guards the dedicated connection and the disposed flag.
    /// </summary>
    private readonly object diagnosticWriteSync = new();
    private readonly string databasePath;
    /// <summary>
    /// Opened lazily by ExecuteDiagnosticInsert, set back to null after any failed write so the
    /// next insert reopens it, and closed by Dispose.
    /// </summary>
    private SqliteConnection? diagnosticWriteConnection;
    private bool diagnosticWriterDisposed;
    private readonly string? operationalDatabasePath;
    /// <summary>
    /// Session of this process with no execution; rows imported from the operational database are
    /// tagged with it, so they are never attached to a live execution.
    /// </summary>
    private readonly InstagramDiagnosticsContext historicalContext;
    private bool startupMaintenanceCompleted;
    private string sessionId = string.Empty;
    private string? executionId;
    private string? importPlanId;
    /// <summary>
    /// Guards the received-write fields below; QueueReceivedRequest updates them before and after
    /// each background write and WaitForReceivedWritesAsync reads them.
    /// </summary>
    private readonly object receivedWriteSync = new();
    /// <summary>
    /// Background writes still running; each removes itself in its finally block, so a snapshot of
    /// this set is the fence WaitForReceivedWritesAsync awaits.
    /// </summary>
    private readonly HashSet<Task> receivedWrites = [];
    /// <summary>
    /// Distinct emitter ids seen; its count is reported, while events with no usable emitter set
    /// missingEmitterIdentity instead.
    /// </summary>
    private readonly HashSet<string> receivedEmitters = [];
    private long receivedEvents;
    private long persistedEvents;
    private long failedReceivedWrites;
    /// <summary>
    /// Incremented with Interlocked from paths outside any common lock: failed delivery writes,
    /// rejected queue items, failed enqueues and every failed ExecuteDiagnosticInsert.
    /// </summary>
    private long knownPersistenceFailures;
    private bool missingEmitterIdentity;

    /// <summary>
    /// Value equality on Id and Sequence lets manifests be compared as sets, and a serialized array
    /// of these is the manifest text stored in diagnostic_deliveries.
    /// </summary>
    private sealed record DeliveryEvent(string Id, long Sequence);
    /// <summary>
    /// Initialize must run first because it assigns sessionId, which historicalContext then copies;
    /// passing deferStartupMaintenance lets the caller run RunStartupMaintenance later with its own
    /// cancellation token.
    /// </summary>
    public InstagramDiagnosticsRepository(
        string databasePath,
        string appVersion,
        string? operationalDatabasePath = null,
        bool deferStartupMaintenance = false)
    {
        // Resolving to a full path makes the connection string and the DatabasePath property
        // independent of the working directory at later calls.
        this.databasePath = Path.GetFullPath(databasePath);
        Directory.CreateDirectory(Path.GetDirectoryName(this.databasePath)!);
        this.operationalDatabasePath = operationalDatabasePath;
        Initialize(appVersion);
        historicalContext = new InstagramDiagnosticsContext(sessionId, null);
        if (!deferStartupMaintenance)
        {
            RunStartupMaintenance(CancellationToken.None);
        }
    }
    /// <summary>
    /// Unlike ExecuteDiagnosticInsert, each call opens and disposes its own connection and swallows
    /// any failure after counting it, so delivery bookkeeping does not throw into the caller; the
    /// shared write lock still keeps it from interleaving with the other inserts.
    /// </summary>
    private void DeliveryWrite(Action<SqliteConnection> write)
    {
        try { lock (diagnosticWriteSync) { using SqliteConnection connection = Open(); write(connection); } }
        catch { Interlocked.Increment(ref knownPersistenceFailures); }
    }
    /// <summary>
    /// Adds the delivery row keyed by request_id with the context active now; DeliveryContext later
    /// returns this context for events of the same request. A second call with an existing request
    /// id breaks the primary key, which DeliveryWrite counts as a failure, leaving the first row in
    /// place.
    /// </summary>
    public void BeginDelivery(string? requestId, string connectionId, string? emitter)
    {
        InstagramDiagnosticsContext context = CaptureContext();
        DeliveryWrite(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = "INSERT INTO diagnostic_deliveries(request_id,session_id,execution_id,connection_id,emitter_id) VALUES($r,$s,$x,$c,$e);";
            command.Parameters.AddWithValue("$r", requestId);
            command.Parameters.AddWithValue("$s", context.SessionId);
            command.Parameters.AddWithValue("$x", context.ExecutionId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$c", connectionId);
            command.Parameters.AddWithValue("$e", emitter ?? (object)DBNull.Value);
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Returns the session and execution stored when the delivery began, so events arriving after
    /// the current execution changed still land in the original one. A null request id never
    /// matches in SQL, and a missing row or a read failure falls back to the current context.
    /// </summary>
    public InstagramDiagnosticsContext DeliveryContext(string? requestId, string connectionId)
    {
        try
        {
            using SqliteConnection connection = Open();
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = "SELECT session_id,execution_id FROM diagnostic_deliveries WHERE request_id=$r AND connection_id=$c;";
            command.Parameters.AddWithValue("$r", requestId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$c", connectionId);
            using SqliteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                return new InstagramDiagnosticsContext(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1));
            }
        }
        catch { Interlocked.Increment(ref knownPersistenceFailures); }
        return CaptureContext();
    }

    /// <summary>
    /// Stores the validated manifest for a delivery. The row becomes invalid when the manifest is
    /// missing or malformed, the emitter is unknown or differs from the one recorded at
    /// BeginDelivery, or an earlier close stored a different manifest; COALESCE keeps the first
    /// manifest, so repeating an identical close leaves the row valid. Rows are matched by request
    /// and connection id, so a close arriving on another connection changes nothing.
    /// </summary>
    public void CloseDelivery(JsonElement root, string connectionId)
    {
        string? requestId = InstagramCompatibilityService.String(root, "requestId");
        string? emitter = InstagramCompatibilityService.EmitterId(InstagramCompatibilityService.String(root, "emitterInstanceId"));
        DeliveryEvent[]? manifest = ReadDeliveryManifest(root);
        // A null here forces invalid=1 in the SQL below; both a valid manifest and a known emitter
        // are needed for anything to be stored.
        string? safe = manifest is null || emitter is null ? null : JsonSerializer.Serialize(manifest);
        DeliveryWrite(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
UPDATE diagnostic_deliveries SET
  invalid=CASE WHEN $m IS NULL OR emitter_id IS NULL OR emitter_id<>$e OR (manifest IS NOT NULL AND manifest<>$m) THEN 1 ELSE invalid END,
  manifest=COALESCE(manifest,$m)
WHERE request_id=$r AND connection_id=$c;
""";
            command.Parameters.AddWithValue("$r", requestId ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$c", connectionId);
            command.Parameters.AddWithValue("$m", safe ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$e", emitter ?? (object)DBNull.Value);
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Accepts only an object with version 1, complete true, an integer started equal to the events
    /// array length and at most 4096. Each event needs a hyphenated GUID id and a positive 64-bit
    /// sequence, both unique within the manifest; any failure yields null. Example: started 3 with
    /// two events returns null, while started 0 with an empty array returns an empty manifest.
    /// </summary>
    private static DeliveryEvent[]? ReadDeliveryManifest(JsonElement root)
    {
        if (root.ValueKind != JsonValueKind.Object
            || !root.TryGetProperty("version", out JsonElement version)
            || version.ValueKind != JsonValueKind.Number || !version.TryGetInt32(out int v) || v != 1
            || !root.TryGetProperty("complete", out JsonElement complete)
            || complete.ValueKind != JsonValueKind.True
            || !root.TryGetProperty("started", out JsonElement started)
            || started.ValueKind != JsonValueKind.Number || !started.TryGetInt32(out int count)
            || !root.TryGetProperty("events", out JsonElement events)
            || events.ValueKind != JsonValueKind.Array || count != events.GetArrayLength() || count > 4096)
        {
            return null;
        }
        var result = new List<DeliveryEvent>();
        var identities = new HashSet<string>();
        var sequences = new HashSet<long>();
        foreach (JsonElement entry in events.EnumerateArray())
        {
            string? id = InstagramCompatibilityService.String(entry, "sourceEventId");
            // TryParseExact with "D" requires the 36-character hyphenated form, so a braced or
            // hyphen-free id is rejected.
            if (!Guid.TryParseExact(id, "D", out Guid delivered) ||
                !entry.TryGetProperty("sourceSequence", out JsonElement sequence) ||
                sequence.ValueKind != JsonValueKind.Number || !sequence.TryGetInt64(out long value) || value <= 0 ||
                !identities.Add(id!) || !sequences.Add(value))
            {
                return null;
            }
            result.Add(new DeliveryEvent(id!, value));
        }
        // Ordinal sorting by id makes the serialized manifest identical whatever order events
        // arrived in, which CloseDelivery relies on when it compares stored manifest text.
        return result.OrderBy(item => item.Id, StringComparer.Ordinal).ToArray();
    }

    /// <summary>
    /// Checks a probe ACK against its own delivery manifest: at most 60 events, an events array of
    /// the same length, an optional requestCount between 0 and that length, manifest sequences
    /// exactly 1..n, and every event carrying the payload's run and emitter ids with a distinct id
    /// and sequence pair. It returns true only when the received pairs equal the manifest as a set.
    /// </summary>
    public static bool VerifyProbeDelivery(JsonElement payload)
    {
        if (!payload.TryGetProperty("delivery", out JsonElement delivery) ||
            ReadDeliveryManifest(delivery) is not { Length: <= 60 } expected ||
            !payload.TryGetProperty("events", out JsonElement events) ||
            events.ValueKind != JsonValueKind.Array || events.GetArrayLength() != expected.Length)
        {
            return false;
        }
        // Probe ACKs may be cumulative after a reconnect, but never ahead of
        // the manifest or containing an event outside the selected run.
        if (payload.TryGetProperty("requestCount", out JsonElement count) &&
            (count.ValueKind != JsonValueKind.Number || !count.TryGetInt32(out int observed) ||
             observed < 0 || observed > expected.Length))
        {
            return false;
        }
        // Example: three events must carry sequences 1, 2 and 3 in any order; 1, 2 and 4 fails
        // here.
        if (!expected.Select(item => item.Sequence).Order().SequenceEqual(
                Enumerable.Range(1, expected.Length).Select(value => (long)value)))
        {
            return false;
        }
        // Record equality needs both id and sequence to match a manifest entry; an event without
        // sourceEventId becomes an empty id, which no manifest GUID can equal.
        var received = new HashSet<DeliveryEvent>();
        foreach (JsonElement item in events.EnumerateArray())
        {
            if (InstagramCompatibilityService.String(item, "compatibilityRunId") != InstagramCompatibilityService.String(payload, "compatibilityRunId") ||
                InstagramCompatibilityService.String(item, "emitterInstanceId") != InstagramCompatibilityService.String(payload, "emitterInstanceId") ||
                !item.TryGetProperty("sourceSequence", out JsonElement sequence) ||
                sequence.ValueKind != JsonValueKind.Number || !sequence.TryGetInt64(out long value) ||
                !received.Add(new DeliveryEvent(InstagramCompatibilityService.String(item, "sourceEventId") ?? "", value)))
            {
                return false;
            }
        }
        return received.SetEquals(expected);
    }
    /// <summary>
    /// Returns the canonical sorted manifest wrapped with version 1, or null when delivery is
    /// missing or invalid; unlike VerifyProbeDelivery it applies no 60-event limit.
    /// </summary>
    public static JsonElement? ProbeDeliveryEvidence(JsonElement payload)
    {
        if (!payload.TryGetProperty("delivery", out JsonElement delivery) ||
            ReadDeliveryManifest(delivery) is not { } expected)
        {
            return null;
        }
        return JsonSerializer.SerializeToElement(new
        {
            version = 1,
            events = expected
        });
    }

    /// <summary>
    /// Lists delivery rows ordered by request id, for one execution or, when executionId is null,
    /// for every row since $x IS NULL then holds. A row counts as closed once a manifest is stored,
    /// and its events are read back from that manifest text.
    /// </summary>
    public static JsonElement DeliveryEvidence(SqliteConnection connection, string? executionId)
    {
        var rows = new List<object?>();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT request_id,session_id,execution_id,emitter_id,manifest,invalid FROM diagnostic_deliveries WHERE $x IS NULL OR execution_id=$x ORDER BY request_id;";
        command.Parameters.AddWithValue("$x", executionId ?? (object)DBNull.Value);
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            rows.Add(new
            {
                requestId = reader.GetString(0),
                sessionId = reader.GetString(1),
                executionId = reader.IsDBNull(2) ? null : reader.GetString(2),
                emitterInstanceId = reader.IsDBNull(3) ? null : reader.GetString(3),
                closed = !reader.IsDBNull(4),
                invalid = reader.GetInt32(5) != 0,
                events = reader.IsDBNull(4)
                    ? null
                    : JsonSerializer.Deserialize<DeliveryEvent[]>(reader.GetString(4))
            });
        }
        return JsonSerializer.SerializeToElement(new
        {
            version = 1,
            scope = executionId is null ? "export_snapshot" : "selected_execution",
            executions = rows,
            verificationMethod = "instrumented_diagnostic_events_only_not_instagram_media_completeness"
        });
    }
    /// <summary>
    /// Returns without writing when the event id, bridge request id or 64-bit sequence is missing.
    /// The UPDATE flags the request's delivery invalid when its recorded emitter is missing or
    /// differs, or when this event id was already stored with another request, emitter, sequence,
    /// session or execution; INSERT OR IGNORE then keeps the first row stored for the id. IS NOT
    /// treats two null execution ids as equal.
    /// </summary>
    private void RecordDeliveryEvent(JsonElement root, InstagramDiagnosticsContext context)
    {
        string? id = InstagramCompatibilityService.String(root, "sourceEventId");
        string? request = InstagramCompatibilityService.String(root, "bridgeRequestId");
        string? emitter = InstagramCompatibilityService.EmitterId(InstagramCompatibilityService.String(root, "emitterInstanceId"));
        if (id is null || request is null || !root.TryGetProperty("sourceSequence", out JsonElement sequence) ||
            sequence.ValueKind != JsonValueKind.Number || !sequence.TryGetInt64(out long seq)) return;
        DeliveryWrite(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
UPDATE diagnostic_deliveries SET invalid=1 WHERE request_id=$r AND
  (emitter_id IS NULL OR emitter_id<>$e OR EXISTS(SELECT 1 FROM diagnostic_delivery_events
   WHERE event_id=$id AND (request_id<>$r OR emitter_id<>$e OR sequence<>$q OR session_id<>$s OR execution_id IS NOT $x)));
INSERT OR IGNORE INTO diagnostic_delivery_events(event_id,request_id,emitter_id,sequence,session_id,execution_id)
VALUES($id,$r,$e,$q,$s,$x);
""";
            command.Parameters.AddWithValue("$id", id);
            command.Parameters.AddWithValue("$r", request);
            command.Parameters.AddWithValue("$e", emitter ?? (object)DBNull.Value);
            command.Parameters.AddWithValue("$q", seq);
            command.Parameters.AddWithValue("$s", context.SessionId);
            command.Parameters.AddWithValue("$x", context.ExecutionId ?? (object)DBNull.Value);
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Upgrades a received-events report to proven only when all hold: no failed, pending or
    /// timed-out writes; at least one delivery row in scope; every row has an emitter and a
    /// manifest and is not invalid; no event id appears in two manifests; each manifest event joins
    /// exactly one matching request and delivery-event row; and every persisted request id belongs
    /// to some manifest. Otherwise the state stays partial if it came in partial, else becomes
    /// not_proven.
    /// </summary>
    public static InstagramDiagnosticIntegrity VerifyDeliverySnapshot(SqliteConnection connection, InstagramDiagnosticIntegrity? received, string? executionId)
    {
        var current = received ?? new InstagramDiagnosticIntegrity("not_proven", 0, 0, 0, 0, 0, false, false, "received_events_only_delivery_not_proven");
        bool proven = current.FailedWrites == 0 && current.PendingWrites == 0 && !current.WaitTimedOut;
        var expectedIds = new HashSet<string>();
        int closed = 0;
        using (SqliteCommand command = connection.CreateCommand())
        {
            command.CommandText = "SELECT request_id,session_id,execution_id,emitter_id,manifest,invalid FROM diagnostic_deliveries WHERE $x IS NULL OR execution_id=$x;";
            command.Parameters.AddWithValue("$x", executionId ?? (object)DBNull.Value);
            using SqliteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                closed++;
                if (reader.IsDBNull(3) || reader.IsDBNull(4) || reader.GetInt32(5) != 0)
                {
                    proven = false;
                    continue;
                }
                // In this class manifests are written only by CloseDelivery from a validated,
                // sorted DeliveryEvent array, which is what this deserialization expects.
                foreach (DeliveryEvent item in JsonSerializer.Deserialize<DeliveryEvent[]>(reader.GetString(4))!)
                {
                    if (!expectedIds.Add(item.Id))
                    {
                        proven = false;
                    }
                    using SqliteCommand match = connection.CreateCommand();
                    match.CommandText = """
SELECT COUNT(*) FROM diagnostic_requests r JOIN diagnostic_delivery_events e ON e.event_id=r.source_event_id
WHERE r.source_event_id=$id AND r.source_sequence=$q AND r.bridge_request_id=$r
AND r.session_id=$s AND r.execution_id IS $x AND e.sequence=$q AND e.request_id=$r
AND e.emitter_id=$e AND e.session_id=$s AND e.execution_id IS $x;
""";
                    match.Parameters.AddWithValue("$id", item.Id);
                    match.Parameters.AddWithValue("$q", item.Sequence);
                    match.Parameters.AddWithValue("$r", reader.GetString(0));
                    match.Parameters.AddWithValue("$s", reader.GetString(1));
                    match.Parameters.AddWithValue("$x", reader.IsDBNull(2) ? DBNull.Value : reader.GetString(2));
                    match.Parameters.AddWithValue("$e", reader.GetString(3));
                    // event_id and source_event_id are both unique, so the count is 0 or 1; 0
                    // means the request was never persisted or one of its attributes differs from
                    // the delivery data.
                    if (Convert.ToInt64(match.ExecuteScalar()) != 1) proven = false;
                }
            }
        }
        using (SqliteCommand persisted = connection.CreateCommand())
        {
            // This read covers every row of diagnostic_requests with no execution filter; each
            // persisted id must remove a manifest id, and any id left in expectedIds afterwards is
            // a manifest event with no persisted request.
            persisted.CommandText = "SELECT source_event_id FROM diagnostic_requests;";
            using SqliteDataReader reader = persisted.ExecuteReader();
            while (reader.Read()) if (!expectedIds.Remove(reader.GetString(0))) proven = false;
        }
        // Example: manifests listing events a and b with persisted requests a, b and c fail on c
        // above; with only a persisted, b remains and fails here.
        proven &= closed > 0 && expectedIds.Count == 0;
        return current with
        {
            State = proven ? "proven" : current.State == "partial" ? "partial" : "not_proven",
            Evidence = proven ? "closed_request_manifests_match_persisted_event_identities_in_export_scope" : "missing_or_inconsistent_delivery_evidence"
        };
    }
    /// <summary>
    /// Skips non-objects and payloads carrying compatibilityRunId. Counters and the task set are
    /// updated under the lock before the background task starts, so a wait beginning right after
    /// this call already includes the write.
    /// </summary>
    public void QueueReceivedRequest(JsonElement root, InstagramDiagnosticsContext context)
    {
        if (root.ValueKind != JsonValueKind.Object || root.TryGetProperty("compatibilityRunId", out _)) return;
        // Clone returns an element that stays valid after the caller's JsonDocument is disposed,
        // which the deferred task needs.
        var captured = root.Clone();
        // Continuations run asynchronously, so code awaiting this task does not run inline while
        // the finally block still holds receivedWriteSync.
        var completion = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        lock (receivedWriteSync)
        {
            receivedEvents++;
            string? emitter = InstagramCompatibilityService.EmitterId(InstagramCompatibilityService.String(root, "emitterInstanceId"));
            if (emitter is null) missingEmitterIdentity = true; else receivedEmitters.Add(emitter);
            receivedWrites.Add(completion.Task);
        }
        _ = Task.Run(() =>
        {
            // The event counts as persisted only when both calls return; an exception rethrown by
            // RecordRequest through ExecuteDiagnosticInsert counts as a failed received write,
            // while RecordDeliveryEvent counts its own failures and does not throw.
            try { RecordRequest(captured, context); RecordDeliveryEvent(captured, context); lock (receivedWriteSync) persistedEvents++; }
            catch { lock (receivedWriteSync) failedReceivedWrites++; }
            finally { lock (receivedWriteSync) { receivedWrites.Remove(completion.Task); completion.TrySetResult(); } }
        });
    }

    /// <summary>
    /// Waits up to timeout for the writes in flight at call time plus a flush of the download
    /// queue; writes queued later are not part of this fence. A timeout is reported rather than
    /// thrown, while cancellation propagates. The state is partial when anything failed, is pending
    /// or timed out, and otherwise not_proven; proven can come only from VerifyDeliverySnapshot.
    /// </summary>
    public async Task<InstagramDiagnosticIntegrity> WaitForReceivedWritesAsync(TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        Task[] fence;
        lock (receivedWriteSync) fence = [.. receivedWrites];
        Task videoFence = FlushVideoDownloadsAsync(cancellationToken);
        bool timedOut = false;
        // WaitAsync throws TimeoutException when the timeout passes first; the awaited writes keep
        // running and show up as pending below.
        try { await Task.WhenAll(fence.Append(videoFence)).WaitAsync(timeout, cancellationToken); }
        catch (TimeoutException) { timedOut = true; }
        lock (receivedWriteSync)
        {
            // Example: five snapshot tasks with two unfinished and the download fence still
            // waiting gives pending 3.
            int pending = fence.Count(task => !task.IsCompleted) + (videoFence.IsCompleted ? 0 : 1);
            // A failed ExecuteDiagnosticInsert increments knownPersistenceFailures and then
            // rethrows into the task, which increments failedReceivedWrites too; taking the larger
            // count keeps that one failure from being counted twice.
            long failed = Math.Max(failedReceivedWrites, Interlocked.Read(ref knownPersistenceFailures));
            return new InstagramDiagnosticIntegrity(
                failed > 0 || pending > 0 || timedOut ? "partial" : "not_proven",
                receivedEvents,
                persistedEvents,
                failed,
                pending,
                receivedEmitters.Count,
                missingEmitterIdentity,
                timedOut,
                "received_events_only_delivery_not_proven");
        }
    }

    /// <summary>
    /// Finds the newest execution by started_at, breaking ties with rowid, and unions per-profile
    /// failure flags from module results, stages, requests and errors. MAX per profile is 1 when
    /// any source failed, and error rows always count as failed. Example: a profile with a
    /// successful stage and a rate_limited request appears in both lists. With no executions both
    /// lists are empty.
    /// </summary>
    public (IReadOnlyList<string> Failed, IReadOnlyList<string> Targets) GetLastExecutionTargets()
    {
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        // UNION ALL takes column names from the first SELECT, so the errors' instagram_pk is
        // filtered and grouped as target_profile_pk.
        command.CommandText = """
WITH last AS (SELECT execution_id FROM diagnostic_executions ORDER BY started_at DESC,rowid DESC LIMIT 1)
SELECT target_profile_pk, MAX(failed) FROM (
    SELECT target_profile_pk, CASE WHEN final_state='failed' THEN 1 ELSE 0 END failed
    FROM diagnostic_module_results WHERE execution_id=(SELECT execution_id FROM last)
    UNION ALL
    SELECT target_profile_pk, CASE WHEN stage_status='failed' THEN 1 ELSE 0 END
    FROM diagnostic_stages WHERE execution_id=(SELECT execution_id FROM last)
    UNION ALL
    SELECT target_profile_pk, CASE WHEN http_status>=400 OR outcome IN ('invalid','network_error','http_error','rate_limited','parse_failed')
        OR functional_result IN ('invalid','parse_failed','network_error','http_error','rate_limited') THEN 1 ELSE 0 END
    FROM diagnostic_requests WHERE execution_id=(SELECT execution_id FROM last)
    UNION ALL
    SELECT instagram_pk,1 FROM diagnostic_errors WHERE execution_id=(SELECT execution_id FROM last)
) WHERE target_profile_pk IS NOT NULL GROUP BY target_profile_pk;
""";
        var failed = new List<string>();
        var all = new List<string>();
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read())
        {
            string pk = reader.GetString(0);
            // Values that InstagramCompatibilityService.IsPk rejects are left out of both lists.
            if (!InstagramCompatibilityService.IsPk(pk)) continue;
            all.Add(pk);
            if (reader.GetInt32(1) != 0) failed.Add(pk);
        }
        return (failed, all);
    }

    /// <summary>
    /// Verify always starts a fresh unified_import execution; Process reuses the current one when
    /// it belongs to the same plan, so Verify followed by Process for one plan shares an execution.
    /// Starting an execution interrupts any open one, and importPlanId is set afterwards because
    /// ending an execution clears it.
    /// </summary>
    public InstagramDiagnosticsContext BeginImport(string planId, string phase)
    {
        ValidateTechnicalValue(planId, nameof(planId), 128, @"\A[A-Za-z0-9_-]+\z");
        if (phase is not ("Verify" or "Process")) throw new ArgumentException("Invalid import phase.", nameof(phase));
        lock (sync)
        {
            if (phase == "Verify" || importPlanId != planId || executionId is null)
            {
                StartExecution("unified_import", ["Verify", "Add", "Download"]);
                importPlanId = planId;
            }
            return new InstagramDiagnosticsContext(sessionId, executionId);
        }
    }

    /// <summary>
    /// Ends the execution only while it still belongs to this plan, so a late end from an older
    /// plan cannot close a newer execution.
    /// </summary>
    public void EndImport(string planId, string state)
    {
        lock (sync) if (importPlanId == planId) EndExecutionLocked(state);
    }

    /// <summary>
    /// Marks the current import execution interrupted when another plan owns it; with no import, or
    /// the same plan, nothing changes.
    /// </summary>
    public void InterruptImportUnless(string planId)
    {
        lock (sync)
        {
            if (importPlanId is not null && importPlanId != planId) EndExecutionLocked("interrupted");
        }
    }

    /// <summary>
    /// Validates every technical value before writing and throws ArgumentException on a bad one,
    /// except that an invalid failure code is dropped to null and a username that fails
    /// normalization is stored as null. An execution is required. The upsert keys on session,
    /// execution, plan, item and phase, so recording the same item and phase again replaces its
    /// state, failure code, flag and time.
    /// </summary>
    public void RecordImportItem(
        string planId,
        UnifiedImportRequestItem item,
        string phase,
        string state,
        bool? newMovementsOnly = null,
        string? failureCode = null,
        InstagramDiagnosticsContext? context = null)
    {
        ValidateTechnicalValue(planId, nameof(planId), 128, @"\A[A-Za-z0-9_-]+\z");
        ValidateTechnicalValue(item.Id, nameof(item.Id), 128, @"\A[A-Za-z0-9_.:-]+\z");
        ValidateTechnicalValue(item.Kind, nameof(item.Kind), 32, @"\A[A-Z][A-Z0-9_]*\z");
        if (item.Kind is not ("PROFILE" or "POST" or "REEL" or "STORY" or "HIGHLIGHT"))
        {
            throw new ArgumentException("Invalid import item kind.", nameof(item));
        }
        ValidateTechnicalValue(state, nameof(state), 64, @"\A[A-Z][A-Z0-9_]*\z");
        if (failureCode is not null &&
            (failureCode.Length > 64 || !Regex.IsMatch(failureCode, @"\A[a-z][a-z0-9_]*\z")))
        {
            failureCode = null;
        }
        if (phase is not ("Verify" or "Process")) throw new ArgumentException("Invalid import phase.", nameof(phase));
        string? username = null;
        if (!string.IsNullOrWhiteSpace(item.Username))
        {
            // Only InvalidOperationException from normalization is swallowed; the lowercase result
            // must still pass the 30-character check below or the call throws.
            try { username = InstagramUsernameInput.Normalize(item.Username).ToLowerInvariant(); }
            catch (InvalidOperationException) { /* Keep identifier-only observability events. */ }
        }
        ValidateTechnicalValue(username, nameof(username), 30, @"\A[a-z0-9_.]+\z", optional: true);
        InstagramDiagnosticsContext captured = context ?? CaptureContext();
        if (captured.ExecutionId is null)
        {
            throw new InvalidOperationException("Import requires an execution.");
        }
        ValidateTechnicalValue(captured.SessionId, nameof(captured.SessionId), 128, @"\A[A-Za-z0-9_-]+\z");
        ValidateTechnicalValue(captured.ExecutionId, nameof(captured.ExecutionId), 128, @"\A[A-Za-z0-9_-]+\z");
        ExecuteDiagnosticInsert(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT INTO diagnostic_import_items(session_id,execution_id,plan_id,item_id,item_kind,username,phase,final_state,failure_code,new_movements_only,recorded_at)
VALUES($session,$execution,$plan,$item,$kind,$username,$phase,$state,$failure,$new,$now)
ON CONFLICT(session_id,execution_id,plan_id,item_id,phase) DO UPDATE SET
    final_state=excluded.final_state,failure_code=excluded.failure_code,
    new_movements_only=excluded.new_movements_only,recorded_at=excluded.recorded_at;
""";
            Add(command, "$session", captured.SessionId);
            Add(command, "$execution", captured.ExecutionId);
            Add(command, "$plan", planId);
            Add(command, "$item", item.Id);
            Add(command, "$kind", item.Kind);
            Add(command, "$username", username);
            Add(command, "$phase", phase);
            Add(command, "$state", state);
            Add(command, "$failure", failureCode);
            // Maps the tri-state flag to 1, 0 or SQL NULL.
            Add(command, "$new", newMovementsOnly is null ? null : newMovementsOnly.Value ? 1 : 0);
            Add(command, "$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// First records each child of a known parent as an item copying the parent with the child's
    /// id, registering it so a result for that child id is found in the second pass. The second
    /// pass records every result whose id is known, including those children; results with unknown
    /// ids are skipped. Because rows are upserts, a result for a child id overwrites the state its
    /// first-pass record wrote.
    /// </summary>
    public void RecordImportVerificationResults(
        string planId,
        IReadOnlyList<UnifiedImportRequestItem> items,
        IReadOnlyList<UnifiedImportVerificationItem> results,
        InstagramDiagnosticsContext context)
    {
        // Duplicate item ids keep the first item.
        var byId = items.GroupBy(item => item.Id).ToDictionary(group => group.Key, group => group.First());
        foreach (UnifiedImportVerificationItem result in results)
        {
            if (result.Children is null || !byId.TryGetValue(result.Id, out UnifiedImportRequestItem? parent))
            {
                continue;
            }
            foreach (UnifiedImportVerificationChild child in result.Children)
            {
                UnifiedImportRequestItem childItem = parent with { Id = child.Id };
                byId[child.Id] = childItem;
                RecordImportItem(planId, childItem, "Verify", child.State, context: context);
            }
        }
        foreach (UnifiedImportVerificationItem result in results)
        {
            if (byId.TryGetValue(result.Id, out UnifiedImportRequestItem? item))
            {
                RecordImportItem(
                    planId,
                    item,
                    "Verify",
                    result.State,
                    failureCode: result.FailureCode,
                    context: context);
            }
        }
    }

    public string SessionId { get { lock (sync) return sessionId; } }
    public string? ExecutionId { get { lock (sync) return executionId; } }
    public string DatabasePath => databasePath;

    /// <summary>
    /// Reads both ids under one lock so the pair reflects a single moment.
    /// </summary>
    public InstagramDiagnosticsContext CaptureContext()
    {
        lock (sync) return new InstagramDiagnosticsContext(sessionId, executionId);
    }

    /// <summary>
    /// Runs in one transaction: creates missing tables and indexes, marks executions and sessions
    /// still open from an earlier process as interrupted or ended, creates the download tables,
    /// adds missing stage columns and inserts the new session. The cleanup UPDATEs run before the
    /// new session exists, so they cannot close it. An exception before Commit disposes the
    /// uncommitted transaction, rolling all of it back, and the constructor throws.
    /// </summary>
    private void Initialize(string appVersion)
    {
        using SqliteConnection connection = Open();
        using SqliteTransaction transaction = connection.BeginTransaction();
        using SqliteCommand schema = connection.CreateCommand();
        schema.Transaction = transaction;
        schema.CommandText = """
CREATE TABLE IF NOT EXISTS diagnostic_sessions(
    session_id TEXT PRIMARY KEY, started_at TEXT NOT NULL, ended_at TEXT NULL, app_version TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS diagnostic_deliveries(
    request_id TEXT PRIMARY KEY, session_id TEXT NOT NULL, execution_id TEXT NULL,
    connection_id TEXT NOT NULL, emitter_id TEXT NULL, manifest TEXT NULL, invalid INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS diagnostic_delivery_events(
    event_id TEXT PRIMARY KEY, request_id TEXT NOT NULL, emitter_id TEXT NULL,
    sequence INTEGER NOT NULL, session_id TEXT NOT NULL, execution_id TEXT NULL);
CREATE TABLE IF NOT EXISTS diagnostic_import_items(
    id INTEGER PRIMARY KEY AUTOINCREMENT, session_id TEXT NOT NULL, execution_id TEXT NOT NULL,
    plan_id TEXT NOT NULL, item_id TEXT NOT NULL, item_kind TEXT NOT NULL, username TEXT NULL,
    phase TEXT NOT NULL, final_state TEXT NOT NULL, failure_code TEXT NULL,
    new_movements_only INTEGER NULL, recorded_at TEXT NOT NULL,
    UNIQUE(session_id,execution_id,plan_id,item_id,phase));
CREATE INDEX IF NOT EXISTS ix_diagnostic_import_items_execution ON diagnostic_import_items(execution_id,session_id);
CREATE TABLE IF NOT EXISTS diagnostic_executions(
    execution_id TEXT PRIMARY KEY, session_id TEXT NOT NULL, mode TEXT NOT NULL, modules TEXT NOT NULL,
    started_at TEXT NOT NULL, ended_at TEXT NULL, final_state TEXT NULL);
CREATE TABLE IF NOT EXISTS diagnostic_requests(
    id INTEGER PRIMARY KEY AUTOINCREMENT, session_id TEXT NOT NULL, execution_id TEXT NULL,
    source_event_id TEXT NOT NULL UNIQUE, source_sequence INTEGER NOT NULL, bridge_request_id TEXT NULL,
    account_instagram_pk TEXT NULL, target_profile_pk TEXT NULL, target_username TEXT NULL,
    module TEXT NOT NULL, operation TEXT NOT NULL, endpoint TEXT NOT NULL, method TEXT NOT NULL,
    started_at TEXT NOT NULL, duration_ms INTEGER NOT NULL, http_status INTEGER NULL,
    outcome TEXT NOT NULL, functional_result TEXT NULL, retry_after TEXT NULL, concurrency INTEGER NOT NULL,
    is_fallback INTEGER NOT NULL, fallback_from_operation TEXT NULL, items_count INTEGER NULL,
    missing_assets_count INTEGER NULL, detail TEXT NULL, created_at TEXT NOT NULL);
CREATE INDEX IF NOT EXISTS ix_diagnostic_requests_started ON diagnostic_requests(started_at);
CREATE INDEX IF NOT EXISTS ix_diagnostic_requests_operation ON diagnostic_requests(operation);
CREATE TABLE IF NOT EXISTS diagnostic_errors(
    id INTEGER PRIMARY KEY AUTOINCREMENT, session_id TEXT NOT NULL, execution_id TEXT NULL,
    source_error_id INTEGER NOT NULL UNIQUE, profile_id INTEGER NOT NULL, instagram_pk TEXT NULL,
    username TEXT NULL, module TEXT NOT NULL, error_code TEXT NOT NULL, message TEXT NOT NULL,
    diagnostic TEXT NULL, http_status INTEGER NULL, request TEXT NULL, created_at TEXT NOT NULL,
    acknowledged_at TEXT NULL);
UPDATE diagnostic_executions SET ended_at=$now,final_state='interrupted'
    WHERE ended_at IS NULL;
UPDATE diagnostic_sessions SET ended_at=$now WHERE ended_at IS NULL;
CREATE TABLE IF NOT EXISTS diagnostic_stages(
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    session_id TEXT NOT NULL, execution_id TEXT NULL, source_event_id TEXT NOT NULL UNIQUE,
    account_instagram_pk TEXT NULL, target_profile_pk TEXT NULL, module TEXT NOT NULL,
    stage_name TEXT NOT NULL, stage_status TEXT NOT NULL, reason_code TEXT NULL,
    recorded_at TEXT NOT NULL, duration_ms INTEGER NULL, page_number INTEGER NULL,
    cursor_present INTEGER NULL, has_more INTEGER NULL, items_received INTEGER NULL,
    assets_identified INTEGER NULL, assets_missing INTEGER NULL, created_at TEXT NOT NULL);
CREATE TABLE IF NOT EXISTS diagnostic_module_results(
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    session_id TEXT NOT NULL, execution_id TEXT NULL, source_event_id TEXT NOT NULL UNIQUE,
    account_instagram_pk TEXT NULL, target_profile_pk TEXT NULL, module TEXT NOT NULL,
    final_state TEXT NOT NULL, end_reason TEXT NULL, recorded_at TEXT NOT NULL,
    pages_processed INTEGER NULL, items_verified INTEGER NULL, items_new INTEGER NULL,
    assets_expected INTEGER NULL, files_downloaded INTEGER NULL, files_existing INTEGER NULL,
    files_failed INTEGER NULL, files_pending INTEGER NULL, created_at TEXT NOT NULL);
CREATE INDEX IF NOT EXISTS ix_diagnostic_stages_execution ON diagnostic_stages(execution_id,recorded_at);
CREATE INDEX IF NOT EXISTS ix_diagnostic_stages_profile_module ON diagnostic_stages(target_profile_pk,module,recorded_at);
CREATE INDEX IF NOT EXISTS ix_diagnostic_module_results_execution ON diagnostic_module_results(execution_id,module,target_profile_pk);
""";
        // One timestamp serves both the cleanup updates and the new session's started_at.
        string now = DateTimeOffset.UtcNow.ToString("O");
        schema.Parameters.AddWithValue("$now", now);
        schema.ExecuteNonQuery();
        InitializeVideoDownloads(connection, transaction);
        InitializeFileDownloads(connection, transaction);
        var stageColumns = new HashSet<string>();
        using (SqliteCommand columns = connection.CreateCommand())
        {
            columns.Transaction = transaction;
            columns.CommandText = "PRAGMA table_info(diagnostic_stages);";
            using SqliteDataReader reader = columns.ExecuteReader();
            while (reader.Read()) stageColumns.Add(reader.GetString(1));
        }
        foreach (string column in new[] { "media_pk", "shortcode", "download_state" })
        {
            if (!stageColumns.Contains(column))
            {
                using SqliteCommand add = connection.CreateCommand();
                add.Transaction = transaction;
                add.CommandText = $"ALTER TABLE diagnostic_stages ADD COLUMN {column} TEXT NULL;";
                add.ExecuteNonQuery();
            }
        }
        // The "N" format gives 32 hexadecimal characters, which passes the session id pattern
        // checked in RecordImportItem.
        sessionId = Guid.NewGuid().ToString("N");
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "INSERT INTO diagnostic_sessions(session_id,started_at,app_version) VALUES($id,$now,$version);";
        command.Parameters.AddWithValue("$id", sessionId);
        command.Parameters.AddWithValue("$now", now);
        command.Parameters.AddWithValue("$version", appVersion);
        command.ExecuteNonQuery();
        transaction.Commit();
    }

    /// <summary>
    /// Runs at most once to completion: imports errors from the operational database when a path is
    /// set, then applies retention. If retention throws, it returns without setting the flag, so a
    /// later call repeats both steps; INSERT OR IGNORE on source_error_id keeps a repeated import
    /// from duplicating rows. Cancellation and import errors propagate and also leave the flag
    /// unset.
    /// </summary>
    public void RunStartupMaintenance(CancellationToken cancellationToken)
    {
        lock (maintenanceSync)
        {
            if (startupMaintenanceCompleted) return;
            cancellationToken.ThrowIfCancellationRequested();
            if (!string.IsNullOrWhiteSpace(operationalDatabasePath)) ImportExistingErrors(operationalDatabasePath!, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            try { ApplyRetention(); } catch { return; }
            cancellationToken.ThrowIfCancellationRequested();
            startupMaintenanceCompleted = true;
        }
    }

    /// <summary>
    /// Ends any open execution as interrupted, then assigns a new 32-character id and inserts its
    /// row, all under sync so no other caller sees the step between them. The modules are stored as
    /// one comma-joined string.
    /// </summary>
    public string StartExecution(string mode, IEnumerable<string> modules)
    {
        lock (sync)
        {
            if (executionId is not null) EndExecutionLocked("interrupted");
            executionId = Guid.NewGuid().ToString("N");
            using SqliteConnection connection = Open();
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT INTO diagnostic_executions(execution_id,session_id,mode,modules,started_at)
VALUES($id,$session,$mode,$modules,$now);
""";
            command.Parameters.AddWithValue("$id", executionId);
            command.Parameters.AddWithValue("$session", sessionId);
            command.Parameters.AddWithValue("$mode", mode);
            command.Parameters.AddWithValue("$modules", string.Join(',', modules));
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
            return executionId;
        }
    }

    /// <summary>
    /// When expectedExecutionId is given and no longer current, nothing happens, so a caller
    /// holding an older id cannot end a newer execution.
    /// </summary>
    public void EndExecution(string finalState, string? expectedExecutionId = null)
    {
        lock (sync)
        {
            if (expectedExecutionId is not null && executionId != expectedExecutionId) return;
            EndExecutionLocked(finalState);
        }
    }

    /// <summary>
    /// Callers must hold sync. importPlanId is cleared even when there is no execution, and the
    /// UPDATE touches only a row not yet ended, so an execution keeps the first final state written
    /// for it.
    /// </summary>
    private void EndExecutionLocked(string finalState)
    {
        importPlanId = null;
        if (executionId is null) return;
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "UPDATE diagnostic_executions SET ended_at=$now,final_state=$state WHERE execution_id=$id AND ended_at IS NULL;";
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.Parameters.AddWithValue("$state", finalState);
        command.Parameters.AddWithValue("$id", executionId);
        command.ExecuteNonQuery();
        executionId = null;
    }

    /// <summary>
    /// Uses the ids current at call time. INSERT OR IGNORE on the unique source_event_id drops
    /// replays of an event already stored; the endpoint and detail are sanitized, duration is
    /// clamped to at least 0 and concurrency to at least 1. Failures are counted and rethrown by
    /// ExecuteDiagnosticInsert.
    /// </summary>
    public void RecordRequest(InstagramDiagnosticRequest request)
    {
        string currentSession;
        string? currentExecution;
        lock (sync) { currentSession = sessionId; currentExecution = executionId; }
        ExecuteDiagnosticInsert(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT OR IGNORE INTO diagnostic_requests(
    session_id,execution_id,source_event_id,source_sequence,bridge_request_id,account_instagram_pk,
    target_profile_pk,target_username,module,operation,endpoint,method,started_at,duration_ms,http_status,
    outcome,functional_result,retry_after,concurrency,is_fallback,fallback_from_operation,items_count,
    missing_assets_count,detail,created_at)
VALUES($session,$execution,$event,$sequence,$bridge,$account,$profilePk,$username,$module,$operation,
    $endpoint,$method,$started,$duration,$status,$outcome,$functional,$retry,$concurrency,$fallback,
    $fallbackFrom,$items,$missing,$detail,$created);
""";
            Add(command, "$session", currentSession);
            Add(command, "$execution", currentExecution);
            Add(command, "$event", request.SourceEventId);
            Add(command, "$sequence", request.SourceSequence);
            Add(command, "$bridge", request.BridgeRequestId);
            Add(command, "$account", request.AccountInstagramPk);
            Add(command, "$profilePk", request.TargetProfilePk);
            Add(command, "$username", request.TargetUsername);
            Add(command, "$module", request.Module);
            Add(command, "$operation", request.Operation);
            Add(command, "$endpoint", SanitizeEndpoint(request.Endpoint));
            Add(command, "$method", request.Method);
            Add(command, "$started", request.StartedAt);
            Add(command, "$duration", Math.Max(0, request.DurationMs));
            Add(command, "$status", request.HttpStatus);
            Add(command, "$outcome", request.Outcome);
            Add(command, "$functional", request.FunctionalResult);
            Add(command, "$retry", request.RetryAfter);
            Add(command, "$concurrency", Math.Max(1, request.Concurrency));
            Add(command, "$fallback", request.IsFallback ? 1 : 0);
            Add(command, "$fallbackFrom", request.FallbackFromOperation);
            Add(command, "$items", request.ItemsCount);
            Add(command, "$missing", request.MissingAssetsCount);
            Add(command, "$detail", SanitizeDetail(request.Detail));
            Add(command, "$created", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
        });
    }

    public void RecordRequest(JsonElement root)
    {
        // A null context makes the write use the ids current at call time.
        RecordRequest(root, context: null);
    }
    /// <summary>
    /// Reads each field by JSON type, so a wrong type counts as absent and gets the default: a new
    /// random event id, sequence 0, module Unknown, operation UNKNOWN, endpoint /, method GET,
    /// start time now, outcome invalid and concurrency 1. Non-objects and payloads with
    /// compatibilityRunId are ignored.
    /// </summary>
    public void RecordRequest(
        JsonElement root,
        InstagramDiagnosticsContext? context)
    {
        if (root.ValueKind != JsonValueKind.Object || root.TryGetProperty("compatibilityRunId", out _)) return;
        // Without sourceEventId every call gets a fresh id, so repeated copies of such a payload
        // are all inserted rather than deduplicated.
        string eventId = Text(root, "sourceEventId") ?? Guid.NewGuid().ToString("N");
        long sequence = Int64(root, "sourceSequence");
        string? bridge = Text(root, "bridgeRequestId");
        string? account = Text(root, "accountInstagramPk");
        string? profile = Text(root, "targetProfilePk");
        string? username = Text(root, "targetUsername");
        string module = Text(root, "module") ?? "Unknown";
        string operation = Text(root, "operation") ?? "UNKNOWN";
        string endpoint = Text(root, "endpoint") ?? "/";
        string method = Text(root, "method") ?? "GET";
        string startedAt = Text(root, "startedAt") ?? DateTimeOffset.UtcNow.ToString("O");
        long duration = Int64(root, "durationMs");
        int? status = Int32(root, "httpStatus");
        string outcome = Text(root, "outcome") ?? "invalid";
        string? functional = Text(root, "functionalResult");
        string? retryAfter = Text(root, "retryAfter");
        int concurrency = Int32(root, "concurrency") ?? 1;
        // Only a JSON true counts; a string "true" or a missing property gives false.
        bool fallback = root.TryGetProperty("isFallback", out JsonElement value) && value.ValueKind == JsonValueKind.True;
        string? fallbackFrom = Text(root, "fallbackFromOperation");
        int? items = Int32(root, "itemsCount");
        int? missing = Int32(root, "missingAssetsCount");
        string? detail = Text(root, "detail");
        RecordRequest(new InstagramDiagnosticRequest(eventId, sequence, bridge, account, profile,
            username, module, operation, endpoint, method, startedAt, duration, status, outcome,
            functional, retryAfter, concurrency, fallback, fallbackFrom, items, missing, detail), context);
    }

    /// <summary>
    /// Without a context it defers to the overload that snapshots the current ids; with one, the
    /// row is tagged with the given ids, such as those returned by DeliveryContext.
    /// </summary>
    public void RecordRequest(
        InstagramDiagnosticRequest request,
        InstagramDiagnosticsContext? context)
    {
        if (context is null)
        {
            RecordRequest(request);
            return;
        }
        RecordRequestWithContext(request, context);
    }

    /// <summary>
    /// Same column mapping and sanitization as RecordRequest(InstagramDiagnosticRequest), but
    /// session and execution come from the supplied snapshot instead of the current state.
    /// </summary>
    private void RecordRequestWithContext(
        InstagramDiagnosticRequest request,
        InstagramDiagnosticsContext context)
    {
        ExecuteDiagnosticInsert(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT OR IGNORE INTO diagnostic_requests(
    session_id,execution_id,source_event_id,source_sequence,bridge_request_id,account_instagram_pk,
    target_profile_pk,target_username,module,operation,endpoint,method,started_at,duration_ms,http_status,
    outcome,functional_result,retry_after,concurrency,is_fallback,fallback_from_operation,items_count,
    missing_assets_count,detail,created_at)
VALUES($session,$execution,$event,$sequence,$bridge,$account,$profilePk,$username,$module,$operation,
    $endpoint,$method,$started,$duration,$status,$outcome,$functional,$retry,$concurrency,$fallback,
    $fallbackFrom,$items,$missing,$detail,$created);
""";
            Add(command, "$session", context.SessionId);
            Add(command, "$execution", context.ExecutionId);
            Add(command, "$event", request.SourceEventId);
            Add(command, "$sequence", request.SourceSequence);
            Add(command, "$bridge", request.BridgeRequestId);
            Add(command, "$account", request.AccountInstagramPk);
            Add(command, "$profilePk", request.TargetProfilePk);
            Add(command, "$username", request.TargetUsername);
            Add(command, "$module", request.Module);
            Add(command, "$operation", request.Operation);
            Add(command, "$endpoint", SanitizeEndpoint(request.Endpoint));
            Add(command, "$method", request.Method);
            Add(command, "$started", request.StartedAt);
            Add(command, "$duration", Math.Max(0, request.DurationMs));
            Add(command, "$status", request.HttpStatus);
            Add(command, "$outcome", request.Outcome);
            Add(command, "$functional", request.FunctionalResult);
            Add(command, "$retry", request.RetryAfter);
            Add(command, "$concurrency", Math.Max(1, request.Concurrency));
            Add(command, "$fallback", request.IsFallback ? 1 : 0);
            Add(command, "$fallbackFrom", request.FallbackFromOperation);
            Add(command, "$items", request.ItemsCount);
            Add(command, "$missing", request.MissingAssetsCount);
            Add(command, "$detail", SanitizeDetail(request.Detail));
            Add(command, "$created", DateTimeOffset.UtcNow.ToString("O"));
            command.ExecuteNonQuery();
        });
    }
    /// <summary>
    /// Checks the record before any write and throws on the first invalid value: identity, an
    /// uppercase stage name, an optional lowercase reason, one of eight statuses, non-negative
    /// duration, page at least 1 when present, non-negative counters, optional media pk and
    /// shortcode, and a download state that is null or not_started. The row is inserted once per
    /// source event id and later duplicates are ignored.
    /// </summary>
    public void RecordStage(
        InstagramDiagnosticStageRecord record,
        InstagramDiagnosticsContext? context = null)
    {
        ArgumentNullException.ThrowIfNull(record);
        ValidateStructuredIdentity(record.SourceEventId, record.AccountInstagramPk, record.TargetProfilePk, record.Module);
        ValidateTechnicalValue(record.StageName, nameof(record.StageName), 64, @"\A[A-Z][A-Z0-9_]*\z");
        ValidateTechnicalValue(record.ReasonCode, nameof(record.ReasonCode), 64, @"\A[a-z][a-z0-9_]*\z", optional: true);
        if (record.StageStatus is not ("started" or "success" or "partial" or "skipped" or "stopped" or "empty" or "failed" or "paused"))
            throw new ArgumentException("Estado de etapa inválido.", nameof(record.StageStatus));
        if (record.DurationMs < 0) throw new ArgumentOutOfRangeException(nameof(record.DurationMs));
        // The pattern test is false for null, so an absent page passes while 0 throws.
        if (record.PageNumber is < 1) throw new ArgumentOutOfRangeException(nameof(record.PageNumber));
        ValidateCounters(record.ItemsReceived, record.AssetsIdentified, record.AssetsMissing);
        ValidateTechnicalValue(record.MediaPk, nameof(record.MediaPk), 100, @"\A[A-Za-z0-9_-]+\z", true);
        ValidateTechnicalValue(record.Shortcode, nameof(record.Shortcode), 100, @"\A[A-Za-z0-9_-]+\z", true);
        if (record.DownloadState is not null and not "not_started") throw new ArgumentException("Estado de transferência inválido.");
        InstagramDiagnosticsContext captured = context ?? CaptureContext();
        ExecuteDiagnosticInsert(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT OR IGNORE INTO diagnostic_stages(
    session_id,execution_id,source_event_id,account_instagram_pk,target_profile_pk,module,
    stage_name,stage_status,reason_code,recorded_at,duration_ms,page_number,cursor_present,
    has_more,items_received,assets_identified,assets_missing,created_at,media_pk,shortcode,download_state)
VALUES($session,$execution,$event,$account,$profile,$module,$stage,$status,$reason,$recorded,
    $duration,$page,$cursor,$more,$items,$assets,$missing,$created,$mediaPk,$shortcode,$downloadState);
""";
            Add(command, "$session", captured.SessionId);
            Add(command, "$execution", captured.ExecutionId);
            Add(command, "$event", record.SourceEventId);
            Add(command, "$account", record.AccountInstagramPk);
            Add(command, "$profile", record.TargetProfilePk);
            Add(command, "$module", record.Module);
            Add(command, "$stage", record.StageName);
            Add(command, "$status", record.StageStatus);
            Add(command, "$reason", record.ReasonCode);
            // Converting to UTC in round-trip format keeps recorded_at in one layout and offset
            // across rows.
            Add(command, "$recorded", record.RecordedAt.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
            Add(command, "$duration", record.DurationMs);
            Add(command, "$page", record.PageNumber);
            Add(command, "$cursor", ToSqlBoolean(record.CursorPresent));
            Add(command, "$more", ToSqlBoolean(record.HasMore));
            Add(command, "$items", record.ItemsReceived);
            Add(command, "$assets", record.AssetsIdentified);
            Add(command, "$missing", record.AssetsMissing);
            Add(command, "$mediaPk", record.MediaPk);
            Add(command, "$shortcode", record.Shortcode);
            Add(command, "$downloadState", record.DownloadState);
            Add(command, "$created", DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Same flow as RecordStage for a module's final state: identity and reason checks, one of six
    /// final states, and eight counters that must each be null or non-negative.
    /// GetLastExecutionTargets reads its failed state.
    /// </summary>
    public void RecordModuleResult(
        InstagramDiagnosticModuleResultRecord record,
        InstagramDiagnosticsContext? context = null)
    {
        ArgumentNullException.ThrowIfNull(record);
        ValidateStructuredIdentity(record.SourceEventId, record.AccountInstagramPk, record.TargetProfilePk, record.Module);
        ValidateTechnicalValue(record.EndReason, nameof(record.EndReason), 64, @"\A[a-z][a-z0-9_]*\z", true);
        if (record.FinalState is not ("completed" or "failed" or "paused" or "stopped" or "interrupted" or "skipped"))
            throw new ArgumentException("Estado final inválido.", nameof(record.FinalState));
        ValidateCounters(
            record.PagesProcessed,
            record.ItemsVerified,
            record.ItemsNew,
            record.AssetsExpected,
            record.FilesDownloaded,
            record.FilesExisting,
            record.FilesFailed,
            record.FilesPending);
        InstagramDiagnosticsContext captured = context ?? CaptureContext();
        ExecuteDiagnosticInsert(connection =>
        {
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = """
INSERT OR IGNORE INTO diagnostic_module_results(
    session_id,execution_id,source_event_id,account_instagram_pk,target_profile_pk,module,
    final_state,end_reason,recorded_at,pages_processed,items_verified,items_new,assets_expected,
    files_downloaded,files_existing,files_failed,files_pending,created_at)
VALUES($session,$execution,$event,$account,$profile,$module,$state,$reason,$recorded,$pages,
    $verified,$new,$expected,$downloaded,$existing,$failed,$pending,$created);
""";
            Add(command, "$session", captured.SessionId);
            Add(command, "$execution", captured.ExecutionId);
            Add(command, "$event", record.SourceEventId);
            Add(command, "$account", record.AccountInstagramPk);
            Add(command, "$profile", record.TargetProfilePk);
            Add(command, "$module", record.Module);
            Add(command, "$state", record.FinalState);
            Add(command, "$reason", record.EndReason);
            Add(command, "$recorded", record.RecordedAt.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture));
            Add(command, "$pages", record.PagesProcessed);
            Add(command, "$verified", record.ItemsVerified);
            Add(command, "$new", record.ItemsNew);
            Add(command, "$expected", record.AssetsExpected);
            Add(command, "$downloaded", record.FilesDownloaded);
            Add(command, "$existing", record.FilesExisting);
            Add(command, "$failed", record.FilesFailed);
            Add(command, "$pending", record.FilesPending);
            Add(command, "$created", DateTimeOffset.UtcNow.ToString("O", CultureInfo.InvariantCulture));
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// The event id is required; account and profile pks are optional digit strings of at most 30
    /// characters, and the module must start with a letter.
    /// </summary>
    private static void ValidateStructuredIdentity(
        string eventId,
        string? accountPk,
        string? profilePk,
        string module)
    {
        ValidateTechnicalValue(eventId, nameof(eventId), 128, @"\A[A-Za-z0-9_-]+\z");
        ValidateTechnicalValue(accountPk, nameof(accountPk), 30, @"\A[0-9]+\z", true);
        ValidateTechnicalValue(profilePk, nameof(profilePk), 30, @"\A[0-9]+\z", true);
        ValidateTechnicalValue(module, nameof(module), 40, @"\A[A-Za-z][A-Za-z0-9_]*\z");
    }

    /// <summary>
    /// Null passes only when optional. The length is checked before the regular expression, and
    /// patterns anchored with \A and \z must match the whole value, so a trailing newline is
    /// rejected.
    /// </summary>
    private static void ValidateTechnicalValue(
        string? value,
        string name,
        int maxLength,
        string pattern,
        bool optional = false)
    {
        if (value is null)
        {
            if (optional)
            {
                return;
            }
            throw new ArgumentException("Identificador ou código técnico inválido.", name);
        }
        if (value.Length > maxLength || !Regex.IsMatch(value, pattern))
        {
            throw new ArgumentException("Identificador ou código técnico inválido.", name);
        }
    }

    /// <summary>
    /// Null counters pass because a lifted comparison with null is false. Example: (3, null, -1)
    /// throws, while (0, null) passes.
    /// </summary>
    private static void ValidateCounters(params IEnumerable<int?> values)
    {
        if (values.Any(value => value < 0)) throw new ArgumentOutOfRangeException(nameof(values), "Contadores não podem ser negativos.");
    }

    /// <summary>
    /// true gives 1, false gives 0, and null stays null so Add binds SQL NULL.
    /// </summary>
    private static int? ToSqlBoolean(bool? value)
    {
        return value.HasValue ? value.Value ? 1 : 0 : null;
    }

    /// <summary>
    /// Deduplicates ids and builds one named parameter per id, since an IN list cannot bind an
    /// array. Example: ids 7, 7 and 9 give "IN ($id0,$id1)" bound to 7 and 9. An empty list writes
    /// nothing.
    /// </summary>
    public void AcknowledgeErrors(IEnumerable<long> sourceErrorIds, string acknowledgedAt)
    {
        long[] ids = sourceErrorIds.Distinct().ToArray();
        if (ids.Length == 0) return;
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "UPDATE diagnostic_errors SET acknowledged_at=$ack WHERE source_error_id IN (" +
                              string.Join(',', ids.Select((_, i) => "$id" + i)) + ");";
        Add(command, "$ack", acknowledgedAt);
        for (int i = 0; i < ids.Length; i++) Add(command, "$id" + i, ids[i]);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Passes the ids as one JSON array that json_each expands into rows to join against; errors
    /// with no execution are left out. A repeated id yields repeated rows, and assigning into the
    /// dictionary keeps one entry per id.
    /// </summary>
    internal Dictionary<long, (string SessionId, string ExecutionId)> ReadErrorExecutions(long[] ids)
    {
        var result = new Dictionary<long, (string SessionId, string ExecutionId)>();
        if (ids.Length == 0) return result;
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT source_error_id,session_id,execution_id\r\nFROM diagnostic_errors JOIN json_each($ids) ON source_error_id=value\r\nWHERE execution_id IS NOT NULL;";
        command.Parameters.AddWithValue("$ids", JsonSerializer.Serialize(ids));
        using SqliteDataReader reader = command.ExecuteReader();
        while (reader.Read()) result[reader.GetInt64(0)] = (reader.GetString(1), reader.GetString(2));
        return result;
    }

    /// <summary>
    /// Writes through its own connection rather than the dedicated writer, tagged with the current
    /// ids. INSERT OR IGNORE on source_error_id keeps the first copy of an error, and exceptions
    /// reach the caller.
    /// </summary>
    public void MirrorError(
        long sourceErrorId,
        long profileId,
        string? instagramPk,
        string? username,
        string module,
        string errorCode,
        string message,
        string? diagnostic,
        int? httpStatus,
        string? request,
        string createdAt,
        string? acknowledgedAt = null)
    {
        string currentSession;
        string? currentExecution;
        lock (sync) { currentSession = sessionId; currentExecution = executionId; }
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
INSERT OR IGNORE INTO diagnostic_errors(session_id,execution_id,source_error_id,profile_id,instagram_pk,
    username,module,error_code,message,diagnostic,http_status,request,created_at,acknowledged_at)
VALUES($session,$execution,$source,$profile,$pk,$username,$module,$code,$message,$diagnostic,$status,$request,$created,$ack);
""";
        Add(command, "$session", currentSession);
        Add(command, "$execution", currentExecution);
        Add(command, "$source", sourceErrorId);
        Add(command, "$profile", profileId);
        Add(command, "$pk", instagramPk);
        Add(command, "$username", username);
        Add(command, "$module", module);
        Add(command, "$code", errorCode);
        Add(command, "$message", message);
        Add(command, "$diagnostic", SanitizeDetail(diagnostic));
        Add(command, "$status", httpStatus);
        Add(command, "$request", request);
        Add(command, "$created", createdAt);
        Add(command, "$ack", acknowledgedAt);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Copies every row of profile_execution_errors, left-joined to profiles so a missing profile
    /// gives null pk and username, into diagnostic_errors under historicalContext; it does nothing
    /// when the file is absent. Rows are committed in batches of 100. A row that fails to read or
    /// insert is skipped, while cancellation escapes and rolls back only the open batch.
    /// </summary>
    private void ImportExistingErrors(
        string operationalDatabasePath,
        CancellationToken cancellationToken)
    {
        if (!File.Exists(operationalDatabasePath)) return;
        // Read-only mode keeps the operational file from being written, and without pooling its
        // handle is released when the connection is disposed.
        using var source = new SqliteConnection(
            $"Data Source={Path.GetFullPath(operationalDatabasePath)};Mode=ReadOnly;Pooling=False");
        source.Open();
        using SqliteCommand sourceCommand = source.CreateCommand();
        sourceCommand.CommandText = """
SELECT e.id,e.profile_id,p.instagram_pk,p.username,e.module,e.error_code,e.message,e.diagnostic,
       e.http_status,e.request,e.created_at,e.acknowledged_at
FROM profile_execution_errors e LEFT JOIN profiles p ON p.id=e.profile_id;
""";
        using SqliteDataReader reader = sourceCommand.ExecuteReader();
        using SqliteConnection target = Open();
        using SqliteCommand insert = target.CreateCommand();
        insert.CommandText = """
INSERT OR IGNORE INTO diagnostic_errors(session_id,execution_id,source_error_id,profile_id,instagram_pk,
    username,module,error_code,message,diagnostic,http_status,request,created_at,acknowledged_at)
VALUES($session,$execution,$source,$profile,$pk,$username,$module,$code,$message,$diagnostic,$status,$request,$created,$ack);
""";
        // Parameters are created once and filled by index for each row, so this name order must
        // match the order of the values array below.
        foreach (string name in new[] { "$session", "$execution", "$source", "$profile", "$pk", "$username", "$module", "$code", "$message", "$diagnostic", "$status", "$request", "$created", "$ack" })
        {
            Add(insert, name, null);
        }
        SqliteTransaction? batch = null;
        int count = 0;
        try
        {
            while (reader.Read())
            {
                cancellationToken.ThrowIfCancellationRequested();
                // The transaction starts with the first row read, so an empty source opens none.
                batch ??= target.BeginTransaction();
                insert.Transaction = batch;
                try
                {
                    object?[] values =
                    {
                        historicalContext.SessionId,
                        historicalContext.ExecutionId,
                        reader.GetInt64(0),
                        reader.GetInt64(1),
                        Text(reader, 2),
                        Text(reader, 3),
                        reader.GetString(4),
                        reader.GetString(5),
                        reader.GetString(6),
                        SanitizeDetail(Text(reader, 7)),
                        reader.IsDBNull(8) ? null : reader.GetInt32(8),
                        Text(reader, 9),
                        reader.GetString(10),
                        Text(reader, 11)
                    };
                    // Nulls from the reader helpers become DBNull so they bind as SQL NULL.
                    for (int i = 0; i < values.Length; i++) insert.Parameters[i].Value = values[i] ?? DBNull.Value;
                    insert.ExecuteNonQuery();
                }
                // A malformed historical row must not corrupt or remove the
                // already-open diagnostics repository or the rest of startup.
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch
                {
                    // Skip only the unreadable historical row.
                }
                // One transaction per row makes growth scale poorly; batching
                // imports tens of thousands of retained errors once at startup.
                if (++count == 100)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    batch!.Commit();
                    batch.Dispose();
                    batch = null;
                    insert.Transaction = null;
                    count = 0;
                }
            }
            cancellationToken.ThrowIfCancellationRequested();
            batch?.Commit();
        }
        finally
        {
            batch?.Dispose();
        }
    }

    /// <summary>
    /// Trims diagnostic tables by age and count. Requests older than 180 days go, and those older
    /// than 30 days go unless they were errors; above 250,000 the oldest non-error requests go
    /// first, then the oldest of any kind. Errors and module results keep 180 days; stages drop
    /// success, empty and skipped rows after 30 days and cap at 250,000; import items and module
    /// results cap at 100,000. Download tables are pruned afterwards.
    /// </summary>
    public void ApplyRetention()
    {
        using SqliteConnection connection = Open();
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
DELETE FROM diagnostic_requests WHERE datetime(started_at) < datetime('now','-180 days');
DELETE FROM diagnostic_requests
 WHERE datetime(started_at) < datetime('now','-30 days')
   AND (http_status IS NULL OR http_status < 400)
   AND outcome NOT IN ('rate_limited','network_error','invalid','parse_failed','http_error')
   AND COALESCE(functional_result,'') NOT IN ('rate_limited','network_error','invalid','parse_failed','http_error');
DELETE FROM diagnostic_errors WHERE datetime(created_at) < datetime('now','-180 days');
DELETE FROM diagnostic_requests WHERE id IN (
    SELECT id FROM diagnostic_requests
     WHERE (http_status IS NULL OR http_status < 400)
       AND outcome NOT IN ('rate_limited','network_error','invalid','parse_failed','http_error')
     ORDER BY datetime(started_at),id
     LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_requests)-250000));
DELETE FROM diagnostic_requests WHERE id IN (
    SELECT id FROM diagnostic_requests ORDER BY datetime(started_at),id
     LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_requests)-250000));
DELETE FROM diagnostic_stages WHERE datetime(recorded_at) < datetime('now','-180 days');
DELETE FROM diagnostic_stages WHERE datetime(recorded_at) < datetime('now','-30 days')
    AND stage_status IN ('success','empty','skipped');
DELETE FROM diagnostic_stages WHERE id IN (
    SELECT id FROM diagnostic_stages ORDER BY datetime(recorded_at),id
    LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_stages)-250000));
DELETE FROM diagnostic_module_results WHERE datetime(recorded_at) < datetime('now','-180 days');
DELETE FROM diagnostic_import_items WHERE datetime(recorded_at) < datetime('now','-180 days');
DELETE FROM diagnostic_import_items WHERE id IN (
    SELECT id FROM diagnostic_import_items ORDER BY datetime(recorded_at),id
    LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_import_items)-100000));
DELETE FROM diagnostic_module_results WHERE id IN (
    SELECT id FROM diagnostic_module_results ORDER BY datetime(recorded_at),id
    LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_module_results)-100000));
""";
        // The statements run in order in one call, so each count cap sees the rows left by the age
        // rules before it. Example: with 260,000 requests the first cap removes up to 10,000 of
        // the oldest non-error rows; if only 4,000 exist, the next removes the 6,000 oldest
        // remaining rows.
        command.ExecuteNonQuery();
        PruneVideoDownloads(connection);
        PruneFileDownloads(connection);
    }

    /// <summary>
    /// Interrupts any open execution, then stamps this session's end; a second call finds ended_at
    /// already set and changes nothing.
    /// </summary>
    public void EndSession()
    {
        lock (sync)
        {
            EndExecutionLocked("interrupted");
            using SqliteConnection connection = Open();
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = "UPDATE diagnostic_sessions SET ended_at=$now WHERE session_id=$id AND ended_at IS NULL;";
            command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
            command.Parameters.AddWithValue("$id", sessionId);
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Reduces an endpoint to a path with ids replaced: an absolute URL keeps only its path, other
    /// text keeps what precedes the first '?'. The segment after /api/v1/media, /users or
    /// /feed/user becomes {id}, and the segment after /p/ or /reel/ becomes {shortcode}. Example:
    /// "/api/v1/users/12345/info/?a=1" becomes "/api/v1/users/{id}/info/", and "/reel/ABC/" becomes
    /// "/reel/{shortcode}/". Blank input gives "/".
    /// </summary>
    public static string SanitizeEndpoint(string endpoint)
    {
        if (string.IsNullOrWhiteSpace(endpoint)) return "/";
        string path = Uri.TryCreate(endpoint, UriKind.Absolute, out Uri? uri) ? uri.AbsolutePath : endpoint.Split('?')[0];
        path = Regex.Replace(path, @"/api/v1/(?:media|users|feed/user)/[^/]+",
            match => match.Value[..(match.Value.LastIndexOf('/') + 1)] + "{id}", RegexOptions.IgnoreCase);
        return Regex.Replace(path, @"/(?:p|reel)/[^/]+",
            match => match.Value.StartsWith("/p/", StringComparison.OrdinalIgnoreCase) ? "/p/{shortcode}" : "/reel/{shortcode}",
            RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Blank input is returned unchanged. Values after cookie, csrftoken, authorization, password
    /// or token with ':' or '=' are replaced up to the next space or ';', media URLs containing
    /// either listed host fragment are replaced whole, and the result is cut to 4,000 characters.
    /// Example: "token: abc; x" becomes "token=[redacted]; x".
    /// </summary>
    private static string? SanitizeDetail(string? detail)
    {
        if (string.IsNullOrWhiteSpace(detail)) return detail;
        string sanitized = Regex.Replace(detail, @"(?i)(cookie|csrftoken|authorization|password|token)\s*[:=]\s*[^\s;]+", "$1=[redacted]");
        sanitized = Regex.Replace(sanitized, @"https?://[^\s]+(?:cdninstagram|fbcdn)[^\s]*", "[media-url-redacted]", RegexOptions.IgnoreCase);
        return sanitized.Length <= 4000 ? sanitized : sanitized[..4000];
    }

    /// <summary>
    /// Runs one write on the dedicated connection under the write lock, opening it on first use.
    /// Any failure, including use after Dispose, is counted, the connection is discarded so the
    /// next call reopens it, and the exception is rethrown; each caller decides whether to swallow
    /// it.
    /// </summary>
    private void ExecuteDiagnosticInsert(Action<SqliteConnection> operation)
    {
        lock (diagnosticWriteSync)
        {
            try
            {
                ObjectDisposedException.ThrowIf(diagnosticWriterDisposed, this);
                diagnosticWriteConnection ??= Open();
                operation(diagnosticWriteConnection);
            }
            catch
            {
                // Observability failures are intentionally non-blocking, but a
                // broken dedicated connection must be discarded so a later
                // profile switch or retention maintenance can reopen cleanly.
                Interlocked.Increment(ref knownPersistenceFailures);
                try { diagnosticWriteConnection?.Dispose(); }
                catch { /* observability cleanup is best-effort */ }
                diagnosticWriteConnection = null;
                throw;
            }
        }
    }

    private SqliteConnection Open()
    {
        var connection = new SqliteConnection($"Data Source={databasePath};Pooling=False");
        connection.Open();
        using SqliteCommand pragma = connection.CreateCommand();
        pragma.CommandText = "PRAGMA journal_mode=WAL; PRAGMA foreign_keys=ON; PRAGMA busy_timeout=5000;";
        pragma.ExecuteNonQuery();
        return connection;
    }

    /// <summary>
    /// Null becomes DBNull so optional values bind as SQL NULL.
    /// </summary>
    private static void Add(SqliteCommand command, string name, object? value) =>
        command.Parameters.AddWithValue(name, value ?? DBNull.Value);

    private static string? Text(SqliteDataReader reader, int index) => reader.IsDBNull(index) ? null : reader.GetString(index);
    /// <summary>
    /// The download queue is closed and drained first, so its pending records still reach the
    /// dedicated connection; the session is ended next; only then is the writer marked disposed and
    /// closed, after which ExecuteDiagnosticInsert throws ObjectDisposedException. Drain and
    /// session errors are swallowed.
    /// </summary>
    public void Dispose()
    {
        EndVideoDownloads();
        try { EndSession(); } catch { /* Observability is best-effort at shutdown. */ }
        lock (diagnosticWriteSync)
        {
            diagnosticWriterDisposed = true;
            try { diagnosticWriteConnection?.Dispose(); } catch { /* observability cleanup is best-effort */ }
            diagnosticWriteConnection = null;
        }
    }

    /// <summary>
    /// Runs inside Initialize's transaction, so a failure here rolls back the whole schema step;
    /// DownloadPerformanceColumns.Initialize is given the same table name and transaction.
    /// </summary>
    private static void InitializeFileDownloads(
        SqliteConnection connection,
        SqliteTransaction transaction)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE IF NOT EXISTS diagnostic_file_downloads(
    id INTEGER PRIMARY KEY AUTOINCREMENT, session_id TEXT NOT NULL, execution_id TEXT NULL,
    event_id TEXT NOT NULL UNIQUE, recorded_at TEXT NOT NULL, module TEXT NOT NULL,
    profile_pk TEXT NULL, profile_username TEXT NULL, media_type TEXT NOT NULL,
    publication_id TEXT NULL, media_id TEXT NULL, asset_id TEXT NULL, asset_row_id INTEGER NULL,
    position INTEGER NULL, source_reference TEXT NULL,
    planned_name TEXT NULL, planned_path TEXT NULL, selected_path TEXT NULL,
    final_name TEXT NULL, final_path TEXT NULL, existing_name TEXT NULL, existing_path TEXT NULL,
    extension TEXT NULL, file_size INTEGER NULL, publication_url TEXT NULL,
    media_url_reference TEXT NULL, url_received_at TEXT NULL, url_observed_at TEXT NULL,
    url_may_expire INTEGER NULL, url_redacted INTEGER NOT NULL,
    status TEXT NOT NULL, reason TEXT NULL, conflict_action TEXT NULL,
    http_status INTEGER NULL, transfer_method TEXT NULL);
CREATE INDEX IF NOT EXISTS ix_diagnostic_file_execution ON diagnostic_file_downloads(execution_id,session_id,recorded_at,id);
CREATE INDEX IF NOT EXISTS ix_diagnostic_file_recorded ON diagnostic_file_downloads(recorded_at,id);
""";
        command.ExecuteNonQuery();
        DownloadPerformanceColumns.Initialize(connection, transaction, "diagnostic_file_downloads");

    }

    /// <summary>
    /// State observations are coalesced by event id: one whose id is already tracked is dropped,
    /// and an id is tracked only once its write is actually queued. At most 65,536 ids are tracked,
    /// evicting the oldest first. Any exception, such as a closed queue, is counted instead of
    /// thrown.
    /// </summary>
    internal void QueueFileDownload(FileDownloadDiagnostic record, InstagramDiagnosticsContext context)
    {
        try
        {
            lock (videoQueueSync)
            {
                // The lock is reentrant, so holding videoQueueSync here and again inside
                // EnqueueDownloadWrite makes the check, the enqueue and the tracking one step.
                if (record.StateObservation && fileStateObservations.ContainsKey(record.EventId)) return;
                if (EnqueueDownloadWrite(new VideoWrite(null, context, null, record)) && record.StateObservation)
                {
                    fileStateObservations.Add(record.EventId, fileStateOrder.AddLast(record.EventId));
                    if (fileStateOrder.Count > 65536)
                    {
                        RemoveFileStateObservation(fileStateOrder.First!.Value);
                    }
                }
            }
        }
        catch
        {
            Interlocked.Increment(ref knownPersistenceFailures);
        }
    }
    /// <summary>
    /// The dictionary finds the list node directly, and the linked list keeps insertion order for
    /// eviction.
    /// </summary>
    private void RemoveFileStateObservation(string id)
    {
        if (fileStateObservations.Remove(id, out LinkedListNode<string>? node)) fileStateOrder.Remove(node);
    }
    /// <summary>
    /// Builds the row from allowlisted values on the writer thread: a missing or invalid event id
    /// throws, media types collapse to video, photo or unknown, negative positions and sizes and
    /// out-of-range HTTP codes become null, and url_redacted is 1 whenever a media reference is
    /// kept. The insert is ignored if the event id already exists.
    /// </summary>
    private void PersistFileDownload(FileDownloadDiagnostic r, InstagramDiagnosticsContext context)
    {
        ExecuteDiagnosticInsert(connection =>
        {
            string? planned = DownloadDiagnosticText.LocalPath(r.PlannedPath);
            string? final = DownloadDiagnosticText.LocalPath(r.FinalPath);
            string? existing = DownloadDiagnosticText.LocalPath(r.ExistingPath);
            string? mediaReference = DownloadDiagnosticText.MediaReference(r.MediaUrl);
            var values = new Dictionary<string, object?>
            {
                ["session_id"] = context.SessionId, ["execution_id"] = context.ExecutionId,
                ["event_id"] = DownloadDiagnosticText.Id(r.EventId) ?? throw new ArgumentException("Invalid file event."),
                ["recorded_at"] = r.RecordedAt.ToUniversalTime().ToString("O"),
                ["module"] = DownloadDiagnosticText.Id(r.Module), ["profile_pk"] = DownloadDiagnosticText.Id(r.ProfilePk),
                ["profile_username"] = DownloadDiagnosticText.Id(r.Username),
                ["media_type"] = r.MediaType == "video" ? "video" : r.MediaType is "image" or "photo" ? "photo" : "unknown",
                ["publication_id"] = DownloadDiagnosticText.Id(r.PublicationId),
                ["media_id"] = DownloadDiagnosticText.Id(r.MediaId), ["asset_id"] = DownloadDiagnosticText.Id(r.AssetId),
                ["asset_row_id"] = r.AssetRowId > 0 ? r.AssetRowId : null,
                ["position"] = r.Position is >= 0 ? r.Position : null,
                ["source_reference"] = DownloadDiagnosticText.Id(r.Reference),
                ["planned_name"] = DownloadDiagnosticText.FileName(planned), ["planned_path"] = planned,
                ["selected_path"] = DownloadDiagnosticText.LocalPath(r.SelectedPath),
                ["final_name"] = DownloadDiagnosticText.FileName(final), ["final_path"] = final,
                ["existing_name"] = DownloadDiagnosticText.FileName(existing), ["existing_path"] = existing,
                ["extension"] = Path.GetExtension(final ?? planned),
                ["file_size"] = r.FileSize is >= 0 ? r.FileSize : null,
                ["publication_url"] = CanonicalPublication(r.Module, r.Reference),
                ["url_received_at"] = null,
                ["media_url_reference"] = mediaReference,
                ["url_observed_at"] = mediaReference is null || r.UrlObservedAt is null ? null : r.UrlObservedAt.Value.ToUniversalTime().ToString("O"),
                ["url_may_expire"] = mediaReference is null ? null : 1,
                ["url_redacted"] = mediaReference is null ? 0 : 1,
                ["status"] = DownloadDiagnosticText.Id(r.Status) ?? "unknown",
                ["reason"] = DownloadDiagnosticText.Id(r.Reason),
                ["conflict_action"] = r.ConflictAction is "ignore" or "cancel" or "overwrite" or "rename" ? r.ConflictAction : null,
                ["http_status"] = r.HttpStatus is >= 100 and <= 599 ? r.HttpStatus : null,
                ["transfer_method"] = r.TransferMethod is "progressive" or "dash" ? r.TransferMethod : null
            };
            DownloadPerformanceColumns.AddValues(values, r.Performance);
            using SqliteCommand command = connection.CreateCommand();
            // Column names come from the dictionary keys, including any added by
            // DownloadPerformanceColumns.AddValues, and every value is bound as a parameter.
            command.CommandText = $"INSERT OR IGNORE INTO diagnostic_file_downloads({string.Join(',', values.Keys)}) VALUES({string.Join(',', values.Keys.Select(key => "$" + key))});";
            foreach (KeyValuePair<string, object?> value in values) Add(command, "$" + value.Key, value.Value);
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// recorded_at is compared as text against cutoffs in the same year-month-day and time layout,
    /// so older strings sort lower. Rows older than 180 days go, the listed finished statuses go
    /// after 30 days, and the table is capped at 250,000 rows.
    /// </summary>
    private static void PruneFileDownloads(SqliteConnection connection)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
DELETE FROM diagnostic_file_downloads WHERE recorded_at < strftime('%Y-%m-%dT%H:%M:%S','now','-180 days');
DELETE FROM diagnostic_file_downloads WHERE recorded_at < strftime('%Y-%m-%dT%H:%M:%S','now','-30 days')
    AND status IN ('downloaded','history_completed','skipped','ignored','renamed','replaced');
DELETE FROM diagnostic_file_downloads WHERE id IN (SELECT id FROM diagnostic_file_downloads ORDER BY recorded_at,id
    LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_file_downloads)-250000));
""";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Only Feed and Reels with a shortcode of 1 to 128 allowed characters produce a canonical
    /// public address, using the p path for Feed and reel for Reels; anything else gives null.
    /// </summary>
    private static string? CanonicalPublication(string module, string? shortcode) =>
        module is "Feed" or "Reels" && shortcode is { Length: > 0 and <= 128 } && Regex.IsMatch(shortcode, @"\A[A-Za-z0-9_-]+\z")
            ? $"https://www.instagram.com/{(module == "Feed" ? "p" : "reel")}/{shortcode}/"
            : null;
    /// <summary>
    /// One queue item: Record for a video row, File for a file row, possibly both; flush markers
    /// carry only a Fence and a null context.
    /// </summary>
    private sealed record VideoWrite(
        VideoDownloadDiagnostic? Record,
        InstagramDiagnosticsContext Context,        TaskCompletionSource? Fence = null,
        FileDownloadDiagnostic? File = null);

    /// <summary>
    /// Like InitializeFileDownloads, runs inside Initialize's transaction and passes its table name
    /// to DownloadPerformanceColumns.Initialize.
    /// </summary>
    private static void InitializeVideoDownloads(
        SqliteConnection connection,
        SqliteTransaction transaction)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
CREATE TABLE IF NOT EXISTS diagnostic_video_downloads(
    id INTEGER PRIMARY KEY AUTOINCREMENT, session_id TEXT NOT NULL, execution_id TEXT NULL,
    event_id TEXT NOT NULL UNIQUE, recorded_at TEXT NOT NULL, module TEXT NOT NULL,
    profile_pk TEXT NULL, profile_username TEXT NULL, media_id TEXT NULL, asset_id TEXT NULL,
    position INTEGER NULL, file_name TEXT NULL,
    progressive_width INTEGER NULL, progressive_height INTEGER NULL, progressive_fps REAL NULL,
    progressive_bitrate INTEGER NULL, progressive_codec TEXT NULL,
    dash_width INTEGER NULL, dash_height INTEGER NULL, dash_fps REAL NULL,
    dash_bitrate INTEGER NULL, dash_codec TEXT NULL, dash_available INTEGER NULL,
    dash_availability TEXT NOT NULL, preferred_method TEXT NOT NULL, initial_method TEXT NULL,
    completed_method TEXT NULL, fallback INTEGER NOT NULL, fallback_direction TEXT NULL,
    fallback_reason TEXT NULL, fallback_http_status INTEGER NULL, status TEXT NOT NULL,
    reason TEXT NULL, http_status INTEGER NULL, file_size INTEGER NULL,
    validated_width INTEGER NULL, validated_height INTEGER NULL, validated_fps REAL NULL,
    final_validation TEXT NOT NULL, attempts_json TEXT NOT NULL);
CREATE INDEX IF NOT EXISTS ix_diagnostic_video_execution
    ON diagnostic_video_downloads(execution_id,session_id,recorded_at,id);
CREATE INDEX IF NOT EXISTS ix_diagnostic_video_recorded ON diagnostic_video_downloads(recorded_at,id);
""";
        command.ExecuteNonQuery();
        DownloadPerformanceColumns.Initialize(connection, transaction, "diagnostic_video_downloads");
    }

    /// <summary>
    /// Queues a video record with no paired file row.
    /// </summary>
    public void QueueVideoDownload(
        VideoDownloadDiagnostic record,
        InstagramDiagnosticsContext context)
    {
        QueueVideoDownload(record, context, null);
    }

    /// <summary>
    /// Sanitizing and enqueueing happen on the caller thread and never throw to it; an invalid
    /// event id, a full quota or a closed queue is counted as a persistence failure.
    /// </summary>
    internal void QueueVideoDownload(VideoDownloadDiagnostic record, InstagramDiagnosticsContext context,
        FileDownloadDiagnostic? file)
    {
        // Copy a strict immutable allowlist on the caller thread and persist it
        // asynchronously, without ever blocking the business transaction.
        try { record = SanitizeVideoDownload(record); EnqueueDownloadWrite(new VideoWrite(record, context, null, file)); }
        catch { Interlocked.Increment(ref knownPersistenceFailures); }
    }
    /// <summary>
    /// Guards channel and writer creation, the closed flag, the per-kind counters and the
    /// coalescing structures.
    /// </summary>
    private readonly object videoQueueSync = new();
    private readonly Dictionary<string, LinkedListNode<string>> fileStateObservations = new(StringComparer.Ordinal);
    private readonly LinkedList<string> fileStateOrder = new();
    private Channel<VideoWrite>? videoWrites;
    private Task? videoWriter;
    private bool videoQueueClosed;
    /// <summary>
    /// Per-kind quotas are 768 file-only, 1,024 video and 256 state items, 2,048 in all; the
    /// channel holds 2,176, leaving 128 slots for flush fences.
    /// </summary>
    private int fileOnlyQueued;
    private int videoQueued;
    private int stateQueued;
    /// <summary>
    /// Rejects work when its kind's quota is full, creates the channel and its single reader on
    /// first use, and uses TryWrite so it never blocks. A rejected item is counted and returns
    /// false; a closed queue throws ObjectDisposedException, which the callers catch.
    /// </summary>
    private bool EnqueueDownloadWrite(VideoWrite work)
    {
        Channel<VideoWrite>? queue;
        lock (videoQueueSync)
        {
            ObjectDisposedException.ThrowIf(videoQueueClosed, this);
            bool fileOnly = work.Record is null && work.File is not null;
            bool fileState = fileOnly && work.File!.StateObservation;
            if (work.Record is not null && videoQueued >= 1024 ||
                fileState && stateQueued >= 256 ||
                fileOnly && !fileState && fileOnlyQueued >= 768)
            {
                Interlocked.Increment(ref knownPersistenceFailures);
                return false;
            }
            if (videoWrites is null)
            {
                // The Wait full mode only affects WriteAsync, which flush fences use; TryWrite
                // still returns false when the channel is full.
                videoWrites = Channel.CreateBounded<VideoWrite>(new BoundedChannelOptions(2176)
                {
                    SingleReader = true,
                    SingleWriter = false,
                    FullMode = BoundedChannelFullMode.Wait
                });
                queue = videoWrites;
                // The writer receives the local copy, the channel it was created for.
                videoWriter = Task.Run(() => WriteVideoDownloadsAsync(queue));
            }
            if (videoWrites.Writer.TryWrite(work))
            {
                if (work.Record is not null) videoQueued++;
                else if (fileState) stateQueued++;
                else if (fileOnly) fileOnlyQueued++;
                return true;
            }
            Interlocked.Increment(ref knownPersistenceFailures);
            return false;
        }
    }

    /// <summary>
    /// Drains the channel until it is completed. A fence is completed as it is reached, so every
    /// item queued before it has been handled. Quota counters drop before the write so space frees
    /// at once, and video and file writes fail independently without stopping the loop. After every
    /// 256 non-fence items both download tables are pruned on the dedicated connection.
    /// </summary>
    private async Task WriteVideoDownloadsAsync(Channel<VideoWrite> queue)
    {
        int written = 0;
        await foreach (VideoWrite work in queue.Reader.ReadAllAsync().ConfigureAwait(false))
        {
            if (work.Fence is not null) work.Fence.TrySetResult();
            else
            {
                lock (videoQueueSync)
                {
                    if (work.Record is not null) videoQueued--;
                    else if (work.File?.StateObservation == true) stateQueued--;
                    else if (work.File is not null) fileOnlyQueued--;
                }
                try { if (work.Record is not null) PersistVideoDownload(work.Record, work.Context); }
                catch { /* Observability remains non-blocking. */ }
                try { if (work.File is not null) PersistFileDownload(work.File, work.Context); }
                catch
                {
                    // Retain the general failure count but release the
                    // coalescing key so a later changed-state attempt can
                    // never be permanently suppressed.
                    if (work.File?.StateObservation == true)
                    {
                        // Releases the coalescing key so a later observation for that id can be
                        // queued again.
                        lock (videoQueueSync) RemoveFileStateObservation(work.File.EventId);
                    }
                }
                try
                {
                    // Example: pruning runs after items 256, 512 and so on, and its failures are
                    // ignored.
                    if (++written % 256 == 0)
                    {
                        ExecuteDiagnosticInsert(connection =>
                        {
                            PruneVideoDownloads(connection);
                            PruneFileDownloads(connection);
                        });
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Returns at once when no download has ever been queued. Otherwise it queues a fence with
    /// WriteAsync, which waits for space, and awaits the writer reaching it. If the channel is
    /// already completed, it waits for the writer to finish draining instead.
    /// </summary>
    private async Task FlushVideoDownloadsAsync(CancellationToken token)
    {
        Task? writer;
        Channel<VideoWrite>? queue;
        lock (videoQueueSync) { queue = videoWrites; writer = videoWriter; }
        if (queue is null) return;
        var fence = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        // The fence carries a null context, which the writer does not read because it handles
        // fences before anything else.
        try { await queue.Writer.WriteAsync(new VideoWrite(null, null!, fence), token).ConfigureAwait(false); }
        catch (ChannelClosedException) { if (writer is not null) await writer.ConfigureAwait(false); return; }
        await fence.Task.WaitAsync(token).ConfigureAwait(false);
    }

    /// <summary>
    /// Setting the closed flag makes later enqueues throw, completing the channel lets the writer
    /// finish what is queued, and the caller blocks until it has; writer errors are ignored.
    /// </summary>
    private void EndVideoDownloads()
    {
        Task? writer;
        lock (videoQueueSync) { videoQueueClosed = true; videoWrites?.Writer.TryComplete(); writer = videoWriter; }
        try { writer?.GetAwaiter().GetResult(); } catch { /* Observability is best-effort at shutdown. */ }
    }

    /// <summary>
    /// Takes a record already sanitized by SanitizeVideoDownload and stores its attempts as JSON
    /// text; the insert is ignored when the event id already exists.
    /// </summary>
    private void PersistVideoDownload(
        VideoDownloadDiagnostic r,
        InstagramDiagnosticsContext context)
    {
        ExecuteDiagnosticInsert(connection =>
        {
            var values = new Dictionary<string, object?>
            {
                ["session_id"] = context.SessionId,
                ["execution_id"] = context.ExecutionId,
                ["event_id"] = r.EventId,
                ["recorded_at"] = r.RecordedAt.ToUniversalTime().ToString("O"),
                ["module"] = r.Module,
                ["profile_pk"] = r.ProfilePk,
                ["profile_username"] = r.ProfileUsername,
                ["media_id"] = r.MediaId,
                ["asset_id"] = r.AssetId,
                ["position"] = r.Position,
                ["file_name"] = r.FileName,
                ["progressive_width"] = r.Progressive?.Width,
                ["progressive_height"] = r.Progressive?.Height,
                ["progressive_fps"] = r.Progressive?.Fps,
                ["progressive_bitrate"] = r.Progressive?.Bitrate,
                ["progressive_codec"] = r.Progressive?.Codec,
                ["dash_width"] = r.Dash?.Width,
                ["dash_height"] = r.Dash?.Height,
                ["dash_fps"] = r.Dash?.Fps,
                ["dash_bitrate"] = r.Dash?.Bitrate,
                ["dash_codec"] = r.Dash?.Codec,
                ["dash_available"] = r.DashAvailable is null ? null : r.DashAvailable.Value ? 1 : 0,
                ["dash_availability"] = r.DashAvailability,
                ["preferred_method"] = r.PreferredMethod,
                ["initial_method"] = r.InitialMethod,
                ["completed_method"] = r.CompletedMethod,
                ["fallback"] = r.Fallback ? 1 : 0,
                ["fallback_direction"] = r.FallbackDirection,
                ["fallback_reason"] = r.FallbackReason,
                ["fallback_http_status"] = r.FallbackHttpStatus,
                ["status"] = r.Status,
                ["reason"] = r.Reason,
                ["http_status"] = r.HttpStatus,
                ["file_size"] = r.FileSize,
                ["validated_width"] = r.ValidatedWidth,
                ["validated_height"] = r.ValidatedHeight,
                ["validated_fps"] = r.ValidatedFps,
                ["final_validation"] = r.FinalValidation,
                ["attempts_json"] = JsonSerializer.Serialize(r.Attempts)
            };
            DownloadPerformanceColumns.AddValues(values, r.Performance);
            using SqliteCommand command = connection.CreateCommand();
            command.CommandText = $"INSERT OR IGNORE INTO diagnostic_video_downloads({string.Join(',', values.Keys)}) VALUES({string.Join(',', values.Keys.Select(key => "$" + key))});";
            foreach ((string key, object? value) in values) Add(command, "$" + key, value);
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Same age and size rules as PruneFileDownloads, with completed, existing and skipped as the
    /// statuses dropped after 30 days.
    /// </summary>
    private static void PruneVideoDownloads(SqliteConnection connection)
    {
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = """
DELETE FROM diagnostic_video_downloads WHERE recorded_at < strftime('%Y-%m-%dT%H:%M:%S','now','-180 days');
DELETE FROM diagnostic_video_downloads WHERE recorded_at < strftime('%Y-%m-%dT%H:%M:%S','now','-30 days')
    AND status IN ('completed','existing','skipped');
DELETE FROM diagnostic_video_downloads WHERE id IN (
    SELECT id FROM diagnostic_video_downloads ORDER BY recorded_at,id
    LIMIT MAX(0,(SELECT COUNT(*) FROM diagnostic_video_downloads)-250000));
""";
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns a copy holding only allowed values: unknown statuses become unknown, methods other
    /// than progressive and dash become null, labels must be lowercase identifiers, and attempts
    /// are cut to the first two. File size, completed method and validated dimensions survive only
    /// when the status is completed. Example: a paused record with file size 1000 stores a null
    /// size. A missing or invalid event id throws.
    /// </summary>
    private static VideoDownloadDiagnostic SanitizeVideoDownload(
        VideoDownloadDiagnostic r)
    {
        string? fileName = DownloadDiagnosticText.FileName(r.FileName);
        const string completed = "completed";
        string status = r.Status is completed or "existing" or "skipped" or "failed" or "cancelled" or "paused"
            ? r.Status : "unknown";
        return r with
        {
            EventId = CanonicalId(r.EventId) ?? throw new ArgumentException("Invalid video event identity."),
            Module = CanonicalIdentifier(r.Module, @"\A[A-Za-z][A-Za-z0-9_]*\z", 40) ?? "Unknown",
            ProfilePk = CanonicalIdentifier(r.ProfilePk, @"\A[0-9]+\z", 30),
            ProfileUsername = CanonicalIdentifier(r.ProfileUsername, @"\A[A-Za-z0-9_.]+\z", 30),
            MediaId = CanonicalId(r.MediaId),
            AssetId = CanonicalIdentifier(r.AssetId, @"\A[A-Za-z0-9_.:-]+\z", 128),
            Position = r.Position >= 0 ? r.Position : null,
            FileName = fileName,
            Progressive = Sanitize(r.Progressive),
            Dash = Sanitize(r.Dash),
            DashAvailability = Label(r.DashAvailability) ?? "unknown",
            PreferredMethod = Method(r.PreferredMethod) ?? "progressive",
            InitialMethod = Method(r.InitialMethod),
            CompletedMethod = status == completed ? Method(r.CompletedMethod) : null,
            FallbackDirection = r.FallbackDirection is "dash_to_progressive" or "progressive_to_dash"
                ? r.FallbackDirection : null,
            FallbackReason = Label(r.FallbackReason),
            FallbackHttpStatus = Http(r.FallbackHttpStatus),
            Status = status,
            Reason = Label(r.Reason),
            HttpStatus = Http(r.HttpStatus),
            FileSize = status == completed && r.FileSize is > 0 ? r.FileSize : null,
            ValidatedWidth = status == completed ? Positive(r.ValidatedWidth) : null,
            ValidatedHeight = status == completed ? Positive(r.ValidatedHeight) : null,
            ValidatedFps = status == completed ? Fps(r.ValidatedFps) : null,
            FinalValidation = Label(r.FinalValidation) ?? "not_measured",
            Attempts = r.Attempts.Take(2).Select(a =>
                new VideoTransferAttempt(Method(a.Method) ?? "unknown",
                    a.Status is completed or "failed" or "cancelled" or "attempted" ? a.Status : "unknown",
                    Label(a.Reason), Http(a.HttpStatus))).ToArray()
        };
    }

    /// <summary>
    /// Only JSON strings count; a number or null under the name returns null.
    /// </summary>
    private static string? Text(
        JsonElement root,
        string name)
    {
        return root.TryGetProperty(name, out JsonElement value) &&
               value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;
    }

    /// <summary>
    /// Returns null for numbers outside Int32 or with a fraction, such as 3000000000 or 1.5.
    /// </summary>
    private static int? Int32(
        JsonElement root,
        string name)
    {
        return root.TryGetProperty(name, out JsonElement value) &&
               value.ValueKind == JsonValueKind.Number &&
               value.TryGetInt32(out int number)
            ? number
            : null;
    }

    /// <summary>
    /// Unlike Int32 it returns 0, not null, when the value is missing or unusable.
    /// </summary>
    private static long Int64(
        JsonElement root,
        string name)
    {
        return root.TryGetProperty(name, out JsonElement value) &&
               value.ValueKind == JsonValueKind.Number &&
               value.TryGetInt64(out long number)
            ? number
            : 0;
    }


    /// <summary>
    /// Returns the value unchanged only when it is non-empty, within max length and fully matches
    /// the pattern; otherwise null.
    /// </summary>
    internal static string? CanonicalIdentifier(
        string? value,
        string pattern,
        int max) =>
        value is { Length: > 0 } && value.Length <= max &&
        Regex.IsMatch(value, pattern, RegexOptions.CultureInvariant)
            ? value
            : null;

    /// <summary>
    /// Allows letters, digits, dots, underscore and hyphen, up to 128 characters.
    /// </summary>
    internal static string? CanonicalId(string? value) =>
        CanonicalIdentifier(value, @"\A[A-Za-z0-9_.-]+\z", 128);

    /// <summary>
    /// Lowercase labels starting with a letter, up to 80 characters.
    /// </summary>
    internal static string? Label(string? value) =>
        CanonicalIdentifier(value, @"\A[a-z][a-z0-9_]*\z", 80);

    /// <summary>
    /// Range 1 to 16384; zero, negative or larger values become null.
    /// </summary>
    internal static int? Positive(int? value) =>
        value is > 0 and <= 16384 ? value : null;

    /// <summary>
    /// Accepts finite frame rates above 0 up to 240.
    /// </summary>
    internal static double? Fps(double? value) =>
        value is > 0 and <= 240 && double.IsFinite(value.Value)
            ? value
            : null;

    /// <summary>
    /// Each field is checked independently, so one bad value nulls only itself; bitrate must be 1
    /// to 1,000,000,000.
    /// </summary>
    internal static MediaVideoQuality? Sanitize(
        MediaVideoQuality? q)
    {
        return q is null
            ? null
            : new MediaVideoQuality(
                Positive(q.Width),
                Positive(q.Height),
                Fps(q.Fps),
                q.Bitrate is > 0 and <= 1000000000L ? q.Bitrate : null,
                CanonicalIdentifier(
                    q.Codec,
                    @"\A[A-Za-z0-9_.-]+\z",
                    80));
    }

    internal static string? Method(
        string? value)
    {
        return value is "progressive" or "dash" ? value : null;
    }

    /// <summary>
    /// Keeps only codes from 100 to 599.
    /// </summary>
    internal static int? Http(int? value)
    {
        return value is >= 100 and <= 599 ? value : null;
    }
}
