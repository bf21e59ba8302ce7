using Microsoft.Data.Sqlite;
using sytaRex.Infrastructure;

namespace sytaRex.Infrastructure.Tests;

/// <summary>
/// A fresh folder with a database the program's own initializer created. Rows are added with
/// plain SQL only where the program would have written them earlier under a licence.
/// </summary>
public sealed class TempDatabase : IDisposable
{
    public string Directory { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "icc-tests-" + Guid.NewGuid().ToString("N"));
    public string Path => System.IO.Path.Combine(Directory, "icc.db");

    public TempDatabase(bool initialize = true)
    {
        System.IO.Directory.CreateDirectory(Directory);
        if (initialize) new DatabaseInitializer(Path).Initialize();
    }

    public long Scalar(string sql, params (string Name, object? Value)[] parameters)
    {
        using var connection = new SqliteConnection($"Data Source={Path};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
        return Convert.ToInt64(command.ExecuteScalar() ?? 0L);
    }

    public long AddProfile(string username, string pk, long? folderId = null) => Scalar("""
INSERT INTO profiles(instagram_pk,username,folder_id,sort_order,created_at,updated_at,identity_verified,profile_status)
VALUES($pk,$username,$folder,(SELECT COUNT(*) FROM profiles),'2026-01-01T00:00:00Z','2026-01-01T00:00:00Z',1,'ready') RETURNING id;
""", ("$pk", pk), ("$username", username), ("$folder", folderId));

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
    }
}
