/*
 * Holds the two typed tables of the weather station report: WeatherStation rows identified by Id,
 * and HistoryData rows that give one period's ET, used ET, rain and display text for a station,
 * found by station id and time. The constructor adds no DataRelation, so history rows are tied to
 * a station only by equal WeatherStationId values.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.WeatherStationReport
{
    /// <summary>
    /// Data of the weather station report: the station, and its actual ET, used ET and rain per period.
    /// </summary>
    public class WeatherData : DataSet
    {
        public WeatherData()
        {
            DataSetName = "WeatherData";
            Tables.Add(WeatherStation);
            Tables.Add(HistoryData);
        }

        public WeatherStationDataTable WeatherStation { get; } = new WeatherStationDataTable();

        public HistoryDataDataTable HistoryData { get; } = new HistoryDataDataTable();

        public class WeatherStationDataTable : ReportDataTable<WeatherStationRow>
        {
            public WeatherStationDataTable() : base("WeatherStation", b => new WeatherStationRow(b), "Id")
            {
            }

            /// <summary>
            /// Values go to AddRow in WeatherStationRow's property order: id, name, description.
            /// </summary>
            public WeatherStationRow AddWeatherStationRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            /// <summary>
            /// Passes the id to the base Find; "Id" is the one column name given to the base
            /// constructor.
            /// </summary>
            public WeatherStationRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class WeatherStationRow : ReportDataRow
        {
            internal WeatherStationRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class HistoryDataDataTable : ReportDataTable<HistoryDataRow>
        {
            /// <summary>
            /// Two column names follow the factory, WeatherStationId then Time, and
            /// FindByWeatherStationIdTime passes its values to Find in that same order.
            /// </summary>
            public HistoryDataDataTable() : base("HistoryData", b => new HistoryDataRow(b), "WeatherStationId", "Time")
            {
            }

            /// <summary>
            /// Argument order matches HistoryDataRow's properties, with the ET column filled from
            /// eT.
            /// </summary>
            public HistoryDataRow AddHistoryDataRow(int weatherStationId, DateTime time, double eT, double usedET, double rain, string displayedTime)
            {
                return AddRow(weatherStationId, time, eT, usedET, rain, displayedTime);
            }

            public HistoryDataRow FindByWeatherStationIdTime(int weatherStationId, DateTime time)
            {
                return Find(weatherStationId, time);
            }
        }

        public class HistoryDataRow : ReportDataRow
        {
            internal HistoryDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int WeatherStationId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public double ET { get => Get<double>(); set => Set(value); }
            public double UsedET { get => Get<double>(); set => Set(value); }
            public double Rain { get => Get<double>(); set => Set(value); }
            /// <summary>
            /// Text shown for the period, stored beside Time and not derived from it here.
            /// </summary>
            public string DisplayedTime { get => Get<string>(); set => Set(value); }
        }
    }
}
