/*
 * Keeps a per-database record of which media keys have already been downloaded, so one post, reel,
 * story or highlight item reached through several asset rows is fetched only once. Migrate creates
 * receipt and skip tables and a view that gives each row of the four asset tables a normalized
 * key. It then fills receipts from assets already downloaded and adds triggers that write a
 * receipt when an asset first becomes downloaded. At download time a caller resolves the key with
 * FindIdentity, holds it in-process with TryAcquire or AcquireAsync, and asks AvoidDownload
 * whether to skip. A skip marks the asset ignored and records the receipt that stands for it.
 */
using System.Collections.Concurrent;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

internal sealed class CentralMediaDownloads(string databasePath)
{
    /// <summary>
    /// One entry per asset table, read as Sources[(int)module], so the order must follow
    /// DownloadModule's numeric values. For a feed carousel with media_pk '123', asset_id '123:456'
    /// at position 2 gives '456'. But '123:2' at position 2, or a non-first asset of a single post,
    /// gives NULL, and such an asset never gets a receipt.
    /// </summary>
    private static readonly Source[] Sources = [
        new("Feed","feed_assets","JOIN feed_posts p ON p.id=a.feed_post_id","p.profile_id","''",
        "CASE WHEN p.is_carousel=0 AND a.position=0 THEN p.media_pk\r\n     WHEN p.is_carousel=1 AND substr(a.asset_id,1,length(p.media_pk)+1)=p.media_pk||':'\r\n      AND substr(a.asset_id,length(p.media_pk)+2)<>CAST(a.position AS TEXT)\r\n     THEN substr(a.asset_id,length(p.media_pk)+2) END"),
        new("Reels","reel_assets","JOIN reels p ON p.id=a.reel_id","p.profile_id","''","p.media_pk"),
        new("Stories","story_assets","JOIN stories p ON p.id=a.story_id","p.profile_id","''","p.story_pk"),
        new("Highlights","highlight_assets","JOIN highlight_items i ON i.id=a.highlight_item_id JOIN highlights p ON p.id=i.highlight_id","p.profile_id","p.highlight_pk","i.media_pk")];
    /// <summary>
    /// Static, so every instance shares it. Keyed by normalized path and key, it holds the
    /// completion that waiters await, and all access locks on the dictionary itself.
    /// </summary>
    private static readonly Dictionary<(string Database,string Pk),TaskCompletionSource> InFlight=[];
    /// <summary>
    /// Builds SQL that normalizes a key. A number without a leading zero is kept, 'A_B' with both
    /// sides such numbers becomes A, and anything else is NULL. For example '987_55' gives '987'
    /// and '0987' gives NULL.
    /// </summary>
    internal static string PkExpression(string raw)
    {
        // a and b split at the first underscore; GLOB '[1-9]*' rejects empty text and leading
        // zeros.
        string IsDecimal(string value)=>$"({value} GLOB '[1-9]*' AND {value} NOT GLOB '*[^0-9]*')"; string a=$"substr({raw},1,instr({raw},'_')-1)", b=$"substr({raw},instr({raw},'_')+1)";
        return $"CASE WHEN {IsDecimal(raw)} THEN {raw} WHEN {IsDecimal(a)} AND {IsDecimal(b)} THEN {a} END";
    }
    /// <summary>
    /// Runs in the caller's transaction. The view must exist before the backfill and the triggers,
    /// which both read it.
    /// </summary>
    internal static void Migrate(SqliteConnection connection,SqliteTransaction transaction)
    {
        // One SELECT per source, joined with UNION ALL; the view adds media_pk by normalizing
        // raw_pk.
        var pkRows=string.Join("\nUNION ALL\n",Sources.Select(s=>$"SELECT '{s.Module}' AS module,a.id AS asset_id,{s.ProfileId} AS profile_id,{s.Container} AS container_pk,\r\n       {s.RawPk} AS raw_pk,a.download_status,a.download_path,a.downloaded_at\r\nFROM {s.Table} a {s.Join}"));
        void Execute(string sql) { using var c=connection.CreateCommand(); c.Transaction=transaction; c.CommandText=sql; c.ExecuteNonQuery(); }
        // Receipts are keyed by media_pk alone, so whichever asset records a key first holds it
        // across modules and profiles. Initial ids come from seen feed and reel entries, and from
        // highlight entries whose item is no longer present, normalized like BaselineKey.
        Execute($"CREATE TABLE central_media_downloads (\r\n    media_pk TEXT PRIMARY KEY NOT NULL, module TEXT NOT NULL, asset_id INTEGER NOT NULL,\r\n    profile_id INTEGER NOT NULL, username TEXT NOT NULL, download_path TEXT, downloaded_at TEXT NOT NULL,\r\n    origin_cleared INTEGER NOT NULL DEFAULT 0\r\n) WITHOUT ROWID;\r\nCREATE TABLE central_media_skips (\r\n    module TEXT NOT NULL, asset_id INTEGER NOT NULL,\r\n    profile_id INTEGER NOT NULL REFERENCES profiles(id) ON DELETE CASCADE,\r\n    container_pk TEXT NOT NULL, media_pk TEXT NOT NULL REFERENCES central_media_downloads(media_pk),\r\n    PRIMARY KEY(module,asset_id)\r\n) WITHOUT ROWID;\r\nCREATE INDEX ix_central_media_skips_profile ON central_media_skips(profile_id,module,media_pk);\r\nCREATE INDEX ix_central_media_skips_pk ON central_media_skips(media_pk);\r\nCREATE TABLE profile_new_movements_initial_ids (\r\n    profile_id INTEGER NOT NULL REFERENCES profile_new_movements(profile_id) ON DELETE CASCADE,\r\n    media_pk TEXT NOT NULL,\r\n    PRIMARY KEY(profile_id,media_pk)\r\n) WITHOUT ROWID;\r\nINSERT OR IGNORE INTO profile_new_movements_initial_ids\r\nSELECT seen.profile_id,COALESCE({PkExpression("seen.media_pk")},seen.media_pk)\r\nFROM profile_new_movements_seen seen\r\nWHERE seen.module IN ('feed','reel') OR (seen.module='highlight' AND NOT EXISTS(\r\n    SELECT 1 FROM highlight_items i JOIN highlights h ON h.id=i.highlight_id\r\n    WHERE h.profile_id=seen.profile_id AND h.highlight_pk=seen.container_pk AND i.media_pk=seen.media_pk));\r\nCREATE VIEW central_media_assets AS\r\nSELECT *, {PkExpression("raw_pk")} AS media_pk FROM ({pkRows});");
        RestoreConfirmedReceipts(connection,transaction);
        // Fires only on a change into 'downloaded' with a timestamp; ON CONFLICT keeps an existing
        // receipt.
        foreach(var s in Sources) Execute($"CREATE TRIGGER central_media_completed_{s.Table} AFTER UPDATE OF download_status ON {s.Table}\r\nWHEN OLD.download_status<>'downloaded' AND NEW.download_status='downloaded' AND NEW.downloaded_at IS NOT NULL\r\nBEGIN\r\n    INSERT INTO central_media_downloads(media_pk,module,asset_id,profile_id,username,download_path,downloaded_at)\r\n    SELECT media_pk,module,asset_id,profile_id,p.username,a.download_path,a.downloaded_at\r\n    FROM central_media_assets a JOIN profiles p ON p.id=a.profile_id\r\n    WHERE a.module='{s.Module}' AND a.asset_id=NEW.id AND a.media_pk IS NOT NULL\r\n    ON CONFLICT(media_pk) DO NOTHING;\r\nEND;");
    }
    /// <summary>
    /// Drops origin_cleared receipts that no skip row refers to, then rebuilds from downloaded
    /// assets. When several assets share a key, the ORDER BY lets the earliest download win, and ON
    /// CONFLICT drops the rest.
    /// </summary>
    internal static void RestoreConfirmedReceipts(SqliteConnection connection,SqliteTransaction transaction)
    {
        using var c=connection.CreateCommand();c.Transaction=transaction;c.CommandText="DELETE FROM central_media_downloads WHERE origin_cleared=1\r\n  AND NOT EXISTS (SELECT 1 FROM central_media_skips s WHERE s.media_pk=central_media_downloads.media_pk);\r\nINSERT INTO central_media_downloads(media_pk,module,asset_id,profile_id,username,download_path,downloaded_at)\r\nSELECT media_pk,module,asset_id,profile_id,p.username,download_path,downloaded_at\r\nFROM central_media_assets a JOIN profiles p ON p.id=a.profile_id\r\nWHERE a.download_status='downloaded' AND a.downloaded_at IS NOT NULL AND a.media_pk IS NOT NULL\r\n  AND NOT EXISTS (SELECT 1 FROM central_media_downloads d WHERE d.media_pk=a.media_pk)\r\nORDER BY a.downloaded_at,a.profile_id,a.module,a.asset_id\r\nON CONFLICT(media_pk) DO NOTHING;";c.ExecuteNonQuery();
    }
    /// <summary>
    /// C# form of COALESCE(PkExpression(x),x): '987_55' gives '987', while '12_34_56' or 'abc' come
    /// back unchanged.
    /// </summary>
    internal static string BaselineKey(string id){if(id.IndexOf('_')is var i&&i>0&&DecimalPk(id[..i])&&DecimalPk(id[(i+1)..]))return id[..i];return id;static bool DecimalPk(string value)=>value.Length>0&&value[0] != '0'&&value.All(c=>c is>='0'and<='9');}
    /// <summary>
    /// Null when the asset row is missing or its key is NULL.
    /// </summary>
    public string? FindIdentity(DownloadModule module,long row){using var connection=DatabaseConnection.Open(databasePath);using var command=connection.CreateCommand();command.CommandText="SELECT media_pk FROM central_media_assets WHERE module=$module AND asset_id=$row;";AddAssetParameters(command,module,row);return command.ExecuteScalar() as string;}
    /// <summary>
    /// Path is made absolute and upper-cased so spellings of one file share a lock. A free key
    /// yields a lease, while a held key yields null plus the holder's task. A null pk yields null
    /// for both.
    /// </summary>
    public IDisposable? TryAcquire(string? pk,out Task? waiting)
    {waiting=null;if(pk is null)return null;var key=(Path.GetFullPath(databasePath).ToUpperInvariant(),pk);lock(InFlight){if(InFlight.TryGetValue(key,out var completion)){waiting=completion.Task;return null;}InFlight.Add(key,new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously));return new Lease(key);}}
    /// <summary>
    /// All waiters wake on release, so each loops and retries, and only one gets the lease.
    /// </summary>
    public async Task<IDisposable> AcquireAsync(string? pk,CancellationToken cancellationToken){while(true){cancellationToken.ThrowIfCancellationRequested();var lease=TryAcquire(pk,out var waiting);if(waiting is null)return lease!;await waiting.WaitAsync(cancellationToken);}}
    /// <summary>
    /// Dispose is idempotent; completing the task wakes waiters, whose continuations run outside
    /// this lock.
    /// </summary>
    sealed class Lease((string Database,string Pk)key):IDisposable{private bool _released;public void Dispose(){lock(InFlight){if(_released)return;_released=true;if(InFlight.Remove(key,out var completion))completion.SetResult();}}}
    /// <summary>
    /// True means the caller should not download this asset.
    /// </summary>
    public bool AvoidDownload(DownloadModule module,long row,string? pk)
    {
        if(pk is null)return false;using var connection=DatabaseConnection.Open(databasePath);using var transaction=connection.BeginTransaction();using var command=connection.CreateCommand();command.Transaction=transaction;AddAssetParameters(command,module,row);command.Parameters.AddWithValue("$pk",pk);
        command.CommandText="SELECT a.download_status, EXISTS(SELECT 1 FROM central_media_downloads WHERE media_pk=$pk)\r\nFROM central_media_assets a WHERE a.module=$module AND a.asset_id=$row AND a.media_pk=$pk;";
        // A missing row, meaning the asset is gone or its key differs from pk, or a status other
        // than pending or failed, means skip. Pending or failed with no receipt means download.
        using(var existing=command.ExecuteReader()){if(!existing.Read())return true;var status=existing.GetString(0);if(status is not("pending"or"failed"))return true;if(!existing.GetBoolean(1))return false;}
        // A receipt exists, so the code records a skip unless that receipt is this same asset,
        // then marks the asset ignored. The status guard leaves a finished asset alone, and
        // 'ignored' does not fire the trigger.
        var source=Sources[(int)module];command.CommandText="INSERT OR IGNORE INTO central_media_skips(module,asset_id,profile_id,container_pk,media_pk)\r\nSELECT module,asset_id,profile_id,container_pk,media_pk FROM central_media_assets\r\nWHERE module=$module AND asset_id=$row AND media_pk=$pk\r\n  AND NOT EXISTS(SELECT 1 FROM central_media_downloads WHERE media_pk=$pk AND module=$module AND asset_id=$row);\r\nUPDATE "+source.Table+" SET download_status='ignored',download_error=NULL\r\nWHERE id=$row AND download_status IN ('pending','failed');";command.ExecuteNonQuery();transaction.Commit();return true;
    }
    /// <summary>
    /// $module binds the module name, matching the view's module column.
    /// </summary>
    static void AddAssetParameters(SqliteCommand command,DownloadModule module,long row){var source=Sources[(int)module];command.Parameters.AddWithValue("$module",source.Module);command.Parameters.AddWithValue("$row",row);}
    private sealed record Source(string Module,string Table,string Join,string ProfileId,string Container,string RawPk);
}
