namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// The XML tags of signature is defined here.
    /// </summary>
    public static class SignatureTags
    {
        /// <summary>
        /// Main tag
        /// </summary>
        public const string ON_VERIFY = "OnVerify";
        /// <summary>
        /// Public key tag.
        /// </summary>
        public const string PUB_KEY_ON_VERIFY = "PubkeyOnVerify";

        /// <summary>
        /// Digest tag
        /// </summary>
        public const string DIGEST_ON_VERIFY = "DigestOnVerify";

        /// <summary>
        /// Signature tag.
        /// </summary>
        public const string SIGNATURE_ON_VERIFY = "SignatureOnVerify";
    }
}
