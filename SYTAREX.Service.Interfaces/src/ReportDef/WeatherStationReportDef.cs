/*
 * Definition of the weather station report, holding one station id plus time resolution, depth
 * unit, decimal places and grouping. The constructor defaults it to daily rows in millimeters,
 * with both groupings off.
 */
#region Using Directives

using System;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// Report settings for the actual ET, used ET and rain of one weather station.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class WeatherStationReportDef : BaseReportDef
    {
        [DataMemberAttribute]
        public int WeatherStation { get; set; }
        [DataMemberAttribute]
        public int TimeResolution { get; set; }
        [DataMemberAttribute]
        public int CustomTimeResolution { get; set; }
        [DataMemberAttribute]
        public int DepthUnit { get; set; }
        [DataMemberAttribute]
        public int DepthDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }
        [DataMemberAttribute]
        public int SecondaryGroup { get; set; }

        public WeatherStationReportDef()
        {
            TimeResolution = (int)ReportTimeReolution.Daily;
            // Evaluates to 3600 and is set even though TimeResolution defaults to Daily.
            CustomTimeResolution = 60 * 60;
            DepthUnit = (int)SYTAREX.Common.WellKnownUnits.Depth.Millimeter;
            ReportGrouping = (int)Groups.None;
            // WeatherStation and DepthDecimalPlaces are not set and stay 0.
            SecondaryGroup = -1;
        }
    }
}
