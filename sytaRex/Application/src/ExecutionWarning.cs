/*
 * Immutable record pairing a code with a username and URL, compared by value.
 */
namespace sytaRex.Application
{
    public sealed record ExecutionWarning(
        string Code,
        string Username,
        string Url
    );
}
