namespace SYTAREX.External.WeatherStation
{
    /// <summary>
    /// Per-station state passed to IDriverActions: the fixed DriverInfo plus an editable parameters
    /// text and a read-only preview of its details.
    /// </summary>
    public interface IDriverData
    {
        /// <summary>
        /// Gets the driver information.
        /// </summary>
        /// <value>
        /// The driver information.
        /// </value>
        DriverInfo DriverInfo { get; }

        /// <summary>
        /// Gets or sets the driver parameters text.
        /// </summary>
        /// <value>
        /// The driver parameters text.
        /// </value>
        string DriverParametersText { get; set; }

        /// <summary>
        /// Gets the driver details preview.
        /// </summary>
        /// <value>
        /// The driver details preview.
        /// </value>
        string DriverDetailsPreview { get; }
    }
}
