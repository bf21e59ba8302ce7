/*
 * Definition of the main line installation report. Sections name their content by a ContentType
 * and ContentId pair, and SectionItems, a separate flat list, give each item a SectionId and an
 * ItemType. The constructor only turns grouping off. Unlike the combined accumulation and
 * water-distribution definitions, it adds no TablesDef entry and leaves both lists null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// Report settings for the main line installation report; sections select main lines by field
    /// unit, domain or by hand through their section items.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class MainLineInstallationReportDef : BaseReportDef
    {
        [DataMemberAttribute]
        public List<MainLineInstallationReportSection> Sections { get; set; }
        [DataMemberAttribute]
        public List<SectionItem> SectionItems { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }

        public MainLineInstallationReportDef()
        {
            ReportGrouping = (int)Groups.None;
        }

        [Serializable]
        [DataContractAttribute]
        public class MainLineInstallationReportSection
        {
            [DataMemberAttribute]
            public int Id { get; set; }
            [DataMemberAttribute]
            public int ContentType { get; set; }
            [DataMemberAttribute]
            public int ContentId { get; set; }
        }

        /// <summary>
        /// A type of its own, separate from CombinedAccReportDef.SectionItem, even though both have
        /// the same three members.
        /// </summary>
        [Serializable]
        [DataContractAttribute]
        public class SectionItem
        {
            [DataMemberAttribute]
            public int SectionId { get; set; }
            [DataMemberAttribute]
            public int Id { get; set; }
            [DataMemberAttribute]
            public int ItemType { get; set; }
        }
    }
}
