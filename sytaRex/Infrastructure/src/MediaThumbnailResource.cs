using System.IO;

namespace sytaRex.Infrastructure;

public static class MediaThumbnailResource
{
    public const string RequestPrefix = "/__media-thumbnail/";
    public static string BuildUri(string thumbnailKey)
    { ValidateKey(thumbnailKey); return "https://app.local/__media-thumbnail/" + thumbnailKey + ".jpg"; }
    public static bool TryResolve(string requestUri,string cacheDirectory,out string path)
    {
        path=string.Empty;
        if(!Uri.TryCreate(requestUri,UriKind.Absolute,out Uri? uri)||!string.Equals(uri.Scheme,Uri.UriSchemeHttps,StringComparison.OrdinalIgnoreCase)||!string.Equals(uri.Host,"app.local",StringComparison.OrdinalIgnoreCase)||!uri.AbsolutePath.StartsWith(RequestPrefix,StringComparison.Ordinal))return false;
        // The name is unescaped before the key is checked, so percent-encoded characters are
        // judged in their decoded form.
        var name=Uri.UnescapeDataString(uri.AbsolutePath[RequestPrefix.Length..]);
        if(!name.EndsWith(".jpg",StringComparison.OrdinalIgnoreCase))return false;
        // name[..^4] drops the ".jpg" suffix, and a rejected key becomes a false result instead of
        // an exception.
        var key=name[..^4];try{ValidateKey(key);}catch(ArgumentException){return false;}
        var root=Path.GetFullPath(cacheDirectory);var candidate=Path.GetFullPath(Path.Combine(root,key+".jpg"));
        // The trailing separator keeps a sibling folder such as "cache2" from passing as inside
        // "cache".
        var rootPrefix=root.TrimEnd(Path.DirectorySeparatorChar)+Path.DirectorySeparatorChar;
        if(!candidate.StartsWith(rootPrefix,StringComparison.OrdinalIgnoreCase))return false;
        path=candidate;return true;
    }
    /// <summary>
    /// On false the out stream stays Stream.Null, and on true the caller owns the opened
    /// FileStream.
    /// </summary>
    public static bool TryOpenRead(string requestUri,string cacheDirectory,out Stream stream)
    { stream=Stream.Null; return TryResolve(requestUri,cacheDirectory,out var path)&&File.Exists(path)&&((stream=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read))!=null); }
    /// <summary>
    /// Uppercase hex letters are rejected, as is any length other than 64.
    /// </summary>
    private static void ValidateKey(string thumbnailKey)
    { if(thumbnailKey.Length!=64||thumbnailKey.Any(character=>!((character is>='0'and<='9')||(character is>='a'and<='f')))) throw new ArgumentException("Chave de miniatura inválida.",nameof(thumbnailKey)); }
}
