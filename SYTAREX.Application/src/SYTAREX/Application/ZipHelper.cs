/*
 * Adds one file from disk to a zip package through System.IO.Packaging, under a chosen stored
 * name. An existing part with that name is replaced. The bytes are then copied through a 4 KB
 * buffer.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.IO.Packaging;

namespace SYTAREX.Application
{
    public class ZipHelper
    {
        public static void AddToZipFile(string zipFilename, string filenameToAdd, string storeFileName)
        {
            using (Package package = Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                var fileUri = PackUriHelper.CreatePartUri(new System.Uri(@".\" + storeFileName, System.UriKind.Relative));
                // CreatePart throws if the part already exists, so the old part is removed first.
                if (package.PartExists(fileUri))
                {
                    package.DeletePart(fileUri);
                }
                PackagePart part = package.CreatePart(fileUri, "", CompressionOption.Normal);
                using (FileStream fileStream = new FileStream(filenameToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (Stream dest = part.GetStream())
                    {
                        CopyStream(fileStream, dest);
                    }
                }
            }
        }
        private static void CopyStream(Stream source, Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead = 0;
            // Read returns zero at end of stream, and only bytesRead bytes are written, so the
            // final partial chunk is not padded.
            while ((bytesRead = source.Read(buf, 0, bufSize)) > 0)
                target.Write(buf, 0, bytesRead);
        }
    }
}
