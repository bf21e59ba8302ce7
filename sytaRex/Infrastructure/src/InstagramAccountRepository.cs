using Microsoft.Data.Sqlite;
using sytaRex.Core;

namespace sytaRex.Infrastructure;

/// <summary>
/// The Instagram accounts seen in the browser (icc_accounts) and which one is active
/// (icc_account_state). Every method opens its own connection.
/// </summary>
public sealed class InstagramAccountRepository(string databasePath)
{
    private const string Columns = "id,username,instagram_pk,status,created_at,updated_at,last_connected_at";

    public InstagramAccount? GetActive()
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT {Columns} FROM icc_accounts WHERE id=(SELECT active_account_id FROM icc_account_state WHERE id=1);";
        using var reader = command.ExecuteReader();
        return reader.Read() ? Read(reader) : null;
    }

    /// <summary>
    /// Stores the account the browser is logged into as connected and makes it the active one. The
    /// row is found by Instagram pk, so a renamed account keeps its row and takes the new name.
    /// The values are stored as the bridge reported them; checking them is the caller's part.
    /// </summary>
    public InstagramAccount UpsertDetected(string username, string instagramPk)
    {
        var now = DateTimeOffset.UtcNow.ToString("O");
        using var connection = DatabaseConnection.Open(databasePath);
        using var transaction = connection.BeginTransaction();
        using (var upsert = connection.CreateCommand())
        {
            upsert.Transaction = transaction;
            upsert.CommandText = """
INSERT INTO icc_accounts(username,instagram_pk,status,created_at,updated_at,last_connected_at)
VALUES($username,$pk,'connected',$now,$now,$now)
ON CONFLICT(instagram_pk) DO UPDATE SET username=excluded.username,status='connected',
    updated_at=excluded.updated_at,last_connected_at=excluded.last_connected_at;
UPDATE icc_account_state SET active_account_id=(SELECT id FROM icc_accounts WHERE instagram_pk=$pk) WHERE id=1;
""";
            upsert.Parameters.AddWithValue("$username", username);
            upsert.Parameters.AddWithValue("$pk", instagramPk);
            upsert.Parameters.AddWithValue("$now", now);
            upsert.ExecuteNonQuery();
        }
        using var select = connection.CreateCommand();
        select.Transaction = transaction;
        select.CommandText = $"SELECT {Columns} FROM icc_accounts WHERE instagram_pk=$pk;";
        select.Parameters.AddWithValue("$pk", instagramPk);
        InstagramAccount account;
        using (var reader = select.ExecuteReader())
        {
            reader.Read();
            account = Read(reader);
        }
        transaction.Commit();
        return account;
    }

    /// <summary>
    /// The status is stored as text; the mapping is explicit because Active aliases Connected.
    /// </summary>
    private static InstagramAccount Read(SqliteDataReader reader) => new(
        reader.GetInt64(0),
        reader.IsDBNull(1) ? "" : reader.GetString(1),
        reader.IsDBNull(2) ? null : reader.GetString(2),
        reader.GetString(3) switch
        {
            "connected" => InstagramAccountStatus.Connected,
            "session_expired" => InstagramAccountStatus.SessionExpired,
            _ => InstagramAccountStatus.NotConnected
        },
        reader.GetString(4),
        reader.GetString(5),
        reader.IsDBNull(6) ? null : reader.GetString(6));
}
