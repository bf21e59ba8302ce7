/*
 * Opens a SQLite connection to a database file, with pooling off and foreign key enforcement on.
 */
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

internal static class DatabaseConnection
{
    public static SqliteConnection Open(string databasePath)
    {
        var connection = new SqliteConnection(
            "Data Source=" + Path.GetFullPath(databasePath) + ";Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        // SQLite turns foreign key checks off by default and the setting holds per connection, so
        // each new connection needs it.
        command.CommandText = "PRAGMA foreign_keys = ON;";
        command.ExecuteNonQuery();
        return connection;
    }
}
