/*
 * Reads and writes the two download-directory settings as key/value rows in app_settings, opening
 * a fresh connection for each call. The base directory row is only updated in place, while the
 * standalone row is upserted.
 */
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class DownloadSettingsRepository
{
    private readonly string _databasePath;

    public const string DownloadBaseDirectoryKey = "download_base_directory";
    public const string StandaloneDirectoryKey = "standalone_download_directory";

    public DownloadSettingsRepository(string databasePath)
    {
        _databasePath = databasePath;
    }

    public string GetDownloadBaseDirectory()
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM app_settings WHERE key = $key;";
        command.Parameters.AddWithValue("$key", DownloadBaseDirectoryKey);
        return Convert.ToString(command.ExecuteScalar()) ?? throw new InvalidOperationException("A pasta de downloads não está configurada.");
    }

    public void SetDownloadBaseDirectory(string path)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // Updates only, so the base-directory row must already exist; the timestamp is UTC in
        // round-trip ISO 8601 form.
        command.CommandText = """
            UPDATE app_settings
            SET value = $value, updated_at = $updatedAt
            WHERE key = $key;
            """;
        command.Parameters.AddWithValue("$key", DownloadBaseDirectoryKey);
        command.Parameters.AddWithValue("$value", path);
        command.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));

        // Any affected-row count other than one, including zero when the key is absent, is
        // reported as a missing setting.
        if (command.ExecuteNonQuery() != 1)
        {
            throw new InvalidOperationException("A configuração da pasta de downloads não foi encontrada.");
        }
    }

    public string? GetStandaloneDownloadDirectory()
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM app_settings WHERE key=$key;";
        command.Parameters.AddWithValue("$key", StandaloneDirectoryKey);
        // No blank check here; the service decides how to treat a blank or absent value.
        return Convert.ToString(command.ExecuteScalar());
    }

    public void SetStandaloneDownloadDirectory(string? path)
    {
        using var connection = DatabaseConnection.Open(_databasePath);
        using var command = connection.CreateCommand();
        // Upsert on key: the first save inserts the row and later saves overwrite the value and
        // the timestamp.
        command.CommandText = """
        INSERT INTO app_settings(key,value,updated_at) VALUES($key,$value,$at)
        ON CONFLICT(key) DO UPDATE SET value=$value,updated_at=$at;
        """;
        command.Parameters.AddWithValue("$key", StandaloneDirectoryKey);
        // Clearing stores an empty string instead of deleting the row; the service treats a blank
        // value as unset and falls back to _standalone.
        command.Parameters.AddWithValue("$value", path ?? string.Empty);
        command.Parameters.AddWithValue("$at", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }
}
