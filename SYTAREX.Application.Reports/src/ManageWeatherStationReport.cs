/*
 * Builds the weather station report: for one station it totals actual evapotranspiration, rain and
 * used evapotranspiration per report period and converts them to the chosen depth unit. RunReport
 * loads the station and both histories through WeatherStationSAL, converts dates from UTC and
 * sorts them, creates one zeroed HistoryData row per period, then adds each reading to the row
 * that GetHistoryRecord finds. It also stores the station name, which FillExtraParameters passes
 * on, so RunReport has to run first for that name to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.ReportDef;
using SYTAREX.Application.Reports.Reports.WeatherStationReport;
using System.Threading;
using System.Threading.Tasks;

namespace SYTAREX.Application.Reports
{
    public class ManageWeatherStationReport : ManageReport
    {
        /// <summary>
        /// List of types of events registered.
        /// </summary>
        private Dictionary<int, EventType> eventTypes { get; set; }

        /// <summary>
        /// The report definition.
        /// </summary>
        private WeatherStationReportDef reportDef = null;

        /// <summary>
        /// The name of the weatherstation.
        /// </summary>
        public String weatherStationName;

        /// <summary>
        /// Constructor for create a report from a definition.
        /// </summary>
        /// <param name="rd">Report definition.</param>
        public ManageWeatherStationReport(ReportDefinition rd) : base(rd.Name, "WeatherStationReport.WeatherStationReport", rd.Description)
        {
            // Set the report definition.
            WeatherStationReportDef reportDef = this.GetReportDefinition(rd);
            this.reportDef = reportDef;
        }

        /// <summary>
        /// Constructor for preview report.
        /// </summary>
        /// <param name="rd">Report deffinition</param>
        public ManageWeatherStationReport(WeatherStationReportDef rd) : base(String.Empty, "WeatherStationReport.WeatherStationReport", String.Empty)
        {
            // Set the report definition.
            this.reportDef = rd;
        }

        /// <summary>
        /// Obtiene el objeto ReportDefinition de la BD y lo desserializa en un objeto WeatherStationReportDef.
        /// </summary>
        /// <param name="rd">Objeto ReportDefinition de BD.</param>
        /// <returns>El objeto WeatherStationReportDef serializado.</returns>
        private WeatherStationReportDef GetReportDefinition(ReportDefinition rd)
        {
            WeatherStationReportDef report;

            // The settings come from the XML in rd.Definition; the preview constructor skips this
            // step and takes a ready definition.
            report = XmlHelper.DeserializeFromXML<WeatherStationReportDef>(rd.Definition);

            return report;
        }

        /// <summary>
        /// Metodo que ordena el historial por id y fecha de menor a mayor
        /// </summary>
        /// <param name="acc">lista a ordenar</param>
        private static void SortHistory(List<WeatherStationUsedET> acc)
        {
            // Items with the same Id and Date compare as equal, and List.Sort does not keep their
            // original order.
            acc.Sort((a1, a2) =>
            {
                if (a1.Id == a2.Id)
                {
                    return a1.Date.CompareTo(a2.Date);
                }
                return a1.Id.CompareTo(a2.Id);
            }
            );
        }

        /// <summary>
        /// Metodo que ordena el historial por id y fecha de menor a mayor
        /// </summary>
        /// <param name="acc">lista a ordenar</param>
        private static void SortHistory(List<WeatherStationET> acc)
        {
            acc.Sort((a1, a2) =>
            {
                if (a1.Id == a2.Id)
                {
                    return a1.Date.CompareTo(a2.Date);
                }
                return a1.Id.CompareTo(a2.Id);
            }
            );
        }

        /// <summary>
        /// Ejecuta el report y llena el dataset de relleno de datos.
        /// </summary>
        public async override Task RunReport(CancellationToken cts)
        {
            this.StoreCurrentLang();

            this.ReportName = SytarexDictionary.Reports_WeatherStationReport;

            // A station id of zero or less ends the run before any fetch or preparation, with no
            // data source set.
            if (this.reportDef.WeatherStation <= 0)
            {
                return;
            }

            WeatherStationSAL weatherStationSAL = new WeatherStationSAL();
            weatherStationSAL.ForceServer = true;
            weatherStationSAL.CT = cts;

            WeatherStation ws = await weatherStationSAL.Get(this.reportDef.WeatherStation);

            if (ws == null)
            {
                return;
            }

            // Kept for FillExtraParameters, which adds it as ReportSelection.
            this.weatherStationName = ws.Name;

            await this.PrepareReport(this.reportDef);

            // The longer timeout is set after the station lookup, so it applies only to the two
            // history queries, which take the range in UTC.
            weatherStationSAL.Timeout = TimeSpan.FromMinutes(5);
            List<WeatherStationUsedET> usedET_Data = await weatherStationSAL.GetUsedETList(this.reportDef.WeatherStation, Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime));
            List<WeatherStationET> actualET_Data = await weatherStationSAL.GetActualETList(this.reportDef.WeatherStation, Utilities.GetUTC(this.FirstTime), Utilities.GetUTC(this.LastTime));

            this.RestoreCurrentLang();

            // A cancelled run or a missing list stops before any row is built.
            if (cts.IsCancellationRequested || (usedET_Data == null) || (actualET_Data == null))
            {
                return;
            }

            foreach (WeatherStationUsedET wsue in usedET_Data)
            {
                wsue.Date = Utilities.FromUTC(wsue.Date);
            }

            foreach (WeatherStationET wsue in actualET_Data)
            {
                wsue.Date = Utilities.FromUTC(wsue.Date);
            }

            // Dates are turned back to local time before sorting and period matching, so readings
            // fall into the local periods built below.
            ManageWeatherStationReport.SortHistory(usedET_Data);
            ManageWeatherStationReport.SortHistory(actualET_Data);

            WeatherData ds = new WeatherData();

            ds.WeatherStation.AddWeatherStationRow(ws.Id, ws.Name, ws.Description);

            WeatherStationReportDef rd = this.reportDef;

            DateTime firstTime = rd.TimeScope.FirstTime;
            DateTime lastTime = rd.TimeScope.LastTime;

            // For scheduled reports, get the report period of past time
            TimeDeltaType deltaType = TimeDeltaType.Day;
            // GetReportPeriodTime replaces both bounds with the period-aligned range and returns
            // the step size and its unit.
            this.GetReportPeriodTime(this.FirstTime, this.LastTime, (ReportTimeReolution)rd.TimeResolution, rd.CustomTimeResolution, out firstTime, out lastTime, out int delta, out deltaType);

            // Creates one zeroed row per period, keyed by station and period start and labelled by
            // GetDisplayTime. With a Seconds step the whole range becomes one row, because dt
            // jumps straight to lastTime; the Find check stops a repeated start from adding a
            // second row.
            for (DateTime dt = firstTime; dt < lastTime; /* nop */)
            {
                String id = this.GetDisplayTime(dt, (ReportTimeReolution)rd.TimeResolution, rd.CustomTimeResolution);
                if (ds.HistoryData.FindByWeatherStationIdTime(ws.Id, dt) == null)
                {
                    ds.HistoryData.AddHistoryDataRow(ws.Id, dt, 0, 0, 0, id);
                }

                switch (deltaType)
                {
                    case TimeDeltaType.Day:
                        dt = dt.AddDays(delta);
                        break;

                    case TimeDeltaType.Month:
                        dt = dt.AddMonths(delta);
                        break;

                    case TimeDeltaType.Year:
                        dt = dt.AddYears(delta);
                        break;

                    case TimeDeltaType.Seconds:
                        dt = lastTime;
                        break;

                    default:
                        break;
                }
            }

            // Readings before FirstTime are skipped even though GetHistoryRecord would clamp them
            // into the first period, and readings whose period has no row get null and are
            // dropped. Several readings in one period add up: for example, 1.2 and 0.8 give 2.0.
            foreach (WeatherStationET wsue in actualET_Data)
            {
                WeatherData.HistoryDataRow dt = null;
                dt = this.GetHistoryRecord(ds, ws.Id, wsue.Date, (ReportTimeReolution)rd.TimeResolution);

                if ((dt != null) && (wsue.Date >= this.FirstTime))
                {
                    dt.ET += wsue.ET;
                    dt.Rain += wsue.PP;
                }
            }

            foreach (WeatherStationUsedET ws2 in usedET_Data)
            {
                WeatherData.HistoryDataRow dt = null;
                dt = this.GetHistoryRecord(ds, ws.Id, ws2.Date, (ReportTimeReolution)rd.TimeResolution);

                if ((dt != null) && (ws2.Date >= this.FirstTime))
                {
                    dt.UsedET += ws2.Value;
                }
            }

            // Values are summed in millimetres and converted once per row; a depth unit missing
            // from the cache falls back to millimetres.
            Unit unitOriginal = CacheData.Cache.GetUnit((int)Unit.Units.Milimeter);
            Unit unitConvert = CacheData.Cache.GetUnit(rd.DepthUnit);
            if (unitConvert == null)
            {
                unitConvert = unitOriginal;
            }

            foreach (WeatherData.HistoryDataRow hr in ds.HistoryData)
            {
                hr.ET = UnitBL.Convert(unitOriginal, unitConvert, hr.ET);
                hr.UsedET = UnitBL.Convert(unitOriginal, unitConvert, hr.UsedET);
                hr.Rain = UnitBL.Convert(unitOriginal, unitConvert, hr.Rain);
            }

            ds.AcceptChanges();

            this.SetDataSource("HistoryData", ds.HistoryData);
            this.SetDataSource("WeatherStation", ds.WeatherStation);
        }

        /// <summary>
        /// Obtiene el registro del punto del historial del registro de la estacion meteorológica
        /// </summary>
        /// <param name="ds">Dataset con los datos cargados</param>
        /// <param name="weatherStationId">Id de la estacion meteorológica</param>
        /// <param name="dateTime">Tiempo del registro</param>
        /// <param name="timeResolution">Resolucion del registro</param>
        /// <returns>Registro del historial de la estacion meteorológica</returns>
        private WeatherData.HistoryDataRow GetHistoryRecord(WeatherData ds, int weatherStationId, DateTime dateTime, ReportTimeReolution timeResolution)
        {
            // Clamping moves earlier times into the first period; the period start must then match
            // the key of a row created in RunReport, otherwise null is returned.
            if (dateTime < this.FirstTime)
            {
                dateTime = this.FirstTime;
            }

            // The report's custom resolution is passed, so the lookup matches the rows built with it.
            DateTime recordTime = this.GetPeriodStartTime(dateTime, timeResolution, this.reportDef.CustomTimeResolution);

            return ds.HistoryData.FindByWeatherStationIdTime(weatherStationId, recordTime);
        }

        public async override Task FillExtraParameters(Dictionary<string, object> parameters)
        {
            WeatherStationReportDef rd = this.reportDef;

            if (rd == null)
            {
                return;
            }

            // The field is null until RunReport has stored the station name.
            parameters.Add("ReportSelection", this.weatherStationName);
            parameters.Add("DepthDecimalPlaces", rd.DepthDecimalPlaces);
            Unit u = CacheData.Cache.GetUnit(this.reportDef.DepthUnit);

            if (u != null)
            {
                parameters.Add("DepthUnit", u.Abbreviation);
            }
            else
            {
                parameters.Add("DepthUnit", String.Empty);
            }

            // Grouping indexes are passed one higher than stored; for example, ReportGrouping 0
            // becomes 1.
            parameters.Add("ReportGroup1", rd.ReportGrouping + 1);
            parameters.Add("SecondaryGroup", rd.SecondaryGroup + 1);
            parameters.Add("TotalText", SytarexDictionary.Reports_Total);
            // These labels read parameters["DepthUnit"], so DepthUnit must be added above them;
            // Dictionary.Add also throws if any key used here is already in the dictionary.
            parameters.Add("ET", String.Format("{0} [{1}]", SytarexDictionary.ActionCenter_WS_ActualET, parameters["DepthUnit"]));
            parameters.Add("Rain", String.Format("{0} [{1}]", SytarexDictionary.Precipitation, parameters["DepthUnit"]));
            parameters.Add("UsedET", String.Format("{0} [{1}]", SytarexDictionary.ActionCenter_WS_UsedET, parameters["DepthUnit"]));
        }
    }
}
