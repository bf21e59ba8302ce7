/*
 * Builds the typed data set behind the combined accumulation report: an Item table describing each
 * reported element and an AccData table holding its figures per period. The constructor adds both
 * tables, relates them on the pair item type and id, and only then gives AccData a GroundArea
 * column computed from the parent Item row. Each table class wraps its base's add and find calls
 * with typed arguments, and each row class exposes its columns as typed properties through the
 * base row's Get and Set. Rows are added to Item and AccData independently; the relation only
 * joins them when the ground area is read.
 */
using System;
using System.Data;

namespace SYTAREX.Application.Reports.Reports.CombinedAccReport
{
    /// <summary>
    /// Data of the combined accumulation report: one Item row per valve, meter, virtual meter or
    /// section, and one AccData row per item and period; an AccData row reads its item's ground area
    /// through the Item_AccData relation.
    /// </summary>
    public class CombinedAccData : DataSet
    {
        /// <summary>
        /// The steps run in this order because the relation needs both tables already in the set,
        /// and the GroundArea expression names the relation, so setting it any earlier would fail
        /// to resolve Parent(Item_AccData).
        /// </summary>
        public CombinedAccData()
        {
            DataSetName = "CombinedAccData";
            Tables.Add(AccData);
            Tables.Add(Item);
            // The final false creates no constraints, so an AccData row may be added before, or
            // without, its Item row; such a row's GroundArea reads as null. The type is part of
            // the join because ids count only together with the item type: an AccData row with
            // ItemType 2 and ItemId 5 joins the Item row with ItemType 2 and Id 5, not an item of
            // another type with Id 5.
            Relations.Add("Item_AccData", new[] { Item.Columns["ItemType"], Item.Columns["Id"] }, new[] { AccData.Columns["ItemType"], AccData.Columns["ItemId"] }, false);
            // Being an expression column, GroundArea is read-only and follows the parent: changing
            // an Item row's GroundArea changes what each of its AccData rows reads.
            AccData.Columns["GroundArea"].Expression = "Parent(Item_AccData).GroundArea";
        }

        public AccDataDataTable AccData { get; } = new AccDataDataTable();

        public ItemDataTable Item { get; } = new ItemDataTable();

        public class AccDataDataTable : ReportDataTable<AccDataRow>
        {
            /// <summary>
            /// The last three arguments name the columns that Find looks rows up by, so a row is
            /// found by item type, period time and item id together, in that order.
            /// </summary>
            public AccDataDataTable() : base("AccData", b => new AccDataRow(b), "ItemType", "Time", "ItemId")
            {
            }

            /// <summary>
            /// Takes no ground area: each row gets that value from its parent Item row through the
            /// relation.
            /// </summary>
            public AccDataRow AddAccDataRow(int itemId, DateTime time, int itemType, double quantityAccumulator, double quantity, int duration, int durationAccumulator, double depth, double fert1Quantity, int fert1Duration, double fert1QuantityAccumulator, int fert1DurationAccumulator, double fert2Quantity, int fert2Duration, double fert2QuantityAccumulator, int fert2DurationAccumulator, double fert3Quantity, int fert3Duration, double fert3QuantityAccumulator, int fert3DurationAccumulator, double fert4Quantity, int fert4Duration, double fert4QuantityAccumulator, int fert4DurationAccumulator, string displayedTime, double days, int index)
            {
                return AddRow(itemId, time, itemType, quantityAccumulator, quantity, duration, durationAccumulator, depth, fert1Quantity, fert1Duration, fert1QuantityAccumulator, fert1DurationAccumulator, fert2Quantity, fert2Duration, fert2QuantityAccumulator, fert2DurationAccumulator, fert3Quantity, fert3Duration, fert3QuantityAccumulator, fert3DurationAccumulator, fert4Quantity, fert4Duration, fert4QuantityAccumulator, fert4DurationAccumulator, displayedTime, days, index);
            }

            /// <summary>
            /// The arguments follow the key order given to the base constructor, type first, unlike
            /// AddAccDataRow, which takes the item id first.
            /// </summary>
            public AccDataRow FindByItemTypeTimeItemId(int itemType, DateTime time, int itemId)
            {
                return Find(itemType, time, itemId);
            }
        }

        public class AccDataRow : ReportDataRow
        {
            internal AccDataRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int ItemId { get => Get<int>(); set => Set(value); }
            public DateTime Time { get => Get<DateTime>(); set => Set(value); }
            public int ItemType { get => Get<int>(); set => Set(value); }
            public double QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public double Quantity { get => Get<double>(); set => Set(value); }
            public int Duration { get => Get<int>(); set => Set(value); }
            public int DurationAccumulator { get => Get<int>(); set => Set(value); }
            public double Depth { get => Get<double>(); set => Set(value); }
            /// <summary>
            /// The four fertilizer channels each carry a quantity, a duration and the accumulators
            /// of both, in the same pattern as the water figures above.
            /// </summary>
            public double Fert1Quantity { get => Get<double>(); set => Set(value); }
            public int Fert1Duration { get => Get<int>(); set => Set(value); }
            public double Fert1QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public int Fert1DurationAccumulator { get => Get<int>(); set => Set(value); }
            public double Fert2Quantity { get => Get<double>(); set => Set(value); }
            public int Fert2Duration { get => Get<int>(); set => Set(value); }
            public double Fert2QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public int Fert2DurationAccumulator { get => Get<int>(); set => Set(value); }
            public double Fert3Quantity { get => Get<double>(); set => Set(value); }
            public int Fert3Duration { get => Get<int>(); set => Set(value); }
            public double Fert3QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public int Fert3DurationAccumulator { get => Get<int>(); set => Set(value); }
            public double Fert4Quantity { get => Get<double>(); set => Set(value); }
            public int Fert4Duration { get => Get<int>(); set => Set(value); }
            public double Fert4QuantityAccumulator { get => Get<double>(); set => Set(value); }
            public int Fert4DurationAccumulator { get => Get<int>(); set => Set(value); }
            public string DisplayedTime { get => Get<string>(); set => Set(value); }
            public double Days { get => Get<double>(); set => Set(value); }
            public int Index { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Only a getter, because the column is computed from the parent Item row and cannot be
            /// written.
            /// </summary>
            public double GroundArea => Get<double>();
        }

        public class ItemDataTable : ReportDataTable<ItemRow>
        {
            /// <summary>
            /// Items are keyed by type and id together, so the same id may appear once for each
            /// item type.
            /// </summary>
            public ItemDataTable() : base("Item", b => new ItemRow(b), "ItemType", "Id")
            {
            }

            /// <summary>
            /// Unlike AddAccDataRow, this takes groundArea, the value that every AccData row of
            /// this item reads through the relation.
            /// </summary>
            public ItemRow AddItemRow(int id, int itemType, string name, string description, string mainLine, int fertCenterId, bool hasQuantity, bool hasDuration, bool hasDepth, bool hasFert1, bool hasFert2, bool hasFert3, bool hasFert4, bool hasFertQuantity, bool hasFertDuration, string cropType, double groundArea, int mainLineId, int fieldUnitId, string fieldUnit, int cropTypeId, int domainId, string domain, int index)
            {
                return AddRow(id, itemType, name, description, mainLine, fertCenterId, hasQuantity, hasDuration, hasDepth, hasFert1, hasFert2, hasFert3, hasFert4, hasFertQuantity, hasFertDuration, cropType, groundArea, mainLineId, fieldUnitId, fieldUnit, cropTypeId, domainId, domain, index);
            }

            public ItemRow FindByItemTypeId(int itemType, int id)
            {
                return Find(itemType, id);
            }
        }

        public class ItemRow : ReportDataRow
        {
            internal ItemRow(DataRowBuilder builder) : base(builder)
            {
            }

            public int Id { get => Get<int>(); set => Set(value); }
            public int ItemType { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Description { get => Get<string>(); set => Set(value); }
            public string MainLine { get => Get<string>(); set => Set(value); }
            public int FertCenterId { get => Get<int>(); set => Set(value); }
            public bool HasQuantity { get => Get<bool>(); set => Set(value); }
            public bool HasDuration { get => Get<bool>(); set => Set(value); }
            public bool HasDepth { get => Get<bool>(); set => Set(value); }
            public bool HasFert1 { get => Get<bool>(); set => Set(value); }
            public bool HasFert2 { get => Get<bool>(); set => Set(value); }
            public bool HasFert3 { get => Get<bool>(); set => Set(value); }
            public bool HasFert4 { get => Get<bool>(); set => Set(value); }
            public bool HasFertQuantity { get => Get<bool>(); set => Set(value); }
            public bool HasFertDuration { get => Get<bool>(); set => Set(value); }
            public string CropType { get => Get<string>(); set => Set(value); }
            public double GroundArea { get => Get<double>(); set => Set(value); }
            public int MainLineId { get => Get<int>(); set => Set(value); }
            public int FieldUnitId { get => Get<int>(); set => Set(value); }
            public string FieldUnit { get => Get<string>(); set => Set(value); }
            public int CropTypeId { get => Get<int>(); set => Set(value); }
            public int DomainId { get => Get<int>(); set => Set(value); }
            public string Domain { get => Get<string>(); set => Set(value); }
            public int Index { get => Get<int>(); set => Set(value); }

            /// <summary>
            /// An item's ground area may be null; the AccData rows of that item then read a null
            /// GroundArea too, so check here before relying on the value.
            /// </summary>
            public bool IsGroundAreaNull() => IsNull("GroundArea");
        }
    }
}
