/*
 * Holds the serializable settings for a water balance sheet report: which sections and items to
 * include, up to three report types with their balance factors and valve efficiency switches, the
 * quantity unit and precision, grouping, and one default table. Sections and SectionItems are
 * separate flat lists, and each SectionItem carries a SectionId. The constructor sets the
 * grouping, resolution, unit and layout, and leaves both lists null and the numbered report
 * settings at zero.
 */
using SYTAREX.Application;
using SYTAREX.Resources;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.ReportDef
{
    [Serializable]
    [DataContract]
    public class WaterBalanceSheetReportDef : BaseReportDef
    {
        /// <summary>
        /// Not created by the constructor, so it is null until assigned.
        /// </summary>
        [DataMember]
        public List<ReportSection> Sections { get; set; }

        [DataMember]
        public List<SectionItem> SectionItems { get; set; }

        [DataMember]
        public int TimeResolution { get; set; }

        [DataMember]
        public int ReportGrouping { get; set; }

        [DataMember]
        public int QuantityUnit { get; set; }

        [DataMember]
        public int QuantityDecimalPlaces { get; set; }

        /// <summary>
        /// Each slot holds a ReportTypes value as an int. Left unset, these are 0, which is
        /// ReportTypes.None.
        /// </summary>
        [DataMember]
        public int ReportType1 { get; set; }

        [DataMember]
        public int ReportType2 { get; set; }

        [DataMember]
        public int ReportType3 { get; set; }

        /// <summary>
        /// One factor for each numbered report slot; they default to 0.
        /// </summary>
        [DataMember]
        public int SelectedUserBalanceFactor1 { get; set; }

        [DataMember]
        public int SelectedUserBalanceFactor2 { get; set; }

        [DataMember]
        public int SelectedUserBalanceFactor3 { get; set; }

        /// <summary>
        /// Defaults to false, so valve efficiency is applied unless this is set.
        /// </summary>
        [DataMember]
        public bool NotUseValveEfficiency1 { get; set; }    // Not use when true so reports that use this property use inverted flag

        [DataMember]
        public bool NotUseValveEfficiency2 { get; set; }    // Not use when true so reports that use this property use inverted flag

        [DataMember]
        public bool NotUseValveEfficiency3 { get; set; }    // Not use when true so reports that use this property use inverted flag

        /// <summary>
        /// Not set by the constructor, so it starts at 0.0.
        /// </summary>
        [DataMember]
        public double MinimumDeviationToIncludeValve { get; set; }

        [DataMember]
        public int SecondaryGroup { get; set; }

        [Serializable]
        [DataContract]
        public class ReportSection
        {
            [DataMember]
            public int Id { get; set; }

            [DataMember]
            public int ContentType { get; set; }

            [DataMember]
            public int ContentId { get; set; }

            [DataMember]
            public bool ShowElements { get; set; }

            [DataMember]
            public bool ShowItemWithoutData { get; set; }
        }

        /// <summary>
        /// An item belonging to a section. It holds its section's id so that items can be stored in
        /// one list beside Sections.
        /// </summary>
        [Serializable]
        [DataContract]
        public class SectionItem
        {
            [DataMember]
            public int SectionId { get; set; }

            [DataMember]
            public int Id { get; set; }

            [DataMember]
            public int ItemType { get; set; }
        }


        /// <summary>
        /// The numbers are not in declaration order: DailyAvg is 21, declared before Deviation23
        /// (19) and Controller (20). Only the numbers matter, because DisplayedColumns stores them
        /// as ints.
        /// </summary>
        public enum Columns
        {
            ValveName = 1,
            DateTime = 2,
            GroundArea = 3,
            Volume1 = 4,
            Volume1Acc = 5,
            Depth1 = 6,
            Depth1Acc = 7,
            Volume2 = 8,
            Volume2Acc = 9,
            Depth2 = 10,
            Depth2Acc = 11,
            Deviation12 = 12,
            Volume3 = 13,
            Volume3Acc = 14,
            Depth3 = 15,
            Depth3Acc = 16,
            ValveDesc = 17,
            CropType = 18,
            DailyAvg = 21,
            Deviation23 = 19,
            Controller = 20
        }

        /// <summary>
        /// The client-side names below are aliases that share the same numbers, so ByEt equals
        /// ETBased. Enum.ToString may return either name for a shared value, so code must compare
        /// values, not names.
        /// </summary>
        public enum ReportTypes
        {
            ETBased = 1,
            DepthBased = 2,
            ProgramPreset = 3,
            ProgramActual = 4,
            ProgramPredicted = 5,
            ValveAccumulation = 6,
            None = 0,
            // The names the water balance client uses.
            ByEt = ETBased,
            ByNet = DepthBased,
            ByProgramPreset = ProgramPreset,
            ByProgramActual = ProgramActual,
            ByProgramPredict = ProgramPredicted,
            Accumulations = ValveAccumulation


        }


        public WaterBalanceSheetReportDef()
        {
            // The default table shows columns 1 to 7, that is the valve, time, area and the first
            // report's volume and depth columns. The columns for reports 2 and 3 must be added
            // explicitly.
            TablesDef.Add(new TableDef() { TableName = "WaterBalanceList", DisplayedColumns = new List<int>() { (int)Columns.ValveName, (int)Columns.DateTime, 
                (int)Columns.GroundArea, (int)Columns.Volume1, (int)Columns.Volume1Acc, (int)Columns.Depth1, (int)Columns.Depth1Acc }
            });

            ReportGrouping = (int)PageDataLocation.None;
            // Assigned as a bare number rather than through an enum member as the element reports
            // do.
            TimeResolution = 2;
            QuantityUnit = (int)SYTAREX.Common.WellKnownUnits.Volume.CubicMeter; // Default unit: cubic meters
            QuantityDecimalPlaces = 0;

            // This report uses 1 here, while the element reports use 3.5.
            PageLayout.FixGroupsWidth = 1f;
            // Given -1 here, while ReportGrouping is None.
            SecondaryGroup = -1;
        }

    }
}
