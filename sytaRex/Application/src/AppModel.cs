/*
 * Declares the enums naming which kind of run executes and which step it has reached.
 */
using System.Collections.Generic;
using sytaRex.Core.Abstractions;
using sytaRex.Core.Asa.Contracts;
using sytaRex.Core.Execution;
using sytaRex.Core.Indexing;
using sytaRex.Core.Network;
using sytaRex.Core.Profiles;
using sytaRex.Core.Processing;
using sytaRex.Core.Reporting;
using sytaRex.Core.Requirements;
using sytaRex.Core.Storage;

namespace sytaRex.Application;

public enum ExecutionMode { Import, Check, Download, Wizard, RecheckAi, Assert }

/// <summary>
/// Feed, reels, stories and highlights each get separate checking and downloading stages, while
/// Idle, Stopping, ErrorTerminal and Completed mark states outside active work.
/// </summary>
public enum ExecutionStage
{
    Idle, ReadingInputFile, ResolvingAiSetProfiles, ValidatingUsernames, CheckingProfiles, CheckingFeed,
    CheckingReels, CheckingStories, CheckingHighlights, DownloadingFeed, DownloadingReels, DownloadingStories, DownloadingHighlights, SavingCheckpoint,
    ErrorTerminal, Stopping, Completed
}
