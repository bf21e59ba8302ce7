/*
 * Holds the typed tables that fill the water-distribution request report: a Valve table of valves
 * with their distribution chain and display units, and a Request table whose rows point to a valve
 * by id and repeat that valve's descriptive columns. Callers add valve rows first, then request
 * rows built from a ValveRow. Each Add method hands its values to the base AddRow in the order its
 * row class declares the properties.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.WDRequestReport
{
    /// <summary>
    /// Data of the water-distribution request report: the valves with their distribution chain and
    /// units, and the requests on them.
    /// </summary>
    public class WDRequestData : DataSet
    {
        /// <summary>
        /// Auto-property initializers run before this body, so both tables already exist when they
        /// are added; Request is added first, then Valve.
        /// </summary>
        public WDRequestData()
        {
            DataSetName = "WDRequestData";
            Tables.Add(Request);
            Tables.Add(Valve);
        }

        public RequestDataTable Request { get; } = new RequestDataTable();

        public ValveDataTable Valve { get; } = new ValveDataTable();

        public class RequestDataTable : ReportDataTable<RequestRow>
        {
            /// <summary>
            /// Unlike the valve table, no column names follow the row factory here; the factory
            /// lets the base table create RequestRow objects through their internal constructor.
            /// </summary>
            public RequestDataTable() : base("Request", b => new RequestRow(b))
            {
            }

            /// <summary>
            /// Only valve.Id is read from the ValveRow, so a null valve throws
            /// NullReferenceException before any row is added. The valve's name, description,
            /// chain, crop, area and units are passed separately and are not checked against that
            /// row. For example, a valve row with Id 7 yields a request row whose ValveId is 7.
            /// </summary>
            public RequestRow AddRequestRow(ValveRow valve, DateTime actualStartTime, DateTime actualEndTime, double depth, double quantity, int duration, string status, double remainingQuantity, double actualQuantity, double flow, DateTime start, string valveName, string valveDescription, string consumerPoint, string distNode, string waterSource, string waterAssoc, string cropType, double groundArea, string volumeUnit, int volumeDecimalDigits, string flowUnit, int flowDecimalDigits)
            {
                return AddRow(valve.Id, actualStartTime, actualEndTime, depth, quantity, duration, status, remainingQuantity, actualQuantity, flow, start, valveName, valveDescription, consumerPoint, distNode, waterSource, waterAssoc, cropType, groundArea, volumeUnit, volumeDecimalDigits, flowUnit, flowDecimalDigits);
            }
        }

        public class RequestRow : ReportDataRow
        {
            /// <summary>
            /// Internal, so rows are created only inside this assembly, here by the table's factory
            /// lambda.
            /// </summary>
            internal RequestRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Set by AddRequestRow from the ValveRow's Id; it ties a request to its valve by value
            /// only.
            /// </summary>
            public int ValveId { get => Get<int>(); set => Set(value); }
            public DateTime ActualStartTime { get => Get<DateTime>(); set => Set(value); }
            public DateTime ActualEndTime { get => Get<DateTime>(); set => Set(value); }
            public double Depth { get => Get<double>(); set => Set(value); }
            public double Quantity { get => Get<double>(); set => Set(value); }
            public int Duration { get => Get<int>(); set => Set(value); }
            public string Status { get => Get<string>(); set => Set(value); }
            public double RemainingQuantity { get => Get<double>(); set => Set(value); }
            public double ActualQuantity { get => Get<double>(); set => Set(value); }
            public double Flow { get => Get<double>(); set => Set(value); }
            public DateTime Start { get => Get<DateTime>(); set => Set(value); }
            public string ValveName { get => Get<string>(); set => Set(value); }
            public string ValveDescription { get => Get<string>(); set => Set(value); }
            public string ConsumerPoint { get => Get<string>(); set => Set(value); }
            public string DistNode { get => Get<string>(); set => Set(value); }
            public string WaterSource { get => Get<string>(); set => Set(value); }
            public string WaterAssoc { get => Get<string>(); set => Set(value); }
            public string CropType { get => Get<string>(); set => Set(value); }
            public double GroundArea { get => Get<double>(); set => Set(value); }
            public string VolumeUnit { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// An int here, while ValveRow keeps VolumeDecimalDigits as a short.
            /// </summary>
            public int VolumeDecimalDigits { get => Get<int>(); set => Set(value); }
            public string FlowUnit { get => Get<string>(); set => Set(value); }
            public int FlowDecimalDigits { get => Get<int>(); set => Set(value); }
        }

        public class ValveDataTable : ReportDataTable<ValveRow>
        {
            /// <summary>
            /// "Id" follows the row factory as the one column name given to the base table;
            /// AddRequestRow stores that same Id value in Request.ValveId.
            /// </summary>
            public ValveDataTable() : base("Valve", b => new ValveRow(b), "Id")
            {
            }

            /// <summary>
            /// volumeDecimalDigits is a short, matching ValveRow. Arguments follow ValveRow's
            /// property order, with groundArea before cropType, whereas AddRequestRow puts cropType
            /// first.
            /// </summary>
            public ValveRow AddValveRow(int id, string name, string description, string consumerPoint, string distNode, string waterSource, string waterAssoc, double groundArea, string cropType, string volumeUnit, short volumeDecimalDigits, string flowUnit, int flowDecimalDigits)
            {
                return AddRow(id, name, description, consumerPoint, distNode, waterSource, waterAssoc, groundArea, cropType, volumeUnit, volumeDecimalDigits, flowUnit, flowDecimalDigits);
            }
        }

        public class ValveRow : ReportDataRow
        {
            internal ValveRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string ConsumerPoint { get => Get<string>(); set => Set(value); }
            public string DistNode { get => Get<string>(); set => Set(value); }
            public string WaterSource { get => Get<string>(); set => Set(value); }
            public string WaterAssoc { get => Get<string>(); set => Set(value); }
            public double GroundArea { get => Get<double>(); set => Set(value); }
            public string CropType { get => Get<string>(); set => Set(value); }
            public string VolumeUnit { get => Get<string>(); set => Set(value); }
            public short VolumeDecimalDigits { get => Get<short>(); set => Set(value); }
            public string FlowUnit { get => Get<string>(); set => Set(value); }
            public int FlowDecimalDigits { get => Get<int>(); set => Set(value); }
        }
    }
}
