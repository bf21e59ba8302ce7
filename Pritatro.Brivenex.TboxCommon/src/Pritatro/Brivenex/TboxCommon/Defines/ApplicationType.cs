namespace Pritatro.Brivenex.TboxCommon.Defines
{
    /// <summary>
    /// these are the micro and app types supported in Mcc68K Studio,
    /// if any new types are supported, they must be added here first
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// None is the default value, so an unset ApplicationType field reads as None.
        /// </summary>
        None,
        IRRIV_Slave,
        IRRIV_Master
    }

}
