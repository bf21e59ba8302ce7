/*
 * Lets tests compare WSDataRecords with Assert.Equal by date, ET and rain, rounded to three
 * decimals so that summed doubles match.
 */
using System;
using SYTAREX.External.WeatherStation;

namespace SYTAREX.External.WeatherStation2.Tests
{
    /// <summary>
    /// A WSDataRecord compared by value (ET and rain to 0.001 mm).
    /// </summary>
    public struct WSDataRecordView
    {
        public WSDataRecordView(DateTime date, double et, double pp)
        {
            Date = date;
            ET = Math.Round(et, 3);
            PP = Math.Round(pp, 3);
        }

        public WSDataRecordView(WSDataRecord r) : this(r.Date, r.ET, r.PP)
        {
        }

        public DateTime Date { get; }
        public double ET { get; }
        public double PP { get; }

        /// <summary>
        /// Gives a readable value in failure messages.
        /// </summary>
        public override string ToString() => $"{Date:yyyy-MM-dd} ET {ET} PP {PP}";
    }
}
