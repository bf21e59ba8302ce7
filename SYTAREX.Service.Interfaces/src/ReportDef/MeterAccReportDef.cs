/*
 * Defines a meter accumulation report on top of the base definition: the meters, virtual meters
 * and sensors to include, time resolution, grouping, quantity unit and precision, plus optional
 * sections with their items. The constructor appends the default meter table, creates the three id
 * lists and sets numeric defaults. Sections and SectionItems stay null, so code that reads them
 * must allow for null.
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
    public class MeterAccReportDef : BaseReportDef
    {
        #region Enumerations

        /// <summary>
        /// Values 1 to 5 go into TableDef.DisplayedColumns; MeterDesc (5) is left out of the
        /// default table.
        /// </summary>
        public enum Columns
        {
            MeterName = 1,
            DateTime = 2,
            Quantity = 3,
            QuantityAccumulator = 4,
            MeterDesc = 5
        }


        #endregion

        #region Public Properties

        [DataMemberAttribute]
        public List<MeterReportSection> Sections { get; set; }

        [DataMemberAttribute]
        public List<SectionItem> SectionItems { get; set; }
        /// <summary>
        /// Meters, VirtualMeters and Sensors hold int ids and start as empty lists.
        /// </summary>
        [DataMemberAttribute]
        public List<int> Meters { get; set; }
        [DataMemberAttribute]
        public List<int> VirtualMeters { get; set; }
        [DataMemberAttribute]
        public List<int> Sensors { get; set; }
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
        public int SecondaryGroup { get; set; }

        #endregion

        #region Constructor

        public MeterAccReportDef()
        {
            TablesDef.Add(new TableDef()
            {
                TableName = "MeterAccList",
                DisplayedColumns = new List<int>()
                { 
                    (int)Columns.MeterName,
                    (int)Columns.DateTime,
                    (int)Columns.Quantity,
                    (int)Columns.QuantityAccumulator
                }
            });

            Meters = new List<int>();
            VirtualMeters = new List<int>();
            Sensors = new List<int>();
            ReportGrouping = (int)Groups.None;
            // TimeResolution defaults to 2 and CustomTimeResolution to 60 * 60 = 3600;
            // SensorReportDef uses 1 for the former.
            TimeResolution = 2;
            CustomTimeResolution = 60 * 60;
            // The unit is kept as the int of the enum member, so a saved definition holds a
            // number, not a name.
            QuantityUnit = (int)SYTAREX.Common.WellKnownUnits.Volume.CubicMeter;
            QuantityDecimalPlaces = 0;

            // Narrower than SensorReportDef's 3.5; it is written to the layout the base
            // constructor already created.
            PageLayout.FixGroupsWidth = 1f;

            // SecondaryGroup starts at -1, while ReportGrouping is set through Groups.None.
            SecondaryGroup = -1;
        }

        #endregion

        /// <summary>
        /// Like SectionItem, this nested type is covered by both Serializable and DataContract
        /// serialization.
        /// </summary>
        [Serializable]
        [DataContractAttribute]
        public class MeterReportSection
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
        /// Same members as ValveAccReportDef.SectionItem but a distinct nested type, so an instance
        /// of one cannot go into the other's list.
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
