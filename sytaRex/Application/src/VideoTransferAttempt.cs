namespace sytaRex.Application;

/// <summary>Tentativa de transferência de vídeo.</summary>
/// <param name="Method">Método de transferência utilizado.</param>
/// <param name="Status">Resultado da tentativa.</param>
/// <param name="Reason">Diagnóstico da tentativa.</param>
/// <param name="HttpStatus">Status HTTP retornado, se aplicável.</param>
public sealed record VideoTransferAttempt(
    string Method,
    string Status,
    string? Reason = null,
    int? HttpStatus = null);
