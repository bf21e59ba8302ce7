namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// Brivenex security policy tags.
    /// </summary>
    public static class PolicyTags
    {
        /// <summary>
        /// The main policy tag.
        /// </summary>
        public const string MAIN_SECTION = "policy";

        /// <summary>
        /// Header policy tag.
        /// </summary>
        public const string HEADER = "header";

        /// <summary>
        /// Version policy tag.
        /// </summary>
        public const string VERSION = "version";

        /// <summary>
        /// Encryption policy tag.
        /// </summary>
        public const string ENCRYPTION = "encryption";

        /// <summary>
        /// Encryption type param - used with encryption.
        /// </summary>
        public const string ENCRYPTION_TYPE_PARAM = "type";

        /// <summary>
        /// Authentication policy tag.
        /// </summary>
        public const string AUTHENTICATION = "authentication";
    }
}
