/*
 * CommonUtility indexes validated models by their id, and FUParametersConstants holds named
 * integer maximum values.
 */
using System.Collections.Generic;
using SYTAREX.Domain;

namespace SYTAREX.Application
{
    public class CommonUtility
    {
        /// <summary>
        /// Keys each item by GetId(). A repeated id makes Dictionary.Add throw ArgumentException,
        /// and a null list throws when enumerated.
        /// </summary>
        public static Dictionary<int, T> List2Dic<T>(List<T> list)
            where T : IValidatedModel
        {
            Dictionary<int, T> dic = new Dictionary<int, T>();
            foreach (T t in list)
            {
                dic.Add(t.GetId(), t);
            }
            return dic;
        }

    }

    public class FUParametersConstants
    {
		public const int WaterMaxStabilityTime = 15300;
		public const int FertMaxStabilityTime = 15300;
		public const int StillUnconstrolledMaxTime = 15300;
		public const int FlowCheckWaitMaxTime = 255;
		/// <summary>
		/// Evaluated at compile time to 86,400,000, which is well inside int range.
		/// </summary>
		public const int ShortPowerFileMaxTime = 1000 * 60 * 60 * 24;
		public const int MaxOutputsAtOnceMaxValue = 500;
    }
}
