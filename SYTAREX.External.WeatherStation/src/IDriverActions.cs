namespace SYTAREX.External.WeatherStation
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Actions a driver exposes; each takes the IDriverData describing the station it works on.
    /// </summary>
    public interface IDriverActions
    {
        /// <summary>
        /// Samples the specified driver data.
        /// </summary>
        /// <param name="driverData">The driver data.</param>
        /// <param name="numberOfDaysToSample">The number of days to sample.</param>
        /// <returns></returns>
        Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample);

        /// <summary>
        /// Gets the driver parameters.
        /// </summary>
        /// <param name="driverData">The driver data.</param>
        /// <returns></returns>
        Task<string> GetDriverParameters(IDriverData driverData);

        /// <summary>
        /// Gets the next sample start date.
        /// </summary>
        /// <param name="driverData">The driver data.</param>
        /// <param name="recalculate"> if true the Next Sample date will be recalculated</param>
        /// <returns></returns>
        DateTime GetNextSample(IDriverData driverData, bool recalculate = false);
    }
}
