using sytaRex.Application;
using sytaRex.Core;
using System.Text.Json;

namespace sytaRex.Infrastructure;

public sealed class OtherMediaRetryService(MediaExclusionRepository exclusions,FeedRepository feed,StoriesRepository stories,HighlightsRepository highlights,ProfileRepository profiles,InstagramAccountRepository accounts,IBrowserBridge bridge,FeedMediaDownloadService downloads,ProfileExecutionErrorRepository errors,ILicenseGuard? licenseGuard=null)
{
 private readonly MediaExclusionRepository _exclusions=exclusions;private readonly FeedRepository _feed=feed;
 private readonly StoriesRepository _stories=stories,_highlights=highlights;
 private readonly ProfileRepository _profiles=profiles;private readonly InstagramAccountRepository _accounts=accounts;
 private readonly IBrowserBridge _bridge=bridge;private readonly FeedMediaDownloadService _downloads=downloads;
 private readonly ProfileExecutionErrorRepository _errors=errors;
 /// <summary>
 /// A missing guard is replaced, so _licenseGuard is never null.
 /// </summary>
 private readonly ILicenseGuard _licenseGuard=licenseGuard??UnavailableLicenseGuard.Instance;
 private int _inProgress;
 /// <summary>
 /// A non-zero value means a retry is running. The volatile read makes other threads see the latest
 /// value.
 /// </summary>
 public bool IsActive=>Volatile.Read(ref _inProgress)!=0;
 /// <summary>
 /// Only these three statuses count as pending. Null and any other status do not.
 /// </summary>
 static bool IsPending(string? status)=>status=="pending"||status=="failed"||status=="refresh_required";
}
