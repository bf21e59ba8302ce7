/*
 * Holds an ambient diagnostic target that flows through the current async call chain; Begin
 * installs a new target, and disposing the scope restores the one it replaced.
 */
using System.Threading;

namespace sytaRex.Infrastructure;

internal sealed class InstagramDiagnosticTargetScope : IDisposable
{
    private static readonly AsyncLocal<Target?> current = new();

    internal sealed record Target(string? ProfilePk, string? Username, string? Stage);

    internal static Target? Current => current.Value;

    private readonly Target? previous;

    private InstagramDiagnosticTargetScope(string? profilePk, string? username, string? stage)
    {
        previous = current.Value;
        current.Value = new Target(profilePk, username, stage);
    }

    internal static InstagramDiagnosticTargetScope Begin(string? profilePk, string? username = null, string? stage = null)
        => new(profilePk, username, stage);

    /// <summary>
    /// Restores the replaced target, so nested scopes must be disposed innermost first to unwind
    /// correctly.
    /// </summary>
    public void Dispose() => current.Value = previous;
}
