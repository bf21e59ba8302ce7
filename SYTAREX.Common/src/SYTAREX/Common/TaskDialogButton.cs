namespace SYTAREX.Common
{
    /// <summary>
    /// Task dialog buttons enumartion
    /// </summary>
    public enum TaskDialogButton
    {
        /// <summary>
        /// Custom uses caller-supplied buttons, which report back as Button1 to Button3 in
        /// TaskDialogResult.
        /// </summary>
        None = 0,
        Ok = 1,
        OkCancel = 2,
        YesNo = 3,
        YesNoCancel = 4,
        Custom = 5
    }
}
