/*
 * Creates a uniquely named directory under the system temp path, writes text files into it by
 * relative path, and deletes it with all contents on Dispose.
 */
using System;
using System.IO;

namespace SYTAREX.External.WeatherStation.Tests
{
    /// <summary>A folder for the files a stand-in serves; deleted afterwards.</summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ws-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public void Write(string relativePath, string content)
        {
            string file = System.IO.Path.Combine(Path, relativePath);
            // Missing subfolders are created first. File.WriteAllText overwrites an existing file,
            // so a test can change a reply between samples.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            File.WriteAllText(file, content);
        }

        public void Dispose() => Directory.Delete(Path, true);
    }
}
