/*
 * Enums for an execution's mode, stage and status, plus the store contract that creates, loads,
 * updates and deletes its checkpoint.
 */
namespace sytaRex.Application;

public enum ExecutionMode{Green=0,Blue=1}

public enum ExecutionStage
{
    Idle=0,Profile=1,Feed=2,Reels=3,Stories=4,Highlights=5,Paused=6,Interrupted=7,Completed=8
}

/// <summary>
/// Downloading and StopRequested equal Running, so they compare equal to it and to each other.
/// </summary>
public enum ExecutionStatus{Idle=0,Running=1,Paused=2,Completed=3,Downloading=Running,StopRequested=Running}

public interface IExecutionCheckpointStore{ExecutionCheckpoint Load();void Create(ExecutionMode mode,IReadOnlyList<QueueItem> queue,UpdateModules modules=UpdateModules.All);void Update(ExecutionStatus state,int nextIndex);void Delete();}
