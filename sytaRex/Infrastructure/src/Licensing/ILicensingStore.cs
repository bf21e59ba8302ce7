/*
 * Keeps an installation id and a licensing state in two files, each encrypted through
 * ILicensingDataProtector. The default protector is Windows DPAPI in current-user scope. The
 * entropy binds the id file to the fingerprint and the state file to the fingerprint plus the
 * installation id. Every ProtectedLicensingStore method serialises on one lock object. All writes
 * go to a uniquely named temporary file that is flushed to disk and then moved into place.
 */
using sytaRex.Application;
namespace sytaRex.Infrastructure.Licensing;
public interface ILicensingStore
{ string GetOrCreateInstallationId(string fingerprint);
  LicensingLocalState? Read(DeviceIdentity device);
  void Write(DeviceIdentity device, LicensingLocalState state);
  /// <summary>
  /// Implementations that do not override this default always throw IOException.
  /// </summary>
  string RecoverInstallationId(string fingerprint) => throw new IOException("installation_recovery_unavailable");
}
/// <summary>
/// Both methods throw PlatformNotSupportedException on any operating system other than Windows.
/// </summary>
public sealed class CurrentUserLicensingDataProtector:ILicensingDataProtector
{public byte[] Protect(byte[] value,byte[] entropy){if(!OperatingSystem.IsWindows())throw new PlatformNotSupportedException();return System.Security.Cryptography.ProtectedData.Protect(value,entropy,System.Security.Cryptography.DataProtectionScope.CurrentUser);}public byte[] Unprotect(byte[] value,byte[] entropy){if(!OperatingSystem.IsWindows())throw new PlatformNotSupportedException();return System.Security.Cryptography.ProtectedData.Unprotect(value,entropy,System.Security.Cryptography.DataProtectionScope.CurrentUser);}}
public sealed class ProtectedLicensingStore:ILicensingStore
{private readonly Func<string> _directory;private readonly ILicensingDataProtector _protector;private readonly object _sync=new();private const int MaxBytes=128*1024;
/// <summary>
/// The directory delegate is called on every operation, not once at construction.
/// </summary>
public ProtectedLicensingStore(Func<string>? storageDirectory=null,ILicensingDataProtector? protector=null){_directory=storageDirectory??(()=>Path.Combine(AppPaths.DataDirectory,"licensing"));_protector=protector??new CurrentUserLicensingDataProtector();}
/// <summary>
/// A stored id must be 64 ASCII hex characters or a CryptographicException follows. A new id is 32
/// random bytes as lowercase hex, written without overwrite, so a file appearing meanwhile makes
/// the move throw.
/// </summary>
public string GetOrCreateInstallationId(string fingerprint){lock(_sync){string path=Path.Combine(_directory(),"installation.bin");var entropy=Entropy("installation",fingerprint);if(File.Exists(path)){string id=System.Text.Encoding.UTF8.GetString(ReadProtected(path,entropy));if(id.Length!=64||!id.All(char.IsAsciiHexDigit))throw new System.Security.Cryptography.CryptographicException("installation_invalid");return id;}string generated=Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();WriteProtected(path,System.Text.Encoding.UTF8.GetBytes(generated),entropy,false);return generated;}}
/// <summary>
/// Returns null only when no state file exists. Decrypted JSON with a version other than 1, or for
/// another device, throws.
/// </summary>
public LicensingLocalState? Read(DeviceIdentity device)
{lock(_sync){string path=Path.Combine(_directory(),"authorization.bin");if(!File.Exists(path))return null;byte[] plaintext=ReadProtected(path,Entropy("state",device.Fingerprint+"\0"+device.InstallationId));var state=System.Text.Json.JsonSerializer.Deserialize<LicensingLocalState>(plaintext);if(state is null||state.Version!=1||state.Device!=device)throw new System.Security.Cryptography.CryptographicException("storage_invalid");return state;}}
/// <summary>
/// Copies both existing files into a new recovery-&lt;guid&gt; folder, then writes a fresh
/// version-1 state for a new id. Only after that does it overwrite installation.bin with the new
/// id.
/// </summary>
public string RecoverInstallationId(string fingerprint){lock(_sync){string directory=_directory();Directory.CreateDirectory(directory);string backupDirectory=Path.Combine(directory,"recovery-"+Guid.NewGuid().ToString("N"));Directory.CreateDirectory(backupDirectory);foreach(string name in new[]{"installation.bin","authorization.bin"}){string path=Path.Combine(directory,name);if(File.Exists(path))File.Copy(path,Path.Combine(backupDirectory,name),false);}string generated=Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();var generatedDevice=new DeviceIdentity(fingerprint,generated);Write(generatedDevice,new LicensingLocalState(1,generatedDevice,null,null,null,default,default,true,default,null,null,null,null));WriteProtected(Path.Combine(directory,"installation.bin"),System.Text.Encoding.UTF8.GetBytes(generated),Entropy("installation",fingerprint),true);return generated;}}
/// <summary>
/// The state must carry version 1 and the same device it is written under; it replaces any earlier
/// file.
/// </summary>
public void Write(DeviceIdentity device,LicensingLocalState state)
{lock(_sync){if(state.Device!=device||state.Version!=1)throw new System.Security.Cryptography.CryptographicException("storage_invalid");WriteProtected(Path.Combine(_directory(),"authorization.bin"),System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(state),Entropy("state",device.Fingerprint+"\0"+device.InstallationId),true);}}
/// <summary>
/// The entropy is the SHA-256 of NUL-separated labels, the purpose and the identity, for example
/// "installation" plus the fingerprint.
/// </summary>
private static byte[] Entropy(string purpose,string identity)=>System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("iCC\0licensing\0v1\0"+purpose+"\0"+identity));
/// <summary>
/// Empty files and files over MaxBytes are rejected before decryption.
/// </summary>
private byte[] ReadProtected(string path,byte[] entropy){using var stream=new FileStream(path,FileMode.Open,FileAccess.Read,FileShare.Read);long length=stream.Length;if(length<=0||length>MaxBytes)throw new System.Security.Cryptography.CryptographicException("storage_invalid");byte[] protectedData=new byte[(int)stream.Length];stream.ReadExactly(protectedData);return _protector.Unprotect(protectedData,entropy);}
/// <summary>
/// The caller's plaintext buffer is zeroed even when Protect throws. The finally block removes the
/// temporary file if the move did not consume it.
/// </summary>
private void WriteProtected(string path,byte[] plaintext,byte[] entropy,bool overwrite){byte[] protectedData;try{protectedData=_protector.Protect(plaintext,entropy);}finally{System.Security.Cryptography.CryptographicOperations.ZeroMemory(plaintext);}if(protectedData.Length<=0||protectedData.Length>MaxBytes)throw new System.Security.Cryptography.CryptographicException("storage_invalid");Directory.CreateDirectory(Path.GetDirectoryName(path)!);string temporary=path+"."+Guid.NewGuid().ToString("N")+".tmp";try{using(var stream=new FileStream(temporary,FileMode.CreateNew,FileAccess.Write,FileShare.None)){stream.Write(protectedData);stream.Flush(true);}File.Move(temporary,path,overwrite);}finally{if(File.Exists(temporary))File.Delete(temporary);}}}
