/*
 * Holds the settings every report definition shares: time scope, page layout, table column lists
 * and visibility flags. The constructor creates the layout, an empty TablesDef list and a time
 * scope, so derived constructors can add tables at once. TimingReportDef and CustomVisibleColumns
 * stay null.
 */
#region Using Directives

using SYTAREX.Resources;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContractAttribute]
    public class BaseReportDef
    {
        [DataMemberAttribute]
        public ReportTimeScopeDef TimeScope { get; set; }
        [DataMemberAttribute]
        public ReportPageLayout PageLayout { get; set; }
        [DataMemberAttribute]
        public List<TableDef> TablesDef { get; set; }
        [DataMemberAttribute]
        public TimingReportDef TimingReportDef { get; set; }
        [DataMemberAttribute]
        public bool NoHeaderColumns { get; set; }

        [DataMemberAttribute]
        public bool[] CustomVisibleColumns { get; set; }

        public BaseReportDef()
        {
            PageLayout = new ReportPageLayout();
            // Assigning PageSize runs the layout's size update, which fills PageWidth 210 and
            // PageHeight 297; the layout constructor alone leaves both at 0.
            PageLayout.PageSize = PrintPageSize.A4;
            PageLayout.IsLandscape = false;

            TablesDef = new List<TableDef>();
            TimeScope = new ReportTimeScopeDef();
        }
    }
}
