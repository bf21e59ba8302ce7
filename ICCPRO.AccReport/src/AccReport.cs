/*
 * Command-line program that builds one CSV accumulation report, choosing the report type from the
 * first argument and an optional description from the second. Main first fills the static unit
 * cache through BuildCacheData, then loads the report definition, all main lines and all fert
 * pumps, and runs ManageReport over the main lines keyed by name. It then truncates the export
 * file, writes a header row, and appends one row per recognised data item of each child data
 * source of the definition. Meter rows read MapMeterValues, time rows sum tables in
 * ReportLoaderImpl.ReportResponse, and every row is built by GetReportLine from AppendCell cells.
 * Any failure is logged and ends the run without a rethrow.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Application.Reports;
using SYTAREX.Domain;
using ReportTypes = SYTAREX.Domain.ReportDefinition.ReportTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ICCPRO_AccReport
{
    public static partial class AccReport
    {
        #region INIT ACCREPORT
        /// <summary>
        /// Runs the whole report in one pass; each failed server fetch or report generation logs
        /// and returns early, and any exception is logged once as debug and once as critical fault.
        /// </summary>
        public static async Task Main(string[] parameters)
        {
            try
            {
                // Daily is the default for no arguments and for a first argument that matches none
                // of the keywords below.
                ReportTypes report = ReportTypes.DailyReport;
                string description = string.Empty;
                string messageBase = @"AccReport : ";

                if (!parameters.Any())
                {
                    report = ReportTypes.DailyReport;
                }
                else
                {
                    if (parameters.Any())
                    {
                        // The keyword match ignores case because the argument is upper-cased
                        // first, so "weekly" and "Weekly" both select the weekly report.
                        if (parameters[0].ToUpper() == "DAILY")
                            report = ReportTypes.DailyReport;
                        else if (parameters[0].ToUpper() == "WEEKLY")
                            report = ReportTypes.WeeklyReport;
                        else if (parameters[0].ToUpper() == "MONTHLY")
                            report = ReportTypes.MonthlyReport;
                        else if (parameters[0].ToUpper() == "YEARLY")
                            report = ReportTypes.YearlyReport;
                        else if (parameters[0].ToUpper() == "PERSONAL")
                            report = ReportTypes.PersonalReport;
                        else if (parameters[0].ToUpper() == "DATESPERSONAL")
                            report = ReportTypes.DatesPersonalReport;

                        // Arguments past the second are ignored; the description is only copied
                        // into log messages and into a cell of each data row.
                        if (parameters.Length > 1)
                            description = parameters[1];
                    }

                }

                // For a weekly run with description "North" this gives "Type 'WeeklyReport'
                // (Description - North)", which is appended to every error log below.
                string messageDescription = $@"Type '{report}'";

                if (!string.IsNullOrEmpty(description))
                    messageDescription = $@"{messageDescription} (Description - {description})";

                // The cache must be built before any report data is requested; if it fails the run
                // stops with nothing written.
                if (!await BuildCacheData())
                    return;


                ReportDefinitionSAL reportDefinitionSAL = new ReportDefinitionSAL();
                // The enum value itself is used as the report definition id, so the numeric values
                // of ReportTypes must match the stored definitions.
                ReportDefinition reportDefinition = await reportDefinitionSAL.Get((int)report);

                // Main lines keyed by name, which is the key used for the child data sources of
                // the definition and for ManageReport.
                Dictionary<string, MainLine> dictionaryMainLines = new Dictionary<string, MainLine>();
                // Main lines and fert pumps keyed by id, used by GetFertPump to resolve a main
                // line's pump slots.
                Dictionary<int, MainLine> mapMainLines = new Dictionary<int, MainLine>();
                Dictionary<int, FertPump> mapFertPumps = new Dictionary<int, FertPump>();

                MainLineSAL mainLinesSAL = new MainLineSAL();
                List<MainLine> mainLines = await mainLinesSAL.GetAll();
                // A fetch is treated as failed from the SAL's ErrorCode, not from the returned
                // list, so a null list with NoError still continues.
                if (mainLinesSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                {
                    SytarexLogging.MainLogDebugMessage($@"{messageBase}Error receiving main lines (Code '{mainLinesSAL.ErrorCode}') ({messageDescription})");
                    return;
                }

                FertPumpSAL fertPumpsSAL = new FertPumpSAL();
                List<FertPump> listFertPumps = await fertPumpsSAL.GetAll();
                if (fertPumpsSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
                {
                    SytarexLogging.MainLogDebugMessage($@"{messageBase}Error receiving fert pumps (Code '{fertPumpsSAL.ErrorCode}') ({messageDescription})");
                    return;
                }

                // Dictionary.Add throws on a repeated key, so two main lines with the same id or
                // name, or two pumps with the same id, end the run through the catch block.
                mainLines?.ForEach((m) => mapMainLines.Add(m.Id, m));
                mainLines?.ForEach((m) => dictionaryMainLines.Add(m.Name, m));
                listFertPumps?.ForEach((f) => mapFertPumps.Add(f.Id, f));

                // KeepData is set to true before Generate is called.
                ManageReport manageReport = new ManageReport(dictionaryMainLines, reportDefinition)
                {
                    KeepData = true
                };

                await manageReport.Generate();
                // Any state other than Complete, including partial ones, stops the run before the
                // export file is touched.
                if (manageReport.ManageState != ManageStates.Complete)
                {
                    SytarexLogging.MainLogDebugMessage($@"{messageBase}Error generating the report (Code State '{manageReport.ManageState}') ({messageDescription})");
                    return;
                }

                // Create file
                string date = $@"{DateTime.Today.Day.ToString("00")}{DateTime.Today.Month.ToString("00")}{DateTime.Today.Year.ToString("0000")}";
                string path = reportDefinition.ExportPath;
                // The path is joined with a backslash, so ExportPath is expected without a
                // trailing separator and the extension is always .csv.
                string fileName = $@"{path}\{reportDefinition.ExportFileName}.csv";

                // Creates the file or empties an existing one, so the appends below start from an
                // empty file on each run.
                System.IO.File.WriteAllText(fileName, string.Empty);

                // Content
                StringBuilder stringBuilderHeader = new StringBuilder();
                // The first header cell is the date as ddMMyyyy with no separators, while data
                // rows use 'M' between the parts.
                AppendCell(stringBuilderHeader, $@"{date}");
                AppendCell(stringBuilderHeader, "System Name");
                AppendCell(stringBuilderHeader, "מרכז בקרת השקיה - ICC");
                AppendCell(stringBuilderHeader, "דוח צבירות");
                AppendCell(stringBuilderHeader, $@"{DateTime.Now.ToString("dd/MM/yy")}");
                AppendCell(stringBuilderHeader, "תאריך");
                AppendCell(stringBuilderHeader, "כמות");
                AppendCell(stringBuilderHeader, "מונה");
                AppendCell(stringBuilderHeader, "תאור");
                AppendCell(stringBuilderHeader, "סוג");
                AppendCell(stringBuilderHeader, "מגוף/קבוצה");
                // The empty last cell adds only a comma, so the header row ends with a trailing
                // comma.
                AppendCell(stringBuilderHeader, "");
                // Adds a second line break after the header, so the file has a blank line between
                // the header and the first data row. Each data row from GetReportLine ends its own
                // line.
                System.IO.File.AppendAllText(fileName, $@"{stringBuilderHeader.ToString()}{Environment.NewLine}" + "\r\n", Encoding.UTF8);
               
                // Data
                var body = reportDefinition.ParentDataSource.ChildrenDataSource;
                // Each child data source is expected to carry the name of a main line; a name not
                // in the dictionary throws KeyNotFoundException and ends the run through the catch
                // block.
                foreach (SYTAREX.Domain.DataSource mainLineDataSource in body)
                {
                    MainLine mainLine = dictionaryMainLines[mainLineDataSource.Name];
                    // Rows are written in the order of the items, and an item name not matched by
                    // the switch produces no row.
                    foreach (DataItems dataItems in mainLineDataSource.Items)
                    {
                        MeterIndexes meterIndexes;
                        // The local value is declared in the WaterTime section, but switch
                        // sections share one scope, so the fert time sections assign and reuse it.
                        switch (dataItems.NameItemData)
                        {
                            case "WaterQuantity":
                                // No row is written when MapMeterValues returns null for the
                                // line's meter.
                                meterIndexes = MapMeterValues(mainLine.MeterID);
                                if (meterIndexes != null)
                                    System.IO.File.AppendAllText(fileName,
                                        GetReportLine(mainLine.Name, description, DateTime.Now, "WQ", meterIndexes.Quantity,
                                            meterIndexes.Accumulator), Encoding.UTF8);
                                break;
                            case "FertQuantity1":
                                // A fert quantity row needs the pump slot to resolve to a known
                                // pump with a meter id above zero; GetFertPump is then called
                                // again to get the pump's meter.
                                if (HasFertQuantity(mainLine.Id, 1, mapMainLines, mapFertPumps))
                                {
                                    meterIndexes = MapMeterValues(GetFertPump(mainLine.Id, 1, mapMainLines, mapFertPumps).MeterID);
                                    if (meterIndexes != null)
                                        System.IO.File.AppendAllText(fileName,
                                            GetReportLine(mainLine.Name, description, DateTime.Now, "F1", meterIndexes.Quantity,
                                                meterIndexes.Accumulator), Encoding.UTF8);
                                }
                                break;
                            case "FertQuantity2":
                                if (HasFertQuantity(mainLine.Id, 2, mapMainLines, mapFertPumps))
                                {
                                    meterIndexes = MapMeterValues(GetFertPump(mainLine.Id, 2, mapMainLines, mapFertPumps).MeterID);
                                    if (meterIndexes != null)
                                        System.IO.File.AppendAllText(fileName,
                                            GetReportLine(mainLine.Name, description, DateTime.Now, "F2", meterIndexes.Quantity,
                                                meterIndexes.Accumulator), Encoding.UTF8);
                                }
                                break;
                            case "FertQuantity3":
                                if (HasFertQuantity(mainLine.Id, 3, mapMainLines, mapFertPumps))
                                {
                                    meterIndexes = MapMeterValues(GetFertPump(mainLine.Id, 3, mapMainLines, mapFertPumps).MeterID);
                                    if (meterIndexes != null)
                                        System.IO.File.AppendAllText(fileName,
                                            GetReportLine(mainLine.Name, description, DateTime.Now, "F3", meterIndexes.Quantity,
                                                meterIndexes.Accumulator), Encoding.UTF8);
                                }
                                break;
                            case "FertQuantity4":
                                if (HasFertQuantity(mainLine.Id, 4, mapMainLines, mapFertPumps))
                                {
                                    meterIndexes = MapMeterValues(GetFertPump(mainLine.Id, 4, mapMainLines, mapFertPumps).MeterID);
                                    if (meterIndexes != null)
                                        System.IO.File.AppendAllText(fileName,
                                            GetReportLine(mainLine.Name, description, DateTime.Now, "F4", meterIndexes.Quantity,
                                                meterIndexes.Accumulator), Encoding.UTF8);
                                }
                                break;
                            case "WaterTime":
                                // Sums the InSeconds column of the Watering table for this data
                                // source name with no extra filter pairs; the accumulator is
                                // passed as 0, so that cell is always "00:00".
                                double value = GetSumByParametersTableDynamic(ReportLoaderImpl.ReportResponse.Tables[@"Watering"],
                                    new string[] { }, new string[] { }, mainLineDataSource.Name, "InSeconds");
                                System.IO.File.AppendAllText(fileName,
                                    GetReportLine(mainLine.Name, description, DateTime.Now, "WT", value, 0), Encoding.UTF8);
                                break;
                            // Unlike fert quantity, a fert time row only needs the pump to
                            // resolve, whether or not it has a meter.
                            case "FertTime1":
                                if (HasFertTime(mainLine.Id, 1, mapMainLines, mapFertPumps))
                                {
                                    // Filters the FertilizationBlock table by FertilizerID equal
                                    // to the pump id and sums TotalTimeToInSeconds.
                                    value = GetSumByParametersTableDynamic(ReportLoaderImpl.ReportResponse.Tables[@"FertilizationBlock"],
                                        new string[] { "FertilizerID" },
                                        new string[] { GetFertPump(mainLine.Id, 1, mapMainLines, mapFertPumps).Id.ToString() },
                                        "TotalTimeToInSeconds");
                                    System.IO.File.AppendAllText(fileName,
                                        GetReportLine(mainLine.Name, description, DateTime.Now, "F1T", value, 0), Encoding.UTF8);
                                }
                                break;
                            case "FertTime2":
                                if (HasFertTime(mainLine.Id, 2, mapMainLines, mapFertPumps))
                                {
                                    value = GetSumByParametersTableDynamic(ReportLoaderImpl.ReportResponse.Tables[@"FertilizationBlock"],
                                        new string[] { "FertilizerID" },
                                        new string[] { GetFertPump(mainLine.Id, 2, mapMainLines, mapFertPumps).Id.ToString() },
                                        "TotalTimeToInSeconds");
                                    System.IO.File.AppendAllText(fileName,
                                        GetReportLine(mainLine.Name, description, DateTime.Now, "F2T", value, 0), Encoding.UTF8);
                                }
                                break;
                            case "FertTime3":
                                if (HasFertTime(mainLine.Id, 3, mapMainLines, mapFertPumps))
                                {
                                    value = GetSumByParametersTableDynamic(ReportLoaderImpl.ReportResponse.Tables[@"FertilizationBlock"],
                                        new string[] { "FertilizerID" },
                                        new string[] { GetFertPump(mainLine.Id, 3, mapMainLines, mapFertPumps).Id.ToString() },
                                        "TotalTimeToInSeconds");
                                    System.IO.File.AppendAllText(fileName,
                                        GetReportLine(mainLine.Name, description, DateTime.Now, "F3T", value, 0), Encoding.UTF8);
                                }
                                break;
                            case "FertTime4":
                                if (HasFertTime(mainLine.Id, 4, mapMainLines, mapFertPumps))
                                {
                                    value = GetSumByParametersTableDynamic(ReportLoaderImpl.ReportResponse.Tables[@"FertilizationBlock"],
                                        new string[] { "FertilizerID" },
                                        new string[] { GetFertPump(mainLine.Id, 4, mapMainLines, mapFertPumps).Id.ToString() },
                                        "TotalTimeToInSeconds");
                                    System.IO.File.AppendAllText(fileName,
                                        GetReportLine(mainLine.Name, description, DateTime.Now, "F4T", value, 0), Encoding.UTF8);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Both logs carry the message and stack trace; the exception is not rethrown.
                SytarexLogging.MainLogDebugMessage($@"AccReport : Unexpected error in Main - {ex.Message} ({ex.StackTrace})");
                SytarexLogging.MainLogCritialFault($@"AccReport : Unexpected error in Main - {ex.Message} ({ex.StackTrace})");
            }
        }

        /// <summary>
        /// Resolves slot 1 to 4 of a main line to its fert pump, or returns null; for example, a
        /// line whose FertPump2 is 7 gives pump 7 for index 2 if 7 is in mapFertPumps, and null
        /// otherwise.
        /// </summary>
        private static FertPump GetFertPump(int mainLineId, int fertPumpIndex, Dictionary<int, MainLine> mapMainLines,
            Dictionary<int, FertPump> mapFertPumps)
        {
            // Id 0 is treated as no main line.
            if (mainLineId == 0) return null;
            if (fertPumpIndex < 1 || fertPumpIndex > 4) return null;
            if (!mapMainLines.ContainsKey(mainLineId)) return null;

            MainLine mainLine = mapMainLines[mainLineId];
            int fertPumpId = 0;
            switch (fertPumpIndex)
            {
                case 1:
                    fertPumpId = mainLine.FertPump1;
                    break;
                case 2:
                    fertPumpId = mainLine.FertPump2;
                    break;
                case 3:
                    fertPumpId = mainLine.FertPump3;
                    break;
                case 4:
                    fertPumpId = mainLine.FertPump4;
                    break;
            }

            // A slot id of 0 means no pump is assigned to that slot.
            if (fertPumpId == 0) return null;
            if (!mapFertPumps.ContainsKey(fertPumpId)) return null;

            return mapFertPumps[fertPumpId];
        }

        /// <summary>
        /// True only when the slot resolves to a pump whose MeterID is above zero, so there is a
        /// meter to read.
        /// </summary>
        private static bool HasFertQuantity(int mainLineId, int fertPumpIndex, Dictionary<int, MainLine> mapMainLines,
            Dictionary<int, FertPump> mapFertPumps)
        {
            FertPump fertPump = GetFertPump(mainLineId, fertPumpIndex, mapMainLines, mapFertPumps);
            if (fertPump == null) return false;

            return fertPump.MeterID > 0;
        }

        /// <summary>
        /// True whenever the slot resolves to a pump; no meter is required because fert time comes
        /// from the FertilizationBlock table.
        /// </summary>
        private static bool HasFertTime(int mainLineId, int fertPumpIndex, Dictionary<int, MainLine> mapMainLines,
            Dictionary<int, FertPump> mapFertPumps)
        {
            FertPump fertPump = GetFertPump(mainLineId, fertPumpIndex, mapMainLines, mapFertPumps);
            if (fertPump == null) return false;

            return true;
        }
        #endregion

        #region HELPERS FOR REPORT FILE
        /// <summary>
        /// A non-empty value is written inside double quotes as is, with no escaping; an empty or
        /// null value writes nothing, so the cell is just the comma. Passing addComma false is used
        /// only for the last cell of a data row.
        /// </summary>
        private static void AppendCell(StringBuilder sb, string value, bool addComma = true)
        {
            if (!string.IsNullOrEmpty(value))
                sb.AppendFormat(@"""{0}""", value);
            if (addComma)
                sb.Append(",");
        }

        /// <summary>
        /// Builds one CSV data row ending in a line break: the same twelve fixed leading cells as
        /// the header, then quantity, unit, accumulator, unit, description, item label, main line
        /// name and three trailing cells.
        /// </summary>
        private static string GetReportLine(string name, string description, DateTime d, string type, double quantity,
            double accumulator)
        {
            // The first cell uses today's date while the fifth uses the date passed in, so the two
            // can differ if the run crosses midnight.
            DateTime d1 = DateTime.Today;
            StringBuilder sb = new StringBuilder();

            // Today's date as two-digit day, 'M', two-digit month, 'M', four-digit year, for
            // example day 5 of month 3 gives "05M03M" followed by the year.
            AppendCell(sb, $@"{d1.Day.ToString("00")}M{d1.Month.ToString("00")}M{d1.Year.ToString("0000")}");
            AppendCell(sb, "System Name");
            AppendCell(sb, "מרכז בקרת השקיה - ICC");
            AppendCell(sb, "דוח צבירות");
            AppendCell(sb, $@"{d.ToString("dd/MM/yy")}");
            AppendCell(sb, "תאריך");
            AppendCell(sb, "כמות");
            AppendCell(sb, "מונה");
            AppendCell(sb, "תאור");
            AppendCell(sb, "סוג");
            AppendCell(sb, "מגוף/קבוצה");
            AppendCell(sb, "");

            string valueQuantityFormatted = string.Empty;
            double quantityConverted = 0;
            double accumulatorConverted = 0;
            string measurement = string.Empty;
            string accumulatorNameFormatted = string.Empty;
            string valueAccumulatorFormattedTime = string.Empty;

            // A type not listed below leaves both values empty and gives empty unit and label
            // cells.
            switch (type)
            {
                case "WQ":
                    // Water meter values are converted from liters to cubic meters and shown with
                    // three decimals in the current culture.
                    quantityConverted = UnitBL.Convert(SYTAREX.Domain.Unit.Units.Liter, SYTAREX.Domain.Unit.Units.CubicMeter, quantity);
                    valueQuantityFormatted = quantityConverted.ToString("f3");
                    accumulatorConverted = UnitBL.Convert(SYTAREX.Domain.Unit.Units.Liter, SYTAREX.Domain.Unit.Units.CubicMeter, accumulator);
                    valueAccumulatorFormattedTime = accumulatorConverted.ToString("f3");
                    measurement = "M³";
                    accumulatorNameFormatted = "כמות";
                    break;
                case "WT":
                    // Water time values are treated as seconds and shown as hours and minutes.
                    valueQuantityFormatted = GetFormattedTimeDuration(quantity);
                    valueAccumulatorFormattedTime = GetFormattedTimeDuration(accumulator);
                    measurement = string.Empty;
                    accumulatorNameFormatted = "זמן";
                    break;
                // Fert pump meter values are written without unit conversion, to three decimals.
                case "F1":
                case "F2":
                case "F3":
                case "F4":
                    quantityConverted = quantity;
                    valueQuantityFormatted = quantityConverted.ToString("f3");
                    accumulatorConverted = accumulator;
                    valueAccumulatorFormattedTime = accumulatorConverted.ToString("f3");
                    measurement = "ליטר";

                    if (type == "F1") accumulatorNameFormatted = "דשן1 נפח";
                    else if (type == "F2") accumulatorNameFormatted = "דשן2 נפח";
                    else if (type == "F3") accumulatorNameFormatted = "דשן3 נפח";
                    else if (type == "F4") accumulatorNameFormatted = "דשן4 נפח";
                    break;
                // Fert time values are seconds, formatted like water time, with an empty unit
                // cell.
                case "F1T":
                case "F2T":
                case "F3T":
                case "F4T":
                    valueQuantityFormatted = GetFormattedTimeDuration(quantity);
                    valueAccumulatorFormattedTime = GetFormattedTimeDuration(accumulator);
                    measurement = string.Empty;

                    if (type == "F1T") accumulatorNameFormatted = "דשן1 זמן";
                    else if (type == "F2T") accumulatorNameFormatted = "דשן2 זמן";
                    else if (type == "F3T") accumulatorNameFormatted = "דשן3 זמן";
                    else if (type == "F4T") accumulatorNameFormatted = "דשן4 זמן";
                    break;
            }

            // PadLeft(16) right-aligns within 16 characters; an empty value becomes 16 spaces,
            // which counts as non-empty and so is still written in quotes.
            AppendCell(sb, $@"{valueQuantityFormatted.PadLeft(16)}");
            AppendCell(sb, $@"{measurement}");
            AppendCell(sb, $@"{valueAccumulatorFormattedTime.PadLeft(16)}");
            AppendCell(sb, $@"{measurement}");
            AppendCell(sb, $@"{description}");
            AppendCell(sb, $@"{accumulatorNameFormatted}");
            AppendCell(sb, $@"{name}");
            AppendCell(sb, $@"1");
            AppendCell(sb, $@"מתוך");
            AppendCell(sb, $@"1", false);
            // AppendLine uses Environment.NewLine, so each row ends its own line.
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Converts a number of seconds to "hh:mm", dropping the fraction and the leftover seconds;
        /// for example 3725 gives 1 hour, (3725 - 3600) / 60 = 2 minutes, so "01:02".
        /// </summary>
        private static string GetFormattedTimeDuration(double quantity)
        {
            // The cast applies to quantity before the division, so the division is on integers;
            // hours above 99 print with more digits.
            int hours = (int)quantity / 3600;
            int minutes = ((int)quantity - hours * 3600) / 60;
            return $@"{hours.ToString("00")}:{minutes.ToString("00")}";
        }
        #endregion

        #region INIT CACHE
        /// <summary>
        /// Loads the project and the unit list from the server and places a cache built from the
        /// units into the static CacheData.Cache; returns false, with a log entry, if either fetch
        /// reports an error.
        /// </summary>
        private async static Task<bool> BuildCacheData()
        {
            CacheData cacheData = new CacheData();
            ProjectSAL projectSal = new ProjectSAL();
            // Failure is again judged only by ErrorCode, so a null project with NoError is still
            // passed on.
            Project project = await projectSal.Get();
            if (projectSal.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
            {
                SytarexLogging.MainLogDebugMessage("Acc_Report: BuildCacheData - Error getting project");
                return false;
            }

            ProjectBL projectBL = new ProjectBL(project);

            UnitSAL unitSAL = new UnitSAL();
            List<Unit> units = await unitSAL.GetAll();
            if (unitSAL.ErrorCode != SYTAREX.Service.Interfaces.SytarexServerErrorCodes.NoError)
            {
                SytarexLogging.MainLogDebugMessage("Acc_Report: BuildCacheData - Error getting units");
                return false;
            }

            // The static Cache is replaced only after BuildData has run on the new instance, so an
            // error fetch leaves the previous cache in place.
            cacheData.BuildData(units);

            CacheData.Cache = cacheData;

            return true;
        }
        #endregion
    }
}
