/*
 * Validates user-chosen download folders before DownloadSettingsRepository stores them. A folder
 * is accepted only if it is absolute, can be created, and a throwaway probe file can be written
 * and removed in it. The normalized full path is what gets stored and returned. The standalone
 * folder may be cleared, after which readers get a _standalone folder under the base directory.
 */
namespace sytaRex.Infrastructure;

public sealed class DownloadSettingsService
{
    private readonly DownloadSettingsRepository _repository;

    public DownloadSettingsService(DownloadSettingsRepository repository)
    {
        _repository = repository;
    }

    public string GetDownloadBaseDirectory()
    {
        return _repository.GetDownloadBaseDirectory();
    }

    public string SetDownloadBaseDirectory(string path)
    {
        // Checked before trimming, so a blank or relative path fails without touching the disk.
        if (string.IsNullOrWhiteSpace(path) || !Path.IsPathFullyQualified(path))
        {
            throw new InvalidOperationException("Escolha um caminho absoluto para a pasta de downloads.");
        }

        string root;
        try
        {
            // Trim and GetFullPath normalize the input, so the stored value is the resolved
            // absolute form, not the raw text.
            root = Path.GetFullPath(path.Trim());
            Directory.CreateDirectory(root);
            // A GUID-named file opened with CreateNew cannot overwrite an existing file, and
            // writing one byte makes the probe a real write, not just a create.
            var probe = Path.Combine(root, $".iCC-write-{Guid.NewGuid():N}.tmp");
            try
            {
                using var stream = new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.WriteThrough);
                stream.WriteByte(0);
            }
            finally
            {
                // Runs even when the write throws, so a failed probe leaves no file behind unless
                // the delete itself fails.
                if (File.Exists(probe)) File.Delete(probe);
            }
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            // Only these four filesystem error kinds are rewrapped with the folder message; any
            // other exception propagates unchanged, and nothing is saved.
            throw new InvalidOperationException(
                "Não foi possível criar ou gravar na pasta de downloads: " + error.Message,
                error);
        }

        // Saving happens only after the probe has succeeded.
        _repository.SetDownloadBaseDirectory(root);
        return root;
    }

    /// <summary>
    /// Returns the configured standalone download directory, falling back to the
    /// <c>_standalone</c> subdirectory of the base download directory when none is set.
    /// </summary>
    public string GetStandaloneDownloadDirectory()
    {
        var configured = _repository.GetStandaloneDownloadDirectory();
        return string.IsNullOrWhiteSpace(configured)
            ? Path.Combine(GetDownloadBaseDirectory(), "_standalone")
            : configured;
    }

    /// <summary>
    /// Persists a new standalone download directory after verifying that it is absolute,
    /// exists or can be created, and is writable. Passing <see langword="null"/> or
    /// whitespace clears the setting and restores the <c>_standalone</c> fallback.
    /// </summary>
    public string SetStandaloneDownloadDirectory(string? path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            _repository.SetStandaloneDownloadDirectory(null);
            // Returns the effective folder after clearing, which is the _standalone fallback under
            // the base directory.
            return GetStandaloneDownloadDirectory();
        }

        var root = ValidateWritableDirectory(path, "downloads avulsos");
        _repository.SetStandaloneDownloadDirectory(root);
        return root;
    }

    /// <summary>
    /// Runs the same probe sequence as SetDownloadBaseDirectory, puts the description into both
    /// error messages, and returns the normalized path without saving it.
    /// </summary>
    private static string ValidateWritableDirectory(string path, string description)
    {
        if (!Path.IsPathFullyQualified(path))
        {
            throw new InvalidOperationException($"Escolha um caminho absoluto para a pasta de {description}.");
        }

        try
        {
            var root = Path.GetFullPath(path.Trim());
            Directory.CreateDirectory(root);
            var probe = Path.Combine(root, $".icc-write-{Guid.NewGuid():N}.tmp");
            try
            {
                using var stream = new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.WriteThrough);
                stream.WriteByte(0);
            }
            finally
            {
                if (File.Exists(probe)) File.Delete(probe);
            }

            return root;
        }
        catch (Exception error) when (error is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            throw new InvalidOperationException(
                $"Não foi possível criar ou gravar na pasta de {description}: " + error.Message,
                error);
        }
    }
}
