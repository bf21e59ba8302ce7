namespace sytaRex.Infrastructure;

/// <summary>
/// What to do when a download's file name is already taken in the profile folder.
/// </summary>
public enum FileConflictAction { Rename, Overwrite, Ignore, Cancel }

/// <summary>
/// The order follows CentralMediaDownloads.Sources, which is indexed by this value.
/// </summary>
public enum DownloadModule { Feed, Reels, Stories, Highlights }

/// <summary>
/// How a highlight is read again: in full, only its new items, or in full because an earlier scan
/// left it pending.
/// </summary>
public enum HighlightScanDecision { ScanFull, ScanIncremental, ScanPending }

/// <summary>
/// Outcome of ProfileRepository.ApplySuccessfulUpdate.
/// </summary>
public enum ProfileUpdateKind { Updated, IdentityMismatch, DuplicateInstagramPk }
