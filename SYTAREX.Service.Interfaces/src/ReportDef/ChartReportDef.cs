#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// A saved chart: the channels drawn over the definition's time scope.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class ChartReportDef : BaseReportDef
    {
        [DataMemberAttribute]
        public List<ChartElement> Channels { get; set; }

        public ChartReportDef()
        {
            Channels = new List<ChartElement>();
        }
    }
}
