/*
 * Retries one failed Feed, Stories or Highlights download. RetryAsync admits a single retry at a
 * time through an interlocked flag, validates the request and demands the download licence.
 * RetryValidatedAsync then needs a connected account, refreshes the asset row from a new bridge
 * read, downloads that row, and clears the error state once the module has nothing left pending.
 * Failures after validation are written to the module's repository by Failed. Any module name
 * other than "Feed" or "Stories" is handled as Highlights.
 */
using sytaRex.Application;
using sytaRex.Core;
using System.Text.Json;

namespace sytaRex.Infrastructure;

public sealed class OtherMediaRetryService(MediaExclusionRepository exclusions,FeedRepository feed,StoriesRepository stories,HighlightsRepository highlights,ProfileRepository profiles,InstagramAccountRepository accounts,IBrowserBridge bridge,FeedMediaDownloadService downloads,ProfileExecutionErrorRepository errors,ILicenseGuard? licenseGuard=null)
{
 private readonly MediaExclusionRepository _exclusions=exclusions;private readonly FeedRepository _feed=feed;
 private readonly StoriesRepository _stories=stories;private readonly HighlightsRepository _highlights=highlights;
 private readonly ProfileRepository _profiles=profiles;private readonly InstagramAccountRepository _accounts=accounts;
 private readonly IBrowserBridge _bridge=bridge;private readonly FeedMediaDownloadService _downloads=downloads;
 private readonly ProfileExecutionErrorRepository _errors=errors;
 /// <summary>
 /// With no guard supplied, UnavailableLicenseGuard.Instance is used.
 /// </summary>
 private readonly ILicenseGuard _licenseGuard=licenseGuard??UnavailableLicenseGuard.Instance;
 /// <summary>
 /// 0 means idle and 1 means a retry is running.
 /// </summary>
 private int _inProgress;
 public bool IsActive=>Volatile.Read(ref _inProgress)!=0;
 static bool IsPending(string? status)=>status=="pending"||status=="failed"||status=="refresh_required";
 /// <summary>
 /// Retries one Feed, Stories or Highlights asset of a media_download_incomplete error: the asset
 /// is validated against the error, its URL is read again through the bridge, and it is downloaded
 /// into the profile folder. A second retry while one runs answers "busy".
 /// </summary>
 public async Task<ReelMediaRetryResult> RetryAsync(long errorId,string module,string containerPk,string mediaPk,string assetKey,CancellationToken cancellationToken)
 {
  // The busy return sits outside the try, so it cannot clear the flag held by the retry that is
  // still running.
  if(Interlocked.Exchange(ref _inProgress,1)!=0)return new("busy");
  try
  {
   ValidatedOtherMediaRetry selected;
   // Only InvalidOperationException from validation becomes "invalid". The licence demand below is
   // outside this catch, so its exceptions propagate, though the finally still clears the flag.
   try{selected=_exclusions.ValidateOtherMediaRetry(errorId,module,containerPk,mediaPk,assetKey);}
   catch(InvalidOperationException error){return new("invalid",error.Message);}
   _licenseGuard.Demand(LicensedOperation.DownloadMedia,selected.ProfilePk);
   return await RetryValidatedAsync(selected,cancellationToken);
  }
  finally{Volatile.Write(ref _inProgress,0);}
 }
 /// <summary>
 /// The retry once the error is validated and the download right for the profile holds.
 /// </summary>
 internal async Task<ReelMediaRetryResult> RetryValidatedAsync(ValidatedOtherMediaRetry selected,CancellationToken cancellationToken)
 {
  try
  {
   // A missing profile throws an exception that this method's catches do not handle, so the caller
   // receives it.
   var profile=_profiles.GetById(selected.ProfileId)??throw new InvalidOperationException("Perfil não encontrado.");
   var account=_accounts.GetActive();
   // The pattern requires a Connected status and a non-empty InstagramPk, and binds that pk as
   // accountPk.
   if(account is not{Status:InstagramAccountStatus.Connected,InstagramPk:{Length:>0}accountPk})return new("not_logged_in","Selecione uma conta conectada do Instagram.");
   // The fresh URL comes from the same kind of read that listed the asset.
   switch(selected.Module)
   {
    case "Feed":
     var media=await _bridge.ResolveMediaByShortcodeAsync(selected.Shortcode,accountPk,cancellationToken);
     // The asset is matched by position and type. A non-carousel post may fall back to the first
     // asset of the same type, but a carousel gets no fallback.
     var asset=media.Assets.FirstOrDefault(item=>item.Position==selected.Position&&item.Type==selected.MediaType)??(selected.IsCarousel?null:media.Assets.FirstOrDefault(item=>item.Type==selected.MediaType));
     if(asset is null)return Failed(selected,"Mídia não está mais disponível no Instagram.");
     _feed.RefreshAssetForRetry(selected,asset);
     break;
    case "Stories":
     var story=await _bridge.GetStoryMediaAsync(selected.MediaPk,accountPk,selected.ProfilePk,cancellationToken);
     if(story.Asset is null)return Failed(selected,"Story não está mais disponível no Instagram.");
     _stories.RefreshAssetForRetry(selected,story.Asset);
     break;
    default:
     // A null highlight title is passed as an empty string, and the item is found by media pk.
     var highlight=await _bridge.GetHighlightItemsAsync(selected.ContainerPk,selected.HighlightTitle??"",accountPk,cancellationToken);
     var item=highlight.Items.FirstOrDefault(candidate=>candidate.MediaPk==selected.MediaPk);
     if(item is null)return Failed(selected,"Item do Highlight não está mais disponível no Instagram.");
     _highlights.RefreshAssetForRetry(selected,item.Asset);
     break;
   }
   var target=selected.Module switch{"Feed"=>DownloadModule.Feed,"Stories"=>DownloadModule.Stories,_=>DownloadModule.Highlights};
   // Only the refreshed asset row is downloaded, identified by AssetRowId.
   var result=await _downloads.DownloadRetryAssetAsync(profile,target,selected.AssetRowId,cancellationToken);
   // Zero downloaded files counts as failure, and the first reported issue supplies the message.
   if(result.DownloadedFiles==0)return Failed(selected,result.Issues.FirstOrDefault()?.Message??"O download não foi concluído.");
   // The error closes only when nothing of this module is left pending for the profile.
   if(_exclusions.ListCandidates(selected.ProfileId,selected.Module).Count==0)
    _errors.AcknowledgeMediaDownloadIncomplete(selected.ProfileId,selected.Module,DateTimeOffset.UtcNow.ToString("O"));
   // This runs even when the module's error was not acknowledged.
   _profiles.ClearMediaDownloadIncompleteIfResolved(selected.ProfileId);
   return new("downloaded");
  }
  catch(InstagramProfileException error){return Failed(selected,error.Message,error.Code);}
  catch(HttpRequestException error){return Failed(selected,error.Message);}
 }
 /// <summary>
 /// The failure is recorded on the module's repository before the result is returned.
 /// </summary>
 private ReelMediaRetryResult Failed(ValidatedOtherMediaRetry selected,string message,string status="failed")
 {
  switch(selected.Module){case "Feed":_feed.RecordRetryFailure(selected,message);break;case "Stories":_stories.RecordRetryFailure(selected,message);break;default:_highlights.RecordRetryFailure(selected,message);break;}
  return new(status,message);
 }
}
