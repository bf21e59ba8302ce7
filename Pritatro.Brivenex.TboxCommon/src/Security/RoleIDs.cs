namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// Role IDs.
    /// </summary>
    public static class RoleIDs
    {
        /// <summary>
        /// Admin role-ID.
        /// </summary>
        public const int ADMIN = 0;

        /// <summary>
        /// Self machine role-ID.
        /// </summary>
        public const int SELF_MACHINE = 1;

        /// <summary>
        /// Illegal role-ID.
        /// </summary>
        public const int ILLEGAL = 0xFFFF;
    }
}
