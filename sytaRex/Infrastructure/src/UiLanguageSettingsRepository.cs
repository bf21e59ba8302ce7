/*
 * Persists the interface language as one row of the SQLite app_settings table under the key
 * ui.language, limited to a fixed set of language tags. Get reads the row and falls back to the
 * default, and Set validates before upserting the value with an ISO 8601 UTC timestamp. Initialize
 * inserts only when no row exists, so it seeds a first value without overwriting a later choice.
 * Each call opens and disposes its own connection.
 */
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class UiLanguageSettingsRepository
{
    public const string UiLanguageKey = "ui.language";
    public const string DefaultLanguage = "en-US";

    /// <summary>
    /// Ordinal comparison makes membership case-sensitive, so "en-US" is accepted but "en-us" is
    /// rejected, and every method checks against this set.
    /// </summary>
    private static readonly HashSet<string> SupportedLanguages = new(StringComparer.Ordinal)
    {
        "en-US", "pt-BR", "es", "de", "fr", "it"
    };

    private readonly string _databasePath;

    public UiLanguageSettingsRepository(string databasePath)
    {
        _databasePath = databasePath;
    }

    public string Get()
    {
        using SqliteConnection connection = DatabaseConnection.Open(_databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM app_settings WHERE key = $key;";
        command.Parameters.AddWithValue("$key", UiLanguageKey);
        string? value = Convert.ToString(command.ExecuteScalar());
        // A missing row and a stored value outside the supported set both yield DefaultLanguage,
        // so callers always get a supported tag.
        return value != null && SupportedLanguages.Contains(value) ? value : DefaultLanguage;
    }

    public void Set(string language)
    {
        if (!SupportedLanguages.Contains(language))
        {
            throw new InvalidOperationException("Idioma da interface inválido.");
        }

        using SqliteConnection connection = DatabaseConnection.Open(_databasePath);
        using SqliteCommand command = connection.CreateCommand();
        // Inserts the row, or overwrites value and updated_at when the key exists; ON
        // CONFLICT(key) needs a unique constraint on key.
        command.CommandText = "INSERT INTO app_settings (key, value, updated_at)\r\nVALUES ($key, $value, $updatedAt)\r\nON CONFLICT(key) DO UPDATE SET value = excluded.value, updated_at = excluded.updated_at;";
        command.Parameters.AddWithValue("$key", UiLanguageKey);
        command.Parameters.AddWithValue("$value", language);
        command.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    public void Initialize(string language)
    {
        // Unlike Set, which throws, a null or unsupported language is ignored here.
        if (!IsSupported(language))
        {
            return;
        }

        using SqliteConnection connection = DatabaseConnection.Open(_databasePath);
        using SqliteCommand command = connection.CreateCommand();
        command.CommandText = "INSERT INTO app_settings (key, value, updated_at)\r\nVALUES ($key, $value, $updatedAt)\r\nON CONFLICT(key) DO NOTHING;";
        command.Parameters.AddWithValue("$key", UiLanguageKey);
        command.Parameters.AddWithValue("$value", language);
        command.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    public static bool IsSupported(string language) =>
        language != null && SupportedLanguages.Contains(language);

    public static IReadOnlyCollection<string> ListSupported() =>
        SupportedLanguages;
}
