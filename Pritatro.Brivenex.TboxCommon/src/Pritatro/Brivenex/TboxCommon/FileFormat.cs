namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// a list of all the supported file formats
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// None is the first member and so the default value of a FileFormat field.
        /// </summary>
        None,
        Prp,
        Prg,
        Adb
    }
}
