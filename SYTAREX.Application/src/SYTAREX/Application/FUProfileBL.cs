/*
 * Declares the column numbers and a single all-items filter for the profile screens, with empty
 * property name collections.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;


namespace SYTAREX.Application
{
	public class FUProfileBL
	{
		public enum Columns
		{
			None = 0,
			Name = 1,
			Description = 2,
			UncontrolWaterStabilityTime = 3,
			UncontrolFertStabilityTime = 4,
			StillUncontrolledTime = 5,
			FlowCheckWait = 6,
			ShortPowerFail = 7,
			LoggerAlmostFull = 8,
			MaxOutputsAtOnce = 9,
			ProgramDebtOption = 10
		}

		public enum FilterId
		{
			All = 0
		}

        /// <summary>
        /// Both collections are empty, so a caller iterating them finds no names.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { };

        public static string[] RuntimeProperties = new string[] { };
    }
}
