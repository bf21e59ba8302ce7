namespace SYTAREX.External.WeatherStation
{
    using System;

    /// <summary>
    /// handle the ET and PP with a dateTime
    /// </summary>
    public class WSDataRecord
    {
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the ET.
        /// </summary>
        /// <value>
        /// The ET.
        /// </value>
        public double ET { get; set; }

        /// <summary>
        /// Gets or sets the PP.
        /// </summary>
        /// <value>
        /// The PP.
        /// </value>
        public double PP { get; set; }
    }
}
