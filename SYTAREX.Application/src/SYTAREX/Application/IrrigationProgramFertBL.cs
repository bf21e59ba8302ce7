using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;
using System.Windows;

namespace SYTAREX.Application
{
    public class IrrigationProgramFertBL
    {
        public static List<string> RealtimeDatabaseProperties = new List<string> { "FertFlow", "RemainingFert", "RemainingPreFert" };

        /// <summary>
        /// FertDebt is runtime only and not read from the realtime database.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "FertFlow", "RemainingFert", "RemainingPreFert", "FertDebt" };

        /// <summary>
        /// The FertBasis of a program's fertiliser: by time (seconds) or by volume (liters,
        /// counted through the fertiliser meter's pulses).
        /// </summary>
        public enum FertilizationBases : byte
        {
            Time = 1,
            Liter = 3
        }
    }
}
