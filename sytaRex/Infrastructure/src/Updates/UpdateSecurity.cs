/*
 * Defines the desktop updater's state and manifest records, an exception that carries a short
 * failure code, and a lease that copies or reopens an updater program folder while holding Windows
 * handles on it. Copy first checks that the stage folder sits directly under the cache folder. It
 * then pins every ancestor directory of both trees and walks the source depth-first, hashing each
 * file before and after copying and keeping each copy open. OpenCopied reopens an earlier runner
 * folder the same way, without hashing. Every handle goes into one list, and any failure disposes
 * the partial lease before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace sytaRex.Infrastructure.Updates;

/// <summary>
/// The desktop update's state; the page shows the name with its first letter lowered.
/// </summary>
public enum UpdateState { Disabled, Idle, Checking, UpToDate, Available, Downloading, Ready, Cancelled, Error, Rejected }

public sealed record UpdateSnapshot(UpdateState State, string Code, string? Version = null, long Bytes = 0, long? Total = null, string? Notes = null);
public sealed record UpdateManifest(
 int ProtocolVersion,string Product,string Channel,string Version,string ReleaseId,string CommitSha,string Platform,DateTimeOffset PublishedAt,
 long InstallerSize,string InstallerSha256,Uri InstallerUrl,string ReleaseNotes,string MinimumWindowsVersion,int MinimumUpdaterProtocol,string KeyId);
/// <summary>
/// The code string is also the exception message. Operation and NativeHResult are optional extra
/// context.
/// </summary>
public sealed class UpdateSecurityException(string code,string? operation=null,int? nativeHResult=null):Exception(code){public string Code=>code;public string? Operation=>operation;public int? NativeHResult=>nativeHResult;}

/// <summary>
/// Deep snapshot of the updater program in a run-specific stage directory. Refuses links and reparse
/// ancestors, copies regular files, then keeps every copied file open until the lease is disposed.
/// </summary>
public sealed class UpdateRunnerLease : IDisposable
{
    /// <summary>
    /// Holds directory and file handles in the order they were opened, so Dispose can release them
    /// newest first.
    /// </summary>
    private readonly List<IDisposable> _handles = [];
    /// <summary>
    /// Full paths of the files held open, compared case-insensitively. The lookup after the walk
    /// uses it to confirm the updater executable was captured.
    /// </summary>
    private readonly HashSet<string> _lockedPaths = new(StringComparer.OrdinalIgnoreCase);
    public string ExecutablePath { get; private set; } = "";

    private UpdateRunnerLease() { }

    public static UpdateRunnerLease Copy(string sourceDirectory, string stage, string? cacheDirectory = null)
    {
        ValidateStage(stage, cacheDirectory);
        var lease = new UpdateRunnerLease();
        try
        {
            // Pins the whole chain of parents for both trees, so no directory above the copy can
            // be swapped for a link while the lease lives.
            lease.PinAncestors(stage); lease.PinAncestors(sourceDirectory);
            // The "N" format gives 32 hex digits, the shape OpenCopied later accepts after
            // "runner-".
            var destination = Path.Combine(stage, "runner-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(destination); lease.PinDirectory(destination);
            var stack = new Stack<(string Source,string Target)>(); stack.Push((sourceDirectory,destination));
            var files = 0; long total = 0;
            while (stack.TryPop(out var item))
            {
                foreach (var child in Directory.EnumerateDirectories(item.Source))
                {
                    // The source child is pinned before anything is created, so a junction inside
                    // the source aborts the copy.
                    lease.PinDirectory(child);
                    var target = Path.Combine(item.Target, Path.GetFileName(child)); Directory.CreateDirectory(target); lease.PinDirectory(target);
                    stack.Push((child,target));
                }
                foreach (var file in Directory.EnumerateFiles(item.Source))
                {
                    // The 1501st file across the whole tree throws.
                    if (++files > 1500) throw new UpdateSecurityException("helper_invalid");
                    // The running total is checked before the copy. If 1 GiB (1,073,741,824 bytes)
                    // is already used, a further nonempty file throws without being written.
                    using var input = UpdateStaging.OpenRead(file); total += input.Length; if (total > 1L << 30) throw new UpdateSecurityException("helper_invalid");
                    // Hashing reads to the end, so the position is reset so that CopyTo copies the
                    // whole file.
                    var expected = SHA256.HashData(input); input.Position = 0;
                    var target = Path.Combine(item.Target, Path.GetFileName(file));
                    // CreateNew fails if the target already exists. Flush(true) writes to disk
                    // before the copy is reopened for checking.
                    using (var output = new FileStream(target, FileMode.CreateNew, FileAccess.Write, FileShare.None)) { input.CopyTo(output); output.Flush(true); }
                    // Keep a handle on each copied file and verify the opened file once more.
                    var holder = UpdateStaging.OpenRead(target); lease._handles.Add(holder); lease._lockedPaths.Add(Path.GetFullPath(target));
                    // The hash is taken from the handle that stays open, so the bytes checked are
                    // the ones the lease keeps locked.
                    if (!CryptographicOperations.FixedTimeEquals(expected,SHA256.HashData(holder))) throw new UpdateSecurityException("helper_invalid");
                }
            }
            lease.ExecutablePath = Path.Combine(destination,"sytaRex.Updater.exe");
            // The executable must sit at the top of the runner folder, not in a subfolder.
            if(!lease._lockedPaths.Contains(lease.ExecutablePath))throw new UpdateSecurityException("helper_missing");
            return lease;
        }
        catch { lease.Dispose(); throw; }
    }

    /// <summary>Open a runner-* snapshot created by an earlier run.</summary>
    public static UpdateRunnerLease OpenCopied(string runner, string? cacheDirectory = null)
    {
        // The trailing separator is trimmed so GetFileName returns the folder name. name[7..]
        // skips the seven characters of "runner-".
        var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(runner)); var name = Path.GetFileName(root);
        if (!name.StartsWith("runner-", StringComparison.Ordinal) || !Guid.TryParseExact(name[7..], "N", out _)) throw new UpdateSecurityException("unsafe_staging");
        // The runner's parent must itself pass the stage rules.
        ValidateStage(Path.GetDirectoryName(root)!, cacheDirectory);
        var lease = new UpdateRunnerLease();
        try
        {
            // PinAncestors also pins the root itself, because its loop starts at the given path.
            lease.PinAncestors(root);
            var stack = new Stack<string>(); stack.Push(root); var files = 0;
            // Unlike Copy, this walk only pins, counts and holds files; it does not hash them or
            // cap their total size.
            while (stack.TryPop(out var current)) { foreach(var directory in Directory.EnumerateDirectories(current)) { lease.PinDirectory(directory); stack.Push(directory); } foreach(var file in Directory.EnumerateFiles(current)){ if(++files>1500)throw new UpdateSecurityException("helper_invalid"); lease._handles.Add(UpdateStaging.OpenRead(file)); lease._lockedPaths.Add(Path.GetFullPath(file)); } }
            lease.ExecutablePath = Path.Combine(root,"sytaRex.Updater.exe");
            if(!lease._lockedPaths.Contains(lease.ExecutablePath))throw new UpdateSecurityException("helper_missing");
            return lease;
        }
        catch { lease.Dispose(); throw; }
    }

    private static void ValidateStage(string stage,string? cacheDirectory)
    {
        var full = Path.TrimEndingDirectorySeparator(Path.GetFullPath(stage)); var cache = Path.TrimEndingDirectorySeparator(Path.GetFullPath(cacheDirectory ?? UpdateStaging.DefaultCacheDirectory));
        var last = Path.GetFileName(full);
        // Only one level under the cache is accepted. With cache C:\c, the stage C:\c\stage-<32
        // hex> passes, but C:\c\x\stage-<32 hex> throws. last[6..] skips "stage-".
        if (!string.Equals(Path.GetDirectoryName(full),cache,StringComparison.OrdinalIgnoreCase)||!last.StartsWith("stage-",StringComparison.Ordinal)||!Guid.TryParseExact(last[6..],"N",out _))throw new UpdateSecurityException("unsafe_staging");
        UpdateStaging.EnsureNoLinks(full);
    }
    private void PinAncestors(string path)
    {
        var stack = new Stack<string>();
        // The loop ends when GetDirectoryName returns null at the volume root. For C:\a\b it
        // pushes C:\a\b, C:\a and C:\, and the stack then yields them root first.
        for (var current = Path.GetFullPath(path); current != null; current = Path.GetDirectoryName(current))
            stack.Push(current);
        foreach (var directory in stack)
            PinDirectory(directory);
    }
    /// <summary>
    /// Returns a lease that holds only directory handles for the given path and its parents.
    /// </summary>
    internal static IDisposable PinPath(string directory)
    {
        var lease = new UpdateRunnerLease();
        try
        {
            lease.PinAncestors(directory);
            return lease;
        }
        catch
        {
            lease.Dispose();
            throw;
        }
    }
    private void PinDirectory(string path)
    {
        // Links are checked both before and after the handle is opened, so a swap between the
        // check and the open is caught by the second check.
        UpdateStaging.EnsureNoLinks(path);
        if (!OperatingSystem.IsWindows()) throw new UpdateSecurityException("incompatible_platform");
        // 0x3 shares read and write. BackupSemantics is required to open a directory, and
        // OpenReparsePoint opens a link itself instead of its target.
        const uint fileShare = 0x3, accessReadData = 0x1, openExisting = 3, backupSemantics = 0x02000000, openReparsePoint = 0x00200000;
        var h=CreateFileW(path,accessReadData,fileShare,IntPtr.Zero,openExisting,backupSemantics|openReparsePoint,IntPtr.Zero);
        // The handle is added before the attribute check, so a throw still releases it through the
        // lease's Dispose.
        if(h.IsInvalid){h.Dispose();throw new UpdateSecurityException("unsafe_staging");}_handles.Add(h);
        // 0x400 is the reparse-point attribute.
        if(!GetFileInformationByHandle(h,out var info)||(info.Attributes&0x400)!=0)throw new UpdateSecurityException("unsafe_staging");
        UpdateStaging.EnsureNoLinks(path);
    }
    internal static void RequireSingleLink(FileStream stream)
    {
        // On other platforms this check passes without inspecting the file. On Windows, a
        // hard-linked file (Links above 1) is refused.
        if (OperatingSystem.IsWindows()&&(!GetFileInformationByHandle(stream.SafeFileHandle,out var information)||information.Links!=1||(information.Attributes&0x400)!=0))
            throw new UpdateSecurityException("unsafe_staging");
    }
    internal static FileStream OpenPinnedFile(string path,FileShare share)
    {
        const uint genericRead=0x80000000,openExisting=3,overlapped=0x40000000,sequentialScan=0x08000000,openReparsePoint=0x00200000;
        // The overlapped flag matches the isAsync true argument given to FileStream below.
        // OpenReparsePoint stops a link from being followed.
        var handle=CreateFileW(path,genericRead,(uint)share,IntPtr.Zero,openExisting,overlapped|sequentialScan|openReparsePoint,IntPtr.Zero);
        if(handle.IsInvalid)
        {
            // The error code is read before Dispose, which could overwrite the last error. Codes
            // 2, 3 and 5 are mapped to the standard .NET exceptions.
            var error=Marshal.GetLastWin32Error();handle.Dispose();
            if(error==2)throw new FileNotFoundException("Update file is missing.");
            if(error==3)throw new DirectoryNotFoundException("Update directory is missing.");
            if(error==5)throw new UnauthorizedAccessException("Update file cannot be accessed.");
            throw new IOException("Update file could not be safely opened.",new Win32Exception(error));
        }
        try
        {
            if(!GetFileInformationByHandle(handle,out var information)||information.Links!=1||(information.Attributes&0x400)!=0)throw new UpdateSecurityException("unsafe_staging");
            return new FileStream(handle,FileAccess.Read,65536,true);
        }
        catch{handle.Dispose();throw;}
    }
    [DllImport("kernel32.dll",EntryPoint="CreateFileW",SetLastError=true,CharSet=CharSet.Unicode)] private static extern SafeFileHandle CreateFileW(string name,uint access,uint share,nint security,uint disposition,uint flags,nint template);
    [DllImport("kernel32.dll",EntryPoint="GetFileInformationByHandle",SetLastError=true)] private static extern bool GetFileInformationByHandle(SafeFileHandle file,out FileInformation information);
    /// <summary>
    /// The field order must match the native BY_HANDLE_FILE_INFORMATION layout for the marshalled
    /// values to land correctly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)] private struct FileInformation{public uint Attributes;public System.Runtime.InteropServices.ComTypes.FILETIME Creation,Access,Write;public uint Volume,SizeHigh,SizeLow,Links,IndexHigh,IndexLow;}
    /// <summary>
    /// Handles are released newest first, and the list is cleared so that a second Dispose does
    /// nothing.
    /// </summary>
    public void Dispose(){for(var index=_handles.Count-1;index>=0;index--)_handles[index].Dispose();_handles.Clear();}
}
