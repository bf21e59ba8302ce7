/*
 * Defines a valve accumulation report: the valve ids, time resolution and grouping, plus units and
 * decimal places for quantity, depth and fertilizer values. It also holds ten fertilizer type
 * selections and optional sections with items. The constructor runs after the base one, appends
 * the default valve table, creates the valve list and sets unit and precision defaults. Sections,
 * SectionItems and FertTypeDisplay are not assigned, so the lists stay null.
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
    public class ValveAccReportDef : BaseReportDef
    {
        #region Enumerations

        /// <summary>
        /// Column numbers go into TableDef.DisplayedColumns. Fert1 to Fert4 each take four
        /// consecutive numbers starting at 7, 11, 15 and 19, so FertN's Quantity is 7 + 4(N-1) + 2;
        /// for N = 3 that gives 17, Fert3Quantity.
        /// </summary>
        public enum Columns
        {
            ValveName = 1,
            DateTime = 2,
            TimeDuration = 3,
            TimeAccumulator = 4,
            Quantity = 5,
            QuantityAccumulator = 6,
            Fert1TimeDuration = 7,
            Fert1TimeAccumulator = 8,
            Fert1Quantity = 9,
            Fert1QuantityAccumulator = 10,
            Fert2TimeDuration = 11,
            Fert2TimeAccumulator = 12,
            Fert2Quantity = 13,
            Fert2QuantityAccumulator = 14,
            Fert3TimeDuration = 15,
            Fert3TimeAccumulator = 16,
            Fert3Quantity = 17,
            Fert3QuantityAccumulator = 18,
            Fert4TimeDuration = 19,
            Fert4TimeAccumulator = 20,
            Fert4Quantity = 21,
            Fert4QuantityAccumulator = 22,
            ValveDesc = 23,
            CropType = 24,
            DailyAvg = 25,
            GroundArea = 26,
            Depth = 27,
            DepthAcc = 28,
            /// <summary>
            /// Depth pairs follow a similar pattern: FertN's Depth is 29 + 2(N-1), so Fert2Depth is
            /// 31 and Fert2DepthAcc is 32.
            /// </summary>
            Fert1Depth = 29,
            Fert1DepthAcc = 30,
            Fert2Depth = 31,
            Fert2DepthAcc = 32,
            Fert3Depth = 33,
            Fert3DepthAcc = 34,
            Fert4Depth = 35,
            Fert4DepthAcc = 36,
            NominalFlow = 37,
            /// <summary>
            /// FertType1 to FertType10 take 38 to 47 and their Depth columns take 48 to 57, so
            /// FertTypeNDepth equals FertTypeN + 10.
            /// </summary>
            FertType1 = 38,
            FertType2 = 39,
            FertType3 = 40,
            FertType4 = 41,
            FertType5 = 42,
            FertType6 = 43,
            FertType7 = 44,
            FertType8 = 45,
            FertType9 = 46,
            FertType10 = 47,
            FertType1Depth= 48,
            FertType2Depth= 49,
            FertType3Depth= 50,
            FertType4Depth= 51,
            FertType5Depth= 52,
            FertType6Depth= 53,
            FertType7Depth= 54,
            FertType8Depth= 55,
            FertType9Depth= 56,
            FertType10Depth = 57,
            N = 58,
            P = 59,
            K = 60,
            /// <summary>
            /// Numbering jumps from 60 to 64, so no member here holds 61 to 63.
            /// </summary>
            Price = 64,
            SectionName = 65
        }

        #endregion

        #region Public Properties

        [DataMemberAttribute]
        public List<ValveReportSection> Sections { get; set; }

        [DataMemberAttribute]
        public List<SectionItem> SectionItems { get; set; }
        [DataMemberAttribute]
        public List<int> Valves { get; set; }
        [DataMemberAttribute]
        public int TimeResolution { get; set; }
        [DataMemberAttribute]
        public int CustomTimeResolution { get; set; }
        [DataMemberAttribute]
        public int ReportGrouping { get; set; }
        [DataMemberAttribute]
        public int QuantityUnit { get; set; }
        [DataMemberAttribute]
        public int QuantityDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int DepthUnit { get; set; }
        [DataMemberAttribute]
        public int DepthDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int FertUnit { get; set; }
        [DataMemberAttribute]
        public int FertDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int FertDepthUnit { get; set; }
        [DataMemberAttribute]
        public int FertDepthDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public int FertAreaDensityUnit { get; set; }
        [DataMemberAttribute]
        public int FertAreaDensityDecimalPlaces { get; set; }
        [DataMemberAttribute]
        public FertTypeDisplayOptions FertTypeDisplay { get; set; }
        [DataMemberAttribute]
        public int SecondaryGroup { get; set; }


        /// <summary>
        /// Ten ints named like the FertType columns; the constructor sets none of them, so each
        /// starts at 0.
        /// </summary>
        [DataMemberAttribute]
        public int FertType1 { get; set; }
        [DataMemberAttribute]
        public int FertType2 { get; set; }
        [DataMemberAttribute]
        public int FertType3 { get; set; }
        [DataMemberAttribute]
        public int FertType4 { get; set; }
        [DataMemberAttribute]
        public int FertType5 { get; set; }
        [DataMemberAttribute]
        public int FertType6 { get; set; }
        [DataMemberAttribute]
        public int FertType7 { get; set; }
        [DataMemberAttribute]
        public int FertType8 { get; set; }
        [DataMemberAttribute]
        public int FertType9 { get; set; }
        [DataMemberAttribute]
        public int FertType10 { get; set; }


        #endregion

        #region Constructor

        public ValveAccReportDef()
        {
            // Default columns in list order 1, 2, 26, 5, 6, 3, 4: ValveName, DateTime and
            // GroundArea, then the quantity pair, then the time pair.
            TablesDef.Add(new TableDef()
            {
                TableName = "ValveAccList",
                DisplayedColumns = new List<int>()
                { 
                    (int)Columns.ValveName,
                    (int)Columns.DateTime,
                    (int)Columns.GroundArea,
                    (int)Columns.Quantity,
                    (int)Columns.QuantityAccumulator,
                    (int)Columns.TimeDuration,
                    (int)Columns.TimeAccumulator
                }
            });

            // Valves starts empty; Sections and SectionItems are not created, so code reading them
            // must allow for null.
            Valves = new List<int>();
            ReportGrouping = (int)Groups.None;
            TimeResolution = 2;
            CustomTimeResolution = 60 * 60;
            // Each unit is kept as the int of a WellKnownUnits member, so a saved definition holds
            // that number.
            QuantityUnit = (int)SYTAREX.Common.WellKnownUnits.Volume.CubicMeter;
            QuantityDecimalPlaces = 0;
            DepthUnit = (int)SYTAREX.Common.WellKnownUnits.Depth.Millimeter;
            DepthDecimalPlaces = 0;
            FertUnit = (int)SYTAREX.Common.WellKnownUnits.Mass.Kilogram;
            FertDecimalPlaces = 0;
            FertDepthUnit = (int)SYTAREX.Common.WellKnownUnits.Depth.NanoMeter;
            FertDepthDecimalPlaces = 0;
            // FertAreaDensityDecimalPlaces is not assigned, so it keeps the int default 0, the
            // same value the other decimal places get explicitly.
            FertAreaDensityUnit = (int)SYTAREX.Common.WellKnownUnits.FertilizationDensity.KgPerSquareMeter;
            PageLayout.FixGroupsWidth = 1f;
            // SecondaryGroup starts at -1, as in MeterAccReportDef.
            SecondaryGroup = -1;
        }

        #endregion


        /// <summary>
        /// Same members as MeterAccReportDef.MeterReportSection but a separate type, so values of
        /// one do not fit the other's list.
        /// </summary>
        [Serializable]
        [DataContractAttribute]
        public class ValveReportSection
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

        /// <summary>
        /// Separate from MeterAccReportDef.SectionItem despite having identical members.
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
