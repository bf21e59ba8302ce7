/*
 * Contract for caching a profile's avatar from a URL, returning an AvatarCacheResult; cancellable.
 */
using sytaRex.Core;

namespace sytaRex.Application;

public interface IAvatarCacheService {Task<AvatarCacheResult> CacheAsync(Profile profile,string avatarUrl,CancellationToken cancellationToken=default);}
