/*
 * Definition of the water-distribution request report, filtered by one user, a list of consumer
 * points and one valve. Its constructor registers the WDRequestList table with no displayed
 * columns and turns both groupings off.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// Report settings for water-distribution requests, filtered by user, consumer points and
    /// valve.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class WDRequestReportDef : BaseReportDef
    {
        [DataMemberAttribute]
        public int User { get; set; }
        [DataMemberAttribute]
        public List<int> ConsumerPoints { get; set; }
        [DataMemberAttribute]
        public int Valve { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }
        [DataMemberAttribute]
        public int SecondaryGroup { get; set; }

        public WDRequestReportDef()
        {
            TablesDef.Add(new TableDef()
            {
                TableName = "WDRequestList",
                DisplayedColumns = new List<int>()
            });
            // Created empty so callers can add consumer points without a null check. User and
            // Valve are not set and stay 0.
            ConsumerPoints = new List<int>();
            ReportGrouping = (int)Groups.None;
            // The literal -1 matches the value of Groups.None used for ReportGrouping.
            SecondaryGroup = -1;
        }
    }
}
