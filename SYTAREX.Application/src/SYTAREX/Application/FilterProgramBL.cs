/*
 * Describes filter flushing programs for the application layer: which runtime values are read from
 * the realtime database, which column numbers the program's fields use, and how the status bit
 * mask turns into a differential-pressure flag or display text. The status methods test bits of
 * the domain FilterProgram.StatusBits and share no state. Text comes from IccDictionary resources.
 */
using System.Collections.Generic;
using System.Text;
using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    public class FilterProgramBL
    {
        /// <summary>
        /// Lists the same eleven names in the same order as RuntimeProperties; the two are kept
        /// separately and must be edited together.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>()
        {
          "Status", 
          "PendingRequest", 
          "RemainingDelayBeforeStartFlushing", 
          "RemainingIntervalBetweenFlushes", 
          "RemainingFlushingTime", 
          "RemainingDelayBetweenFilterValves", 
          "CurrentDPConsecutiveFlushes", 
          "LastSample", 
          "LastUpdate",
          "FlushingCounter",
          "FlushingCounterReset"
        };

        public static string[] RuntimeProperties =       // for export names, event code filter ...
        {
            "Status", 
            "PendingRequest", 
            "RemainingDelayBeforeStartFlushing", 
            "RemainingIntervalBetweenFlushes", 
            "RemainingFlushingTime", 
            "RemainingDelayBetweenFilterValves", 
            "CurrentDPConsecutiveFlushes", 
            "LastSample", 
            "LastUpdate",
            "FlushingCounter",
            "FlushingCounterReset"
        };

        /// <summary>
        /// The values have gaps (4, 30 and 32–34 are unused), so an entry's number does not match
        /// its position.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId=3,

            DPInput = 5,
            FlushingValveToClose = 6,
            FlushingValves = 7,
            FilterBasis = 8,
            ConnectedMainLine = 9,
            MeterPulseSize = 10,
            DPConsecutiveFlushes = 11,
            ActualConsecutiveFlushes = 12,
            FlushDuration = 13,
            RemainingFlushingTime = 14,
            TimeIntervalBetweenFlushing = 15,
            VolumeIntervalBetweenFlushing = 16,
            IntervalBetweenFlushesVolume = 17,
            DelayBetweenFilterValves = 18,
            RemainingDelayBetweenFilterValves = 19,
            DelayBeforeStartFlushing = 20,
            RemainingDelayBeforeStartFlushing = 21,
            FlushingCounter = 22,
            FlushingCounterReset = 23,
            

            RemainingTimeIntervalBetweenFlushing = 24,
            RemainingVolumeIntervalBetweenFlushing = 25,
            FullId = 26,
            Status=27,

            RemainIntervalBetweenFlushesVolume = 28,
            LastSample=29,

            GraphicPreview = 31,
            
            Latitude = 35,
            Longitude = 36,
            Zoom = 37
        }

        /// <summary>
        /// The values do not follow the order of the entries, and 3 is unused; code that maps these
        /// numbers must use the values, not the order.
        /// </summary>
        public enum FilterId
        {
            Flushing = 1,
            ProgramOpen = 4,
            ManualOpen = 5,
            Close = 2,			
        }

        /// <summary>
        /// Returns true only when the DP bit is set; other bits, including Flushing, have no
        /// effect.
        /// </summary>
        public static bool IsDPON(int status)
        {
            if ((status & (int)SYTAREX.Domain.FilterProgram.StatusBits.DP) != 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Adds the DP input text first and the flushing text second, one line each, for bits that
        /// are set. It returns an empty string when neither bit is set.
        /// </summary>
        public static string GetStatus(int status)
        {
            var sb = new StringBuilder();

            if ((status & (int)SYTAREX.Domain.FilterProgram.StatusBits.DP) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FilterProgramDef_DPInput);

            if ((status & (int)SYTAREX.Domain.FilterProgram.StatusBits.Flushing) > 0)
                Utilities.AppendToLine(sb, IccDictionary.FilterProgramView_FilterOption_Flushing);

            return sb.ToString();
        }
    }
}
