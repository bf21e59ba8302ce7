/*
 * Works out whether a fixed browser extension is present and enabled for one Chromium-style user
 * data folder. Inspect walks the profile folders and hands each one to ReadProfile. ReadProfile
 * reads the two preference files with Read, which draws on a byte budget shared across all
 * profiles. Evidence then classifies each JSON document. The per-file results merge into one
 * per-profile result, and the profile results merge into one result for the folder. Read failures
 * and odd JSON shapes come out as "unknown" or "installed" rather than as exceptions.
 */
using System.Text.Json;
using sytaRex.Core;
using sytaRex.Infrastructure.Updates;
namespace sytaRex.Infrastructure.Companion;
/// <summary>
/// Browser is "missing" only when the user data folder does not exist, and "installed" otherwise.
/// </summary>
public sealed record CompanionLocalState(string Extension,string Browser);
public static class ChromiumExtensionProbe
{
/// <summary>
/// Reads every browser profile ("Default" and "Profile N") of a user data folder within one 16 MiB
/// budget. One enabled profile makes the extension "enabled"; otherwise disabled, installed and
/// absent are reported in that order, and nothing readable gives "unknown".
/// </summary>
public static CompanionLocalState Inspect(string userDataDirectory)
{if(!Directory.Exists(userDataDirectory))return new("unknown","missing");var budget=16*1024*1024;var outcomes=new List<string>();
// Only folders named exactly "Default", or starting with "Profile ", are read, and only if either
// preference entry exists.
try{foreach(var directory in Directory.EnumerateDirectories(userDataDirectory).Where(d=>Path.GetFileName(d) is var n&&(n=="Default"||n.StartsWith("Profile ",StringComparison.Ordinal))))
if(HasStore(directory,"Preferences")||HasStore(directory,"Secure Preferences"))outcomes.Add(ReadProfile(directory,ref budget));}
catch(Exception ex)when(ex is IOException||ex is UnauthorizedAccessException){return new("unknown","installed");}
// For example, outcomes {"absent","unknown","disabled"} give "disabled", and an empty list gives
// "unknown".
var extension=new[]{"enabled","disabled","installed","absent"}.FirstOrDefault(outcomes.Contains)??"unknown";return new(extension,"installed");}
/// <summary>
/// Existence is judged by whether GetAttributes throws a not-found exception; any other exception,
/// such as access denied, reaches the caller.
/// </summary>
private static bool HasStore(string directory,string name)
{try{File.GetAttributes(Path.Combine(directory,name));return true;}catch(FileNotFoundException){return false;}catch(DirectoryNotFoundException){return false;}}
/// <summary>
/// Missing files are dropped. With no evidence left the result is "unknown"; if every file says
/// "absent" the result is "absent"; a single distinct other value wins. Conflicts become
/// "installed" when any side proves enabled, disabled or installed. For example, "enabled" plus
/// "disabled" gives "installed", while "unknown" plus "absent" gives "unknown".
/// </summary>
private static string ReadProfile(string directory,ref int budget)
{try{UpdateStaging.EnsureNoLinks(directory);using var primary=Read(Path.Combine(directory,"Preferences"),ref budget);using var secure=Read(Path.Combine(directory,"Secure Preferences"),ref budget);var outcomes=new[]{Evidence(primary),Evidence(secure)}.Where(s=>s!="missing").ToArray();
if(outcomes.Length==0)return "unknown";var proven=outcomes.Where(s=>s!="absent").Distinct().ToArray();
if(proven.Length==0)return "absent";
if(proven.Length==1)return proven[0];return proven.Any(s=>s=="enabled"||s=="disabled"||s=="installed")?"installed":"unknown";}
catch(Exception ex)when(ex is IOException||ex is UnauthorizedAccessException||ex is JsonException||ex is UpdateSecurityException){return "unknown";}}
/// <summary>
/// Returns null only when the file or its folder is not found. Size faults are thrown as
/// JsonException so that ReadProfile maps them to "unknown".
/// </summary>
private static JsonDocument? Read(string path,ref int budget){UpdateStaging.EnsureNoLinks(path);try{using var stream=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read|FileShare.Write|FileShare.Delete);
// Each file must be 1 byte to 4 MiB and must fit within what remains of the shared budget.
if(stream.Length is <=0 or >4*1024*1024||stream.Length>budget)throw new JsonException();
var bytes=new byte[(int)stream.Length];budget-=bytes.Length;stream.ReadExactly(bytes);
// A byte left after the exact read means the file grew while being read, so the content is
// rejected.
if(stream.ReadByte()!=-1)throw new JsonException();
return JsonDocument.Parse(bytes,new JsonDocumentOptions{MaxDepth=64});}catch(FileNotFoundException){return null;}catch(DirectoryNotFoundException){return null;}}
/// <summary>
/// Returns true only when parent is an object and key names an object value.
/// </summary>
private static bool Object(JsonElement parent,string key,out JsonElement value){value=default;return parent.ValueKind==JsonValueKind.Object&&parent.TryGetProperty(key,out value)&&value.ValueKind==JsonValueKind.Object;}
/// <summary>
/// The path extensions.settings.&lt;extension id&gt; is walked; a missing step gives "absent" and a
/// non-object step gives "unknown".
/// </summary>
private static string Evidence(JsonDocument? document)
{if(document is null)return "missing";var root=document.RootElement;
if(root.ValueKind!=JsonValueKind.Object)return "unknown";
if(!root.TryGetProperty("extensions",out var extensions))return "absent";
if(extensions.ValueKind!=JsonValueKind.Object)return "unknown";
if(!extensions.TryGetProperty("settings",out var settings))return "absent";
if(settings.ValueKind!=JsonValueKind.Object)return "unknown";
if(!settings.TryGetProperty("igmogdinbgcampgkhcgofmfnlfnclemn",out var settingsValue))return "absent";
if(settingsValue.ValueKind!=JsonValueKind.Object)return "unknown";
bool storedState=settingsValue.TryGetProperty("state",out var state);
// A state of 2 counts as "absent". Any block key whose value is neither false nor integer 0 gives
// "installed": for example "blacklist": true does, while "blocklist_state": 0 falls through.
if(storedState&&state.ValueKind==JsonValueKind.Number&&state.TryGetInt32(out int topState)&&topState==2)return "absent";foreach(var key in new[]{"blacklist","blacklist_state","blocklist_state","external_uninstall"})if(settingsValue.TryGetProperty(key,out var globalBlock)&&globalBlock.ValueKind!=JsonValueKind.False&&(globalBlock.ValueKind!=JsonValueKind.Number||!globalBlock.TryGetInt32(out int globalState)||globalState!=0))return "installed";
// A non-empty integer array, or a non-zero integer, means "disabled". An empty array or 0
// continues on. Non-integer items, or any other value kind, give "installed".
if(settingsValue.TryGetProperty("disable_reasons",out var reasons))
  {
  if(reasons.ValueKind==JsonValueKind.Array)
    {
    if(reasons.EnumerateArray().Any(r=>r.ValueKind!=JsonValueKind.Number||!r.TryGetInt32(out _)))return "installed";
    if(reasons.GetArrayLength()>0)return "disabled";
    }else if(reasons.ValueKind==JsonValueKind.Number&&reasons.TryGetInt32(out int reasonFlags))
   {
    if(reasonFlags!=0)return "disabled";
   }
  else return "installed";
  }
// A state of 0 means disabled even when no disable reasons are recorded.
if(storedState&&state.ValueKind==JsonValueKind.Number&&state.TryGetInt32(out var activationState)&&activationState==0)return "disabled";
// manifest.version must parse with Version.TryParse, so "1.2.3" passes and "1.2-beta" yields
// "unknown".
if(!Object(settingsValue,"manifest",out var manifest)||!manifest.TryGetProperty("version",out var version)||version.ValueKind!=JsonValueKind.String||!Version.TryParse(version.GetString(),out _))return "unknown";
// A stored state other than integer 1 gives "installed"; when no state is stored, "enabled"
// follows.
if(storedState&&!(state.ValueKind==JsonValueKind.Number&&state.TryGetInt32(out int foundState)&&foundState==1))return "installed";
return "enabled";}
}
public sealed record CompanionBrowser(string Id,string Name,string Executable);
