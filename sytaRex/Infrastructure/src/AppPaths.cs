namespace sytaRex.Infrastructure;

/// <summary>
/// Where the desktop keeps its files: everything lives under the user's local application data
/// folder, in iCC, except downloads, which default to the user's Pictures folder.
/// </summary>
public static class AppPaths
{
    public static string RootDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "iCC");
    /// <summary>
    /// DataDirectory and AppDataDirectory are the root under the names their callers use.
    /// </summary>
    public static string DataDirectory => RootDirectory;
    public static string AppDataDirectory => RootDirectory;
    public static string DatabasePath => Path.Combine(RootDirectory, "icc.db");
    public static string DiagnosticsDatabasePath => Path.Combine(RootDirectory, "diagnostics.db");
    public static string AvatarCacheDirectory => Path.Combine(RootDirectory, "avatars");
    public static string BackupDirectory => Path.Combine(RootDirectory, "backups");
    public static string TempDirectory => Path.Combine(RootDirectory, "temp");
    public static string LogsDirectory => Path.Combine(RootDirectory, "logs");
    /// <summary>
    /// Same folder as UpdateStaging.DefaultCacheDirectory.
    /// </summary>
    public static string UpdatesDirectory => Path.Combine(RootDirectory, "updates");
    public static string WebView2UserDataDirectory => Path.Combine(RootDirectory, "WebView2");
    public static string DefaultDownloadDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) is { Length: > 0 } pictures
            ? pictures
            : Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "iCC");

    public static void EnsureDirectories()
    {
        foreach (var directory in new[] { RootDirectory, AvatarCacheDirectory, BackupDirectory, TempDirectory, LogsDirectory, UpdatesDirectory, WebView2UserDataDirectory })
            Directory.CreateDirectory(directory);
    }
}
