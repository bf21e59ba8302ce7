namespace SYTAREX.Common
{
    /// <summary>
    /// Task dialog result enumeration
    /// </summary>
    public enum TaskDialogResult
    {
        /// <summary>
        /// None is 0, so an unset result reads as None.
        /// </summary>
        None = 0,
        Ok = 1,
        Cancel = 2,
        Yes = 3,
        No = 4,
        Button1 = 5,
        Button2 = 6,
        Button3 = 7
    }
}
