namespace SYTAREX.BootStrapperUX
{
    /// <summary>
    /// Each operation, namely install, upgrade, repair and uninstall, has one success and one
    /// failure outcome, and RestartRequire stands apart. Values are implicit, 0 to 8, so inserting
    /// a member renumbers every member after it.
    /// </summary>
    public enum FinalInstallationStatus
    {
        SuccessInstall,
        SuccessUpgrade,
        SuccessRepair,
        SuccessUninstall,
        FailureInstall,
        FailureUpgrade,
        FailureRepair,
        FailureUninstall,
        RestartRequire
    }

    /// <summary>
    /// Defines the state of an installation package.
    /// </summary>
    public enum InstallationState
    {
        /// <summary>
        /// Installation state is not yet or cannot be determined.
        /// </summary>
        Initializing,

        /// <summary>
        /// Package is not installed (or installable).
        /// </summary>
        DetectedAbsent,

        /// <summary>
        /// Package is present on the machine.
        /// </summary>
        DetectedPresent,

        /// <summary>
        /// A newer version of the product is present on the machine.
        /// </summary>
        DetectedNewer,

        /// <summary>
        /// Applying an install operation (possibly uninstall) to the package.
        /// </summary>
        Applying,

        /// <summary>
        /// The installation operation has completed.
        /// </summary>
        Applied,

        /// <summary>
        /// Install operation has failed, at which point the package is no longer installed on the machine.
        /// </summary>
        Failed
    }
}
