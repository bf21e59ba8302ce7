/*
 * The fixture starts the security service host and creates a security database through
 * SecurityProvider. Each read of the current session is handed a fixed set of downloader
 * callbacks. The tests work on that shared session in turn: they sign in again after a close, edit
 * and reset policy parameters, build the MDLC key download and the per-site user export, and
 * remove a server user. Build turns a payload into its header and parsed XML. Where
 * ProtectedMemory is missing it reads the unprotected buffer, and when compressed it inflates the
 * zlib body. AssertSigned then checks the RSA signature over the document as serialized with the
 * placeholder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using App.Integrity;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon.Security;
using SecService;
using Xunit;

namespace Pritatro.Brivenex.SecClient.Tests
{
    /// <summary>
    /// The security service stand-in on this machine, and a security database created through the
    /// provider, whose session becomes the current one.
    /// </summary>
    public sealed class SecurityFixture : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the host is running by the time
        /// CreateSecurity runs.
        /// </summary>
        private readonly ServiceHost host = SecServiceHost.Start();
        private readonly Sites sites = new Sites();

        public SecurityFixture()
        {
            // ProtectedString needs Windows (ProtectedMemory), and the stand-in checks no password.
            SecurityProvider.Instance.CreateSecurity("admin", null, null, null, null);
        }

        /// <summary>The current session (a test may sign in again), with the sites handed in.</summary>
        internal SecSession Session
        {
            get
            {
                // Attaches the callbacks on every read, so a session made by a later sign-in gets
                // them too.
                var session = (SecSession)SecurityProvider.CurrentSession;
                ((ISession)session).DownloaderCallbacks = sites;
                return session;
            }
        }

        public void Dispose()
        {
            // The session is disposed before the host it works with is closed.
            SecurityProvider.DisposeCurrentSession();
            host.Close();
        }

        /// <summary>What the downloading program hands in: sites 5, 7 and 9, none redundant.</summary>
        private sealed class Sites : IDownloaderCallbacks
        {
            public IEnumerable<int> AllSites => new[] { 5, 7, 9 };
            /// <summary>
            /// Identity mappings: every site is its own common ID and authentication-server ID.
            /// IsRedundant reports no pair and sets both IDs to 0.
            /// </summary>
            public IEnumerable<int> GetAllAuthServerIDs(IEnumerable<int> commonIDs) => commonIDs;
            public bool IsRedundant(int siteID, out int primaryID, out int secondaryID) { primaryID = secondaryID = 0; return false; }
            public int GetCommonSiteId(int siteID) => siteID;
            public void SetUsersNeedsDownload(int siteID) { }
            /// <summary>
            /// Written as the first value of the key download's first part ("3"). It is also below
            /// version 20, so the export's server list is capped at two.
            /// </summary>
            public int TboxVersion => 3;
        }
    }

    public class SecClientTests : IClassFixture<SecurityFixture>
    {
        private readonly SecSession session;

        public SecClientTests(SecurityFixture fixture)
        {
            // xUnit builds a new class instance for each test, so each test reads the session
            // current at its start, including one made by an earlier re-sign-in.
            session = fixture.Session;
        }

        [Fact]
        public void AClosedSessionLetsTheNextSignInBind()
        {
            // Closing and signing in must give a valid session. OnProjectClosed then clears the
            // current session, and a second sign-in must bind a new one for admin.
            SecurityProvider.DisposeCurrentSession();
            SecurityProvider.Instance.Login("admin", null, null, null, null);
            Assert.True(SecurityProvider.IsValidSession);

            SecurityProvider.OnProjectClosed();
            Assert.Null(SecurityProvider.CurrentSession);
            SecurityProvider.Instance.Login("admin", null, null, null, null);
            Assert.Equal("admin", SecurityProvider.CurrentSession.UserName);
            Assert.True(SecurityProvider.IsValidSession);
        }

        [Fact]
        public void PolicyEditsAreReadBackTypedAndResetToTheEmbeddedDefaults()
        {
            // The embedded defaults are a minimum length of 8, MDLC encryption off and an empty
            // public key; the history depth resets to 5 further down.
            IPolicy policy = SecurityProvider.CurrentSession.Policy;
            Assert.Equal(8, policy.PassMinLength);
            Assert.False(policy.MdlcEncStatus);
            Assert.Equal("", policy.SignatureHardeningPublicKey);
            var before = policy.LastModifiedRtu;

            // Values arrive as strings under dotted names and are read back typed, so "12" becomes
            // the number 12 and "True" a bool.
            policy.SetParameters(new Dictionary<string, string>
            {
                { "passwords.minLength", "12" }, { "mdlc.encryptStatus", "True" }, { "signatureHardening.publicKey", "ABCD" }
            });
            policy.PassHistoryDepthParam.Value = 3;

            Assert.Equal(12, policy.PassMinLength);
            Assert.Equal(12, policy["passwords.minLength"].Value);
            Assert.True(policy.MdlcEncStatus);
            Assert.Equal("ABCD", policy.SignatureHardeningPublicKey);
            Assert.Equal(3, policy.PassHistoryDepth);
            // Each edit moves LastModifiedRtu forward. The minimum length allows up to 256, and an
            // unknown name on the indexer gives null rather than throwing.
            Assert.True(policy.LastModifiedRtu > before);
            Assert.Equal(256, policy.PassMinLengthParam.MaxValue);
            Assert.Null(policy["no.such.parameter"]);

            // An unknown name stops the whole batch before anything is written.
            Assert.Throws<KeyNotFoundException>(() => policy.SetParameters(new Dictionary<string, string>
                { { "passwords.minLength", "20" }, { "no.such.parameter", "1" } }));
            // The valid "20" that came before the unknown name was not applied.
            Assert.Equal(12, policy.PassMinLength);

            // Restores every parameter, including the history depth that was set through its
            // parameter object.
            policy.ResetAll();
            Assert.Equal(8, policy.PassMinLength);
            Assert.False(policy.MdlcEncStatus);
            Assert.Equal("", policy.SignatureHardeningPublicKey);
            Assert.Equal(5, policy.PassHistoryDepth);
        }

        [Fact]
        public void KeyDownloadIsCompressedBehindItsHeaderSortedByExpirationAndSigned()
        {
            // Clearing first makes this test's three keys the whole set, numbered 1 to 3.
            var keys = session.Keys[StsKeyType.MDLC];
            keys.Clear();
            // 120 and 45 come back as the change time and the TX change time.
            keys.SetGracetime(120, 45);
            var t0 = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Local);
            var early = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            // Created in descending expiry (alpha +3 days, beta +2, gamma +1), so a download
            // sorted by expiration reverses them to gamma, beta, alpha.
            keys.CreateKey("alpha", new byte[16], new byte[0], t0.AddDays(3), EncryptionPackage.TEA, EncryptionAlgorithm.TEA);
            keys.CreateKey("beta", new byte[32], new byte[16], t0.AddDays(2), EncryptionPackage.OPENSSL, EncryptionAlgorithm.AES_256_CBC);
            keys.CreateKey("gamma", early, new byte[16], t0.AddDays(1), EncryptionPackage.OPENSSL, EncryptionAlgorithm.AES_256_CBC);

            // A compressed build with a 64-byte header whose integer fields are in network byte
            // order.
            var (header, xml, size) = Build(new KeyElementSource(), true);

            Assert.Equal(64, Marshal.SizeOf(header));
            Assert.Equal(".xml", Encoding.ASCII.GetString(header.Magic));
            Assert.Equal(0x101, IPAddress.NetworkToHostOrder(header.Version));
            Assert.Equal(1, IPAddress.NetworkToHostOrder(header.Kind));
            Assert.Equal(0xC95A376Du, (uint)IPAddress.NetworkToHostOrder((int)header.Checksum));
            // The header's uncompressed length equals the text length Build returns once trailing
            // NULs are trimmed.
            Assert.Equal(size, IPAddress.NetworkToHostOrder(header.UncompressedLength));

            var root = xml.Root;
            Assert.Equal(new[] { "Data" }, new[] { root.Name.LocalName });
            var parts = root.Elements().ToList();
            Assert.Equal(new[] { ResourceStrings.GetString(2626), KeysTags.MAIN_SECTION, ResourceStrings.GetString(2678) },
                parts.Select(e => e.Name.LocalName));
            // The first part holds TboxVersion 3 from the callbacks, the keys UID in Base64 and
            // the keys' last change as time_t.
            Assert.Equal(new[] { "3", Convert.ToBase64String(session.GetKeysUid()), Utils.ToTimeT(keys.LastModified).ToString() },
                parts[0].Elements().Select(e => e.Value));

            var factory = parts[1];
            Assert.Equal("120", factory.Element(KeysTags.CHANGE_TIME).Value);
            Assert.Equal("45", factory.Element(KeysTags.TX_CHANGE_TIME).Value);
            var written = factory.Elements(KeysTags.KEY).ToList();
            // Traced: gamma (32-byte key, 16-byte IV, OpenSSL) is number 1, and its string is the
            // hex of bytes 1 to 32. Beta is 2. Alpha (16-byte key, no IV, TEA) is 3, so the
            // packages read 1, 1, 2.
            Assert.Equal(new[] { "1", "2", "3" }, written.Select(k => k.Attribute(KeysTags.NUMBER).Value));
            Assert.Equal(new[] { 1, 2, 3 }.Select(d => Utils.ToTimeT(t0.AddDays(d)).ToString()), written.Select(k => k.Element(KeysTags.EXPIRE_DATE).Value));
            Assert.Equal(Utils.ToHexString(early), written[0].Element(KeysTags.STRING).Value);
            Assert.Equal(new[] { "32", "32", "16" }, written.Select(k => k.Element(KeysTags.KEY_SIZE).Value));
            Assert.Equal(new[] { "16", "16", "0" }, written.Select(k => k.Element(KeysTags.IV_SIZE).Value));
            Assert.Equal(new[] { "1", "1", "2" }, written.Select(k => k.Element(KeysTags.ENCRYPTION_PACKAGE).Value));

            AssertSigned(xml);
        }

        [Fact]
        public void SiteUserExportListsTheSiteUsersRolesAndServersAndNeedsAnM2MUser()
        {
            // Creates users M2M_5 and M2M_7; site 9's export names M2M_5 as its server user.
            session.CreateM2MUsers(new List<int> { 5, 7 });
            // Site 8 has the lowest priority (3) and is not among the callbacks' sites.
            session.AuthServers = new List<ASRecord>
            {
                new ASRecord { SiteId = 5, LinkId = 1, Priority = 2, Retries = 3, TimeToWait = 4, PeriodToReestabComm = 60 },
                new ASRecord { SiteId = 7, LinkId = 2, Priority = 1, Retries = 3, TimeToWait = 4, PeriodToReestabComm = 60 },
                new ASRecord { SiteId = 8, LinkId = 2, Priority = 3, Retries = 3, TimeToWait = 4, PeriodToReestabComm = 60 },
            };
            var from = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Alice has local site 9 and is exported; bob has only site 3 and is left out of site
            // 9's users.
            session.AddUser(new UserRecord { Name = "alice", Roles = new List<string> { "Administrator" }, Enabled = true,
                LocalSiteIDs = new List<int> { 9 }, PasswordValidFrom = from, PasswordValidTo = from.AddDays(90) }, null);
            session.AddUser(new UserRecord { Name = "bob", Roles = new List<string> { "Administrator" }, Enabled = true,
                LocalSiteIDs = new List<int> { 3 }, PasswordValidFrom = from, PasswordValidTo = from.AddDays(90) }, null);
            var alice = session.GetUser("alice");
            var m2m = session.GetUser("M2M_5");

            // An uncompressed build leaves the header unfilled, so its Magic is null.
            var (header, xml, _) = Build(new SiteUserExport(session, 9), false);

            Assert.Null(header.Magic);
            var root = xml.Root;
            Assert.Equal(new[] { ResourceStrings.GetString(2626), "Users", "Roles", "ASData", ResourceStrings.GetString(2678) },
                root.Elements().Select(e => e.Name.LocalName));

            var users = root.Element("Users");
            Assert.Equal(alice.Id.ToString(), users.Attribute("Id").Value);
            Assert.Equal(new[] { "AuthServer", "User" }, users.Elements().Select(e => e.Name.LocalName));
            var server = users.Element("AuthServer");
            // The M2M user's line: its RoleID is 1 where alice's is 0, and its password data is 64
            // characters long.
            Assert.Equal(new[] { m2m.Id.ToString(), "M2M_5", "1", "4", "0", "0", "1", "0", "0" },
                new[] { server.Attribute("Id").Value, server.Element("UserName").Value, server.Element("RoleID").Value,
                    server.Element("HashAlgorithm").Value, server.Element("StartTime").Value, server.Element("StopTime").Value,
                    server.Element("UserEnabled").Value, server.Element("IsDefaultCredentials").Value, server.Element("SiteIDs").Value });
            Assert.Equal(64, server.Element("PasswordData").Value.Length);
            var user = users.Element("User");
            Assert.Equal(new[] { "alice", "0", Utils.ToTimeT(from).ToString(), Utils.ToTimeT(from.AddDays(90)).ToString() },
                new[] { user.Element("UserName").Value, user.Element("RoleID").Value, user.Element("StartTime").Value, user.Element("StopTime").Value });

            // 87 permission bits, each 32-bit word written bit-reversed, padded to 64 hex digits.
            var role = root.Element("Roles").Elements("RoleID").Single();
            Assert.Equal("0", role.Attribute("Id").Value);
            Assert.Equal("FFFFFFFFFFFFFFFFFFFFFE00" + new string('0', 40), role.Element("Permissions").Value);

            // Servers by priority, capped at two for a site below version 20.
            var servers = root.Element("ASData").Elements("AuthServer").ToList();
            // Priority order traced: site 7 (1), then site 5 (2), then site 8 (3). The cap of two
            // drops site 8, and each server line carries M2M_5's ID.
            Assert.Equal(new[] { "7", "5" }, servers.Select(s => s.Attribute("SiteNum").Value));
            Assert.Equal(new[] { "1", "2" }, servers.Select(s => s.Attribute("Priority").Value));
            Assert.All(servers, s => Assert.Equal(m2m.Id.ToString(), s.Attribute("Id").Value));
            AssertSigned(xml);

            session.DeleteUser("M2M_5");
            session.DeleteUser("M2M_7");
            // With no M2M user left, building the export fails already at GetSize.
            var error = Assert.Throws<InvalidOperationException>(() => new SiteUserExport(session, 9).GetSize(false));
            Assert.Equal("No user found", error.Message);
        }

        [Fact]
        public void AServerUserWithoutAuthServerSitesCanBeRemoved()
        {
            // Carol is marked IsServer but has no LocalSiteIDs; Users.Remove must still take her
            // out.
            session.AddUser(new UserRecord { Name = "carol", Roles = new List<string> { "Administrator" }, Enabled = true, IsServer = true,
                PasswordValidFrom = DateTime.Now, PasswordValidTo = DateTime.Now.AddDays(90) }, null);

            session.Users.Remove("carol");

            Assert.False(session.Users.Contains("carol"));
        }

        /// <summary>
        /// Builds a payload and returns its header, its XML and its uncompressed size. Mono has no
        /// ProtectedMemory (a Windows DPAPI call), so there the build stops at its last step, the
        /// protection of the finished buffer, and the buffer is read as it stands.
        /// </summary>
        private static (SignedPayloadBase.PayloadHeader, XDocument, int) Build(SignedPayloadBase payload, bool compressed)
        {
            byte[] data;
            try
            {
                // GetSize runs before GetBuffer, with the same compressed flag.
                payload.GetSize(compressed);
                // Clone gives a separate array, so unprotecting it in place leaves the payload's
                // own buffer as it was.
                data = (byte[])payload.GetBuffer(compressed).Clone();
                ProtectedMemory.Unprotect(data, MemoryProtectionScope.SameProcess);
            }
            catch (PlatformNotSupportedException)
            {
                // Where ProtectedMemory throws, the built bytes are read by reflection from the
                // private field "buffer", so this depends on that field's name.
                data = (byte[])typeof(SignedPayloadBase).GetField("buffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(payload);
            }
            var header = payload.Header;
            if (compressed)
            {
                // The body is a zlib stream. Its two header bytes are skipped because
                // DeflateStream reads raw deflate, and the trailing Adler-32 after the final block
                // is not read.
                int length = IPAddress.NetworkToHostOrder(header.CompressedLength);
                var inflated = new MemoryStream();
                using (var zlib = new DeflateStream(new MemoryStream(data, 2, length - 2), CompressionMode.Decompress))
                    zlib.CopyTo(inflated);
                data = inflated.ToArray();
            }
            // Trailing NULs are padding; the trimmed length is the value compared with the
            // header's uncompressed length.
            var text = Encoding.ASCII.GetString(data).TrimEnd('\0');
            return (header, XDocument.Parse(text), text.Length);
        }

        /// <summary>
        /// The signature covers the document as first written, with the placeholder in the
        /// signature element, and verifies with the service's public key.
        /// </summary>
        private void AssertSigned(XDocument xml)
        {
            // Exactly one signature element must exist, or Single throws.
            var element = xml.Descendants(ResourceStrings.GetString(2753)).Single();
            var signature = Convert.FromBase64String(element.Value);
            // Putting the placeholder back recreates the text that was signed.
            element.Value = ResourceStrings.GetString(459);
            var signed = new MemoryStream();
            // Indented ASCII output must match the first serialization byte for byte, or even a
            // good signature fails to verify.
            using (var writer = XmlWriter.Create(signed, new XmlWriterSettings { Indent = true, Encoding = Encoding.ASCII }))
                xml.Save(writer);
            using (var rsa = new RSACryptoServiceProvider())
            {
                // The public key is a Base64 CSP blob, and verification uses SHA-256.
                rsa.ImportCspBlob(Convert.FromBase64String(session.SignaturePublicKey));
                Assert.True(rsa.VerifyData(signed.ToArray(), CryptoConfig.MapNameToOID("SHA256"), signature));
            }
        }
    }
}
