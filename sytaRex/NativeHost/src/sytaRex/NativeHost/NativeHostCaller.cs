/*
 * Checks that a native-messaging caller origin maps to one of two known extension IDs. For
 * "bridge.hello" messages only, it rewrites the JSON to carry that origin in a reserved property,
 * and every other message type passes through unchanged.
 */
using sytaRex.Application;

namespace sytaRex.NativeHost;

public static class NativeHostCaller
{
    /// <summary>
    /// Only the official and test origins map to IDs; any other origin, including null, gives false
    /// with id set to null.
    /// </summary>
    public static bool TryGetExtensionId(string? origin, out string? id)
    {
        id = origin switch
        {
            CompanionIdentity.OfficialOrigin => CompanionIdentity.OfficialExtensionId,
            CompanionIdentity.TestOrigin => CompanionIdentity.TestExtensionId,
            _ => null
        };
        return id is not null;
    }

    public static string StampMessage(string json, string? callerOrigin)
    {
        if (!TryGetExtensionId(callerOrigin, out _)) throw new ArgumentException("Unauthorized native caller.");
        using var document = System.Text.Json.JsonDocument.Parse(json);
        var root = document.RootElement;
        if (root.ValueKind != System.Text.Json.JsonValueKind.Object) throw new System.IO.InvalidDataException("Invalid native message.");
        // Messages of any other type are returned as the original string, not re-serialized.
        if (!root.TryGetProperty("type", out var type) || type.ValueKind != System.Text.Json.JsonValueKind.String || type.GetString() != "bridge.hello") return json;
        using var output = new System.IO.MemoryStream();
        using var writer = new System.Text.Json.Utf8JsonWriter(output);
        writer.WriteStartObject();
        foreach (var property in root.EnumerateObject())
        {
            // Drops any sender-supplied copy of the reserved property so that the stamped caller
            // origin is the only value.
            if (property.Name == "__sytarexNativeOrigin") continue;
            property.WriteTo(writer);
        }
        writer.WriteString("__sytarexNativeOrigin", callerOrigin);
        writer.WriteEndObject();
        writer.Flush();
        return System.Text.Encoding.UTF8.GetString(output.ToArray());
    }
}
