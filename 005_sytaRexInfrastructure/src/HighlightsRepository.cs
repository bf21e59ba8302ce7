using Microsoft.Data.Sqlite;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

/// <summary>
/// Highlights, their items and their assets in the profile's SQLite database. Every method opens
/// its own connection.
/// </summary>
public sealed class HighlightsRepository(string databasePath)
{
    /// <summary>
    /// Like the Stories and Feed retries: the selection is confirmed again inside the transaction,
    /// and only a pending, failed or refresh_required asset is reset to pending with the new URL.
    /// </summary>
    public void RefreshAssetForRetry(ValidatedOtherMediaRetry selected, InstagramHighlightAssetResult asset)
    {
        MediaExclusionRepository.ValidateRetryAsset(selected, asset.Type, asset.Url);
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(connection, transaction, selected, "Highlights");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
UPDATE highlight_assets SET url=$url,type=$type,width=$width,height=$height,bandwidth=$bandwidth,video_plan_json=$videoPlan,
    download_status='pending',download_error=NULL,updated_at=$now
WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
""";
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$url", asset.Url);
        command.Parameters.AddWithValue("$type", asset.Type);
        command.Parameters.AddWithValue("$width", (object?)asset.Width ?? DBNull.Value);
        command.Parameters.AddWithValue("$height", (object?)asset.Height ?? DBNull.Value);
        command.Parameters.AddWithValue("$bandwidth", (object?)asset.Bandwidth ?? DBNull.Value);
        command.Parameters.AddWithValue("$videoPlan", VideoSourceSelection.WriteStoredSources(
            asset.Type, asset.Url, asset.VideoPlan, asset.VideoSources) ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        if (command.ExecuteNonQuery() != 1) throw new InvalidOperationException("Asset não está mais pendente.");
        transaction.Commit();
    }

    /// <summary>
    /// Only the error text changes; the status is left as it is.
    /// </summary>
    public void RecordRetryFailure(ValidatedOtherMediaRetry selected, string message)
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        MediaExclusionRepository.ConfirmOtherRetry(connection, transaction, selected, "Highlights");
        using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
UPDATE highlight_assets SET download_error=$message,updated_at=$now
WHERE id=$id AND download_status IN ('pending','failed','refresh_required');
""";
        command.Parameters.AddWithValue("$id", selected.AssetRowId);
        command.Parameters.AddWithValue("$message", message);
        command.Parameters.AddWithValue("$now", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
        transaction.Commit();
    }
}
