/*
 * Holds a username with its Instagram pk, and an exception that carries a failure code beside its
 * message and optional inner exception.
 */
using System.Text.Json;
using sytaRex.Core;

namespace sytaRex.Application;

public sealed record DetectedInstagramAccount(string Username, string InstagramPk);

public sealed class InstagramAccountDetectionException : InvalidOperationException
{
    public InstagramAccountDetectionException(string code, string message, Exception? innerException = null)
        : base(message, innerException)
    {
        Code = code;
    }

    public string Code { get; }
}
