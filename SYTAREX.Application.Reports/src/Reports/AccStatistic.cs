using System;
using System.Collections.Generic;
using System.Linq;

namespace SYTAREX.Application.Reports.Reports
{
    /// <summary>
    /// One accumulation record that a report row was summed from: when it was logged, what it
    /// added (Quantity in litres, Time in seconds; both 0 for a record before the report range,
    /// which only gives the accumulators to go on from) and the element's accumulators then.
    /// </summary>
    public class AccStatistic
    {
        public AccStatistic(DateTime recordTime, bool inRange, double quantity, int time, double accumulator, int timeAccumulator)
        {
            RecordTime = recordTime;
            Quantity = inRange ? quantity : 0;
            Time = inRange ? time : 0;
            Accumulator = accumulator;
            TimeAccumulator = timeAccumulator;
        }

        public DateTime RecordTime { get; }
        public double Quantity { get; private set; }
        public int Time { get; private set; }
        public double Accumulator { get; }
        public int TimeAccumulator { get; }

        /// <summary>
        /// Restores what a signal loss kept out of the records: while the field unit is out of
        /// reach its records are lost, but its accumulators go on counting, so a record between
        /// fromTime and toTime whose accumulators grew more since the record before it than it
        /// added gets the difference. A fall of an accumulator (a reset) is left as it is. Returns
        /// the quantity given back, and the time in addedTime.
        /// </summary>
        public static double FixSignalLoss(List<AccStatistic> records, DateTime fromTime, DateTime toTime, out int addedTime)
        {
            double addedQuantity = 0;
            addedTime = 0;
            AccStatistic previous = null;
            foreach (AccStatistic record in records.OrderBy(r => r.RecordTime))
            {
                if (previous != null && record.RecordTime >= fromTime && record.RecordTime <= toTime)
                {
                    double lostQuantity = record.Accumulator - previous.Accumulator - record.Quantity;
                    if (lostQuantity > 0)
                    {
                        record.Quantity += lostQuantity;
                        addedQuantity += lostQuantity;
                    }
                    int lostTime = record.TimeAccumulator - previous.TimeAccumulator - record.Time;
                    if (lostTime > 0)
                    {
                        record.Time += lostTime;
                        addedTime += lostTime;
                    }
                }
                previous = record;
            }
            return addedQuantity;
        }
    }
}
