/*
 * Declares two positional records, immutable data carriers compared by value across all fields.
 */
namespace sytaRex.Infrastructure;

public sealed record PendingReelValidation(
	bool Accepted,
	string Code,
	string? MediaPk,
	string Shortcode,
	int AssetCount);

/// <summary>
/// Unlike PendingReelValidation, MediaPk here is non-nullable.
/// </summary>
public sealed record ReelDiagnosticAssetSnapshot(
	long AssetRowId,
	string MediaPk,
	string AssetId,
	string DownloadStatus,
	string? DownloadPath);
