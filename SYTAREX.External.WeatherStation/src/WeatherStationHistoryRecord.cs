namespace SYTAREX.External.WeatherStation
{

    using System;

    /// <summary>
    /// handle the ET and rain simple
    /// </summary>
    public class WeatherStationHistoryRecord
    {
        /// <summary>
        /// Date starts at DateTime.MinValue and the unit at mm, but the only constructor overwrites
        /// all four fields, so these defaults are never seen.
        /// </summary>
        private DateTime _date = DateTime.MinValue;
        private DepthUnit _depthUnit = DepthUnit.mm;
        /// <summary>
        /// ET and rain are both in the unit held by _depthUnit; changing Unit does not convert the
        /// stored numbers, so 25.4 stays 25.4 whether read as mm or inch.
        /// </summary>
        private double _et = default(double);
        private double _rain = default(double);
        /// <summary>
        /// Initializes a new instance of the <see cref="WeatherStationHistoryRecord"/> class.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="et">The et.</param>
        /// <param name="rain">The rain.</param>
        /// <param name="unit">The unit.</param>
        public WeatherStationHistoryRecord(DateTime date, double et, double rain, DepthUnit unit)
        {
            // The values are stored unchecked, so negative depths or an undefined DepthUnit value
            // are kept as given.
            this._date = date;
            this._et = et;
            this._rain = rain;
            this._depthUnit = unit;
        }

        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// Gets or sets the et.
        /// </summary>
        /// <value>The et.</value>
        public double ET
        {
            get { return _et; }
            set { _et = value; }
        }

        /// <summary>
        /// Gets or sets the rain.
        /// </summary>
        /// <value>The rain.</value>
        public double Rain
        {
            get { return _rain; }
            set { _rain = value; }
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        public DepthUnit Unit
        {
            get { return _depthUnit; }
            set { _depthUnit = value; }
        }
    }
}
