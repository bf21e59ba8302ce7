namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// The type of security log.
    /// </summary>
    public enum SecurityLogSeverity
    {
        INFO     = 0x1,
        MODRATE  = 0x3,
        /// <summary>
        /// MODRATE and MODERATE share the value 0x3, so either name gives the same severity.
        /// </summary>
        MODERATE = 0x3,
        HIGH     = 0x5,
        CRITICAL = 0x7
    }
}
