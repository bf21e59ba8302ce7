namespace SYTAREX.External.WeatherStation
{
    using System.Waf.Applications;

    /// <summary>
    /// Settings view for a driver; Cancelled tells the caller whether DriverProp should be taken as
    /// the new settings.
    /// </summary>
    public interface IDriverView : IView
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDriverView"/> is cancelled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if cancelled; otherwise, <c>false</c>.
        /// </value>
        bool Cancelled { get; set; }

        /// <summary>
        /// Gets or sets the driver prop.
        /// </summary>
        /// <value>The driver prop.</value>
        string DriverProp { set; get; }
    }
}
