/*
 * Builds a signed XML payload from data that subclasses supply, caches it, and can optionally
 * compress it with zlib. EnsureBuilt takes the subclass root element and appends a policy element
 * holding the session's key, digest and a placeholder. It serializes the document as indented
 * ASCII, signs those bytes through the current SecSession, writes the signature into the
 * placeholder and serializes again. The result goes into a buffer padded to 16 bytes, which is
 * then protected in memory. The build is cached by SourceTimestamp and the compression flag, and
 * every public getter triggers it.
 */
namespace App.Integrity {
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Text;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Net;

    using Pritatro.Brivenex.SecClient;

    internal abstract class SignedPayloadBase {
        /// <summary>
        /// Holds the finished payload, encrypted in place by ProtectedMemory.Protect, which
        /// requires a length that is a multiple of 16.
        /// </summary>
        private byte[] buffer;
        /// <summary>
        /// Uncompressed byte count, or the compressed byte count plus the header size.
        /// </summary>
        private int size;

        private int uncompressedSize;
        /// <summary>
        /// Together with builtCompressed, this is the cache key EnsureBuilt compares before
        /// rebuilding.
        /// </summary>
        private DateTime builtTimestamp;
        private bool builtCompressed;

        /// <summary>
        /// Packed sequential layout with no gaps: 4+2+2+4+4+4+4+40 gives a marshaled size of 64
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct PayloadHeader {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] Magic;
            public short Version;
            public short Kind;
            public int Reserved;
            public uint Checksum;
            public int UncompressedLength;
            public int CompressedLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            private readonly byte[] padding;

            public PayloadHeader(int uncompressedSize, int compressedSize) {
                this.Magic = new byte[4] {
                    (byte)'.', (byte)'x', (byte)'m', (byte)'l'
                };
                // Each field is stored in network byte order; here 0x100 + 1 = 257 is swapped on
                // little-endian hosts.
                this.Version = IPAddress.HostToNetworkOrder((short)(0x100 + 1));
                this.Kind = IPAddress.HostToNetworkOrder((short)1);
                this.Reserved = IPAddress.HostToNetworkOrder(0x12b0);
                this.Checksum = (uint)IPAddress.HostToNetworkOrder(unchecked((int)0xC95A376D));
                this.UncompressedLength = IPAddress.HostToNetworkOrder(uncompressedSize);
                this.CompressedLength = IPAddress.HostToNetworkOrder(compressedSize);
                this.padding = null;
            }
        }

        protected abstract XElement BuildSourceXml();
        public abstract DateTime SourceTimestamp { get; }
        public abstract byte[] SourceData { get; }
        [DllImport("zlib", EntryPoint = "compress2", CallingConvention = CallingConvention.Cdecl)] static extern int Compress2(byte[] dest, ref int destLen, byte[] source, int sourceLen, int level);

        private string path;
        public string Path {
            get {
                return path;
            }
            set {
                path = value;
            }
        }

        protected SignedPayloadBase() {
        }

        /// <summary>
        /// Rebuilds only when the source timestamp or the requested compression flag differs from
        /// the last build, so alternating flags rebuild every time.
        /// </summary>
        private unsafe void EnsureBuilt(bool compressed = false) {
            if (this.builtTimestamp == this.SourceTimestamp && this.builtCompressed == compressed) {
                return;
            }

            // Captured before building, so the cache records the timestamp the output was built
            // from.
            DateTime timestamp = this.SourceTimestamp;

            // A direct cast, so a current session of another type throws here.
            SecSession session = (SecSession)SecurityProvider.CurrentSession;

            MemoryStream sourceStream = new MemoryStream();
            XmlWriter sourceWriter = XmlWriter.Create(sourceStream, new XmlWriterSettings {
                Indent = true,
                Encoding = Encoding.ASCII
            });
            using (XmlWriter xml = sourceWriter) {
                XDocument document = new XDocument(new XElement[] {
                    this.BuildSourceXml(),
                });
                // The policy, with its placeholder, is added before the first serialization, so
                // the signed bytes include it.
                this.AddSignaturePolicy(session, document);
                document.Save(xml);
                xml.Flush();

                MemoryStream s = new MemoryStream();
                XmlWriter signedWriter = XmlWriter.Create(s, new XmlWriterSettings {
                    Indent = true,
                    Encoding = Encoding.ASCII
                });
                using (XmlWriter xml2 = signedWriter) {
                    byte[] signature = session.SignatureHardeningSign(sourceStream.ToArray());

                    // Finds the placeholder element AddSignaturePolicy created under the same
                    // resource id and swaps in the signature text.
                    XElement root = document.Descendants().First(element => element.Name == ResourceStrings.GetString(2753));
                    string base64defaultEncoding = Encoding.ASCII.GetString(signature);
                    root.SetValue(base64defaultEncoding);
                    document.Save(xml2);
                    xml2.Flush();
                }

                document.RemoveNodes();
                // After the flush, the stream position equals the number of bytes written.
                uncompressedSize = (int)s.Position;

                // Rounds up to a multiple of 16, e.g. 100 bytes gives (100+15)/16*16 = 112.
                this.buffer = new byte[(uncompressedSize + 16 - 1) / 16 * 16];
                Buffer.BlockCopy(s.GetBuffer(), 0, this.buffer, 0, uncompressedSize);
                // GetBuffer returns each stream's whole backing array, so the wipe also covers any
                // slack past the written length.
                Utils.Wipe(sourceStream.GetBuffer());
                Utils.Wipe(s.GetBuffer());

                if (compressed) {
                    // A worst-case bound: 1000 input bytes give 1010+50 = 1060, then 1072 after
                    // rounding; compress2 overwrites destLen with the actual compressed length.
                    int destLen = (int)(uncompressedSize * 1.01) + 50;
                    byte[] compressedBuffer = new byte[(destLen + 16 - 1) / 16 * 16];
                    fixed(byte * pinned = compressedBuffer) {
                        Compress2(compressedBuffer, ref destLen, this.buffer, uncompressedSize, 9);
                        this.Header = new PayloadHeader(uncompressedSize, destLen);

                        Utils.Wipe(this.buffer);
                        this.buffer = compressedBuffer;
                        // The size counts the 64-byte header, but the buffer holds only the
                        // compressed data; the header is exposed separately through Header.
                        this.size = destLen + Marshal.SizeOf(this.Header);
                    }
                } else {
                    this.size = this.uncompressedSize;
                    // Without compression, the header is all zero fields.
                    this.Header = new PayloadHeader();
                }

                // Callers of GetBuffer receive these protected bytes, not plain XML.
                ProtectedMemory.Protect(this.buffer, MemoryProtectionScope.SameProcess);
            }
            this.builtTimestamp = timestamp;
            this.builtCompressed = compressed;
        }

        private PayloadHeader header;
        public PayloadHeader Header {
            get {
                return header;
            }
            private set {
                header = value;
            }
        }
        /// <summary>
        /// Each of the three getters builds with its own flag before reading the cached fields.
        /// </summary>
        public int GetSize(bool bCompressed) {
            EnsureBuilt(bCompressed);
            return this.size;
        }
        public int GetUncompressedSize(bool bCompressed) {
            EnsureBuilt(bCompressed);
            return this.uncompressedSize;
        }
        public byte[] GetBuffer(bool bCompressed) {
            EnsureBuilt(bCompressed);
            return this.buffer;
        }

        /// <summary>
        /// Falls back to 0 when the current session is not a SecSession.
        /// </summary>
        protected virtual int TboxVersion {
            get {
                SecSession session = SecurityProvider.CurrentSession as SecSession;
                return session != null ? session.DownloaderCallbacks.TboxVersion : 0;
            }
        }

        /// <summary>
        /// Helper for subclasses: a null SourceData becomes an empty base64 string, and the
        /// timestamp is converted through Utils.ToTimeT.
        /// </summary>
        protected XElement BuildSignatureElement() {
            return new XElement(ResourceStrings.GetString(2626),
                new XElement(ResourceStrings.GetString(2639), this.TboxVersion),
                new XElement(ResourceStrings.GetString(2654), Convert.ToBase64String(this.SourceData ?? new byte[0])),
                new XElement(ResourceStrings.GetString(2661), Utils.ToTimeT(this.SourceTimestamp)));
        }

        /// <summary>
        /// Does nothing for a document without a root, in which case the later lookup in
        /// EnsureBuilt finds no placeholder.
        /// </summary>
        protected void AddSignaturePolicy(SecSession session, XDocument document) {
            XElement root = document.Root;
            if (root == null) {
                return;
            }

            root.Add(new XElement(ResourceStrings.GetString(2678),
                new XElement(ResourceStrings.GetString(2695), session.Policy.SignatureHardeningPublicKey),
                new XElement(ResourceStrings.GetString(2724), session.Policy.SignatureHardeningDigest),
                new XElement(ResourceStrings.GetString(2753), ResourceStrings.GetString(459))));
        }
    }
}
