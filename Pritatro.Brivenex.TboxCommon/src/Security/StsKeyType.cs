namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// Sts key type
    /// </summary>
    public enum StsKeyType
    {
        /// <summary>
        /// No key type at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// MDLC key type.
        /// </summary>
        MDLC = 1,

        /// <summary>
        /// Signature hardening key type.
        /// </summary>
        SignatureHardening = 2,
    }
}
