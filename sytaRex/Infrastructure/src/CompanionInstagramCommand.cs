/*
 * Checks Instagram links and turns them into a command. The result is either one profile, feed,
 * reels, stories, highlights or highlight target, or a list of separate post, reel, story and
 * highlight-item imports. Any link that fails a check makes the whole parse return null.
 */
using System.Text.RegularExpressions;
using sytaRex.Application;

namespace sytaRex.Infrastructure;

public sealed record CompanionInstagramCommand(string Action,string? Username,string? HighlightId,IReadOnlyList<UnifiedImportRequestItem> Items)
{
    /// <summary>
    /// First path segments that can never be taken as usernames.
    /// </summary>
    static readonly HashSet<string> ReservedProfilePaths=new(["p","reel","reels","stories","highlights","explore","accounts","direct","about","api","challenge","developer","legal","privacy","web"],StringComparer.OrdinalIgnoreCase);
    public static CompanionInstagramCommand? Parse(string action,IReadOnlyList<string> urls)
    {
        static bool Profile(string value)=>Regex.IsMatch(value,@"\A[A-Za-z0-9._]{1,30}\z")&&value is not"."and not".."&&!ReservedProfilePaths.Contains(value);
        static bool Id(string value)=>Regex.IsMatch(value,@"\A[0-9]{1,32}\z");
        static bool Shortcode(string value)=>Regex.IsMatch(value,@"\A[A-Za-z0-9_-]{1,32}\z");
        // Every action other than "items" takes exactly one URL, and an empty list is always
        // rejected.
        if(urls.Count==0||action!="items"&&urls.Count!=1)return null;
        // seen holds canonical URLs so a repeated link is added once. Each item gets its own batch
        // id, and a highlight item also needs a "?story_media_id=" query holding only digits.
        var items=new List<UnifiedImportRequestItem>();var seen=new HashSet<string>(StringComparer.Ordinal);
        foreach(var text in urls)
        {
            if(text.Length>250||!Uri.TryCreate(text,UriKind.Absolute,out var uri)||uri.Scheme!=Uri.UriSchemeHttps||uri.Host!="www.instagram.com"||!uri.IsDefaultPort||uri.UserInfo.Length>0||uri.Fragment.Length>0||text.Contains('%')||text.Contains('\\')||text.Any(char.IsWhiteSpace))return null;
            // Empty segments are dropped, so a trailing slash is accepted, but a doubled slash is
            // rejected.
            var parts=uri.AbsolutePath.Split('/',StringSplitOptions.RemoveEmptyEntries);if(uri.AbsolutePath.Contains("//",StringComparison.Ordinal))return null;
            if(action!="items"){
                if(uri.Query.Length>0)return null;
                if(action is"profile"or"feed"or"reels"or"stories"or"highlights"&&parts is[{} p]&&Profile(p))return new(action,InstagramUsernameInput.Normalize(p),null,[]);
                // Also accepts /stories/{user}/ with an optional numeric story id, which is
                // discarded.
                if(action=="stories"&&parts is["stories",{} q,..var rest]&&(rest.Length==0||rest is[{ } id]&&Id(id))&&Profile(q))return new(action,InstagramUsernameInput.Normalize(q),null,[]);
                if(action=="highlight"&&parts is["stories","highlights",{} h]&&Id(h))return new(action,null,h,[]);
                return null;
            }
            {var batch=Guid.NewGuid().ToString("N");UnifiedImportRequestItem? item=parts switch{
                ["p",{} v]when Shortcode(v)&&uri.Query.Length==0=>new(batch,"POST",null,v,null,null,$"https://www.instagram.com/p/{v}/",null,null),
                ["reel",{} v]when Shortcode(v)&&uri.Query.Length==0=>new(batch,"REEL",null,v,null,null,$"https://www.instagram.com/reel/{v}/",null,null),
                ["stories",{} profile,{} id]when Profile(profile)&&Id(id)&&uri.Query.Length==0=>new(batch,"STORY",profile,null,id,null,$"https://www.instagram.com/stories/{profile}/{id}/",null,null),
                ["stories","highlights",{} id]when Id(id)&&uri.Query.StartsWith("?story_media_id=",StringComparison.Ordinal)&&Id(uri.Query[16..])=>new(batch,"HIGHLIGHT",null,null,uri.Query[16..],id,$"https://www.instagram.com/stories/highlights/{id}/{uri.Query}",null,null),
                _=>null};if(item is null)return null;if(seen.Add(item.CanonicalUrl))items.Add(item);}
        }
        return new("items",null,null,items);
    }
}
