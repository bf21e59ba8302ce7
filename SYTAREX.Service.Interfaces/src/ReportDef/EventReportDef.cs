/*
 * Defines an event-list report by adding grouping, sorting, event-kind filters, element selectors
 * and repeat settings to the base definition, all kept as plain ints or nullable bools. The nested
 * enums supply the values those ints take. The constructor runs after the base one, appends the
 * default events table to the list the base created, and sets grouping to none and sorting to log
 * time.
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
    public class EventReportDef : BaseReportDef
    {
        #region Enumerations

        /// <summary>
        /// Column numbers start at 1 and are what TableDef.DisplayedColumns stores; renumbering a
        /// member changes the meaning of definitions already saved with the old number.
        /// </summary>
        public enum Columns {
            StartTime = 1,
            LogTime = 2,
            AckTime = 3,
            EndTime = 4,
            EventText = 5,
            IsFailure = 6,
            IsAlarm = 7,
            IsUserAction = 8,
            FieldUnit = 9,
            Details = 10,
            Controller = 11,
            RepeatCount = 12
        }
        public enum Groups
        {
            None = 0,
            Year = 1,
            Month = 2,
            Week = 3,
            Day = 4,
            EventType = 5,
            Domain = 6,
            FieldUnit = 7,
            MainLine = 8,
        }
        public enum Sorts
        {
            None = 0,
            StartTime = 1,
            LogTime = 2,
            AckTime = 3,
            EventType = 4,
            Domain = 5,
            FieldUnit = 6,
            MainLine = 7,
        }

        /// <summary>
        /// Starts at 0, as does RepeatPeriodTypes, so an int left at its default of 0 casts to the
        /// first member.
        /// </summary>
        public enum RepeatShowTypes
        {
            AllEventsFirstOnly = 0,
            RepeatsOnlyFirstOnly = 1,
            RepeatsOnly = 2
        }
        public enum RepeatPeriodTypes
        {
            Seconds = 0,
            Minutes = 1,
            Hours = 2,
            Days = 3
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Holds a Groups value as an int; the constructor sets it and SecondaryGroup to 0, which
        /// is None.
        /// </summary>
        [DataMemberAttribute]
        public int MainGroup { get; set; }
        [DataMemberAttribute]
        public int SecondaryGroup { get; set; }
        [DataMemberAttribute]
        public int Sorting { get; set; }

        /// <summary>
        /// The four Show flags have three states; the constructor sets each to null, so readers
        /// must handle null apart from true and false.
        /// </summary>
        [DataMemberAttribute]
        public bool? ShowFailure { get; set; }
        [DataMemberAttribute]
        public bool? ShowAlarm { get; set; }
        [DataMemberAttribute]
        public bool? ShowUserAction { get; set; }
        [DataMemberAttribute]
        public bool? ShowTrace { get; set; }

        [DataMemberAttribute]
        public int DomainId { get; set; }
        [DataMemberAttribute]
        public int FieldUnitId { get; set; }
        [DataMemberAttribute]
        public int EventGroup { get; set; }
        [DataMemberAttribute]
        public int EventType { get; set; }
        [DataMemberAttribute]
        public int ElementType { get; set; }
        [DataMemberAttribute]
        public int ElementId { get; set; }

        [DataMemberAttribute]
        public bool OnlyRepeat { get; set; }
        [DataMemberAttribute]
        public int RepeatCount { get; set; }
        [DataMemberAttribute]
        public int RepeatTimesIn { get; set; }
        [DataMemberAttribute]
        public int RepeatEventsDisplayOption { get; set; }
        [DataMemberAttribute]
        public int RepeatPeriodType { get; set; }


        #endregion

        #region Constructor

        public EventReportDef()
        {
            // The default table shows columns 2, 5 and 6 (LogTime, EventText, IsFailure), in that
            // list order.
            TablesDef.Add(new TableDef() { TableName = "EventsList", DisplayedColumns = new List<int>() { 
            (int)EventReportDef.Columns.LogTime,
            (int)EventReportDef.Columns.EventText,
            (int)EventReportDef.Columns.IsFailure } });

            ShowAlarm = null;
            ShowFailure = null;
            ShowTrace = null;
            ShowUserAction = null;
            MainGroup = (int)Groups.None;
            SecondaryGroup = (int)Groups.None;
            Sorting = (int)Sorts.LogTime;
        }

        #endregion
    }
}
