/*
 * Identifies a file's format by matching its first bytes against fixed signatures, returning the
 * matching FileFormat or None when nothing matches. Recognize reads one block of 128 bytes and
 * tests it against each signature through CompareByteArray.
 */
using System.Windows.Forms;
using System.IO;

namespace Pritatro.Brivenex.TboxCommon
{
    public static class FileRecognizer
    {     
        // 56 44 49 53 4B 33 2E 33 = 'VDISK3.3'
        private static readonly byte[] PrgHeader = {0x00, 0x00, 0x00, 0x56, 0x44, 0x49, 0x53, 0x4B, 0x33, 0x2E, 0x33, 0x80, 0x00, 0x01, 0x01, 0x00, 0x01, 0x14, 0x00}; 
        // 52 44 56 20 31 2E 32 30 = 'RDV 1.20'
        private static readonly byte[] PrgHeader2 = { 0xEB, 0x1D, 0x90, 0x52, 0x44, 0x56, 0x20, 0x31, 0x2E, 0x32, 0x30, 0x80, 0x00, 0x01, 0x01, 0x00, 0x01, 0x14, 0x00 };
        
        // 5B = '['
        private static readonly byte[] PrpHeader = { 0x5B };

        // D0 CF 11 E0 A1 B1 1A E1 (OLE2 or Compound Document Format)
        private static readonly byte[] AdbHeader = { 0xd0, 0xcf, 0x11, 0xe0, 0xa1, 0xb1, 0x1a, 0xe1 };

        /// <summary>
        /// Matches a prefix over compare's length only; header must be at least that long, which
        /// holds because every signature is shorter than 128 bytes.
        /// </summary>
        private static bool CompareByteArray(byte[] header, byte[] compare)
        {
            for (int i = 0; i < compare.Length; i++)
            {
                if (header[i] != compare[i])
                    return false;
            }
            return true;
        }

        public static FileFormat Recognize(string filename)
        {
            // FileShare.ReadWrite lets this open a file that another process holds open for
            // writing; a missing or inaccessible file throws out of Recognize.
            using (FileStream tboxFileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] header = new byte[128];
                // bytesRead is not used, and bytes past the end of a short file stay zero, so an
                // empty file is compared against all zeros and matches no signature.
                int bytesRead = tboxFileStream.Read(header, 0, header.Length);

                // Each signature begins with a different first byte, so at most one format can
                // match and the order of these tests does not change the result.
                if (CompareByteArray(header, PrgHeader) || CompareByteArray(header, PrgHeader2))
                {
                    return FileFormat.Prg;
                }

                if (CompareByteArray(header, AdbHeader))
                {
                    return FileFormat.Adb;
                }

                if (CompareByteArray(header, PrpHeader))
                {
                    return FileFormat.Prp;
                }
            }
            return FileFormat.None;
        }
    }
}
