/*
 * Holds report rows in a typed DataSet table whose columns carry numeric quantity, duration,
 * depth, accumulator and price values alongside text and flag columns. Rows enter through two
 * AddAccDataRow overloads. Each overload packs its arguments into an object array in column order
 * and attaches the row to the table; the shorter one leaves the descriptive and flag columns at
 * their defaults. FindByEntityTypeTimeValveId looks rows up by the composite key of EntityType,
 * Time and ValveId. InitVars caches each DataColumn by name into fields, and Clone calls it on the
 * copy, while CreateInstance makes base cloning produce this table type.
 */
namespace SYTAREX.Application.Reports.Reports.ValveAccReport {
    using System;

    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class ValveAccData : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class AccDataDataTable : global::System.Data.TypedTableBase<AccDataRow> {

            /// <summary>
            /// Adds a row with every column supplied. NewRow gives a detached row, the arguments
            /// are boxed into an object array, assigning ItemArray copies them into the columns by
            /// position, and Rows.Add attaches the row to the table. Because ItemArray is
            /// positional, the array must list values in the table's column order. For instance,
            /// Fert3Duration is listed before Fert2Duration here, so moving either entry alone
            /// would write one duration into the other's column with no error, since both are
            /// doubles.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            public AccDataRow AddAccDataRow(int ValveId, System.DateTime Time, double QuantityAccumulator, double DepthAccumulator, double Quantity, double DurationAccumulator, double Duration, double Fert1QuantityAccumulator, double Fert1Quantity, double Fert1DurationAccumulator, double Fert1Duration, double Fert2QuantityAccumulator, double Fert2Quantity, double Fert2DurationAccumulator, double Fert3Duration, double Fert2Duration, double Fert3QuantityAccumulator, double Fert3Quantity, double Fert3DurationAccumulator, double Fert4QuantityAccumulator, double Fert4Quantity, double Fert4DurationAccumulator, double Fert4Duration, string ValveName, string DisplayedTime, bool HasQuantity, bool HasFert4, bool HasFert4Quantity, bool HasFert3, bool HasFert3Quantity, bool HasFert2, bool HasFert2Quantity, bool HasFert1, bool HasFert1Quantity, int EntityType, string ItemDesc, string ItemCropType, double Days, double GroundArea, double Fert1DepthAccumulator, double Fert1Depth, double Fert2DepthAccumulator, double Fert2Depth, double Fert3DepthAccumulator, double Fert3Depth, double Fert4DepthAccumulator, double Fert4Depth, bool HasDepth, bool HasFert1Depth, bool HasFert2Depth, bool HasFert3Depth, bool HasFert4Depth, double Depth, double NominalFlow, string MainLine, string FieldUnit, string CropType, string Domain, bool HasRealData, double FertType2DepthAcc, double FertType3DepthAcc, double FertType4DepthAcc, double FertType5DepthAcc, double FertType6DepthAcc, double FertType7DepthAcc, double FertType8DepthAcc, double FertType9DepthAcc, double FertType10DepthAcc, double FertType1DepthAcc, double FertType2Acc, double FertType3Acc, double FertType4Acc, double FertType5Acc, double FertType6Acc, double FertType7Acc, double FertType8Acc, double FertType9Acc, double FertType10Acc, double FertType1Acc, double FertType2Depth, double FertType3Depth, double FertType4Depth, double FertType5Depth, double FertType6Depth, double FertType7Depth, double FertType8Depth, double FertType9Depth, double FertType10Depth, double FertType1Depth, double FertType2, double FertType3, double FertType4, double FertType5, double FertType6, double FertType7, double FertType8, double FertType9, double FertType10, double FertType1, double KAcc, double PAcc, double NAcc, double K, double P, double N, int ValveIndex, double QuantityPrice, int Fert4TypeCode, int Fert1TypeCode, int Fert2TypeCode, int Fert3TypeCode, double DepthUnitFactor) {
                // NewRow creates a detached row with each column at its default; the cast relies
                // on this table producing AccDataRow instances for new rows.
                AccDataRow rowAccDataRow = ((AccDataRow)(this.NewRow()));
                // One entry per column, in column order. ItemArray throws ArgumentException if
                // this array holds more entries than the table has columns, so adding a value here
                // needs a matching column in the schema.
                object[] columnValuesArray = new object[] {
                        ValveId,
                        Time,
                        QuantityAccumulator,
                        DepthAccumulator,
                        Quantity,
                        DurationAccumulator,
                        Duration,
                        Fert1QuantityAccumulator,
                        Fert1Quantity,
                        Fert1DurationAccumulator,
                        Fert1Duration,
                        Fert2QuantityAccumulator,
                        Fert2Quantity,
                        Fert2DurationAccumulator,
                        Fert3Duration,
                        Fert2Duration,
                        Fert3QuantityAccumulator,
                        Fert3Quantity,
                        Fert3DurationAccumulator,
                        Fert4QuantityAccumulator,
                        Fert4Quantity,
                        Fert4DurationAccumulator,
                        Fert4Duration,
                        ValveName,
                        DisplayedTime,
                        HasQuantity,
                        HasFert4,
                        HasFert4Quantity,
                        HasFert3,
                        HasFert3Quantity,
                        HasFert2,
                        HasFert2Quantity,
                        HasFert1,
                        HasFert1Quantity,
                        EntityType,
                        ItemDesc,
                        ItemCropType,
                        Days,
                        GroundArea,
                        Fert1DepthAccumulator,
                        Fert1Depth,
                        Fert2DepthAccumulator,
                        Fert2Depth,
                        Fert3DepthAccumulator,
                        Fert3Depth,
                        Fert4DepthAccumulator,
                        Fert4Depth,
                        HasDepth,
                        HasFert1Depth,
                        HasFert2Depth,
                        HasFert3Depth,
                        HasFert4Depth,
                        Depth,
                        NominalFlow,
                        MainLine,
                        FieldUnit,
                        CropType,
                        Domain,
                        HasRealData,
                        FertType2DepthAcc,
                        FertType3DepthAcc,
                        FertType4DepthAcc,
                        FertType5DepthAcc,
                        FertType6DepthAcc,
                        FertType7DepthAcc,
                        FertType8DepthAcc,
                        FertType9DepthAcc,
                        FertType10DepthAcc,
                        FertType1DepthAcc,
                        FertType2Acc,
                        FertType3Acc,
                        FertType4Acc,
                        FertType5Acc,
                        FertType6Acc,
                        FertType7Acc,
                        FertType8Acc,
                        FertType9Acc,
                        FertType10Acc,
                        FertType1Acc,
                        FertType2Depth,
                        FertType3Depth,
                        FertType4Depth,
                        FertType5Depth,
                        FertType6Depth,
                        FertType7Depth,
                        FertType8Depth,
                        FertType9Depth,
                        FertType10Depth,
                        FertType1Depth,
                        FertType2,
                        FertType3,
                        FertType4,
                        FertType5,
                        FertType6,
                        FertType7,
                        FertType8,
                        FertType9,
                        FertType10,
                        FertType1,
                        KAcc,
                        PAcc,
                        NAcc,
                        K,
                        P,
                        N,
                        ValveIndex,
                        QuantityPrice,
                        Fert4TypeCode,
                        Fert1TypeCode,
                        Fert2TypeCode,
                        Fert3TypeCode,
                        DepthUnitFactor};
                // Each value is converted to its column's DataType as it is stored; a value that
                // cannot convert throws here, before the row is added, so the table itself is left
                // unchanged.
                rowAccDataRow.ItemArray = columnValuesArray;
                // Adding checks the table's constraints. If the primary key is EntityType, Time
                // and ValveId, as the Find call below requires, a second row with the same three
                // values throws ConstraintException and is not added while constraints are
                // enforced.
                this.Rows.Add(rowAccDataRow);
                // The returned row is already attached, so later changes made through it show in
                // the table at once.
                return rowAccDataRow;
            }
            
            /// <summary>
            /// Adds a row from a shorter argument list. The columns without a parameter get null in
            /// the array: ValveName, every Has flag except HasRealData, ItemDesc, ItemCropType,
            /// GroundArea, NominalFlow, MainLine, FieldUnit, CropType, Domain and ValveIndex. A
            /// null entry in ItemArray means no value was given, so that column keeps what NewRow
            /// set, which is its DefaultValue, DBNull unless the schema defines another.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            public AccDataRow AddAccDataRow(int ValveId, System.DateTime Time, double QuantityAccumulator, double DepthAccumulator, double Quantity, double DurationAccumulator, double Duration, double Fert1QuantityAccumulator, double Fert1Quantity, double Fert1DurationAccumulator, double Fert1Duration, double Fert2QuantityAccumulator, double Fert2Quantity, double Fert2DurationAccumulator, double Fert3Duration, double Fert2Duration, double Fert3QuantityAccumulator, double Fert3Quantity, double Fert3DurationAccumulator, double Fert4QuantityAccumulator, double Fert4Quantity, double Fert4DurationAccumulator, double Fert4Duration, string DisplayedTime, int EntityType, double Days, double Fert1DepthAccumulator, double Fert1Depth, double Fert2DepthAccumulator, double Fert2Depth, double Fert3DepthAccumulator, double Fert3Depth, double Fert4DepthAccumulator, double Fert4Depth, double Depth, bool HasRealData, double FertType2DepthAcc, double FertType3DepthAcc, double FertType4DepthAcc, double FertType5DepthAcc, double FertType6DepthAcc, double FertType7DepthAcc, double FertType8DepthAcc, double FertType9DepthAcc, double FertType10DepthAcc, double FertType1DepthAcc, double FertType2Acc, double FertType3Acc, double FertType4Acc, double FertType5Acc, double FertType6Acc, double FertType7Acc, double FertType8Acc, double FertType9Acc, double FertType10Acc, double FertType1Acc, double FertType2Depth, double FertType3Depth, double FertType4Depth, double FertType5Depth, double FertType6Depth, double FertType7Depth, double FertType8Depth, double FertType9Depth, double FertType10Depth, double FertType1Depth, double FertType2, double FertType3, double FertType4, double FertType5, double FertType6, double FertType7, double FertType8, double FertType9, double FertType10, double FertType1, double KAcc, double PAcc, double NAcc, double K, double P, double N, double QuantityPrice, int Fert4TypeCode, int Fert1TypeCode, int Fert2TypeCode, int Fert3TypeCode, double DepthUnitFactor) {
                AccDataRow rowAccDataRow = ((AccDataRow)(this.NewRow()));
                // The null slots keep their positions so every supplied value still lands in its
                // own column. Dropping a null instead of keeping it would shift each later value
                // one column left; for example, DisplayedTime would then fill the ValveName
                // column.
                object[] columnValuesArray = new object[] {
                        ValveId,
                        Time,
                        QuantityAccumulator,
                        DepthAccumulator,
                        Quantity,
                        DurationAccumulator,
                        Duration,
                        Fert1QuantityAccumulator,
                        Fert1Quantity,
                        Fert1DurationAccumulator,
                        Fert1Duration,
                        Fert2QuantityAccumulator,
                        Fert2Quantity,
                        Fert2DurationAccumulator,
                        Fert3Duration,
                        Fert2Duration,
                        Fert3QuantityAccumulator,
                        Fert3Quantity,
                        Fert3DurationAccumulator,
                        Fert4QuantityAccumulator,
                        Fert4Quantity,
                        Fert4DurationAccumulator,
                        Fert4Duration,
                        null,
                        DisplayedTime,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        null,
                        EntityType,
                        null,
                        null,
                        Days,
                        null,
                        Fert1DepthAccumulator,
                        Fert1Depth,
                        Fert2DepthAccumulator,
                        Fert2Depth,
                        Fert3DepthAccumulator,
                        Fert3Depth,
                        Fert4DepthAccumulator,
                        Fert4Depth,
                        null,
                        null,
                        null,
                        null,
                        null,
                        Depth,
                        null,
                        null,
                        null,
                        null,
                        null,
                        HasRealData,
                        FertType2DepthAcc,
                        FertType3DepthAcc,
                        FertType4DepthAcc,
                        FertType5DepthAcc,
                        FertType6DepthAcc,
                        FertType7DepthAcc,
                        FertType8DepthAcc,
                        FertType9DepthAcc,
                        FertType10DepthAcc,
                        FertType1DepthAcc,
                        FertType2Acc,
                        FertType3Acc,
                        FertType4Acc,
                        FertType5Acc,
                        FertType6Acc,
                        FertType7Acc,
                        FertType8Acc,
                        FertType9Acc,
                        FertType10Acc,
                        FertType1Acc,
                        FertType2Depth,
                        FertType3Depth,
                        FertType4Depth,
                        FertType5Depth,
                        FertType6Depth,
                        FertType7Depth,
                        FertType8Depth,
                        FertType9Depth,
                        FertType10Depth,
                        FertType1Depth,
                        FertType2,
                        FertType3,
                        FertType4,
                        FertType5,
                        FertType6,
                        FertType7,
                        FertType8,
                        FertType9,
                        FertType10,
                        FertType1,
                        KAcc,
                        PAcc,
                        NAcc,
                        K,
                        P,
                        N,
                        null,
                        QuantityPrice,
                        Fert4TypeCode,
                        Fert1TypeCode,
                        Fert2TypeCode,
                        Fert3TypeCode,
                        DepthUnitFactor};
                // Every column left as null here must accept DBNull or define a default, or the
                // row is refused when it is stored or added.
                rowAccDataRow.ItemArray = columnValuesArray;
                // Same key rule as the full overload: a row repeating an existing EntityType, Time
                // and ValveId is refused while constraints are enforced.
                this.Rows.Add(rowAccDataRow);
                // Only the supplied columns carry caller data on the returned row; the rest read
                // as their defaults until set.
                return rowAccDataRow;
            }
            
            /// <summary>
            /// Looks a row up through the table's primary key index rather than scanning rows.
            /// Rows.Find expects the key values in the order of the PrimaryKey columns, here
            /// EntityType, then Time, then ValveId. It returns null when no row matches and throws
            /// MissingPrimaryKeyException if the table has no primary key.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            public AccDataRow FindByEntityTypeTimeValveId(int EntityType, System.DateTime Time, int ValveId) {
                // DateTime equality compares ticks, so Time must match exactly: a value of
                // 08:00:00.001 does not find a row stored at 08:00:00.
                return ((AccDataRow)(this.Rows.Find(new object[] {
                            EntityType,
                            Time,
                            ValveId})));
            }
            /// <summary>
            /// Produces an empty table with the same schema. base.Clone copies columns and
            /// constraints but no rows, building the new instance through CreateInstance.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                // The cast holds because CreateInstance returns an AccDataDataTable rather than a
                // plain DataTable.
                AccDataDataTable cln = ((AccDataDataTable)(base.Clone()));
                // Binds the copy's column fields to the columns in the copy's own Columns
                // collection, so typed accessors used on the clone work against the clone's
                // columns.
                cln.InitVars();
                // The clone is a separate table; rows added to it do not appear in this table.
                return cln;
            }
            
            /// <summary>
            /// Overridden so base cloning and copying build an AccDataDataTable. If it returned a
            /// plain DataTable, the cast in Clone would throw InvalidCastException.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new AccDataDataTable();
            }
            
            /// <summary>
            /// Caches each DataColumn in a field by looking it up by name, so typed accessors can
            /// skip a name lookup on each call. It has to run after the columns exist and again
            /// whenever the table holds a different column set, as Clone does. Columns[name]
            /// returns null for a name that is not present, so a renamed column leaves its field
            /// null here with no error, and trouble shows only when code uses that field.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
            internal void InitVars() {
                // ValveId, Time and EntityType are the three columns whose values
                // FindByEntityTypeTimeValveId passes to Rows.Find as the key.
                this.columnValveId = base.Columns["ValveId"];
                this.columnTime = base.Columns["Time"];
                this.columnQuantityAccumulator = base.Columns["QuantityAccumulator"];
                this.columnDepthAccumulator = base.Columns["DepthAccumulator"];
                this.columnQuantity = base.Columns["Quantity"];
                this.columnDurationAccumulator = base.Columns["DurationAccumulator"];
                this.columnDuration = base.Columns["Duration"];
                this.columnFert1QuantityAccumulator = base.Columns["Fert1QuantityAccumulator"];
                this.columnFert1Quantity = base.Columns["Fert1Quantity"];
                this.columnFert1DurationAccumulator = base.Columns["Fert1DurationAccumulator"];
                this.columnFert1Duration = base.Columns["Fert1Duration"];
                this.columnFert2QuantityAccumulator = base.Columns["Fert2QuantityAccumulator"];
                this.columnFert2Quantity = base.Columns["Fert2Quantity"];
                this.columnFert2DurationAccumulator = base.Columns["Fert2DurationAccumulator"];
                // These lookups are by name, so the order of the assignments has no effect. Unlike
                // the ItemArray positions, listing Fert3Duration before Fert2Duration here changes
                // nothing.
                this.columnFert3Duration = base.Columns["Fert3Duration"];
                this.columnFert2Duration = base.Columns["Fert2Duration"];
                this.columnFert3QuantityAccumulator = base.Columns["Fert3QuantityAccumulator"];
                this.columnFert3Quantity = base.Columns["Fert3Quantity"];
                this.columnFert3DurationAccumulator = base.Columns["Fert3DurationAccumulator"];
                this.columnFert4QuantityAccumulator = base.Columns["Fert4QuantityAccumulator"];
                this.columnFert4Quantity = base.Columns["Fert4Quantity"];
                this.columnFert4DurationAccumulator = base.Columns["Fert4DurationAccumulator"];
                this.columnFert4Duration = base.Columns["Fert4Duration"];
                // ValveName and the Has flag columns that follow are among those the shorter
                // AddAccDataRow leaves at their defaults.
                this.columnValveName = base.Columns["ValveName"];
                this.columnDisplayedTime = base.Columns["DisplayedTime"];
                this.columnHasQuantity = base.Columns["HasQuantity"];
                this.columnHasFert4 = base.Columns["HasFert4"];
                this.columnHasFert4Quantity = base.Columns["HasFert4Quantity"];
                this.columnHasFert3 = base.Columns["HasFert3"];
                this.columnHasFert3Quantity = base.Columns["HasFert3Quantity"];
                this.columnHasFert2 = base.Columns["HasFert2"];
                this.columnHasFert2Quantity = base.Columns["HasFert2Quantity"];
                this.columnHasFert1 = base.Columns["HasFert1"];
                this.columnHasFert1Quantity = base.Columns["HasFert1Quantity"];
                // EntityType is the first value in the key array passed to Rows.Find, ahead of
                // Time and ValveId.
                this.columnEntityType = base.Columns["EntityType"];
                this.columnItemDesc = base.Columns["ItemDesc"];
                this.columnItemCropType = base.Columns["ItemCropType"];
                // Days is set by both overloads, while GroundArea just below is left at its
                // default by the shorter one.
                this.columnDays = base.Columns["Days"];
                this.columnGroundArea = base.Columns["GroundArea"];
                this.columnFert1DepthAccumulator = base.Columns["Fert1DepthAccumulator"];
                this.columnFert1Depth = base.Columns["Fert1Depth"];
                this.columnFert2DepthAccumulator = base.Columns["Fert2DepthAccumulator"];
                this.columnFert2Depth = base.Columns["Fert2Depth"];
                this.columnFert3DepthAccumulator = base.Columns["Fert3DepthAccumulator"];
                this.columnFert3Depth = base.Columns["Fert3Depth"];
                this.columnFert4DepthAccumulator = base.Columns["Fert4DepthAccumulator"];
                this.columnFert4Depth = base.Columns["Fert4Depth"];
                this.columnHasDepth = base.Columns["HasDepth"];
                this.columnHasFert1Depth = base.Columns["HasFert1Depth"];
                this.columnHasFert2Depth = base.Columns["HasFert2Depth"];
                this.columnHasFert3Depth = base.Columns["HasFert3Depth"];
                this.columnHasFert4Depth = base.Columns["HasFert4Depth"];
                this.columnDepth = base.Columns["Depth"];
                // NominalFlow, MainLine, FieldUnit, CropType and Domain have no parameter in the
                // shorter overload and get null there.
                this.columnNominalFlow = base.Columns["NominalFlow"];
                this.columnMainLine = base.Columns["MainLine"];
                this.columnFieldUnit = base.Columns["FieldUnit"];
                this.columnCropType = base.Columns["CropType"];
                this.columnDomain = base.Columns["Domain"];
                // HasRealData is the only flag column that both AddAccDataRow overloads set from
                // an argument.
                this.columnHasRealData = base.Columns["HasRealData"];
                // Each FertType group lists 2 through 10 before 1, the same order as the Add
                // parameters; binding here is by name and does not depend on that order.
                this.columnFertType2DepthAcc = base.Columns["FertType2DepthAcc"];
                this.columnFertType3DepthAcc = base.Columns["FertType3DepthAcc"];
                this.columnFertType4DepthAcc = base.Columns["FertType4DepthAcc"];
                this.columnFertType5DepthAcc = base.Columns["FertType5DepthAcc"];
                this.columnFertType6DepthAcc = base.Columns["FertType6DepthAcc"];
                this.columnFertType7DepthAcc = base.Columns["FertType7DepthAcc"];
                this.columnFertType8DepthAcc = base.Columns["FertType8DepthAcc"];
                this.columnFertType9DepthAcc = base.Columns["FertType9DepthAcc"];
                this.columnFertType10DepthAcc = base.Columns["FertType10DepthAcc"];
                this.columnFertType1DepthAcc = base.Columns["FertType1DepthAcc"];
                this.columnFertType2Acc = base.Columns["FertType2Acc"];
                this.columnFertType3Acc = base.Columns["FertType3Acc"];
                this.columnFertType4Acc = base.Columns["FertType4Acc"];
                this.columnFertType5Acc = base.Columns["FertType5Acc"];
                this.columnFertType6Acc = base.Columns["FertType6Acc"];
                this.columnFertType7Acc = base.Columns["FertType7Acc"];
                this.columnFertType8Acc = base.Columns["FertType8Acc"];
                this.columnFertType9Acc = base.Columns["FertType9Acc"];
                this.columnFertType10Acc = base.Columns["FertType10Acc"];
                this.columnFertType1Acc = base.Columns["FertType1Acc"];
                this.columnFertType2Depth = base.Columns["FertType2Depth"];
                this.columnFertType3Depth = base.Columns["FertType3Depth"];
                this.columnFertType4Depth = base.Columns["FertType4Depth"];
                this.columnFertType5Depth = base.Columns["FertType5Depth"];
                this.columnFertType6Depth = base.Columns["FertType6Depth"];
                this.columnFertType7Depth = base.Columns["FertType7Depth"];
                this.columnFertType8Depth = base.Columns["FertType8Depth"];
                this.columnFertType9Depth = base.Columns["FertType9Depth"];
                this.columnFertType10Depth = base.Columns["FertType10Depth"];
                this.columnFertType1Depth = base.Columns["FertType1Depth"];
                this.columnFertType2 = base.Columns["FertType2"];
                this.columnFertType3 = base.Columns["FertType3"];
                this.columnFertType4 = base.Columns["FertType4"];
                this.columnFertType5 = base.Columns["FertType5"];
                this.columnFertType6 = base.Columns["FertType6"];
                this.columnFertType7 = base.Columns["FertType7"];
                this.columnFertType8 = base.Columns["FertType8"];
                this.columnFertType9 = base.Columns["FertType9"];
                this.columnFertType10 = base.Columns["FertType10"];
                this.columnFertType1 = base.Columns["FertType1"];
                // KAcc, PAcc, NAcc, K, P and N are set from arguments by both Add overloads.
                this.columnKAcc = base.Columns["KAcc"];
                this.columnPAcc = base.Columns["PAcc"];
                this.columnNAcc = base.Columns["NAcc"];
                this.columnK = base.Columns["K"];
                this.columnP = base.Columns["P"];
                this.columnN = base.Columns["N"];
                // ValveIndex is left at its default by the shorter AddAccDataRow, which passes
                // null in its slot.
                this.columnValveIndex = base.Columns["ValveIndex"];
                // QuantityPrice and the four type-code columns after it are supplied by both
                // overloads, with Fert4TypeCode placed before Fert1TypeCode in each ItemArray.
                this.columnQuantityPrice = base.Columns["QuantityPrice"];
                this.columnFert4TypeCode = base.Columns["Fert4TypeCode"];
                this.columnFert1TypeCode = base.Columns["Fert1TypeCode"];
                this.columnFert2TypeCode = base.Columns["Fert2TypeCode"];
                this.columnFert3TypeCode = base.Columns["Fert3TypeCode"];
                // DepthUnitFactor is the last entry in both ItemArray lists, so it fills the last
                // position those assignments cover.
                this.columnDepthUnitFactor = base.Columns["DepthUnitFactor"];
            }
        }
    }
}
