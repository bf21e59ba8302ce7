// Stand-in for Microsoft.Owin.Security.OAuth (not served here): the access token, an identity with
// its issue and expiry times, serialized and protected with the ASP.NET machine key (encrypted and
// signed), as the package's ticket format does under System.Web.
using System;
using System.IO;
using System.Security.Claims;
using System.Web.Security;

namespace Microsoft.Owin.Security.OAuth
{
    internal static class AccessToken
    {
        private const string Purpose = "Microsoft.Owin.Security.OAuth.AccessToken";

        public static string Protect(ClaimsIdentity identity, DateTime issuedUtc, DateTime expiresUtc)
        {
            using (var buffer = new MemoryStream())
            {
                using (var writer = new BinaryWriter(buffer))
                {
                    writer.Write(identity.AuthenticationType ?? string.Empty);
                    writer.Write(issuedUtc.Ticks);
                    writer.Write(expiresUtc.Ticks);
                    writer.Write(System.Linq.Enumerable.Count(identity.Claims));
                    foreach (Claim claim in identity.Claims)
                    {
                        writer.Write(claim.Type);
                        writer.Write(claim.Value);
                    }
                }
                return Convert.ToBase64String(MachineKey.Protect(buffer.ToArray(), Purpose)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            }
        }

        /// <summary>The identity of a token this site issued that has not expired; null otherwise.</summary>
        public static ClaimsIdentity Unprotect(string token, DateTime nowUtc)
        {
            try
            {
                string base64 = token.Replace('-', '+').Replace('_', '/');
                base64 += new string('=', (4 - base64.Length % 4) % 4);
                byte[] data = MachineKey.Unprotect(Convert.FromBase64String(base64), Purpose);
                if (data == null)
                    return null;
                using (var reader = new BinaryReader(new MemoryStream(data)))
                {
                    var identity = new ClaimsIdentity(reader.ReadString());
                    reader.ReadInt64();
                    var expiresUtc = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                    for (int n = reader.ReadInt32(); n > 0; n--)
                        identity.AddClaim(new Claim(reader.ReadString(), reader.ReadString()));
                    return expiresUtc > nowUtc ? identity : null;
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException || ex is IOException)
            {
                return null;
            }
        }
    }
}
