/*
 * Keeps a SQLite table's nullable download-performance columns in step with one diagnostic record.
 * Initialize adds each missing column inside the caller's transaction. AddValues fills a
 * column-name map from a DownloadPerformanceDiagnostic, turns out-of-range numbers into nulls and
 * derives transfer totals from valid stream pairs only.
 */
using Microsoft.Data.Sqlite;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

internal static class DownloadPerformanceColumns
{
    /// <summary>
    /// This order is the order in which Initialize adds missing columns; the two CSV constants
    /// split these same names, keeping the progressive validation pair apart.
    /// </summary>
    private static readonly string[] Names = "total_ms,active_transfers_at_start,video_transfer_ms,video_bytes,audio_transfer_ms,audio_bytes,progressive_transfer_ms,progressive_bytes,mux_wait_ms,mux_ms,validation_ms,decode_ms,transferred_bytes,transfer_bytes_per_second,progressive_validation_ms,progressive_validation_result".Split(',');
    internal const string CsvNames = "total_ms,active_transfers_at_start,video_transfer_ms,video_bytes,audio_transfer_ms,audio_bytes,progressive_transfer_ms,progressive_bytes,mux_wait_ms,mux_ms,validation_ms,decode_ms,transferred_bytes,transfer_bytes_per_second";
    internal const string ProgressiveValidationCsvNames = "progressive_validation_ms,progressive_validation_result";

    internal static void Initialize(SqliteConnection connection, SqliteTransaction transaction, string table)
    {
        var quotedTable = "\"" + table.Replace("\"", "\"\"") + "\"";
        using var query = connection.CreateCommand();
        query.Transaction = transaction;
        query.CommandText = "PRAGMA table_info(" + quotedTable + ");";
        var existing = new HashSet<string>(StringComparer.Ordinal);
        // Column 1 of each table_info row is the column name; the comparison is ordinal, so a name
        // differing only in case counts as missing.
        using (var reader = query.ExecuteReader())
        {
            while (reader.Read()) existing.Add(reader.GetString(1));
        }

        foreach (var name in Names)
        {
            if (existing.Contains(name)) continue;
            // The result is TEXT, the active count and every name ending in _bytes
            // (transferred_bytes included) are INTEGER, and the rest, transfer_bytes_per_second
            // among them, are REAL.
            var type = name == "progressive_validation_result" ? "TEXT" : name == "active_transfers_at_start" ? "INTEGER" : name.EndsWith("_bytes", StringComparison.Ordinal) ? "INTEGER" : "REAL";
            using var add = connection.CreateCommand();
            add.Transaction = transaction;
            add.CommandText = $"ALTER TABLE {quotedTable} ADD COLUMN {name} {type} NULL;";
            add.ExecuteNonQuery();
        }
    }

    internal static void AddValues(Dictionary<string, object?> values, DownloadPerformanceDiagnostic? record)
    {
        if (record is null) return;
        values["total_ms"] = Duration(record.TotalMs);
        // A count of zero or below is stored as null, not 0.
        values["active_transfers_at_start"] = record.ActiveAtStart > 0 ? record.ActiveAtStart : null;
        values["video_transfer_ms"] = Duration(record.VideoTransferMs);
        values["video_bytes"] = Size(record.VideoBytes);
        values["audio_transfer_ms"] = Duration(record.AudioTransferMs);
        values["audio_bytes"] = Size(record.AudioBytes);
        values["progressive_transfer_ms"] = Duration(record.ProgressiveTransferMs);
        values["progressive_bytes"] = Size(record.ProgressiveBytes);
        values["progressive_validation_ms"] = Duration(record.ProgressiveValidationMs);
        // Only these six strings are kept; any other value, null included, is stored as null.
        values["progressive_validation_result"] = record.ProgressiveValidationResult is "success" or "recovered" or "invalid" or "cancelled" or "runtime_unavailable" or "length_mismatch" ? record.ProgressiveValidationResult : null;
        values["mux_wait_ms"] = Duration(record.MuxWaitMs);
        values["mux_ms"] = Duration(record.MuxMs);
        values["validation_ms"] = Duration(record.ValidationMs);
        values["decode_ms"] = Duration(record.DecodeMs);
        long? bytes = null;
        double elapsed = 0;
        void AddTransfer(long? count, double? ms)
        {
            // A stream counts only when both its size and its time pass the range checks; e.g.
            // video 2,000,000 bytes in 1,000 ms plus audio 500,000 bytes in 250 ms gives 2,500,000
            // bytes over 1,250 ms, which is 2,000,000 bytes per second.
            if (Size(count) is not long transfer || Duration(ms) is not double duration) return;
            bytes = (bytes ?? 0L) + transfer; elapsed += duration;
        }
        AddTransfer(record.VideoBytes, record.VideoTransferMs);
        AddTransfer(record.AudioBytes, record.AudioTransferMs);
        AddTransfer(record.ProgressiveBytes, record.ProgressiveTransferMs);
        values["transferred_bytes"] = bytes;
        // With no valid pair, bytes stays null and elapsed stays 0, so both derived columns are
        // null.
        double? bytesPerSecond = elapsed > 0 ? (bytes * 1000d) / elapsed : null;
        values["transfer_bytes_per_second"] = Duration(bytesPerSecond);
    }
    /// <summary>
    /// Accepts 0 up to 17,592,186,044,416 inclusive; null and anything outside that range become
    /// null.
    /// </summary>
    private static long? Size(long? value) => value is >= 0 and <= 17_592_186_044_416L ? value : null;
    /// <summary>
    /// NaN, negatives and positive infinity all fail the pattern and become null.
    /// </summary>
    private static double? Duration(double? value) => value is >= 0 and < double.PositiveInfinity ? value : null;
}
