/*
 * Defines the valve accumulation data set: a Valve table built from its row type's properties and
 * keyed on EntityType and Id, and an AccData table whose columns are held in fields and linked to
 * Valve by a relation. Valve must be created and added first, because building AccData adds a
 * relation over Valve's columns and then sets up expression columns that depend on that relation.
 * Rows read and write columns by property name through the report row base; a null write stores
 * DBNull and reading DBNull throws.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.ValveAccReport
{
    /// <summary>
    /// The rest of the valve accumulation data set: the AccData table's columns, the Valve table
    /// (one row per valve or section, keyed by EntityType and Id) and the Valve_AccData relation
    /// that the AccData expression columns read.
    /// </summary>
    public partial class ValveAccData
    {
        /// <summary>
        /// The order matters: Valve must be assigned and in Tables before the AccData constructor
        /// runs, because that constructor reads dataSet.Valve's EntityType and Id columns, and
        /// swapping the steps would make it dereference a null Valve.
        /// </summary>
        public ValveAccData()
        {
            DataSetName = "ValveAccData";
            Valve = new ValveDataTable();
            Tables.Add(Valve);
            // Passing this lets the table add itself and its relation to this data set; the
            // AccData property is assigned only after that work is done.
            AccData = new AccDataDataTable(this);
        }

        public AccDataDataTable AccData { get; }

        public ValveDataTable Valve { get; }

        /// <summary>
        /// Signature of the typed row events on AccData: the sender, and an event object holding
        /// the row and its DataRowAction.
        /// </summary>
        public delegate void AccDataRowChangeEventHandler(object sender, AccDataRowChangeEvent e);

        public partial class AccDataDataTable
        {
            /// <summary>
            /// Rows look up columns by property name, so each column held here must carry exactly
            /// the name of its AccDataRow property, or that property's Get and Set fail.
            /// </summary>
            private DataColumn columnValveId;
            private DataColumn columnTime;
            private DataColumn columnQuantityAccumulator;
            private DataColumn columnDepthAccumulator;
            private DataColumn columnQuantity;
            private DataColumn columnDurationAccumulator;
            private DataColumn columnDuration;
            private DataColumn columnFert1QuantityAccumulator;
            private DataColumn columnFert1Quantity;
            private DataColumn columnFert1DurationAccumulator;
            private DataColumn columnFert1Duration;
            private DataColumn columnFert2QuantityAccumulator;
            private DataColumn columnFert2Quantity;
            private DataColumn columnFert2DurationAccumulator;
            private DataColumn columnFert3Duration;
            private DataColumn columnFert2Duration;
            private DataColumn columnFert3QuantityAccumulator;
            private DataColumn columnFert3Quantity;
            private DataColumn columnFert3DurationAccumulator;
            private DataColumn columnFert4QuantityAccumulator;
            private DataColumn columnFert4Quantity;
            private DataColumn columnFert4DurationAccumulator;
            private DataColumn columnFert4Duration;
            private DataColumn columnValveName;
            private DataColumn columnDisplayedTime;
            private DataColumn columnHasQuantity;
            private DataColumn columnHasFert4;
            private DataColumn columnHasFert4Quantity;
            private DataColumn columnHasFert3;
            private DataColumn columnHasFert3Quantity;
            private DataColumn columnHasFert2;
            private DataColumn columnHasFert2Quantity;
            private DataColumn columnHasFert1;
            private DataColumn columnHasFert1Quantity;
            private DataColumn columnEntityType;
            private DataColumn columnItemDesc;
            private DataColumn columnItemCropType;
            private DataColumn columnDays;
            private DataColumn columnGroundArea;
            private DataColumn columnFert1DepthAccumulator;
            private DataColumn columnFert1Depth;
            private DataColumn columnFert2DepthAccumulator;
            private DataColumn columnFert2Depth;
            private DataColumn columnFert3DepthAccumulator;
            private DataColumn columnFert3Depth;
            private DataColumn columnFert4DepthAccumulator;
            private DataColumn columnFert4Depth;
            private DataColumn columnHasDepth;
            private DataColumn columnHasFert1Depth;
            private DataColumn columnHasFert2Depth;
            private DataColumn columnHasFert3Depth;
            private DataColumn columnHasFert4Depth;
            private DataColumn columnDepth;
            private DataColumn columnNominalFlow;
            private DataColumn columnMainLine;
            private DataColumn columnFieldUnit;
            private DataColumn columnCropType;
            private DataColumn columnDomain;
            private DataColumn columnHasRealData;
            /// <summary>
            /// Ten fertilizer-type slots, each with an amount, a depth and an accumulator for each;
            /// they are separate from the four fertilizer-channel columns named FertN.
            /// </summary>
            private DataColumn columnFertType2DepthAcc;
            private DataColumn columnFertType3DepthAcc;
            private DataColumn columnFertType4DepthAcc;
            private DataColumn columnFertType5DepthAcc;
            private DataColumn columnFertType6DepthAcc;
            private DataColumn columnFertType7DepthAcc;
            private DataColumn columnFertType8DepthAcc;
            private DataColumn columnFertType9DepthAcc;
            private DataColumn columnFertType10DepthAcc;
            private DataColumn columnFertType1DepthAcc;
            private DataColumn columnFertType2Acc;
            private DataColumn columnFertType3Acc;
            private DataColumn columnFertType4Acc;
            private DataColumn columnFertType5Acc;
            private DataColumn columnFertType6Acc;
            private DataColumn columnFertType7Acc;
            private DataColumn columnFertType8Acc;
            private DataColumn columnFertType9Acc;
            private DataColumn columnFertType10Acc;
            private DataColumn columnFertType1Acc;
            private DataColumn columnFertType2Depth;
            private DataColumn columnFertType3Depth;
            private DataColumn columnFertType4Depth;
            private DataColumn columnFertType5Depth;
            private DataColumn columnFertType6Depth;
            private DataColumn columnFertType7Depth;
            private DataColumn columnFertType8Depth;
            private DataColumn columnFertType9Depth;
            private DataColumn columnFertType10Depth;
            private DataColumn columnFertType1Depth;
            private DataColumn columnFertType2;
            private DataColumn columnFertType3;
            private DataColumn columnFertType4;
            private DataColumn columnFertType5;
            private DataColumn columnFertType6;
            private DataColumn columnFertType7;
            private DataColumn columnFertType8;
            private DataColumn columnFertType9;
            private DataColumn columnFertType10;
            private DataColumn columnFertType1;
            private DataColumn columnKAcc;
            private DataColumn columnPAcc;
            private DataColumn columnNAcc;
            private DataColumn columnK;
            private DataColumn columnP;
            private DataColumn columnN;
            private DataColumn columnValveIndex;
            private DataColumn columnQuantityPrice;
            private DataColumn columnFert4TypeCode;
            private DataColumn columnFert1TypeCode;
            private DataColumn columnFert2TypeCode;
            private DataColumn columnFert3TypeCode;
            private DataColumn columnDepthUnitFactor;

            /// <summary>
            /// This form only names the table and calls InitClass; it adds no relation and does not
            /// call InitExpressions, so a table built this way alone lacks the columns that read
            /// the parent valve.
            /// </summary>
            public AccDataDataTable()
            {
                TableName = "AccData";
                InitClass();
            }

            /// <summary>
            /// Adds the table to the data set with its relation to the Valve table, then its
            /// expression columns, which read the parent valve row.
            /// </summary>
            internal AccDataDataTable(ValveAccData dataSet) : this()
            {
                // Joining the data set must come first, since Relations.Add only links tables that
                // belong to the same data set.
                dataSet.Tables.Add(this);
                // The parent columns are Valve's primary key and the child columns are EntityType
                // and ValveId, so a row with EntityType 1 and ValveId 12 has the valve keyed (1,
                // 12) as its parent. The false argument creates no foreign-key or unique
                // constraint, so a row whose pair matches no valve can still be added; it simply
                // has no parent.
                dataSet.Relations.Add("Valve_AccData",
                    new[] { dataSet.Valve.Columns["EntityType"], dataSet.Valve.Columns["Id"] },
                    new[] { columnEntityType, columnValveId }, false);
                // Runs last because expression columns that refer to the Valve_AccData relation
                // can only be set once the relation exists.
                InitExpressions();
            }

            /// <summary>
            /// Typed row events whose arguments carry the AccDataRow and its DataRowAction.
            /// </summary>
            public event AccDataRowChangeEventHandler AccDataRowChanging;
            public event AccDataRowChangeEventHandler AccDataRowChanged;
            public event AccDataRowChangeEventHandler AccDataRowDeleted;

            /// <summary>
            /// These accessors return DataColumn objects, not values, for callers that need the
            /// column itself.
            /// </summary>
            public DataColumn ValveNameColumn => columnValveName;
            public DataColumn HasQuantityColumn => columnHasQuantity;
            public DataColumn HasFert4Column => columnHasFert4;
            public DataColumn HasFert4QuantityColumn => columnHasFert4Quantity;
            public DataColumn HasFert3Column => columnHasFert3;
            public DataColumn HasFert3QuantityColumn => columnHasFert3Quantity;
            public DataColumn HasFert2Column => columnHasFert2;
            public DataColumn HasFert2QuantityColumn => columnHasFert2Quantity;
            public DataColumn HasFert1Column => columnHasFert1;
            public DataColumn HasFert1QuantityColumn => columnHasFert1Quantity;
            public DataColumn ItemDescColumn => columnItemDesc;
            public DataColumn ItemCropTypeColumn => columnItemCropType;
            public DataColumn GroundAreaColumn => columnGroundArea;
            public DataColumn HasDepthColumn => columnHasDepth;
            public DataColumn HasFert1DepthColumn => columnHasFert1Depth;
            public DataColumn HasFert2DepthColumn => columnHasFert2Depth;
            public DataColumn HasFert3DepthColumn => columnHasFert3Depth;
            public DataColumn HasFert4DepthColumn => columnHasFert4Depth;
            public DataColumn NominalFlowColumn => columnNominalFlow;
            public DataColumn MainLineColumn => columnMainLine;
            public DataColumn FieldUnitColumn => columnFieldUnit;
            public DataColumn CropTypeColumn => columnCropType;
            public DataColumn DomainColumn => columnDomain;
            public DataColumn ValveIndexColumn => columnValveIndex;

            /// <summary>
            /// Adds a row that the caller got from this table's NewRow and filled in. Rows.Add
            /// throws on a null row, on a row from another table, or on a row that is already
            /// added.
            /// </summary>
            public void AddAccDataRow(AccDataRow row)
            {
                Rows.Add(row);
            }
        }

        public partial class AccDataRow : ReportDataRow
        {
            /// <summary>
            /// The constructor is internal, so only this assembly can build a row, from the
            /// DataRowBuilder that a table's NewRow supplies.
            /// </summary>
            internal AccDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Every property maps by its own name to a column through CallerMemberName. A getter
            /// throws when its column holds DBNull, so a value that may be unset needs a null check
            /// before it is read.
            /// </summary>
            public int ValveId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public double QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double DepthAccumulator { get => Get<double>(); set => Set(value); }
            public double Quantity { get => Get<double>(); set => Set(value); }
            public double DurationAccumulator { get => Get<double>(); set => Set(value); }
            public double Duration { get => Get<double>(); set => Set(value); }
            public double Fert1QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert1Quantity { get => Get<double>(); set => Set(value); }
            public double Fert1DurationAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert1Duration { get => Get<double>(); set => Set(value); }
            public double Fert2QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert2Quantity { get => Get<double>(); set => Set(value); }
            public double Fert2DurationAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert3Duration { get => Get<double>(); set => Set(value); }
            public double Fert2Duration { get => Get<double>(); set => Set(value); }
            public double Fert3QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert3Quantity { get => Get<double>(); set => Set(value); }
            public double Fert3DurationAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert4QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert4Quantity { get => Get<double>(); set => Set(value); }
            public double Fert4DurationAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert4Duration { get => Get<double>(); set => Set(value); }
            public string DisplayedTime { get => Get<string>(); set => Set(value); }
            public int EntityType { get => Get<int>(); set => Set(value); }
            public double Days { get => Get<double>(); set => Set(value); }
            /// <summary>
            /// There is no setter, so this value can't be written through the row, and the getter
            /// throws like the others when the column is null.
            /// </summary>
            public double GroundArea => Get<double>();
            public double Fert1DepthAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert1Depth { get => Get<double>(); set => Set(value); }
            public double Fert2DepthAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert2Depth { get => Get<double>(); set => Set(value); }
            public double Fert3DepthAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert3Depth { get => Get<double>(); set => Set(value); }
            public double Fert4DepthAccumulator { get => Get<double>(); set => Set(value); }
            public double Fert4Depth { get => Get<double>(); set => Set(value); }
            public double Depth { get => Get<double>(); set => Set(value); }
            public bool HasRealData { get => Get<bool>(); set => Set(value); }
            public double FertType2DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType3DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType4DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType5DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType6DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType7DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType8DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType9DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType10DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType1DepthAcc { get => Get<double>(); set => Set(value); }
            public double FertType2Acc { get => Get<double>(); set => Set(value); }
            public double FertType3Acc { get => Get<double>(); set => Set(value); }
            public double FertType4Acc { get => Get<double>(); set => Set(value); }
            public double FertType5Acc { get => Get<double>(); set => Set(value); }
            public double FertType6Acc { get => Get<double>(); set => Set(value); }
            public double FertType7Acc { get => Get<double>(); set => Set(value); }
            public double FertType8Acc { get => Get<double>(); set => Set(value); }
            public double FertType9Acc { get => Get<double>(); set => Set(value); }
            public double FertType10Acc { get => Get<double>(); set => Set(value); }
            public double FertType1Acc { get => Get<double>(); set => Set(value); }
            public double FertType2Depth { get => Get<double>(); set => Set(value); }
            public double FertType3Depth { get => Get<double>(); set => Set(value); }
            public double FertType4Depth { get => Get<double>(); set => Set(value); }
            public double FertType5Depth { get => Get<double>(); set => Set(value); }
            public double FertType6Depth { get => Get<double>(); set => Set(value); }
            public double FertType7Depth { get => Get<double>(); set => Set(value); }
            public double FertType8Depth { get => Get<double>(); set => Set(value); }
            public double FertType9Depth { get => Get<double>(); set => Set(value); }
            public double FertType10Depth { get => Get<double>(); set => Set(value); }
            public double FertType1Depth { get => Get<double>(); set => Set(value); }
            public double FertType2 { get => Get<double>(); set => Set(value); }
            public double FertType3 { get => Get<double>(); set => Set(value); }
            public double FertType4 { get => Get<double>(); set => Set(value); }
            public double FertType5 { get => Get<double>(); set => Set(value); }
            public double FertType6 { get => Get<double>(); set => Set(value); }
            public double FertType7 { get => Get<double>(); set => Set(value); }
            public double FertType8 { get => Get<double>(); set => Set(value); }
            public double FertType9 { get => Get<double>(); set => Set(value); }
            public double FertType10 { get => Get<double>(); set => Set(value); }
            public double FertType1 { get => Get<double>(); set => Set(value); }
            public double KAcc { get => Get<double>(); set => Set(value); }
            public double PAcc { get => Get<double>(); set => Set(value); }
            public double NAcc { get => Get<double>(); set => Set(value); }
            public double K { get => Get<double>(); set => Set(value); }
            public double P { get => Get<double>(); set => Set(value); }
            public double N { get => Get<double>(); set => Set(value); }
            public double QuantityPrice { get => Get<double>(); set => Set(value); }
            public int Fert4TypeCode { get => Get<int>(); set => Set(value); }
            public int Fert1TypeCode { get => Get<int>(); set => Set(value); }
            public int Fert2TypeCode { get => Get<int>(); set => Set(value); }
            public int Fert3TypeCode { get => Get<int>(); set => Set(value); }
            public double DepthUnitFactor { get => Get<double>(); set => Set(value); }
        }

        /// <summary>
        /// Carries one row change: the row and its DataRowAction, such as Add, Change or Delete,
        /// both fixed at construction.
        /// </summary>
        public class AccDataRowChangeEvent : EventArgs
        {
            public AccDataRowChangeEvent(AccDataRow row, DataRowAction action)
            {
                Row = row;
                Action = action;
            }

            public AccDataRow Row { get; }

            public DataRowAction Action { get; }
        }

        public class ValveDataTable : ReportDataTable<ValveRow>
        {
            /// <summary>
            /// Columns come from ValveRow's public properties. IsGroundAreaNull and
            /// IsNominalFlowNull are methods, so they add no columns. The key (EntityType, Id) is
            /// also the parent side of the Valve_AccData relation.
            /// </summary>
            public ValveDataTable() : base("Valve", b => new ValveRow(b), "EntityType", "Id")
            {
            }

            /// <summary>
            /// Thirty values in ValveRow property order: id, name and description; the main line
            /// and pump ids; the depth and quantity flags; three flags for each of channels 1 to 4;
            /// then entity type followed by the crop, area, flow, main line, field unit, domain and
            /// index data. A misplaced argument lands in the wrong column, or makes the row throw
            /// if it can't be converted to that column's type. A repeated (entityType, id) pair
            /// throws a ConstraintException.
            /// </summary>
            public ValveRow AddValveRow(int id, string name, string description, int mainLineId, int fertPumpId, bool hasDepth, bool hasQuantity, bool hasFert1, bool hasFert1Depth, bool hasFert1Quantity, bool hasFert2, bool hasFert2Depth, bool hasFert2Quantity, bool hasFert3, bool hasFert3Depth, bool hasFert3Quantity, bool hasFert4, bool hasFert4Depth, bool hasFert4Quantity, int entityType, string cropType, double groundArea, double nominalFlow, string mainLine, int fieldUnitId, string fieldUnit, int cropTypeId, int domainId, string domain, int index)
            {
                return AddRow(id, name, description, mainLineId, fertPumpId, hasDepth, hasQuantity, hasFert1, hasFert1Depth, hasFert1Quantity, hasFert2, hasFert2Depth, hasFert2Quantity, hasFert3, hasFert3Depth, hasFert3Quantity, hasFert4, hasFert4Depth, hasFert4Quantity, entityType, cropType, groundArea, nominalFlow, mainLine, fieldUnitId, fieldUnit, cropTypeId, domainId, domain, index);
            }

            /// <summary>
            /// The arguments follow key order, EntityType then Id, and the method returns null when
            /// no valve has that pair.
            /// </summary>
            public ValveRow FindByEntityTypeId(int entityType, int id)
            {
                return Find(entityType, id);
            }
        }

        /// <summary>
        /// The constructor is internal, so rows are created only through the table's NewRow path,
        /// which passes the builder.
        /// </summary>
        public class ValveRow : ReportDataRow
        {
            internal ValveRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public int MainLineId { get => Get<int>(); set => Set(value); }
            public int FertPumpId { get => Get<int>(); set => Set(value); }
            public bool HasDepth { get => Get<bool>(); set => Set(value); }
            public bool HasQuantity { get => Get<bool>(); set => Set(value); }
            public bool HasFert1 { get => Get<bool>(); set => Set(value); }
            public bool HasFert1Depth { get => Get<bool>(); set => Set(value); }
            public bool HasFert1Quantity { get => Get<bool>(); set => Set(value); }
            public bool HasFert2 { get => Get<bool>(); set => Set(value); }
            public bool HasFert2Depth { get => Get<bool>(); set => Set(value); }
            public bool HasFert2Quantity { get => Get<bool>(); set => Set(value); }
            public bool HasFert3 { get => Get<bool>(); set => Set(value); }
            public bool HasFert3Depth { get => Get<bool>(); set => Set(value); }
            public bool HasFert3Quantity { get => Get<bool>(); set => Set(value); }
            public bool HasFert4 { get => Get<bool>(); set => Set(value); }
            public bool HasFert4Depth { get => Get<bool>(); set => Set(value); }
            public bool HasFert4Quantity { get => Get<bool>(); set => Set(value); }
            public int EntityType { get => Get<int>(); set => Set(value); }
            public string CropType { get => Get<string>(); set => Set(value); }
            public double GroundArea { get => Get<double>(); set => Set(value); }
            public double NominalFlow { get => Get<double>(); set => Set(value); }
            public string MainLine { get => Get<string>(); set => Set(value); }
            public int FieldUnitId { get => Get<int>(); set => Set(value); }
            public string FieldUnit { get => Get<string>(); set => Set(value); }
            public int CropTypeId { get => Get<int>(); set => Set(value); }
            public int DomainId { get => Get<int>(); set => Set(value); }
            public string Domain { get => Get<string>(); set => Set(value); }
            public int Index { get => Get<int>(); set => Set(value); }

            /// <summary>
            /// Check this before reading GroundArea, whose getter throws on DBNull, as in a row
            /// made by NewRow whose GroundArea was never set; IsNominalFlowNull does the same for
            /// NominalFlow.
            /// </summary>
            public bool IsGroundAreaNull() => IsNull("GroundArea");

            public bool IsNominalFlowNull() => IsNull("NominalFlow");
        }
    }
}
