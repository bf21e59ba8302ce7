/*
 * Immutable record of a download's timings and byte counts per stage; nullable members stay null
 * when a stage has no value.
 */
namespace sytaRex.Application;
public sealed record DownloadPerformanceDiagnostic(double TotalMs,int ActiveAtStart,double? VideoTransferMs,long? VideoBytes,double? AudioTransferMs,long? AudioBytes,double? ProgressiveTransferMs,long? ProgressiveBytes,double? MuxWaitMs,double? MuxMs,double? ValidationMs,double? DecodeMs)
{
    public double? ProgressiveValidationMs{get;init;}
    public string? ProgressiveValidationResult{get;init;}
}
