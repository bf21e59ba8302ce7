/*
 * Stores the selected update modules as a single integer row in the app_settings table. Get reads
 * that row back and falls back to UpdateModules.All when the row is missing, unparsable or carries
 * unknown bits.
 */
using System;
using sytaRex.Application;
using Microsoft.Data.Sqlite;

namespace sytaRex.Infrastructure;

public sealed class UpdateModuleSettingsRepository
{
    public const string UpdateModulesKey = "update_modules";
    private readonly string databasePath;

    public UpdateModuleSettingsRepository(string databasePath)
    {
        this.databasePath = databasePath;
    }

    public UpdateModules Get()
    {
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT value FROM app_settings WHERE key = $key;";
        command.Parameters.AddWithValue("$key", UpdateModulesKey);
        var value = Convert.ToString(command.ExecuteScalar());
        // A missing row or non-numeric text fails to parse, and a number with bits outside All
        // fails IsValid; both cases return All.
        return int.TryParse(value, out var parsed) && IsValid((UpdateModules)parsed)
            ? (UpdateModules)parsed
            : UpdateModules.All;
    }

    public void Set(UpdateModules modules)
    {
        if (!IsValid(modules)) throw new InvalidOperationException("Seleção de módulos inválida.");
        using var connection = DatabaseConnection.Open(databasePath);
        using var command = connection.CreateCommand();
        // The upsert is keyed on key, so repeated Set calls overwrite the one row and refresh
        // updated_at with a round-trip ("O") UTC timestamp.
        command.CommandText = """
INSERT INTO app_settings (key, value, updated_at)
VALUES ($key, $value, $updatedAt)
ON CONFLICT(key) DO UPDATE SET value = excluded.value, updated_at = excluded.updated_at;
""";
        command.Parameters.AddWithValue("$key", UpdateModulesKey);
        command.Parameters.AddWithValue("$value", ((int)modules).ToString());
        command.Parameters.AddWithValue("$updatedAt", DateTimeOffset.UtcNow.ToString("O"));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Valid means no bit is set outside All; for example, if All were 7, the value 9 would leave 8
    /// after masking and be rejected.
    /// </summary>
    private static bool IsValid(UpdateModules modules) => ((int)modules & ~(int)UpdateModules.All) == 0;
}
