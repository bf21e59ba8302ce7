using System;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.ReportDef.ChartReport;

namespace SYTAREX.Application.Reports.Reports.ValveAccReport
{
    /// <summary>
    /// What the valve accumulation data keeps beside its tables for the accumulation API
    /// (ManageValveAccReport.GetValveAccumulationsFullData).
    /// </summary>
    public partial class ValveAccData
    {
        /// <summary>
        /// Per valve, the readings (time, litres) of the water tank that feeds it, for valves with
        /// a water tank sensor (AccDataRow.WaterTankSensor). No valve of this system names one, so
        /// it stays empty.
        /// </summary>
        public Dictionary<int, List<ChartPointData>> ValveWaterInTank { get; } = new Dictionary<int, List<ChartPointData>>();

        /// <summary>
        /// The amount of one fertilizer type that a row's fertilizer channel gave, in the
        /// definition's display (see ManageValveAccReport.SetFertTypeQuantity), and per ground area.
        /// </summary>
        public class FertTypeQuantity
        {
            public double Total { get; set; }
            public double Depth { get; set; }

            internal void Add(double amount, double groundArea)
            {
                Total += amount;
                if (groundArea > 0)
                    Depth = Total / groundArea;
            }
        }

        public partial class AccDataRow
        {
            /// <summary>
            /// The valve's records summed into the row: water, and fertilizer channels 1 to 4.
            /// </summary>
            public List<AccStatistic> Statistics { get; } = new List<AccStatistic>();
            public List<AccStatistic> Fert1Statistics { get; } = new List<AccStatistic>();
            public List<AccStatistic> Fert2Statistics { get; } = new List<AccStatistic>();
            public List<AccStatistic> Fert3Statistics { get; } = new List<AccStatistic>();
            public List<AccStatistic> Fert4Statistics { get; } = new List<AccStatistic>();

            /// <summary>
            /// The fertilizer type each channel gave in the row (FertType id), -1 for none.
            /// </summary>
            public int Fert1TypeId { get; set; } = -1;
            public int Fert2TypeId { get; set; } = -1;
            public int Fert3TypeId { get; set; } = -1;
            public int Fert4TypeId { get; set; } = -1;

            public FertTypeQuantity Fert1TypeQuantity { get; } = new FertTypeQuantity();
            public FertTypeQuantity Fert2TypeQuantity { get; } = new FertTypeQuantity();
            public FertTypeQuantity Fert3TypeQuantity { get; } = new FertTypeQuantity();
            public FertTypeQuantity Fert4TypeQuantity { get; } = new FertTypeQuantity();

            /// <summary>
            /// The sensor of the water tank that feeds the valve, -1 for none, and the water let
            /// into that tank in the row's period (litres).
            /// </summary>
            public int WaterTankSensor { get; set; } = -1;
            public double WTTotalAccumulation { get; set; }

            internal void AddStatistics(HistoryValveAccumulation acc, bool inRange)
            {
                Statistics.Add(new AccStatistic(acc.Time, inRange, acc.DeltaQuantity, acc.DeltaTime, acc.AccQuantity, acc.AccTime));
                Fert1Statistics.Add(new AccStatistic(acc.Time, inRange, acc.DeltaFert1Quantity, acc.DeltaFert1Time, acc.AccFert1Quantity, acc.AccFert1Time));
                Fert2Statistics.Add(new AccStatistic(acc.Time, inRange, acc.DeltaFert2Quantity, acc.DeltaFert2Time, acc.AccFert2Quantity, acc.AccFert2Time));
                Fert3Statistics.Add(new AccStatistic(acc.Time, inRange, acc.DeltaFert3Quantity, acc.DeltaFert3Time, acc.AccFert3Quantity, acc.AccFert3Time));
                Fert4Statistics.Add(new AccStatistic(acc.Time, inRange, acc.DeltaFert4Quantity, acc.DeltaFert4Time, acc.AccFert4Quantity, acc.AccFert4Time));
            }

            internal void FixSignalLoss(DateTime fromTime, DateTime toTime)
            {
                Quantity += AccStatistic.FixSignalLoss(Statistics, fromTime, toTime, out int time);
                Duration += time;
                Fert1Quantity += AccStatistic.FixSignalLoss(Fert1Statistics, fromTime, toTime, out time);
                Fert1Duration += time;
                Fert2Quantity += AccStatistic.FixSignalLoss(Fert2Statistics, fromTime, toTime, out time);
                Fert2Duration += time;
                Fert3Quantity += AccStatistic.FixSignalLoss(Fert3Statistics, fromTime, toTime, out time);
                Fert3Duration += time;
                Fert4Quantity += AccStatistic.FixSignalLoss(Fert4Statistics, fromTime, toTime, out time);
                Fert4Duration += time;
            }
        }
    }
}
