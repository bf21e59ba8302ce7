using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// Reads one ZipData entry (a response's ZipData[key] or *_Zip member). The format: the value
        /// written by a DataContractSerializer for typeof(T) (plain XML, the same contracts WCF
        /// sends), compressed with GZip. Serialize writes it. Null or empty data gives default(T).
        /// </summary>
        public static T Deserialize<T>(this byte[] data)
        {
            if (data == null || data.Length == 0)
                return default(T);
            using (var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(gzip);
        }

        /// <summary>
        /// Writes a ZipData entry that Deserialize&lt;T&gt; reads: the value serialized by a
        /// DataContractSerializer for typeof(T), GZip-compressed. A null value gives null.
        /// </summary>
        public static byte[] Serialize<T>(T value)
        {
            if (value == null)
                return null;
            var buffer = new MemoryStream();
            using (var gzip = new GZipStream(buffer, CompressionMode.Compress))
                new DataContractSerializer(typeof(T)).WriteObject(gzip, value);
            return buffer.ToArray();
        }
    }
}
