namespace Zxcvbn
{
    /// <summary>
    /// Translation enumeration
    /// </summary>
    public enum Translation
    {
        /// <summary>
        /// English is 0 and is the default for an unset field.
        /// </summary>
        English,
        German,
        France
    }
}
