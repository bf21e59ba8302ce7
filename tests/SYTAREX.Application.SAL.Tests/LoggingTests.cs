using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using Xunit;

// The day's log is one file: a write that meets another test's write goes to the temp folder's file instead.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Application.SAL.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void DailyLog_IsWritten_AndCollectedAsABase64Zip_WithoutOlderDays()
        {
            // The installer's part: the Loggers folder the log is written to.
            string folder = Path.Combine(CommonApplicationParameters.GetApplicationDataFolder(), "Loggers");
            Directory.CreateDirectory(folder);
            string older = Path.Combine(folder, "SytarexLog.log_20000101.log");
            File.WriteAllText(older, "older");
            File.SetLastWriteTime(older, DateTime.Today.AddDays(-3));
            string marker = Guid.NewGuid().ToString("N");
            try
            {
                SytarexLogging.MainLogErrorMessage("error " + marker);
                SytarexLogging.MainLogDebugMessage("first " + marker, marker);
                SytarexLogging.MainLogDebugMessage("second " + marker, marker);

                string zipped = SytarexLogging.GetLoggers(0);

                using (var zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(zipped))))
                {
                    string today = Path.GetFileName(SytarexLogging.LogFileName);
                    // Parts are named from ".\<file>": the packaging library may keep the prefix.
                    Assert.DoesNotContain(zip.Entries, e => e.FullName.EndsWith(Path.GetFileName(older)));
                    string text = new StreamReader(zip.Entries.Single(e => e.FullName.EndsWith(today)).Open()).ReadToEnd();
                    Assert.Contains("\terror " + marker + "\t** Error **\r\n", text);
                    Assert.Contains("\tfirst " + marker + "\t\r\n", text);
                    Assert.DoesNotContain("second " + marker, text);
                }
            }
            finally
            {
                File.Delete(older);
            }
        }
    }
}
