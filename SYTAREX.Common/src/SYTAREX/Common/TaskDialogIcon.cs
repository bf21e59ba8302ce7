namespace SYTAREX.Common
{
    /// <summary>
    /// Task dialog icon enumeration
    /// </summary>
    public enum TaskDialogIcon
    {
        /// <summary>
        /// None is 0, so a default-initialised field shows no icon.
        /// </summary>
        None = 0,
        Information = 1,
        Question = 2,
        Error = 3,
        Warning = 4,
        Shield = 5
    }
}
