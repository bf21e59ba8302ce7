/*
 * Stages a downloaded update under a per-user cache folder and checks it again before launch.
 * CreateStage makes a random stage-<guid> folder, and WriteTicketAsync writes a small JSON ticket
 * into it naming the parent process. OpenVerifiedTicketAsync later reopens the ticket, the signed
 * envelope and the installer through link-checked handles, verifies the manifest and the
 * installer's SHA-256, and hands every open handle to a VerifiedUpdatePackage, which keeps them
 * held until it is disposed. ReserveLaunch then writes a .launched claim file beside the ticket,
 * and any later open of that ticket fails. WindowsUpdateProtection saves a download through the
 * Windows attachment service, requires a matching Zone.Identifier stream, and builds the installer
 * and restart start infos.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Text;

namespace sytaRex.Infrastructure.Updates;

/// <summary>Revalida pacote, assinante do conteúdo e SHA-256 antes de executar o instalador.</summary>
public static class UpdateStaging
{
    /// <summary>
    /// These fixed names are joined to the stage folder in OpenTicketAsync, so each stage is read
    /// for exactly one envelope and one installer, and InstallerPath always ends in InstallerName.
    /// </summary>
    internal const string InstallerName = "iCC-Setup.exe";
    internal const string EnvelopeName = "signed-envelope.json";

    /// <summary>
    /// Used whenever a caller passes no cache directory; ticket path validation and OpenTicketAsync
    /// both resolve the same root from it.
    /// </summary>
    public static string DefaultCacheDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "iCC", "updates");

    /// <summary>
    /// Reads only the parent identity from a ticket, without the envelope, the installer or the
    /// lease. The ticket checks match the ones in OpenTicketAsync, but this method reads the ticket
    /// synchronously.
    /// </summary>
    public static UpdateTicketIdentity ReadTicketIdentity(string ticketPath, string? cacheDirectory = null)
    {
        ValidateTicketPath(ticketPath, cacheDirectory);
        using var ticketStream = OpenRead(Path.GetFullPath(ticketPath));
        // Rejects empty files and anything over 2048 bytes before allocating, which also keeps the
        // int cast below from overflowing.
        if (ticketStream.Length is > 2048 or 0)
            throw new UpdateSecurityException("invalid_ticket");
        var bytes = new byte[(int)ticketStream.Length];
        ticketStream.ReadExactly(bytes);
        using var document = UpdateManifestVerifier.ParseStrict(bytes, 2048);
        var root = document.RootElement;
        UpdateManifestVerifier.RequireFields(root, "schemaVersion", "parentProcessId", "parentStartTimeUtcTicks", "createdAt");
        var pid = root.GetProperty("parentProcessId").GetInt32();
        var ticks = root.GetProperty("parentStartTimeUtcTicks").GetInt64();
        var created = root.GetProperty("createdAt").GetDateTimeOffset();
        // createdAt must fall between 24 hours ago and one minute ahead: a ticket written 25 hours
        // ago fails, and one stamped 30 seconds ahead passes. The parent start ticks must be
        // positive and not later than now.
        if (root.GetProperty("schemaVersion").GetInt32() != 1 || pid <= 0 || ticks <= 0
            || ticks > DateTime.UtcNow.Ticks
            || created > DateTimeOffset.UtcNow.AddMinutes(1) || created < DateTimeOffset.UtcNow.AddHours(-24))
            throw new UpdateSecurityException("invalid_ticket");
        return new UpdateTicketIdentity(pid, ticks);
    }

    /// <summary>
    /// The ticket must sit exactly at &lt;cache&gt;/stage-&lt;32 hex digits&gt;/ticket-&lt;32 hex
    /// digits&gt;.json. A ticket one folder deeper, such as &lt;cache&gt;/x/stage-…/ticket-….json,
    /// fails because the stage's parent is then &lt;cache&gt;/x, not the cache root.
    /// </summary>
    private static void ValidateTicketPath(string ticketPath, string? cacheDirectory)
    {
        var root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(cacheDirectory ?? DefaultCacheDirectory));
        var ticket = Path.GetFullPath(ticketPath);
        var stage = Path.GetDirectoryName(ticket)!;
        if (!string.Equals(Path.GetDirectoryName(stage), root, StringComparison.OrdinalIgnoreCase)
            || !IsGuidName(Path.GetFileName(stage), "stage-", string.Empty)
            || !IsGuidName(Path.GetFileName(ticket), "ticket-", ".json"))
            throw new UpdateSecurityException("unsafe_ticket");
        EnsureNoLinks(ticket);
    }

    /// <summary>
    /// The N-format GUID gives 32 hex digits with no hyphens, which is exactly the pattern
    /// IsGuidName later requires of a stage folder name. Links are checked again once the folder
    /// exists.
    /// </summary>
    internal static string CreateStage(string cacheDirectory)
    {
        EnsureSafeDirectory(cacheDirectory);
        var stage = Path.Combine(Path.GetFullPath(cacheDirectory),
            $"stage-{Guid.NewGuid():N}");
        Directory.CreateDirectory(stage);
        EnsureNoLinks(stage);
        return stage;
    }

    /// <summary>
    /// Rejects a bare drive or filesystem root. Links are checked both before and after
    /// CreateDirectory, because path components that did not exist at the first check are only
    /// covered by the second.
    /// </summary>
    internal static void EnsureSafeDirectory(string path)
    {
        path = Path.GetFullPath(path);
        if (path == Path.GetPathRoot(path)) throw new UpdateSecurityException("unsafe_staging");
        EnsureNoLinks(path);
        Directory.CreateDirectory(path);
        EnsureNoLinks(path);
    }

    /// <summary>
    /// Walks from the full path up through each parent until GetDirectoryName returns null at the
    /// root. Any existing component carrying the ReparsePoint attribute throws. Components that do
    /// not exist yet are skipped, so this can run before a file is created.
    /// </summary>
    internal static void EnsureNoLinks(string path)
    {
        for (var current = Path.GetFullPath(path); current is not null; current = Path.GetDirectoryName(current))
            if ((File.Exists(current) || Directory.Exists(current))
                && (File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0)
                throw new UpdateSecurityException("unsafe_staging");
    }

    /// <summary>
    /// Reads in 8 KiB chunks and throws before writing a chunk that would pass the limit. With a
    /// limit of 2048, chunks of 2000 and 100 bytes throw on the second one, while exactly 2048
    /// bytes pass. The error code is "manifest_size" even when a ticket is being read.
    /// </summary>
    internal static async Task<byte[]> ReadBoundedAsync(Stream stream, int limit, CancellationToken ct)
    {
        using var result = new MemoryStream();
        var buffer = new byte[8192];
        int read;
        while ((read = await stream.ReadAsync(buffer, ct).ConfigureAwait(false)) > 0)
        {
            if (result.Length + read > limit) throw new UpdateSecurityException("manifest_size");
            result.Write(buffer, 0, read);
        }
        return result.ToArray();
    }

    internal static async Task<string> WriteTicketAsync(string stage, int parentProcessId,
        long parentStartTimeUtcTicks, CancellationToken ct)
    {
        // The start ticks must be after DateTime.MinValue and not in the future, mirroring the
        // ticket reader's range check.
        if (parentProcessId <= 0 || parentStartTimeUtcTicks <= DateTime.MinValue.Ticks
            || parentStartTimeUtcTicks > DateTime.UtcNow.Ticks)
            throw new UpdateSecurityException("invalid_parent");
        EnsureNoLinks(stage);
        // The random file name matches the ticket-<guid>.json pattern that ValidateTicketPath
        // enforces.
        var ticket = Path.Combine(stage, $"ticket-{Guid.NewGuid():N}.json");
        // The anonymous type's member names become the JSON property names that RequireFields
        // checks on read. The "O" round-trip format lets GetDateTimeOffset parse createdAt back.
        var bytes = System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(new
        {
            schemaVersion = 1,
            parentProcessId,
            parentStartTimeUtcTicks,
            createdAt = DateTimeOffset.UtcNow.ToString("O", System.Globalization.CultureInfo.InvariantCulture)
        });
        // CreateNew fails if a file with that name already exists, so an existing ticket is never
        // overwritten.
        await using var file = new FileStream(ticket, FileMode.CreateNew, FileAccess.Write,
            FileShare.None, 4096, FileOptions.Asynchronous);
        await file.WriteAsync(bytes, ct).ConfigureAwait(false);
        await file.FlushAsync(ct).ConfigureAwait(false);
        return ticket;
    }

    /// <summary>
    /// The public path takes the installation lease, so only one verified package per cache can be
    /// alive at a time.
    /// </summary>
    public static Task<VerifiedUpdatePackage> OpenVerifiedTicketAsync(string ticketPath,
        UpdateConfiguration configuration, string currentVersion, string? cacheDirectory = null,
        CancellationToken cancellationToken = default)
        => OpenTicketAsync(ticketPath, configuration, currentVersion, cacheDirectory, true,
            cancellationToken);

    /// <summary>
    /// This path skips the lease and requires an explicit cache directory.
    /// </summary>
    internal static Task<VerifiedUpdatePackage> OpenConfirmationAsync(string ticketPath,
        UpdateConfiguration configuration, string currentVersion, string cacheDirectory,
        CancellationToken ct)
        => OpenTicketAsync(ticketPath, configuration, currentVersion, cacheDirectory, false, ct);

    /// <summary>
    /// Each handle is added to handles as soon as it opens. On failure, the catch disposes every
    /// handle opened so far. On success, the whole list passes to the returned package, which then
    /// owns it.
    /// </summary>
    private static async Task<VerifiedUpdatePackage> OpenTicketAsync(string ticketPath,
        UpdateConfiguration configuration, string currentVersion, string? cacheDirectory,
        bool installationLease, CancellationToken cancellationToken)
    {
        if (!configuration.IsConfigured) throw new UpdateSecurityException("not_configured");
        var cache = Path.TrimEndingDirectorySeparator(Path.GetFullPath(cacheDirectory ?? DefaultCacheDirectory));
        var fullTicket = Path.GetFullPath(ticketPath);
        var stage = Path.GetDirectoryName(fullTicket)!;
        ValidateTicketPath(fullTicket, cacheDirectory);
        EnsureSafeDirectory(cache);
        var handles = new List<IDisposable>();
        try
        {
            // On Windows, the handle returned for the stage folder is taken first and kept for the
            // package's lifetime.
            if (OperatingSystem.IsWindows()) handles.Add(UpdateRunnerLease.PinPath(stage));
            if (installationLease)
            {
                // FileShare.None means a second lease-taking open against the same cache fails
                // with an IOException while the first package is alive. The lock file is created
                // if missing and is not deleted here.
                var leasePath = Path.Combine(cache, "installation.lock");
                EnsureNoLinks(leasePath);
                var leaseFile = new FileStream(leasePath, FileMode.OpenOrCreate, FileAccess.ReadWrite,
                    FileShare.None);
                handles.Add(leaseFile);
                // Checks the name reported by the opened handle again, now that the file exists.
                EnsureNoLinks(leaseFile.Name);
            }
            var ticketFile = OpenRead(fullTicket);
            handles.Add(ticketFile);
            // The ticket is parsed from bytes read through the held handle, not by reopening the
            // path.
            var ticketBytes = await ReadBoundedAsync(ticketFile, 2048, cancellationToken).ConfigureAwait(false);
            using var ticketDocument = UpdateManifestVerifier.ParseStrict(ticketBytes, 2048);
            var ticketRoot = ticketDocument.RootElement;
            UpdateManifestVerifier.RequireFields(ticketRoot, "schemaVersion", "parentProcessId", "parentStartTimeUtcTicks", "createdAt");
            var pid = ticketRoot.GetProperty("parentProcessId").GetInt32();
            var ticks = ticketRoot.GetProperty("parentStartTimeUtcTicks").GetInt64();
            var created = ticketRoot.GetProperty("createdAt").GetDateTimeOffset();
            if (ticketRoot.GetProperty("schemaVersion").GetInt32() != 1 || pid <= 0 || ticks <= 0
                || ticks > DateTime.UtcNow.Ticks
                || created > DateTimeOffset.UtcNow.AddMinutes(1) || created < DateTimeOffset.UtcNow.AddHours(-24))
                throw new UpdateSecurityException("invalid_ticket");
            // The claim path is the ticket path plus ".launched". Its presence means ReserveLaunch
            // already ran for this ticket.
            var claim = fullTicket + ".launched";
            if (File.Exists(claim)) throw new UpdateSecurityException("already_launched");
            var envelopeFile = OpenRead(Path.Combine(stage, UpdateStaging.EnvelopeName));
            handles.Add(envelopeFile);
            // The envelope is capped at 96 × 1024 = 98304 bytes.
            var envelopeBytes = await ReadBoundedAsync(envelopeFile, 96 * 1024, cancellationToken).ConfigureAwait(false);
            // The manifest comes only from the envelope bytes just read. It is checked against the
            // current version and the runtime before the installer is opened.
            var manifest = UpdateManifestVerifier.Verify(envelopeBytes, configuration);
            UpdateManifestVerifier.RequireUpgrade(manifest, currentVersion);
            UpdateManifestVerifier.RequireCompatibleRuntime(manifest);
            var installerFile = OpenRead(Path.Combine(stage, UpdateStaging.InstallerName));
            handles.Add(installerFile);
            // The installer's link check runs on the open handle, before any hashing starts.
            UpdateRunnerLease.RequireSingleLink(installerFile);
            await VerifyInstallerAsync(installerFile, manifest, cancellationToken).ConfigureAwait(false);
            // The envelope hash is taken over the exact bytes that passed Verify.
            return new VerifiedUpdatePackage(Path.Combine(stage, UpdateStaging.InstallerName), manifest,
                pid, ticks, claim, handles, SHA256.HashData(envelopeBytes));
        }
        catch
        {
            // Runs for any failure, cancellation included; the bare throw keeps the original
            // exception and stack.
            foreach (var handle in handles) handle.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Links are checked before and after the open. If the second check throws, the new stream is
    /// disposed, not leaked. FileShare.Read lets others read the file but not write it while the
    /// stream is held.
    /// </summary>
    internal static FileStream OpenRead(string path)
    {
        EnsureNoLinks(path);
        var file = OperatingSystem.IsWindows()
            ? UpdateRunnerLease.OpenPinnedFile(path, FileShare.Read)
            : new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 65536,
                FileOptions.Asynchronous | FileOptions.SequentialScan);
        try
        {
            EnsureNoLinks(path);
            return file;
        }
        catch
        {
            file.Dispose();
            throw;
        }
    }

    internal static async Task VerifyInstallerAsync(FileStream file, UpdateManifest manifest, CancellationToken ct)
    {
        // The size is compared first, so a file of the wrong length is rejected without being
        // hashed.
        if (file.Length != manifest.InstallerSize)
            throw new UpdateSecurityException("size_mismatch");
        // Hashing reads from the stream's current position, which is 0 for a freshly opened file.
        var hash = await SHA256.HashDataAsync(file, ct).ConfigureAwait(false);
        // FixedTimeEquals compares every byte regardless of where the first difference is.
        // FromHexString throws FormatException if the manifest's hex is malformed.
        if (!CryptographicOperations.FixedTimeEquals(hash, Convert.FromHexString(manifest.InstallerSha256)))
            throw new UpdateSecurityException("hash_mismatch");
        // The position is rewound so a later reader of this handle starts at the beginning.
        file.Position = 0;
    }

    /// <summary>
    /// The length must equal prefix + 32 + suffix. For "ticket-" and ".json" that is 7 + 32 + 5 =
    /// 44 characters, and the middle 32 must parse as an N-format GUID.
    /// </summary>
    private static bool IsGuidName(string name, string prefix, string suffix)
        => name.Length == prefix.Length + 32 + suffix.Length && name.StartsWith(prefix, StringComparison.Ordinal)
            && name.EndsWith(suffix, StringComparison.Ordinal)
            && Guid.TryParseExact(name.AsSpan(prefix.Length, 32), "N", out _);
}

/// <summary>
/// Carries the parent process id and start ticks read from a ticket.
/// </summary>
public sealed record UpdateTicketIdentity(int ParentProcessId, long ParentStartTimeUtcTicks);

/// <summary>
/// Owns the handles opened during verification, including the installation lease when one was
/// taken. Dispose releases them all.
/// </summary>
public sealed class VerifiedUpdatePackage : IDisposable
{
    private readonly List<IDisposable> _handles;
    private readonly string _claim;
    private bool _disposed;
    internal VerifiedUpdatePackage(string path, UpdateManifest manifest, int pid, long ticks,
        string claim, List<IDisposable> handles, byte[] envelopeHash)
    {
        InstallerPath = path;
        Manifest = manifest;
        ParentProcessId = pid;
        ParentStartTimeUtcTicks = ticks;
        _claim = claim;
        _handles = handles;
        EnvelopeHash = envelopeHash;
    }
    internal byte[] EnvelopeHash { get; }
    public string InstallerPath { get; }
    public UpdateManifest Manifest { get; }
    public int ParentProcessId { get; }
    public long ParentStartTimeUtcTicks { get; }

    /// <summary>Reserva de forma exclusiva e persiste o lançamento antes de criar o processo filho.</summary>
    public void ReserveLaunch()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);
        UpdateStaging.EnsureNoLinks(_claim);
        // CreateNew makes the reservation exclusive: if the claim already exists it throws, so a
        // second ReserveLaunch on the same ticket fails. One byte is written and flushed to disk
        // so the claim is stored before the caller starts the process.
        using var claim = new FileStream(_claim, FileMode.CreateNew, FileAccess.Write, FileShare.None);
        claim.WriteByte(1); claim.Flush(flushToDisk: true);
    }

    public void Dispose()
    {
        // Repeated calls do nothing; the handles are disposed only once.
        if (_disposed) return;
        _disposed = true;
        foreach (var handle in _handles) handle.Dispose();
    }
}

/// <summary>
/// Windows-only helpers for saving a download through the shell attachment service, checking its
/// origin stream, and launching or restarting the program.
/// </summary>
public static class WindowsUpdateProtection
{
    /// <summary>
    /// CLSID passed to Type.GetTypeFromCLSID to create the attachment service object.
    /// </summary>
    private static readonly Guid AttachmentExecuteClassId = new("4125DD96-E03A-4103-8F70-E0597D803B9C");

    /// <summary>
    /// With InterfaceIsIUnknown, COM calls are dispatched by slot, so the method order below must
    /// match the native interface; reordering or removing entries would call the wrong method.
    /// </summary>
    [ComImport, Guid("73DB1241-1E85-4581-8E4F-A81E1D0F8C57"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    private interface IAttachmentExecute
    {
        void SetClientTitle([MarshalAs(UnmanagedType.LPWStr)] string title);
        void SetClientGuid(ref Guid guid);
        void SetLocalPath([MarshalAs(UnmanagedType.LPWStr)] string path);
        void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string name);
        void SetSource([MarshalAs(UnmanagedType.LPWStr)] string source);
        void SetReferrer([MarshalAs(UnmanagedType.LPWStr)] string referrer);
        void CheckPolicy();
        void Prompt(IntPtr parent, int prompt, out int action);
        void Save();
        void Execute(IntPtr parent, [MarshalAs(UnmanagedType.LPWStr)] string? verb, out IntPtr process);
        void SaveWithUI(IntPtr parent);
        void ClearClientState();
    }

    /// <summary>
    /// Imported directly so a failure message can be shown without a UI framework.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    private static extern int MessageBoxW(IntPtr owner, string text, string caption, uint type);

    /// <summary>Salva o anexo assinado com o Windows e rejeita origem, permissões ou assinatura rebaixada.</summary>
    public static Task<FileStream> PrepareDownloadedAsync(string path, Uri source, CancellationToken ct = default)
        => PrepareDownloadedAsync(path, source, new UpdateConfiguration(), ct);

    /// <summary>
    /// Checks the URI first, then runs SaveAttachment on a dedicated background STA thread that
    /// completes the task. RunContinuationsAsynchronously keeps awaiting code from continuing on
    /// that thread. Cancellation is checked before and after saving; after saving, the evidence
    /// stream is disposed and the task faults with an OperationCanceledException.
    /// </summary>
    internal static Task<FileStream> PrepareDownloadedAsync(string path, Uri source,
        UpdateConfiguration configuration, CancellationToken ct)
    {
        if (!configuration.IsAllowedUri(source))
            throw new UpdateSecurityException("unauthorized_url");
        if (!OperatingSystem.IsWindows())
            throw new UpdateSecurityException("windows_protection_unavailable");
        var completion = new TaskCompletionSource<FileStream>(TaskCreationOptions.RunContinuationsAsynchronously);
        var thread = new Thread(() =>
        {
            try
            {
                if (!OperatingSystem.IsWindows()) throw new UpdateSecurityException("windows_protection_unavailable");
                ct.ThrowIfCancellationRequested();
                var stream = SaveAttachment(path, source);
                try { ct.ThrowIfCancellationRequested(); completion.SetResult(stream); }
                catch { stream.Dispose(); throw; }
            }
            catch (Exception ex) { completion.SetException(ex); }
        }) { IsBackground = true, Name = "iCC attachment policy" };
        // The COM object is created on this thread, so it lives in a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return completion.Task;
    }

    [SupportedOSPlatform("windows")]
    private static FileStream SaveAttachment(string path, Uri source)
    {
        // operation records the last step started, so a failure reports which step failed.
        UpdateStaging.EnsureNoLinks(path);
        object? attachment = null;
        var operation = "pin_attachment";
        try
        {
            // The download stays open, with read and write shared, for the whole save.
            var fileGuard = UpdateRunnerLease.OpenPinnedFile(path, FileShare.ReadWrite);
            try
            {
                operation = "activate_attachment";
                attachment = Activator.CreateInstance(Type.GetTypeFromCLSID(AttachmentExecuteClassId, true)!);
                var execute = (IAttachmentExecute)attachment!;
                var clientGuid = new Guid("43B7591C-4ED9-4C41-BD64-C5361E2E4F99");
                operation = "set_client_guid"; execute.SetClientGuid(ref clientGuid);
                operation = "set_client_title"; execute.SetClientTitle("iCC");
                operation = "set_local_path"; execute.SetLocalPath(Path.GetFullPath(path));
                operation = "set_source"; execute.SetSource(source.AbsoluteUri);
                operation = "save_attachment"; execute.Save();
                UpdateStaging.EnsureNoLinks(path);
                if (!File.Exists(path))
                    throw new UpdateSecurityException("windows_attachment_missing", "after_save");
                // Returns the evidence stream. fileGuard is still disposed by the inner finally.
                return OpenOriginEvidence(path, source);
            }
            finally { fileGuard?.Dispose(); }
        }
        catch (Exception ex) when (ex is COMException or UnauthorizedAccessException or IOException)
        {
            // A Win32 code in the 1..65535 range is folded into an HRESULT by OR-ing it with
            // 0x80070000. For example, NativeErrorCode 5 becomes 0x80070005, which
            // ClassifyWindowsFailure maps to "windows_attachment_denied". Otherwise the
            // exception's own HResult is used.
            var hresult = ex.InnerException is System.ComponentModel.Win32Exception win
                && win.NativeErrorCode is > 0 and <= ushort.MaxValue
                ? unchecked((int)(0x80070000u | (uint)win.NativeErrorCode))
                : ex.HResult;
            throw new UpdateSecurityException(ClassifyWindowsFailure(hresult), operation, hresult);
        }
        finally
        {
            // Releases the COM object whether the save succeeded or failed.
            if (attachment is not null && Marshal.IsComObject(attachment)) Marshal.FinalReleaseComObject(attachment);
        }
    }

    /// <summary>
    /// Opens the Zone.Identifier stream that Windows attached to the saved installer and returns it
    /// open, shared for reading only, as the origin evidence: it must put the file in the Internet
    /// zone (3) and name the installer's URL as HostUrl.
    /// </summary>
    public static FileStream OpenOriginEvidence(string path, Uri source)
    {
        if (!OperatingSystem.IsWindows())
            throw new UpdateSecurityException("windows_protection_unavailable", "origin_evidence");
        UpdateStaging.EnsureNoLinks(path);
        FileStream evidence;
        try
        {
            // Appending ":Zone.Identifier" to the full path opens the NTFS alternate data stream
            // of that name.
            evidence = new FileStream(Path.GetFullPath(path) + ":Zone.Identifier", FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            throw new UpdateSecurityException("windows_origin_missing", "origin_evidence", ex.HResult);
        }
        try
        {
            // Only streams of 1 to 65536 bytes are read.
            if (evidence.Length is <= 0 or > 64 * 1024)
                throw new UpdateSecurityException("windows_origin_invalid", "origin_evidence");
            var bytes = new byte[(int)evidence.Length];
            evidence.ReadExactly(bytes);
            // Lines are trimmed and blank ones dropped, then matched whole. "ZoneId = 3" with
            // spaces fails, and HostUrl must equal source.AbsoluteUri character for character.
            var lines = DecodeOrigin(bytes).Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (!lines.Contains("[ZoneTransfer]") || !lines.Contains("ZoneId=3") || !lines.Contains("HostUrl=" + source.AbsoluteUri))
                throw new UpdateSecurityException("windows_origin_mismatch", "origin_evidence");
            // The stream is returned rewound and still open, shared for reading only, so no one
            // can write to it while the caller holds it.
            evidence.Position = 0;
            return evidence;
        }
        catch (DecoderFallbackException)
        {
            evidence.Dispose();
            throw new UpdateSecurityException("windows_origin_invalid", "origin_evidence");
        }
        catch
        {
            evidence.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Picks the decoder from the byte order mark. The UTF-32 little-endian mark (FF FE 00 00) must
    /// be tested before the UTF-16 one (FF FE), or a UTF-32 stream would be read as UTF-16. With no
    /// mark, strict UTF-8 is used. Each decoder throws on invalid input.
    /// </summary>
    private static string DecodeOrigin(ReadOnlySpan<byte> bytes)
    {
        if (bytes.StartsWith(new byte[] { 0xFF, 0xFE, 0x00, 0x00 }))
            return new UTF32Encoding(false, false, true).GetString(bytes[4..]);
        if (bytes.StartsWith(new byte[] { 0x00, 0x00, 0xFE, 0xFF }))
            return new UTF32Encoding(true, false, true).GetString(bytes[4..]);
        if (bytes.StartsWith(new byte[] { 0xEF, 0xBB, 0xBF }))
            return new UTF8Encoding(false, true).GetString(bytes[3..]);
        if (bytes.StartsWith(new byte[] { 0xFF, 0xFE }))
            return new UnicodeEncoding(false, false, true).GetString(bytes[2..]);
        if (bytes.StartsWith(new byte[] { 0xFE, 0xFF }))
            return new UnicodeEncoding(true, false, true).GetString(bytes[2..]);
        return new UTF8Encoding(false, true).GetString(bytes);
    }

    /// <summary>
    /// Matching is exact and case-sensitive: "pt-BR" gives "ptbr", while "pt", "es-MX" or an empty
    /// string fall back to "en".
    /// </summary>
    public static string InstallerLanguage(string language)
        => language switch
        {
            "pt-BR" => "ptbr",
            "es" => "es",
            "de" => "de",
            "fr" => "fr",
            "it" => "it",
            _ => "en",
        };

    /// <summary>
    /// Each switch is added as a separate ArgumentList entry. A null language yields "/LANG=en".
    /// </summary>
    public static ProcessStartInfo CreateInstallerStartInfo(string path, string? language = null) => new(Path.GetFullPath(path))
    {
        UseShellExecute = true, Verb = "open", ErrorDialog = true,
        ArgumentList = { "/NORESTART", "/VERYSILENT", "/SP-", "/ICCUPDATE=1",
            "/LANG=" + InstallerLanguage(language ?? string.Empty) }
    };

    /// <summary>
    /// Both the executable path and the working directory come from the same install directory.
    /// </summary>
    public static ProcessStartInfo CreateDesktopRestartInfo() => new(
        Path.Combine(ManagedInstallation.DefaultInstallDirectory, "sytaRex.exe"))
    {
        WorkingDirectory = ManagedInstallation.DefaultInstallDirectory,
        UseShellExecute = true, Verb = "open", ErrorDialog = true
    };

    /// <summary>
    /// The text is chosen by the mapped language code and by whether the install succeeded. The
    /// call does nothing off Windows, and the message box result is discarded.
    /// </summary>
    public static void ShowUpdateFailure(string language, bool installed)
    {
        if (!OperatingSystem.IsWindows()) return;

        var message = InstallerLanguage(language) switch
        {
            "ptbr" when installed => "O iCC foi atualizado, mas não pôde ser reaberto. Abra-o pelo atalho habitual.",
            "ptbr" => "Não foi possível confirmar a atualização. Nenhuma nova tentativa será iniciada automaticamente. Abra o iCC pelo atalho habitual para conferir.",
            "es" when installed => "iCC se ha actualizado, pero no se pudo abrir. Ábrelo desde el acceso directo habitual.",
            "es" => "No se pudo confirmar la actualización. No se reintentará automáticamente. Abre iCC desde el acceso directo habitual para comprobarlo.",
            "de" when installed => "iCC wurde aktualisiert, konnte aber nicht geöffnet werden. Öffnen Sie es über die gewohnte Verknüpfung.",
            "de" => "Die Aktualisierung konnte nicht bestätigt werden. Es erfolgt kein automatischer Neuversuch. Öffnen Sie iCC zur Prüfung über die gewohnte Verknüpfung.",
            "fr" when installed => "iCC a été mis à jour, mais n’a pas pu être rouvert. Ouvrez-le avec le raccourci habituel.",
            "fr" => "La mise à jour n’a pas pu être confirmée. Aucun nouvel essai automatique ne sera effectué. Ouvrez iCC avec le raccourci habituel pour vérifier.",
            "it" when installed => "iCC è stato aggiornato, ma non è stato possibile riaprirlo. Aprilo dal collegamento abituale.",
            "it" => "Non è stato possibile confermare l’aggiornamento. Non verrà riprovato automaticamente. Apri iCC dal collegamento abituale per verificare.",
            _ when installed => "iCC was updated but could not be reopened. Open it using your usual shortcut.",
            _ => "The update could not be confirmed. It will not be retried automatically. Open iCC using your usual shortcut to check.",
        };
        _ = MessageBoxW(IntPtr.Zero, message, "iCC", 0x00000030);
    }

    /// <summary>
    /// The HRESULT is cast to uint so it compares with the hex constants; for example, 0x80070020
    /// gives "windows_attachment_busy". Any unlisted code maps to "windows_protection_unavailable".
    /// </summary>
    internal static string ClassifyWindowsFailure(int hresult) => unchecked((uint)hresult) switch
    {
        0x800700E1 or 0x800700E2 or 0x80070241 or 0x800704EC => "windows_blocked",
        0x80070020 or 0x80070021 => "windows_attachment_busy",
        0x800704C7 => "cancelled",
        0x80070005 => "windows_attachment_denied",
        _ => "windows_protection_unavailable",
    };
}
