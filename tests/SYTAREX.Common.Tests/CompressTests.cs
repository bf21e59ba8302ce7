/*
 * Checks Compress.UncompressZip against archives built in memory. The cases are an entry path that
 * climbs out of the target folder, folder entries with nested files, and overwriting an existing
 * file of another size. Each instance works in its own temp root with the target folder inside it,
 * so an escaped entry would land in the root, where the test looks. Dispose removes the whole
 * root.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

// Mono (6.8) now and then crashes when test classes first call into the same assemblies at once: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Common.Tests
{
    public class CompressTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "sytarex-compress-" + Guid.NewGuid().ToString("N"));
        private readonly string target;

        public CompressTests()
        {
            target = Path.Combine(root, "target");
            Directory.CreateDirectory(target);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private static MemoryStream Zip(params string[] namesAndTexts)
        {
            var ms = new MemoryStream();
            // IsStreamOwner false lets disposing the zip writer finish the archive without closing
            // the memory stream returned below.
            using (var zip = new ZipOutputStream(ms) { IsStreamOwner = false })
            {
                // Arguments come as name and text pairs; an odd count would index past the end.
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    zip.PutNextEntry(new ZipEntry(namesAndTexts[i]));
                    byte[] data = Encoding.UTF8.GetBytes(namesAndTexts[i + 1]);
                    zip.Write(data, 0, data.Length);
                }
            }
            // Rewinds the stream so UncompressZip reads from the archive's start.
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void EntryThatEscapesTheTargetFolderIsNotWritten()
        {
            Compress.UncompressZip(Zip("../evil.txt", "bad", "good.txt", "fine"), target, false);

            Assert.False(File.Exists(Path.Combine(root, "evil.txt")));
            Assert.Equal("fine", File.ReadAllText(Path.Combine(target, "good.txt")));
        }

        [Fact]
        public void FolderEntriesAndFilesInSubfoldersAreExtracted()
        {
            // The trailing slash makes an empty folder entry.
            Compress.UncompressZip(Zip("empty/", "", "drivers/ws/driver.txt", "data"), target, false);

            Assert.True(Directory.Exists(Path.Combine(target, "empty")));
            Assert.Equal("data", File.ReadAllText(Path.Combine(target, "drivers", "ws", "driver.txt")));
        }

        [Fact]
        public void OverwrittenFileOfAnotherSizeKeepsABackup()
        {
            string file = Path.Combine(target, "driver.dll");
            File.WriteAllText(file, "old");

            // With the last argument false, the existing file keeps its text. With true, the file
            // is replaced and the old 3-byte text is kept as a .bak file beside the 5-byte new
            // one.
            Compress.UncompressZip(Zip("driver.dll", "newer"), target, false);
            Assert.Equal("old", File.ReadAllText(file));

            Compress.UncompressZip(Zip("driver.dll", "newer"), target, true);
            Assert.Equal("newer", File.ReadAllText(file));
            Assert.Equal("old", File.ReadAllText(file + ".bak"));
        }
    }
}
