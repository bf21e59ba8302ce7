using System.Collections.Generic;

namespace sytaRex.Application
{
    /// <summary>
    /// Domain-layer checkpoint representation of an execution run.
    /// </summary>
    public sealed record ExecutionCheckpoint(
        ExecutionMode Mode,
        UpdateModules Modules,
        ExecutionStatus State,
        int NextIndex,
        int Total,
        IReadOnlyList<QueueItem> Items,
        bool HasMissingProfiles,
        string CreatedAt,
        string UpdatedAt
    );
}
