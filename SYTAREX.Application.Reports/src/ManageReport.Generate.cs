using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.ReportDef;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using ReportTypes = SYTAREX.Domain.ReportDefinition.ReportTypes;

namespace SYTAREX.Application.Reports
{
    public enum ManageStates
    {
        Idle,
        Running,
        Complete,
        Error
    }

    /// <summary>
    /// The data of the last generated report that was kept (KeepData): its tables Watering (per
    /// valve and main line, the watering time InSeconds), FertilizationBlock (per fertilizer pump
    /// and main line, TotalTimeToInSeconds) and Meters (per meter, the Quantity of the period and
    /// the Accumulator at its end).
    /// </summary>
    public static class ReportLoaderImpl
    {
        public static DataSet ReportResponse { get; internal set; }
    }

    /// <summary>
    /// A scheduled accumulation report (ReportTypes.DailyReport and the others of its kind) over a
    /// set of main lines, generated from the server's accumulation history.
    /// </summary>
    public partial class ManageReport
    {
        private readonly Dictionary<string, MainLine> mainLines;
        private readonly ReportDefinition scheduledDefinition;

        public ManageReport(Dictionary<string, MainLine> mainLines, ReportDefinition reportDefinition)
        {
            StoreCurrentLang();
            this.mainLines = mainLines;
            scheduledDefinition = reportDefinition;
            savedReportName = reportDefinition.Name;
            savedReportDesc = reportDefinition.Description;
        }

        /// <summary>
        /// Keeps the generated data in ReportLoaderImpl.ReportResponse.
        /// </summary>
        public bool KeepData { get; set; }

        public ManageStates ManageState { get; private set; } = ManageStates.Idle;

        /// <summary>
        /// The period of the report kind, ending now: today (daily), this week, this month, this
        /// year, or for a personal report the time scope its definition holds.
        /// </summary>
        private void SetScheduledPeriod(DateTime now)
        {
            LastTime = now;
            switch ((ReportTypes)scheduledDefinition.ReportType)
            {
                case ReportTypes.WeeklyReport:
                    FirstTime = Utilities.GetStartWeekDate(now);
                    break;
                case ReportTypes.MonthlyReport:
                    FirstTime = Utilities.GetStartMonthDate(now);
                    break;
                case ReportTypes.YearlyReport:
                    FirstTime = new DateTime(now.Year, 1, 1);
                    break;
                case ReportTypes.PersonalReport:
                case ReportTypes.DatesPersonalReport:
                    ReportTimeScopeDef scope = string.IsNullOrEmpty(scheduledDefinition.Definition) ? new ReportTimeScopeDef()
                        : XmlHelper.DeserializeFromXML<ReportTimeScopeDef>(scheduledDefinition.Definition);
                    scope.CalculateFirstLastTime(now);
                    FirstTime = scope.FirstTime;
                    LastTime = scope.LastTime;
                    break;
                default:
                    FirstTime = now.Date;
                    break;
            }
        }

        /// <summary>
        /// Loads the period's valve and meter accumulations of the main lines (their valves, water
        /// meters and the meters of their fertilizer pumps). ManageState ends Complete, or Error when
        /// the server could not be read.
        /// </summary>
        public async Task Generate()
        {
            ManageState = ManageStates.Running;
            try
            {
                SetScheduledPeriod(DateTime.Now);
                var valveLines = new Dictionary<int, MainLine>();
                foreach (MainLine line in mainLines.Values)
                {
                    IEnumerable<int> valves = (line.MainLineValves ?? Enumerable.Empty<MainLineValve>()).Select(v => v.DOValveID).Concat(new[] { line.MainValve });
                    foreach (int valve in valves.Where(v => v > 0 && !valveLines.ContainsKey(v)))
                        valveLines.Add(valve, line);
                }

                HistoryAccumulationSAL history = new HistoryAccumulationSAL();
                List<HistoryValveAccumulation> valveAcc = valveLines.Count == 0 ? new List<HistoryValveAccumulation>()
                    : await history.GetValveAccumulations(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), valveLines.Keys.ToList(), false);
                FertPumpSAL fertPumpSAL = new FertPumpSAL();
                List<FertPump> fertPumps = await fertPumpSAL.GetAll();
                if (valveAcc == null || fertPumps == null)
                {
                    ManageState = ManageStates.Error;
                    return;
                }
                var pumpIds = new HashSet<int>(mainLines.Values.SelectMany(l => new[] { l.FertPump1, l.FertPump2, l.FertPump3, l.FertPump4 }));
                List<int> meters = mainLines.Values.Select(l => l.MeterID)
                    .Concat(fertPumps.Where(p => pumpIds.Contains(p.Id)).Select(p => p.MeterID))
                    .Where(m => m > 0).Distinct().ToList();
                List<HistoryMeterAccumulation> meterAcc = meters.Count == 0 ? new List<HistoryMeterAccumulation>()
                    : await history.GetMeterAccumulations(Utilities.GetUTC(FirstTime), Utilities.GetUTC(LastTime), meters, null, null, false);
                RestoreCurrentLang();
                if (meterAcc == null)
                {
                    ManageState = ManageStates.Error;
                    return;
                }

                DataSet data = new DataSet("ReportResponse");
                DataTable watering = data.Tables.Add("Watering");
                watering.Columns.Add("ValveId", typeof(int));
                watering.Columns.Add("MainLine", typeof(string));
                watering.Columns.Add("InSeconds", typeof(double));
                DataTable fertilization = data.Tables.Add("FertilizationBlock");
                fertilization.Columns.Add("FertilizerID", typeof(int));
                fertilization.Columns.Add("MainLine", typeof(string));
                fertilization.Columns.Add("TotalTimeToInSeconds", typeof(double));
                DataTable meterValues = data.Tables.Add("Meters");
                meterValues.Columns.Add("MeterID", typeof(int));
                meterValues.Columns.Add("Quantity", typeof(double));
                meterValues.Columns.Add("Accumulator", typeof(double));

                foreach (HistoryValveAccumulation acc in valveAcc.Where(a => valveLines.ContainsKey(a.ValveId)))
                {
                    MainLine line = valveLines[acc.ValveId];
                    watering.Rows.Add(acc.ValveId, line.Name, (double)acc.DeltaTime);
                    int[] pumps = { line.FertPump1, line.FertPump2, line.FertPump3, line.FertPump4 };
                    int[] times = { acc.DeltaFert1Time, acc.DeltaFert2Time, acc.DeltaFert3Time, acc.DeltaFert4Time };
                    for (int i = 0; i < 4; i++)
                    {
                        if (pumps[i] > 0 && times[i] > 0)
                            fertilization.Rows.Add(pumps[i], line.Name, (double)times[i]);
                    }
                }
                // Per meter: the deltas of the period, and the accumulator of its latest reading.
                foreach (var meter in meterAcc.GroupBy(a => a.EntityId))
                    meterValues.Rows.Add(meter.Key, meter.Sum(a => a.Delta), meter.OrderBy(a => a.Time).Last().Accumulator);

                if (KeepData)
                    ReportLoaderImpl.ReportResponse = data;
                ManageState = ManageStates.Complete;
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage("ManageReport.Generate: " + ex);
                ManageState = ManageStates.Error;
            }
        }
    }
}
