/*
 * Keeps a SQLite log of per-profile execution errors, shows the unacknowledged ones with extra
 * detail taken from their diagnostic text, and marks them acknowledged under several filters. Each
 * public method opens its own connection. Record inserts a row, or for incomplete Feed downloads
 * reuses the open one, then copies it to the optional diagnostics repository. Each acknowledge
 * method first collects the ids of matching rows, updates them, then passes the ids to that
 * repository. Version goes up after each recorded error and each acknowledgment that changes rows,
 * so callers can poll it to see whether the list changed.
 */
using Microsoft.Data.Sqlite;
using System.Text.RegularExpressions;

namespace sytaRex.Infrastructure;

public sealed class ProfileExecutionErrorRepository
{
    private readonly string databasePath;
    private readonly InstagramDiagnosticsRepository? diagnostics;
    /// <summary>
    /// Change counter. It is only touched through Interlocked, so writers on different threads
    /// never lose an increment.
    /// </summary>
    private long version;

    public ProfileExecutionErrorRepository(string databasePath, InstagramDiagnosticsRepository? diagnostics = null)
    {
        this.databasePath = databasePath;
        this.diagnostics = diagnostics;
    }

    /// <summary>
    /// Interlocked.Read gives an untorn 64-bit read even where long reads are not atomic.
    /// </summary>
    public long Version => Interlocked.Read(in version);

    /// <summary>
    /// Writes one error for a profile and returns nothing. The new or reused row id is still needed
    /// so the diagnostics mirror can refer to the same row.
    /// </summary>
    public void Record(long profileId, string module, string errorCode,
        string message, string? diagnostic = null, int? httpStatus = null,
        string? request = null)
    {
        using var sqliteConnection = DatabaseConnection.Open(databasePath);
        using var sqliteCommand = sqliteConnection.CreateCommand();
        // The trailing SELECT returns the id of the row just inserted, which ExecuteScalar below
        // reads.
        sqliteCommand.CommandText = """
            INSERT INTO profile_execution_errors (
                profile_id,module,error_code,message,diagnostic,http_status,request,created_at,acknowledged_at)
            VALUES ($profileId,$module,$errorCode,$message,$diagnostic,$httpStatus,$request,$createdAt,NULL);
            SELECT last_insert_rowid();
            """;
        sqliteCommand.Parameters.AddWithValue("$profileId", profileId);
        sqliteCommand.Parameters.AddWithValue("$module", module);
        sqliteCommand.Parameters.AddWithValue("$errorCode", errorCode);
        sqliteCommand.Parameters.AddWithValue("$message", message);
        // The casts to object let ?? mix a string or int? with DBNull, so absent optional values
        // are stored as SQL NULL.
        sqliteCommand.Parameters.AddWithValue("$diagnostic", diagnostic ?? (object)DBNull.Value);
        sqliteCommand.Parameters.AddWithValue("$httpStatus", (object?)httpStatus ?? DBNull.Value);
        sqliteCommand.Parameters.AddWithValue("$request", request ?? (object)DBNull.Value);
        // Round-trip "O" format of a UTC time. Every value written here has the same offset and
        // layout, so ListActive's text sort on created_at follows time order for these rows.
        var createdAt = DateTimeOffset.UtcNow.ToString("O");
        sqliteCommand.Parameters.AddWithValue("$createdAt", createdAt);
        // An unacknowledged incomplete Feed download is kept as a single row. The SQL is swapped
        // to update that row's message, diagnostic and status, and to insert only when none
        // exists. It then returns the newest open id. The parameters added above are reused by
        // name. Module, request and created_at of an existing row stay as first written.
        if (errorCode == "media_download_incomplete" && request == "Feed")
        {
            sqliteCommand.CommandText = """
                UPDATE profile_execution_errors SET message=$message,diagnostic=$diagnostic,http_status=$httpStatus
                WHERE profile_id=$profileId AND request='Feed' AND error_code='media_download_incomplete' AND acknowledged_at IS NULL;
                INSERT INTO profile_execution_errors(profile_id,module,error_code,message,diagnostic,http_status,request,created_at,acknowledged_at)
                SELECT $profileId,$module,$errorCode,$message,$diagnostic,$httpStatus,$request,$createdAt,NULL
                WHERE NOT EXISTS(SELECT 1 FROM profile_execution_errors WHERE profile_id=$profileId AND request='Feed'
                    AND error_code='media_download_incomplete' AND acknowledged_at IS NULL);
                SELECT id FROM profile_execution_errors WHERE profile_id=$profileId AND request='Feed'
                    AND error_code='media_download_incomplete' AND acknowledged_at IS NULL ORDER BY id DESC LIMIT 1;
                """;
        }
        // Only the last statement in either SQL text returns rows, so the scalar is that id.
        var id = Convert.ToInt64(sqliteCommand.ExecuteScalar());
        if (diagnostics != null)
        {
            // A failure in the profile lookup or in mirroring is swallowed. The local row stays
            // recorded and Version is still incremented below.
            try
            {
                using var profileCommand = sqliteConnection.CreateCommand();
                // A missing profile row or NULL columns give null for the Instagram pk and
                // username.
                profileCommand.CommandText = "SELECT instagram_pk,username FROM profiles WHERE id=$id;";
                profileCommand.Parameters.AddWithValue("$id", profileId);
                using var profileReader = profileCommand.ExecuteReader();
                var found = profileReader.Read();
                var instagramPk = found && !profileReader.IsDBNull(0) ? profileReader.GetString(0) : null;
                var username = found && !profileReader.IsDBNull(1) ? profileReader.GetString(1) : null;
                diagnostics.MirrorError(id, profileId, instagramPk, username, module, errorCode, message,
                    diagnostic, httpStatus, request, createdAt, null);
            }
            catch { }
        }
        // Incremented only after the write succeeded. An exception from the insert skips it.
        Interlocked.Increment(ref version);
    }

    public IReadOnlyList<ProfileExecutionError> ListForDisplay()
    {
        // Display uses exactly the active list.
        return ListActive();
    }

    /// <summary>
    /// Builds the list of unacknowledged errors. For incomplete media downloads, it swaps the
    /// stored diagnostic for a formatted list of removable media candidates, with a failure reason
    /// attached to each where the diagnostic text gives one.
    /// </summary>
    public IReadOnlyList<ProfileExecutionError> ListActive()
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        // The inner join drops errors whose profile row no longer exists. Newest rows come first,
        // and id breaks ties on equal timestamps.
        command.CommandText = """
            SELECT e.id,e.profile_id,p.username,p.instagram_pk,e.module,e.error_code,e.message,
                   e.diagnostic,e.http_status,e.request,e.created_at
            FROM profile_execution_errors e
            INNER JOIN profiles p ON p.id=e.profile_id
            WHERE e.acknowledged_at IS NULL
            ORDER BY e.created_at DESC,e.id DESC;
            """;
        using var reader = command.ExecuteReader();
        var result = new List<ProfileExecutionError>();
        while (reader.Read())
        {
            var code = reader.GetString(5);
            var diagnostic = reader.IsDBNull(7) ? null : reader.GetString(7);
            var httpStatus = reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8);
            var request = reader.IsDBNull(9) ? null : reader.GetString(9);
            var profileId = reader.GetInt64(1);
            IReadOnlyList<RemovableMediaCandidate>? removable = null;
            // The is-pattern covers all four request kinds. Other requests keep their stored
            // diagnostic untouched.
            if (code == "media_download_incomplete" && request is "Feed" or "Reels" or "Stories" or "Highlights")
            {
                // Candidates come from a fresh MediaExclusionRepository on the same database file.
                removable = new MediaExclusionRepository(databasePath).ListCandidates(profileId, request);
                if (request is "Feed" or "Reels")
                {
                    // Reasons are keyed by the post or reel URL. For Feed they fill candidates
                    // that cannot retry. For Reels they fill only candidates with no failure yet.
                    var reasons = ReadPendingMetadataFailures(diagnostic);
                    removable = removable.Select(candidate =>
                        (request == "Feed" ? !candidate.CanRetry : string.IsNullOrWhiteSpace(candidate.Failure))
                            && reasons.TryGetValue(candidate.InstagramUrl, out var failure)
                                ? candidate with { Failure = failure }
                                : candidate).ToArray();
                }
                // Reels retry errors are keyed by media pk. They fill only candidates still
                // without a failure, and the HTTP status is parsed from that error text.
                var retryFailures = request == "Reels" ? ReadReelRetryFailures(diagnostic) : new Dictionary<string, string>();
                if (retryFailures.Count > 0)
                {
                    removable = removable.Select(candidate =>
                        string.IsNullOrWhiteSpace(candidate.Failure)
                            && retryFailures.TryGetValue(candidate.MediaPk, out var failure)
                                ? candidate with { Failure = failure, HttpStatus = ExtractHttpStatus(failure) }
                                : candidate).ToArray();
                }
                // The diagnostic is replaced even when the candidate list is empty but retry
                // errors were found. The status is kept only when the candidates agree: statuses
                // 404 and 404 give 404, while 404 and 403 give null.
                if (removable.Count > 0 || retryFailures.Count > 0)
                {
                    diagnostic = MediaExclusionRepository.FormatCandidates(removable);
                    var statuses = removable.Select(item => item.HttpStatus).OfType<int>().Distinct().ToArray();
                    httpStatus = statuses.Length == 1 ? statuses[0] : null;
                }
            }
            else if (code == "instagram_probe_failed" && request == "Highlights")
                diagnostic = AppendHighlightLinks(diagnostic);
            // The username column is read as non-null, while a NULL Instagram pk becomes an empty
            // string. A null httpStatus falls back to scanning the (possibly replaced) diagnostic.
            // The note is chosen from the code and module columns.
            result.Add(new ProfileExecutionError(
                reader.GetInt64(0), profileId, reader.GetString(2),
                reader.IsDBNull(3) ? string.Empty : reader.GetString(3), reader.GetString(4),
                code, reader.GetString(6), diagnostic, httpStatus ?? ExtractHttpStatus(diagnostic), request,
                reader.GetString(10), NoteFor(code, reader.GetString(4)), removable));
        }
        return result;
    }

    /// <summary>
    /// Scans adjacent line pairs: a post or reel URL, then a line "Falha: " followed by a lowercase
    /// code of 1 to 64 characters. The seven-character prefix is cut, so "Falha: timeout" maps that
    /// URL to "timeout". A later pair for the same URL overwrites an earlier one.
    /// </summary>
    private static Dictionary<string, string> ReadPendingMetadataFailures(string? diagnostic)
    {
        var result = new Dictionary<string, string>(StringComparer.Ordinal);
        // "\r\n" is listed first, so Windows line ends are not split into an extra empty line.
        // Null text yields no lines.
        var lines = diagnostic?.Split(["\r\n", "\n", "\r"], StringSplitOptions.None) ?? [];
        for (var index = 0; index + 1 < lines.Length; index++)
        {
            if (Regex.IsMatch(lines[index], @"\Ahttps://www\.instagram\.com/(?:p|reel)/[A-Za-z0-9_-]+/\z")
                && Regex.IsMatch(lines[index + 1], @"\AFalha: [a-z][a-z0-9_]{0,63}\z"))
                result[lines[index]] = lines[index + 1][7..];
        }
        return result;
    }

    /// <summary>
    /// Reads "retry_reel_media_pk=" lines, each followed by a "retry_reel_error=" line, into a map
    /// from media pk to error text.
    /// </summary>
    private static Dictionary<string, string> ReadReelRetryFailures(string? diagnostic)
    {
        var result = new Dictionary<string, string>(StringComparer.Ordinal);
        var lines = diagnostic?.Split(["\r\n", "\n", "\r"], StringSplitOptions.None) ?? [];
        for (var index = 0; index + 1 < lines.Length; index++)
            if (lines[index].StartsWith("retry_reel_media_pk=", StringComparison.Ordinal)
                && lines[index + 1].StartsWith("retry_reel_error=", StringComparison.Ordinal))
            {
                var mediaPk = lines[index]["retry_reel_media_pk=".Length..];
                var message = lines[index + 1]["retry_reel_error=".Length..];
                if (mediaPk.Length > 0 && !string.IsNullOrWhiteSpace(message))
                    result[mediaPk] = message;
                // Skips the error line just consumed. This happens even when the pair was rejected
                // for an empty pk or a blank message.
                index++;
            }
        return result;
    }

    /// <summary>
    /// Collects every three-digit status from 100 to 599 matched by the three patterns,
    /// case-insensitively. A value is returned only when exactly one distinct status appears. "HTTP
    /// 429" together with "http_status=429" gives 429, while "HTTP 404" with "HTTP 500" gives null.
    /// </summary>
    private static int? ExtractHttpStatus(string? diagnostic)
    {
        if (string.IsNullOrWhiteSpace(diagnostic)) return null;
        var statuses = new HashSet<int>();
        foreach (var expression in new[]
        {
            @"\bhttp_status\s*=\s*(\d{3})\b",
            @"\bHTTP\s+(\d{3})\b",
            @"\busers/[^\s:]+/info:\s*(\d{3})\s+[A-Za-z0-9.+-]+/[A-Za-z0-9.+-]+"
        })
        {
            foreach (Match match in Regex.Matches(diagnostic, expression, RegexOptions.IgnoreCase))
                if (int.TryParse(match.Groups[1].Value, out var status) && status is >= 100 and <= 599)
                    statuses.Add(status);
        }
        return statuses.Count == 1 ? statuses.Single() : null;
    }

    /// <summary>
    /// Takes each highlight_pk value up to a semicolon or whitespace. It keeps only ids made of
    /// letters, digits, underscore and hyphen, drops duplicates, and appends one highlight link per
    /// line. Links already in the text are skipped, so running it twice adds nothing new.
    /// </summary>
    private static string? AppendHighlightLinks(string? diagnostic)
    {
        if (string.IsNullOrWhiteSpace(diagnostic)) return diagnostic;
        var identifiers = Regex.Matches(diagnostic, @"\bhighlight_pk\s*=\s*([^;\s]+)", RegexOptions.IgnoreCase)
            .Select(match => match.Groups[1].Value.Trim())
            .Where(value => Regex.IsMatch(value, "^[A-Za-z0-9_-]+$"))
            .Distinct(StringComparer.Ordinal)
            .ToArray();
        if (identifiers.Length == 0) return diagnostic;
        var links = identifiers
            .Select(id => "https://www.instagram.com/stories/highlights/" + id + "/")
            .Where(link => !diagnostic.Contains(link, StringComparison.Ordinal))
            .ToArray();
        return links.Length == 0 ? diagnostic : diagnostic + Environment.NewLine + string.Join(Environment.NewLine, links);
    }

    /// <summary>
    /// User-facing notes in Portuguese. The when clause covers both codes in its or-pattern, and it
    /// must stay above the general arm so Highlights gets its own note. Unknown codes give null.
    /// </summary>
    private static string? NoteFor(string errorCode, string module) =>
        errorCode switch
        {
            "rate_limited" => "Possível limitação de conta, tente mudar de conta",
            "profile_private" => "Perfil privado",
            "profile_not_found" => "Perfil não encontrado",
            "instagram_probe_failed" or "invalid_response" when module == "Highlights" =>
                "Falha na consulta dos Highlights. Pode ser limitação temporária; confira o perfil pelo link e tente novamente.",
            "instagram_probe_failed" or "invalid_response" =>
                "Não foi possível confirmar os dados do perfil. Confira o link e tente novamente.",
            "media_download_incomplete" =>
                "Erro de download, verifique se o link abre no navegador e clique em baixar novamente",
            _ => null
        };

    /// <summary>
    /// Ids are selected before the update because afterwards the rows no longer match the
    /// predicate.
    /// </summary>
    public void AcknowledgeAll(string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        var ids = SelectIds(connection, "acknowledged_at IS NULL");
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt
            WHERE acknowledged_at IS NULL;
            """;
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        // Version moves only when at least one row actually changed.
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// Acknowledges the open GetProfile errors of a profile with any of the listed codes. The code
    /// list appears both in predicate and in the UPDATE text, and the two must be kept identical so
    /// the mirrored ids match the updated rows.
    /// </summary>
    public void ClearProvisionalGetProfileErrors(long profileId, string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        const string predicate =
            "profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL " +
            "AND error_code IN ('profile_private','profile_not_found','profile_unavailable'," +
            "'rate_limited','network_error','http_error','invalid_response','instagram_probe_failed','username_not_found')";
        var ids = SelectIds(connection, predicate, [("$profileId", profileId)]);
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt
            WHERE profile_id=$profileId
              AND module='GetProfile'
              AND acknowledged_at IS NULL
              AND error_code IN (
                  'profile_private','profile_not_found','profile_unavailable','rate_limited',
                  'network_error','http_error','invalid_response','instagram_probe_failed','username_not_found');
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// Acknowledges profile_not_found and/or profile_private for one profile. When both flags are
    /// false, it returns before opening a connection and leaves Version unchanged.
    /// </summary>
    public void AcknowledgeConfirmedGetProfileErrors(long profileId,
        bool acknowledgeProfileNotFound, bool acknowledgeProfilePrivate, string acknowledgedAt)
    {
        var codes = new List<string>();
        if (acknowledgeProfileNotFound) codes.Add("profile_not_found");
        if (acknowledgeProfilePrivate) codes.Add("profile_private");
        if (codes.Count == 0) return;
        using var connection = DatabaseConnection.Open(databasePath);
        // Numbered placeholders: with both flags set, the predicate reads IN
        // ($errorCode0,$errorCode1), bound to profile_not_found and profile_private. The same
        // predicate text drives both the select and the update.
        var codeParameters = codes.Select((_, index) => "$errorCode" + index).ToArray();
        var predicate =
            "profile_id=$profileId AND module='GetProfile' AND acknowledged_at IS NULL " +
            "AND error_code IN (" + string.Join(',', codeParameters) + ")";
        var parameters = new List<(string Name, object Value)> { ("$profileId", profileId) };
        parameters.AddRange(codes.Select((code, index) => ($"$errorCode{index}", (object)code)));
        var ids = SelectIds(connection, predicate, parameters);

        using var command = connection.CreateCommand();
        command.CommandText = "UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt WHERE " + predicate + ";";
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        foreach (var (code, index) in codes.Select((code, index) => (code, index)))
            command.Parameters.AddWithValue($"$errorCode{index}", code);
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// The request must equal the stored request value exactly, such as "Feed" or "Reels".
    /// </summary>
    public void AcknowledgeMediaDownloadIncomplete(long profileId, string request, string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        const string predicate =
            "profile_id=$profileId AND request=$request " +
            "AND error_code='media_download_incomplete' AND acknowledged_at IS NULL";
        var ids = SelectIds(connection, predicate, [("$profileId", profileId), ("$request", request)]);
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt
            WHERE profile_id=$profileId AND request=$request
              AND error_code='media_download_incomplete' AND acknowledged_at IS NULL;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$request", request);
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// Clears every open error of a profile in the given module, whatever its code.
    /// </summary>
    public void AcknowledgeModuleErrors(long profileId, string module, string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        const string predicate = "profile_id=$profileId AND module=$module AND acknowledged_at IS NULL";
        var ids = SelectIds(connection, predicate,
            [("$profileId", profileId), ("$module", module)]);
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt
            WHERE profile_id=$profileId AND module=$module AND acknowledged_at IS NULL;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$module", module);
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// The module literal 'Execução' must match the stored value character for character, accent
    /// included.
    /// </summary>
    public void AcknowledgeAutomaticPause(long profileId, string acknowledgedAt)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        const string predicate =
            "profile_id=$profileId AND module='Execução' AND error_code='execution_auto_paused' " +
            "AND acknowledged_at IS NULL";
        var ids = SelectIds(connection, predicate, [("$profileId", profileId)]);
        using var command = connection.CreateCommand();
        command.CommandText = """
            UPDATE profile_execution_errors SET acknowledged_at=$acknowledgedAt
            WHERE profile_id=$profileId AND module='Execução'
              AND error_code='execution_auto_paused' AND acknowledged_at IS NULL;
            """;
        command.Parameters.AddWithValue("$profileId", profileId);
        command.Parameters.AddWithValue("$acknowledgedAt", acknowledgedAt);
        if (command.ExecuteNonQuery() > 0) Interlocked.Increment(ref version);
        AcknowledgeDiagnostic(ids, acknowledgedAt);
    }

    /// <summary>
    /// Mirroring is optional and best effort. It runs even for an empty id list, and any exception
    /// is discarded so the local acknowledgment stands.
    /// </summary>
    private void AcknowledgeDiagnostic(IReadOnlyList<long> ids, string acknowledgedAt)
    {
        try { diagnostics?.AcknowledgeErrors(ids, acknowledgedAt); }
        catch { }
    }

    /// <summary>
    /// The predicate is pasted into the SQL text, so callers pass fixed text with $ placeholders
    /// and supply every value through parameters.
    /// </summary>
    private static List<long> SelectIds(SqliteConnection connection, string predicate,
        IEnumerable<(string Name, object Value)>? parameters = null)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT id FROM profile_execution_errors WHERE " + predicate + ";";
        foreach (var parameter in parameters ?? [])
            command.Parameters.AddWithValue(parameter.Name, parameter.Value);
        using var reader = command.ExecuteReader();
        var result = new List<long>();
        while (reader.Read()) result.Add(reader.GetInt64(0));
        return result;
    }
}
