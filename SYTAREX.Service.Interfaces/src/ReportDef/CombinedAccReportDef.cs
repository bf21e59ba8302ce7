/*
 * Definition of the combined accumulation report, serialized by DataContractSerializer.
 * ReportColumns gives the ids that go into the DisplayedColumns of the CombinedAccList table. The
 * constructor registers that table with no columns and sets the default grouping, time resolution
 * and units. Sections and SectionItems are kept as two flat lists rather than nested ones. Each
 * item carries a SectionId and names its kind with one of the ITEMTYPE values.
 */
#region Using Directives

using SYTAREX.Application;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace SYTAREX.Service.Interfaces.ReportDef
{
    /// <summary>
    /// Column ids of the combined accumulation table, as kept in its TableDef.DisplayedColumns.
    /// </summary>
    public enum ReportColumns
    {
        /// <summary>
        /// After the two leading columns, fertilizer n holds four ids starting at 4n - 1. For
        /// example, fertilizer 3 gives Quantity 11, Acc 12, Duration 13 and Duration_Acc 14.
        /// </summary>
        Company = 1,
        FieldUnit = 2,
        Fert_1_Quantity = 3,
        Fert_1_Acc = 4,
        Fert_1_Duration = 5,
        Fert_1_Duration_Acc = 6,
        Fert_2_Quantity = 7,
        Fert_2_Acc = 8,
        Fert_2_Duration = 9,
        Fert_2_Duration_Acc = 10,
        Fert_3_Quantity = 11,
        Fert_3_Acc = 12,
        Fert_3_Duration = 13,
        Fert_3_Duration_Acc = 14,
        Fert_4_Quantity = 15,
        Fert_4_Acc = 16,
        Fert_4_Duration = 17,
        Fert_4_Duration_Acc = 18
    }

    /// <summary>
    /// Report settings for the combined valve, meter and virtual meter accumulation; each section
    /// item names its kind by one of the ITEMTYPE values.
    /// </summary>
    [Serializable]
    [DataContractAttribute]
    public class CombinedAccReportDef : BaseReportDef
    {
        /// <summary>
        /// Item kinds equal IccEntityType values, so an item's ItemType compares directly with an
        /// entity type cast to int.
        /// </summary>
        public const int ITEMTYPE_VALVE = (int)IccEntityType.DigitalOutput;
        public const int ITEMTYPE_METER = (int)IccEntityType.MeterDI;
        public const int ITEMTYPE_VIRTUALMETER = (int)IccEntityType.VirtualMeter;

        [DataMemberAttribute]
        public List<CombinedReportSection> Sections { get; set; }
        [DataMemberAttribute]
        public List<SectionItem> SectionItems { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }
        [DataMemberAttribute]
        public int SecondaryGroup { get; set; }
        [DataMemberAttribute]
        public int TimeResolution { get; set; }
        [DataMemberAttribute]
        public int CustomTimeResolution { get; set; }
        [DataMemberAttribute]
        public int QuantityUnit { get; set; }
        [DataMemberAttribute]
        public int QuantityDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int FertUnit { get; set; }
        [DataMemberAttribute]
        public int FertDecimalPlaces { get; set; }

        /// <summary>
        /// DataContractSerializer builds objects without running constructors, so these defaults
        /// hold only for a definition made with new; a deserialized one takes its values from the
        /// data. Sections and SectionItems are not set here and stay null.
        /// </summary>
        public CombinedAccReportDef()
        {
            // TablesDef comes from BaseReportDef, whose constructor runs before this body, so it
            // must already hold a list at this point or the Add call fails.
            TablesDef.Add(new TableDef()
            {
                TableName = "CombinedAccList",
                DisplayedColumns = new List<int>()
            });
            ReportGrouping = (int)Groups.None;
            // Same value as Groups.None, written as the literal -1.
            SecondaryGroup = -1;
            TimeResolution = 2;
            // Evaluates to 3600.
            CustomTimeResolution = 60 * 60;
            QuantityUnit = (int)SYTAREX.Common.WellKnownUnits.Volume.CubicMeter;
            // QuantityDecimalPlaces and FertDecimalPlaces are not set and stay 0.
            FertUnit = (int)SYTAREX.Common.WellKnownUnits.Mass.Kilogram;
        }

        [Serializable]
        [DataContractAttribute]
        public class CombinedReportSection
        {
            [DataMemberAttribute]
            public int Id { get; set; }
            [DataMemberAttribute]
            public int ContentType { get; set; }
            [DataMemberAttribute]
            public int ContentId { get; set; }
            [DataMemberAttribute]
            public bool ShowElements { get; set; }
            [DataMemberAttribute]
            public bool ShowItemWithoutData { get; set; }
        }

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
