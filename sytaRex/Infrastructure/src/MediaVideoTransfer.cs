/*
 * Downloads a video or file either through a caller-supplied progressive writer or through
 * SecureDashTransfer plus a muxer, with a fallback from one to the other. DownloadAsync tracks the
 * count of active transfers and reports performance when an observer is given. DownloadCoreAsync
 * sends unusable plans straight to the progressive path. Otherwise it runs Validated on the thread
 * pool, which starts with DASH or progressive according to plan.PreferDash and switches to the
 * other on a recoverable error. For .mp4 targets the progressive writer receives a validator
 * callback. Attempt wraps each method with begin, success and failure reports to the observer.
 */
using sytaRex.Application;
using System.Net;

namespace sytaRex.Infrastructure;

/// <summary>
/// Seleciona a mídia progressiva validada ou, com evidência estrutural, o adaptativo HTTPS protegido.
/// </summary>
internal sealed class MediaVideoTransfer(IMediaVideoMuxer muxer,HttpClient dashHttpClient,Func<string,MediaVideoTrack,bool,CancellationToken,Task>? progressiveVideoValidator=null)
{
 /// <summary>
 /// The DASH transfer is built only when a DASH attempt first needs it, and is then reused by this
 /// instance.
 /// </summary>
 private readonly Lazy<SecureDashTransfer> _dash=new(()=>new(dashHttpClient,8589934592L));
 /// <summary>
 /// The validator is the injected one, or else the muxer's own method if it is an
 /// FfmpegMediaVideoMuxer, or else a new FfmpegMediaVideoMuxer's method.
 /// </summary>
 private readonly Lazy<Func<string,MediaVideoTrack,bool,CancellationToken,Task>> _validate=new(()=>progressiveVideoValidator??(muxer as FfmpegMediaVideoMuxer??new FfmpegMediaVideoMuxer()).ValidateProgressiveAsync);
 internal delegate Task<long> WriteProgressive(string url,string path,bool overwrite,CancellationToken token,ValidatePart? validate);
 internal delegate Task ValidatePart(string path,long size,long? expectedSize,CancellationToken token);
 /// <summary>
 /// The active count is incremented before the measurement is created, so the measurement sees a
 /// count that includes this transfer. The finally block decrements it even on failure, then hands
 /// one diagnostic to both observers.
 /// </summary>
 public async Task<long> DownloadAsync(string url,MediaVideoPlan plan,string finalPath,bool overwrite,CancellationToken token,WriteProgressive progressive,VideoDownloadObservation? observation=null,FileDownloadObservation? file=null,MediaVideoSources? sources=null)
 { var active=Interlocked.Increment(ref DownloadPerformanceMeasurement.ActiveTransfers);var performance=observation!=null||file!=null?new DownloadPerformanceMeasurement(active):null;try{return await DownloadCoreAsync(url,plan,finalPath,overwrite,token,progressive,observation,performance,sources).ConfigureAwait(false);}finally{Interlocked.Decrement(ref DownloadPerformanceMeasurement.ActiveTransfers);if(performance!=null){var diagnostic=performance.Finish();observation?.Performance(diagnostic);file?.Performance(diagnostic);}} }
 private async Task<long> DownloadCoreAsync(string url,MediaVideoPlan? plan,string finalPath,bool overwrite,CancellationToken token,WriteProgressive progressive,VideoDownloadObservation? observation,DownloadPerformanceMeasurement? performance,MediaVideoSources? sources)
 {
  // Only an .mp4 extension marks the target as video, and only video targets get the validation
  // callback.
  token.ThrowIfCancellationRequested();bool isVideo=string.Equals(Path.GetExtension(finalPath),".mp4",StringComparison.OrdinalIgnoreCase);
  // At most the first 16 progressive sources are considered, with null entries dropped.
  var options=sources?.Progressive?.Take(16).Where(static source=>source!=null).ToArray()??[];
  // This parses as sources?.HasAudio ?? (plan?.AudioRequired == true), so without sources it uses
  // the plan, and it is false with neither.
  bool expectAudio=sources?.HasAudio??plan?.AudioRequired==true;
  async Task<long> Direct(string candidate)
  {
   // Metadata is matched by URL identity, and when nothing matches the validator is given a null
   // track.
   var metadata=options.FirstOrDefault(source=>SameUrl(source.Url,candidate));
   try
   {
    // Checks run in order: mismatch with the expected size, then size zero or less, then the
    // validator delegate. Validation time is added, not replaced, because Direct may run twice for
    // one download.
    return await progressive(candidate,finalPath,overwrite,token,isVideo?async(path,size,expectedSize,_)=>{var started=performance==null?0L:System.Diagnostics.Stopwatch.GetTimestamp();var result="success";try{if(expectedSize.HasValue&&size!=expectedSize.Value)throw new ProgressiveVideoValidationException("length_mismatch");if(size<=0)throw new ProgressiveVideoValidationException("invalid");var validation=_validate.Value(path,metadata==null?null!:new MediaVideoTrack(metadata.Url,metadata.Width,metadata.Height,0,0,metadata.Codec??"",0),expectAudio,token);await validation.ConfigureAwait(false);}catch(ProgressiveVideoValidationException error){result=error.Code;throw;}catch(OperationCanceledException)when(token.IsCancellationRequested){result="cancelled";throw;}catch{result="invalid";throw;}finally{if(performance!=null){performance.ProgressiveValidationMs=(performance.ProgressiveValidationMs??0)+DownloadPerformanceMeasurement.Elapsed(started);performance.ProgressiveValidationResult=result;}}}:null).ConfigureAwait(false);
   }
   catch(HttpIOException error)when(isVideo&&error.HttpRequestError==HttpRequestError.ResponseEnded&&!token.IsCancellationRequested)
   {
    // A response that ends early on a video is reported as a length mismatch, so it takes the same
    // recovery path as a failed size check.
    if(performance!=null)performance.ProgressiveValidationResult="length_mismatch";
    throw new ProgressiveVideoValidationException("length_mismatch",error);
   }
   catch(ProgressiveVideoValidationException error)
   {
    if(performance!=null)performance.ProgressiveValidationResult=error.Code;
    throw;
   }
  }
  Task<long> Progressive()
  {
   // After a validation failure other than runtime_unavailable, one alternate source is tried. It
   // must be an allowed URL, differ from the original and from the plan's video and audio tracks,
   // and the original URL must itself be allowed. ProgressiveMs excludes validation time and is
   // clamped at zero.
   async Task<long> Run(){var started=performance==null?0L:System.Diagnostics.Stopwatch.GetTimestamp();try{long size;try{size=await Direct(url).ConfigureAwait(false);}catch(ProgressiveVideoValidationException error)when(!token.IsCancellationRequested&&error.Code!="runtime_unavailable"){var alternate=options.FirstOrDefault(source=>SecureDashTransfer.IsAllowedUrl(source.Url)&&!SameUrl(source.Url,url)&&(plan==null||!SameUrl(source.Url,plan.Video.Url)&&(plan.Audio==null||!SameUrl(source.Url,plan.Audio.Url))));if(alternate==null||!SecureDashTransfer.IsAllowedUrl(url))throw;size=await Direct(alternate.Url).ConfigureAwait(false);if(performance!=null)performance.ProgressiveValidationResult="recovered";}if(performance!=null)performance.ProgressiveBytes=size;return size;}finally{if(performance!=null)performance.ProgressiveMs=Math.Max(0,DownloadPerformanceMeasurement.Elapsed(started)-(performance.ProgressiveValidationMs??0));}}
   return Attempt("progressive",Run,observation);
  }
  async Task<long> Validated()
  {
   token.ThrowIfCancellationRequested();
   // Reaching here means the check in DownloadCoreAsync passed, so plan is not null. A muxer that
   // is unavailable or cannot handle the plan leaves progressive as the only route.
   if(!muxer.IsAvailable||!muxer.CanMux(plan)){observation?.Unavailable("runtime_unavailable_or_incompatible");return await Progressive().ConfigureAwait(false);}
   observation?.Available();
   // This set is shared with the DASH transfer. If the progressive URL cannot be parsed, its raw
   // string serves as its identity.
   var visited=new HashSet<string>(StringComparer.Ordinal);
   var identity=Uri.TryCreate(url,UriKind.Absolute,out var observed)?SecureDashTransfer.Identity(observed):url;
   if(plan.PreferDash)
   {
    // If DASH fails recoverably and the progressive identity is already in visited, the DASH error
    // is rethrown instead of falling back.
    try{return await Attempt("dash",()=>_dash.Value.DownloadAsync(plan,muxer,finalPath,overwrite,token,visited,performance),observation,muxer is FfmpegMediaVideoMuxer?plan:null).ConfigureAwait(false);}catch(Exception error)when(!token.IsCancellationRequested&&Recoverable(error)){if(!visited.Add(identity))throw;observation?.FallbackTo("dash_to_progressive",error);return await Progressive().ConfigureAwait(false);}
   }
   // The progressive identity is added before the attempt, so a later DASH fallback receives it in
   // visited.
   try{visited.Add(identity);return await Progressive().ConfigureAwait(false);}catch(Exception error)when(!token.IsCancellationRequested&&Recoverable(error)){observation?.FallbackTo("progressive_to_dash",error);return await Attempt("dash",()=>_dash.Value.DownloadAsync(plan!,muxer,finalPath,overwrite,token,visited,performance),observation,muxer is FfmpegMediaVideoMuxer?plan:null).ConfigureAwait(false);}
  }
  // Progressive alone is used when the plan is missing or invalid, when any URL is not allowed, or
  // when the progressive URL equals the video or audio track URL.
  if(plan==null||!VideoSourceSelection.IsValidPlan(plan)||!SecureDashTransfer.IsAllowedUrl(url)||!SecureDashTransfer.IsAllowedUrl(plan.Video.Url)||(plan.Audio!=null&&!SecureDashTransfer.IsAllowedUrl(plan.Audio.Url))||SameUrl(url,plan.Video.Url)||(plan.Audio!=null&&SameUrl(url,plan.Audio.Url)))
  {observation?.Unavailable("metadata_missing_invalid_or_unusable");return await Progressive().ConfigureAwait(false);}
  // Passing the token to Task.Run means a token already cancelled yields a cancelled task and
  // Validated never starts.
  return await Task.Run(Validated,token).ConfigureAwait(false);
 }
 /// <summary>
 /// The validated plan goes to the success report only for DASH with an FfmpegMediaVideoMuxer.
 /// Failures are reported and then rethrown unchanged.
 /// </summary>
 private static async Task<long> Attempt(string method,Func<Task<long>> transfer,VideoDownloadObservation? observation,MediaVideoPlan? validatedPlan=null)
 { observation?.BeginMethod(method);try{var bytes=await transfer().ConfigureAwait(false);observation?.MethodSucceeded(method,bytes,validatedPlan);return bytes;}catch(Exception error){observation?.MethodFailed(method,error);throw;} }
 /// <summary>
 /// A URL that does not parse never matches, even against an identical string.
 /// </summary>
 private static bool SameUrl(string left,string right)=>Uri.TryCreate(left,UriKind.Absolute,out var a)&&Uri.TryCreate(right,UriKind.Absolute,out var b)&&SecureDashTransfer.Identity(a)==SecureDashTransfer.Identity(b);
 /// <summary>
 /// A 4xx response is not recoverable, and neither is a validation failure coded
 /// runtime_unavailable.
 /// </summary>
 private static bool Recoverable(Exception error)=>error is DashMuxFailureException or HttpRequestException { StatusCode: null or HttpStatusCode.InternalServerError or HttpStatusCode.BadGateway or HttpStatusCode.ServiceUnavailable or HttpStatusCode.GatewayTimeout } or ProgressiveVideoValidationException { Code: not "runtime_unavailable" };
}

/// <summary>
/// The message is empty, and the outcome is carried in Code.
/// </summary>
internal sealed class ProgressiveVideoValidationException(string code,Exception? innerException=null):IOException(string.Empty,innerException)
{internal string Code{get;}=code;}
