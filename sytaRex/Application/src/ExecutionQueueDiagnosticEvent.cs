/*
 * Immutable record that groups a run id, stage name, status, reason code and target key.
 */
using System;

namespace sytaRex.Application
{
    /// <summary>
    /// ItemsReceived is optional and stays null unless a count is given.
    /// </summary>
    public sealed record ExecutionQueueDiagnosticEvent(
        Guid RunId,
        string StageName,
        string StageStatus,
        string ReasonCode,
        string TargetInstagramPk,
        int? ItemsReceived = null);
}
