namespace sytaRex.Application
{
    /// <summary>
    /// Companion extension origin identity for host-side validation.
    ///
    /// - OfficialOrigin: Chrome Web Store published extension ID.
    /// - TestOrigin: Development/test extension with a mandatory "key" field in manifest.json.
    /// </summary>
    public static class CompanionIdentity
    {
        /// <summary>Chrome Web Store official extension ID.</summary>
        public const string OfficialExtensionId = "igmogdinbgcampgkhcgofmfnlfnclemn";

        /// <summary>Test/development extension ID (requires "key" in manifest.json).</summary>
        public const string TestExtensionId = "<TEST_EXTENSION_ID>";

        /// <summary>Full origin for official extension.</summary>
        public const string OfficialOrigin = "chrome-extension://igmogdinbgcampgkhcgofmfnlfnclemn/";

        /// <summary>Full origin for test extension.</summary>
        public const string TestOrigin = "chrome-extension://<TEST_EXTENSION_ID>/";

        /// <summary>
        /// Public key (SPKI base64) for the test extension.
        /// This is embedded in manifest.json "key" field.
        /// </summary>
        public const string TestPublicKeySpkiBase64 = "<TEST_EXTENSION_PUBLIC_KEY_SPKI_BASE64>";

        /// <summary>All allowed extension origins.</summary>
        public static string[] AllowedOrigins => [OfficialOrigin, TestOrigin];
    }
}
