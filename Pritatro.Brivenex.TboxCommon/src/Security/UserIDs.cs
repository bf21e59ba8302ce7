namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// User IDs.
    /// </summary>
    public static class UserIDs
    {
        /// <summary>
        /// Reserved User-ID
        /// </summary>
        public const int RESERVED = 0;

        /// <summary>
        /// Illegal User-ID
        /// </summary>
        public const int ILLEGAL = 0xFFFF;
    }
}
