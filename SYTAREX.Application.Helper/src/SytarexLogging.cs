/*
 * Writes timestamped, tab-separated log lines to a per-day file in the Loggers folder under the
 * application data folder, and can bundle recent log files into a base64-encoded zip. Every
 * logging method funnels into Write, which gets the dated path from GetLogFileName and falls back
 * to a file in the system temp folder when appending fails. The shared logCache lets
 * MainLogDebugMessage write a keyed message once until ClearLogCache removes the key. GetLoggers
 * copies matching files into a fresh temp folder, zips them through AddToZipFile and CopyStream,
 * and then deletes that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

namespace SYTAREX.Application.Helper
{
    public static class SytarexLogging
    {

        private static DateTime lastLogFileDate = DateTime.MinValue;
        private static string lastLogFileName = null;
        /// <summary>
        /// Keys of once-only debug messages; every access locks on this dictionary, so concurrent
        /// callers cannot both add the same key.
        /// </summary>
        private static Dictionary<string, bool> logCache = new Dictionary<string, bool>();
        /// <summary>
        /// Builds the path from today's date, so the first call after midnight switches to the next
        /// day's file.
        /// </summary>
        private static string GetLogFileName()
        {
            DateTime today=DateTime.Today;
            if (today != lastLogFileDate)
            {
                // The name is built as the base name plus "_" plus the yyyyMMdd date plus ".log",
                // so every file ends in "SytarexLog.log_<date>.log" inside the Loggers folder.
                string fileName = Path.Combine(Path.Combine(SYTAREX.Common.CommonApplicationParameters.GetApplicationDataFolder(), "Loggers"), "SytarexLog.log");
                string dateSuffix = today.ToString("yyyyMMdd");
                lastLogFileName = fileName + "_" + dateSuffix + ".log";
            }
            return lastLogFileName;
        }
        /// <summary>
        /// Each entry is one line: local time with seven fractional-second digits, the message and
        /// the category, separated by tabs. The category is empty for plain debug messages. Null,
        /// empty or whitespace-only messages are dropped before any file is touched.
        /// </summary>
        private static void Write(string message,string category="")
        {
            if (string.IsNullOrWhiteSpace(message)) return;
            try
            {
                string strLogMessage = string.Format("{0}\t{1}\t{2}\r\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"), message,category);
                System.IO.File.AppendAllText(GetLogFileName(), strLogMessage);
            }

            catch (Exception x)
            {

                // Keeps the exception text together with the message that could not be written, so
                // the entry is not lost when the main log folder fails.
                LogToTempFolder(x.ToString() + "\n" + message);

            }


        }
        private static void LogToTempFolder(string message)
        {
            // Last-resort sink: if this append also fails, the exception is swallowed so logging
            // never throws into the caller.
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "SytarexLogFile.log"), DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " " + message + "\r\n");
            }
            catch (Exception)
            {
                
            }
        }

        public static void MdlcLogDebugMessage(string message)
        {
            Write(message);
        }

        public static void MdlcLogCritialFault(string message)
        {
            Write(message, " ** Critical **");
        }

        public static void MdlcLogCommFail(string message)
        {
            Write(message, " ** Communication **");
        }

        public static void MainLogErrorMessage(string message)
        {
            Write(message, "** Error **");
        }
        
      
        public static void MainLogDebugMessage(string message)
        {
            // A null key skips the once-only check, so every call writes.
            MainLogDebugMessage(message, null);
        }

        public static void ClearLogCache(string logOnceKey)
        {
            // Removing the key lets the next keyed call write again; an absent key is a no-op.
            lock (logCache)
            {
                if (logCache.ContainsKey(logOnceKey))
                {
                    logCache.Remove(logOnceKey);
                }
            }
        }

        public static void MainLogDebugMessage(string message, string logOnceKey)
        {
            try
            {
                // The key is recorded before Write runs, so it stays marked even when a blank
                // message ends up writing nothing.
                if (!string.IsNullOrEmpty(logOnceKey))
                {
                    lock (logCache)
                    {
                        if (logCache.ContainsKey(logOnceKey))
                        {
                            return;
                        }
                        else
                        {
                            logCache.Add(logOnceKey, true);
                        }
                    }
                }
                Write(message);
            }
            catch (Exception) { }
        }
        
        public static void MainLogCritialFault(string message)
        {
            Write(message, "** Critical **");
        }

        public static void MainLogCommFail(string message)
        {
            Write(message, "** Communication **");
        }

        public static string LogFileName
        {
            get
            {
                return GetLogFileName();
            }
        }

        /// <summary>
        /// Returns the zip as base64. Returns null when no file qualified, because no zip is then
        /// created, or when any step throws.
        /// </summary>
        public static string GetLoggers(int numberOfDays)
        {
            string tempFolder = string.Empty;

            try
            {
                string rootPath = Path.GetTempPath();
                tempFolder = Guid.NewGuid().ToString();
                tempFolder = Path.Combine(rootPath, tempFolder);
                Directory.CreateDirectory(tempFolder);
                string zipFileName = Path.Combine(tempFolder, "loggers.zip");
                string loggersFolder = Path.Combine(SYTAREX.Common.CommonApplicationParameters.GetApplicationDataFolder(), "Loggers");
                foreach (string f in System.IO.Directory.GetFiles(loggersFolder))
                {
                    string logger = f;
                    // Keeps a file when its last write time plus numberOfDays is on or after
                    // midnight today. With 1, a file written yesterday at 10:00 gives today 10:00
                    // and is kept, while one written two days ago at 23:00 gives yesterday 23:00
                    // and is dropped. With 0, only files written today qualify.
                    if (File.GetLastWriteTime(logger).AddDays(numberOfDays) >= DateTime.Today)
                    {
                        string filename = Path.GetFileName(f);
                        string tempFile = Path.Combine(tempFolder, filename);
                        File.Copy(logger, tempFile, true);
                        AddToZipFile(zipFileName, tempFile, filename);

                    }
                }
                if (File.Exists(zipFileName))
                {

                    return Convert.ToBase64String(File.ReadAllBytes(zipFileName));
                }

            }
            catch (Exception)
            {
                return null;
            }
            finally
            {

                // Runs after the base64 string is built, so returning from the try block still
                // removes the temp folder and zip; a failed delete is ignored.
                try
                {
                    if (!string.IsNullOrEmpty(tempFolder))
                    {
                        Directory.Delete(tempFolder, true);
                    }
                }
                catch (Exception) { }
            }
            return null;
        }

        /// <summary>
        /// Reopens the package for each file, creating it on the first call; an existing part with
        /// the same stored name is deleted and recreated rather than duplicated.
        /// </summary>
        static void AddToZipFile(string zipFilename, string filenameToAdd, string storeFileName)
        {
            using (Package package = Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                Uri uri = PackUriHelper.CreatePartUri(new Uri(".\\" + storeFileName, UriKind.Relative));
                if (package.PartExists(uri))
                {
                    package.DeletePart(uri);
                }
                PackagePart packagePartDoc = package.CreatePart(uri, "", CompressionOption.Normal);

                using (FileStream fileStream = new FileStream(filenameToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (Stream destinationStream = packagePartDoc.GetStream())
                    {
                        CopyStream(fileStream, destinationStream);
                    }
                }
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, writing only the bytes actually read in
        /// each pass.
        /// </summary>
        static void CopyStream(System.IO.Stream source, System.IO.Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
                target.Write(buf, 0, bytesRead);
        }

    }
}
