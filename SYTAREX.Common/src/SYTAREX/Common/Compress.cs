/*
 * Extracts a zip stream into a target folder, entry by entry, through SharpZipLib's
 * ZipInputStream. Each entry's path is resolved against the target and skipped unless it stays
 * under the folder prefix from GetFolderPrefix. Existing files are kept unless overrideExistsFile
 * is set; when one is replaced and its length differs from the entry's size, the old file is first
 * renamed with a .bak suffix.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace SYTAREX.Common
{
    public class Compress
    {
        public static void UncompressZip(Stream zipFile, string targetFolder, bool overrideExistsFile)
        {
            // Changes a process-wide SharpZipLib setting so entry names are decoded with code page
            // 437; it stays in effect for later zip work in the same process.
            ZipStrings.CodePage = 437;
            ZipInputStream s = new ZipInputStream(zipFile);
            ZipEntry theEntry;
            string baseFolder = GetFolderPrefix(targetFolder);
            while ((theEntry = s.GetNextEntry()) != null)
            {
                string targetFile = Path.Combine(targetFolder, theEntry.Name);
                // For example, with target C:\data an entry named ..\x.txt resolves to C:\x.txt,
                // which lacks the prefix C:\data\ and is skipped without error.
                if (!Path.GetFullPath(targetFile).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                if (theEntry.IsDirectory)
                {
                    Directory.CreateDirectory(Path.GetFullPath(targetFile));
                    continue;
                }
                // When the existing file's length equals the entry size, no backup is made and
                // File.Create below simply overwrites it; failures while checking, deleting or
                // renaming are ignored.
                if (!File.Exists(targetFile) || overrideExistsFile)
                {
                    if (File.Exists(targetFile))
                    {
                        bool overrideFile = false;
                        try
                        {
                            FileInfo fi = new FileInfo(targetFile);
                            if (fi.Length != theEntry.Size)
                            {
                                overrideFile = true;
                            }
                        }
                        catch
                        {
                        }
                        if (overrideFile)
                        {
                            if (File.Exists(targetFile + ".bak"))
                            {
                                try
                                {
                                    File.Delete(targetFile + ".bak");
                                }
                                catch
                                {
                                }
                            }
                            try
                            {
                                File.Move(targetFile, targetFile + ".bak");
                            }
                            catch
                            {
                            }
                        }
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(targetFile)));
                    FileStream streamWriter = File.Create(targetFile);
                    long size = theEntry.Size;
                    // Entry.Size is negative when the size is unknown, and then a 4096-byte buffer
                    // is used; otherwise the buffer holds the whole entry. A zero-size entry gives
                    // a zero-length buffer, Read returns 0 at once and an empty file is written.
                    byte[] data = new byte[size >= 0 ? size : 4096];
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, (int)size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }
            }
        }

        /// <summary>
        /// The trailing separator keeps a sibling such as C:\data2 from passing the prefix test for
        /// C:\data; a null or empty folder stands for the current directory.
        /// </summary>
        private static string GetFolderPrefix(string folder)
        {
            string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullFolder += Path.DirectorySeparatorChar;
            }
            return fullFolder;
        }
    }
}
