using SYTAREX.Application.Reports;
using System;
using System.Data;
using System.Linq;

namespace ICCPRO_AccReport
{
    /// <summary>
    /// A meter's values for the report: the quantity of the period and the accumulator at its end.
    /// </summary>
    public class MeterIndexes
    {
        public double Quantity { get; set; }

        public double Accumulator { get; set; }
    }

    public static partial class AccReport
    {
        /// <summary>
        /// The values of a meter from the generated report's Meters table; null for meter id 0 or a
        /// meter without readings in the period.
        /// </summary>
        private static MeterIndexes MapMeterValues(int meterId)
        {
            if (meterId <= 0)
                return null;
            DataRow row = ReportLoaderImpl.ReportResponse.Tables["Meters"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => (int)r["MeterID"] == meterId);
            if (row == null)
                return null;
            return new MeterIndexes { Quantity = (double)row["Quantity"], Accumulator = (double)row["Accumulator"] };
        }

        /// <summary>
        /// The sum of sumColumn over the rows whose filter columns hold the given values (compared
        /// as text).
        /// </summary>
        private static double GetSumByParametersTableDynamic(DataTable table, string[] columns, string[] values, string sumColumn)
        {
            return table.Rows.Cast<DataRow>()
                .Where(r => columns.Select((c, i) => Convert.ToString(r[c]) == values[i]).All(match => match))
                .Sum(r => Convert.ToDouble(r[sumColumn]));
        }

        /// <summary>
        /// As above, limited to the rows of one main line (by name).
        /// </summary>
        private static double GetSumByParametersTableDynamic(DataTable table, string[] columns, string[] values, string mainLineName, string sumColumn)
        {
            return GetSumByParametersTableDynamic(table, columns.Concat(new[] { "MainLine" }).ToArray(), values.Concat(new[] { mainLineName }).ToArray(), sumColumn);
        }
    }
}
