/*
 * Defines two abstract DataSet bases, one for analog and one for digital signals. Each has an
 * Element table keyed by Id and a Data table keyed by ElementId, Time and OriginalRecord. Each
 * concrete report data class only passes its DataSet name to one of these constructors. A sample
 * row links to its element by copying the element row's Id, and FindByElementIdTimeOriginalRecord
 * looks a row up by those three values in that order. The nested types of the two bases share
 * names but differ in columns: analog rows carry double values with sums and statistics, while
 * digital rows carry a bool value with durations and counts.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.InputsOutputs
{
    /// <summary>
    /// Data of the analog signal reports (analog inputs and outputs, sensors, virtual analog
    /// inputs, meter and virtual meter flow): the reported elements, and per element the sample
    /// rows (OriginalRecord true) and the period summary rows.
    /// </summary>
    public abstract class AnalogSignalData : DataSet
    {
        /// <summary>
        /// The derived report class supplies dataSetName. Both tables come from property
        /// initializers, which run before this body, so they are non-null when added.
        /// </summary>
        protected AnalogSignalData(string dataSetName)
        {
            DataSetName = dataSetName;
            Tables.Add(Element);
            Tables.Add(Data);
        }

        public ElementDataTable Element { get; } = new ElementDataTable();

        public DataDataTable Data { get; } = new DataDataTable();

        /// <summary>
        /// Keyed by Id. Sample rows refer to an element only through that Id.
        /// </summary>
        public class ElementDataTable : ReportDataTable<ElementRow>
        {
            public ElementDataTable() : base("Element", b => new ElementRow(b), "Id")
            {
            }

            /// <summary>
            /// Unit and DecimalPlaces are stored as ints beside the UnitText string. The arguments
            /// follow the ElementRow property order.
            /// </summary>
            public ElementRow AddElementRow(int id, string name, string unitText, string description, int unit, int decimalPlaces)
            {
                return AddRow(id, name, unitText, description, unit, decimalPlaces);
            }

            public ElementRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class ElementRow : ReportDataRow
        {
            internal ElementRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string UnitText { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public int Unit { get => Get<int>(); set => Set(value); }
            public int DecimalPlaces { get => Get<int>(); set => Set(value); }
        }

        public class DataDataTable : ReportDataTable<SampleRow>
        {
            /// <summary>
            /// Because OriginalRecord is part of the key, one element can hold a sample row and a
            /// summary row for the same Time. For example, element 4 at 08:00 can appear once with
            /// true and once with false, and the two rows have different keys.
            /// </summary>
            public DataDataTable() : base("Data", b => new SampleRow(b), "ElementId", "Time", "OriginalRecord")
            {
            }

            /// <summary>
            /// Only element.Id is stored, so a null element throws NullReferenceException before
            /// AddRow is reached. The remaining arguments go to AddRow in the order of the
            /// SampleRow properties, so a new column has to be inserted at the same position in
            /// both.
            /// </summary>
            public SampleRow AddDataRow(ElementRow element, DateTime time, double value, string status, double hits, string description, string displayTime, double sum, string enumText, bool originalRecord, int alarmCount, string reportTime, long periodKey, double average, double minimum, double maximum, string remark)
            {
                return AddRow(element.Id, time, value, status, hits, description, displayTime, sum, enumText, originalRecord, alarmCount, reportTime, periodKey, average, minimum, maximum, remark);
            }

            /// <summary>
            /// The arguments follow the key order given to the base constructor: element id, time,
            /// then OriginalRecord.
            /// </summary>
            public SampleRow FindByElementIdTimeOriginalRecord(int elementId, DateTime time, bool originalRecord)
            {
                return Find(elementId, time, originalRecord);
            }
        }

        public class SampleRow : ReportDataRow
        {
            internal SampleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ElementId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public double Value { get => Get<double>(); set => Set(value); }
            public string Status { get => Get<string>(); set => Set(value); }
            public double Hits { get => Get<double>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string DisplayTime { get => Get<string>(); set => Set(value); }
            public double Sum { get => Get<double>(); set => Set(value); }
            public string EnumText { get => Get<string>(); set => Set(value); }
            public bool OriginalRecord { get => Get<bool>(); set => Set(value); }
            public int AlarmCount { get => Get<int>(); set => Set(value); }
            public string ReportTime { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// PeriodKey is stored as the caller passes it. Nothing in this class derives it from
            /// Time.
            /// </summary>
            public long PeriodKey { get => Get<long>(); set => Set(value); }
            public double Average { get => Get<double>(); set => Set(value); }
            public double Minimum { get => Get<double>(); set => Set(value); }
            public double Maximum { get => Get<double>(); set => Set(value); }
            public string Remark { get => Get<string>(); set => Set(value); }
        }
    }

    /// <summary>
    /// Data of the digital signal reports (digital inputs and outputs, internal, external and logic
    /// flags): the reported elements, and per element the state changes (OriginalRecord true) and
    /// the period summaries with on time and number of switch-ons.
    /// </summary>
    public abstract class DigitalSignalData : DataSet
    {
        /// <summary>
        /// Mirrors the analog constructor. The tables are created by the property initializers
        /// before this body runs, so adding them here never sees null.
        /// </summary>
        protected DigitalSignalData(string dataSetName)
        {
            DataSetName = dataSetName;
            Tables.Add(Element);
            Tables.Add(Data);
        }

        public ElementDataTable Element { get; } = new ElementDataTable();

        public DataDataTable Data { get; } = new DataDataTable();

        /// <summary>
        /// Digital elements have no unit text, unit or decimal places, so only id, name and
        /// description are stored.
        /// </summary>
        public class ElementDataTable : ReportDataTable<ElementRow>
        {
            public ElementDataTable() : base("Element", b => new ElementRow(b), "Id")
            {
            }

            public ElementRow AddElementRow(int id, string name, string description)
            {
                return AddRow(id, name, description);
            }

            public ElementRow FindById(int id)
            {
                return Find(id);
            }
        }

        public class ElementRow : ReportDataRow
        {
            internal ElementRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
        }

        public class DataDataTable : ReportDataTable<SampleRow>
        {
            /// <summary>
            /// Uses the same three-part key as the analog Data table, so a state-change row and a
            /// summary row for the same element and time can exist side by side.
            /// </summary>
            public DataDataTable() : base("Data", b => new SampleRow(b), "ElementId", "Time", "OriginalRecord")
            {
            }

            /// <summary>
            /// value is the bool state, and duration, totalOnTime and numberOfOns are ints stored
            /// as given. element.Id is read first, so a null element throws NullReferenceException
            /// and no row is added.
            /// </summary>
            public SampleRow AddDataRow(ElementRow element, DateTime time, bool value, string status, int duration, string description, int totalOnTime, int numberOfOns, bool originalRecord, string displayTime, long periodKey, string remark)
            {
                return AddRow(element.Id, time, value, status, duration, description, totalOnTime, numberOfOns, originalRecord, displayTime, periodKey, remark);
            }

            /// <summary>
            /// Leaves the description and remark empty.
            /// </summary>
            public SampleRow AddDataRow(ElementRow element, DateTime time, bool value, string status, int duration, int totalOnTime, int numberOfOns, bool originalRecord, string displayTime, long periodKey)
            {
                // Forwarding to the full overload keeps the column order in a single AddRow call.
                // The two nulls land in the Description and Remark positions.
                return AddDataRow(element, time, value, status, duration, null, totalOnTime, numberOfOns, originalRecord, displayTime, periodKey, null);
            }

            /// <summary>
            /// The arguments follow the key order: element id, time, then OriginalRecord.
            /// </summary>
            public SampleRow FindByElementIdTimeOriginalRecord(int elementId, DateTime time, bool originalRecord)
            {
                return Find(elementId, time, originalRecord);
            }
        }

        public class SampleRow : ReportDataRow
        {
            internal SampleRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ElementId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public bool Value { get => Get<bool>(); set => Set(value); }
            public string Status { get => Get<string>(); set => Set(value); }
            public int Duration { get => Get<int>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public int TotalOnTime { get => Get<int>(); set => Set(value); }
            public int NumberOfOns { get => Get<int>(); set => Set(value); }
            public bool OriginalRecord { get => Get<bool>(); set => Set(value); }
            public string DisplayTime { get => Get<string>(); set => Set(value); }
            public long PeriodKey { get => Get<long>(); set => Set(value); }
            public string Remark { get => Get<string>(); set => Set(value); }
        }
    }
}
