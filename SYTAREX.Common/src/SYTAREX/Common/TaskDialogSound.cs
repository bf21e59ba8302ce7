namespace SYTAREX.Common
{
    /// <summary>
    /// Task Dialog Sound enumeration
    /// </summary>
    public enum TaskDialogSound
    {
        /// <summary>
        /// None is 0, so a default-initialised field plays no sound.
        /// </summary>
        None = 0,
        Beep = 1,
        Exclamation = 2,
        Question = 3,
        Hand = 4,
        Asterisk = 5
    }
}
