namespace SYTAREX.Application.Reports.Reports.ValveAccReport {
        [global::System.Serializable()]
        [global::System.ComponentModel.DesignerCategoryAttribute("code")]
        [global::System.ComponentModel.ToolboxItem(true)]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
        [global::System.Xml.Serialization.XmlRootAttribute("ValveAccData")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
        public partial class ValveAccData : global::System.Data.DataSet {
            [global::System.Serializable()]
            [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
            public partial class AccDataDataTable : global::System.Data.TypedTableBase<AccDataRow> {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                private void InitClass() {
                    this.columnValveId = new global::System.Data.DataColumn("ValveId", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnValveId);
                    this.columnTime = new global::System.Data.DataColumn("Time", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnTime);
                    this.columnQuantityAccumulator = new global::System.Data.DataColumn("QuantityAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnQuantityAccumulator);
                    this.columnDepthAccumulator = new global::System.Data.DataColumn("DepthAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDepthAccumulator);
                    this.columnQuantity = new global::System.Data.DataColumn("Quantity", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnQuantity);
                    this.columnDurationAccumulator = new global::System.Data.DataColumn("DurationAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDurationAccumulator);
                    this.columnDuration = new global::System.Data.DataColumn("Duration", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDuration);
                    this.columnFert1QuantityAccumulator = new global::System.Data.DataColumn("Fert1QuantityAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1QuantityAccumulator);
                    this.columnFert1Quantity = new global::System.Data.DataColumn("Fert1Quantity", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1Quantity);
                    this.columnFert1DurationAccumulator = new global::System.Data.DataColumn("Fert1DurationAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1DurationAccumulator);
                    this.columnFert1Duration = new global::System.Data.DataColumn("Fert1Duration", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1Duration);
                    this.columnFert2QuantityAccumulator = new global::System.Data.DataColumn("Fert2QuantityAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2QuantityAccumulator);
                    this.columnFert2Quantity = new global::System.Data.DataColumn("Fert2Quantity", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2Quantity);
                    this.columnFert2DurationAccumulator = new global::System.Data.DataColumn("Fert2DurationAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2DurationAccumulator);
                    this.columnFert3Duration = new global::System.Data.DataColumn("Fert3Duration", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3Duration);
                    this.columnFert2Duration = new global::System.Data.DataColumn("Fert2Duration", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2Duration);
                    this.columnFert3QuantityAccumulator = new global::System.Data.DataColumn("Fert3QuantityAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3QuantityAccumulator);
                    this.columnFert3Quantity = new global::System.Data.DataColumn("Fert3Quantity", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3Quantity);
                    this.columnFert3DurationAccumulator = new global::System.Data.DataColumn("Fert3DurationAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3DurationAccumulator);
                    this.columnFert4QuantityAccumulator = new global::System.Data.DataColumn("Fert4QuantityAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4QuantityAccumulator);
                    this.columnFert4Quantity = new global::System.Data.DataColumn("Fert4Quantity", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4Quantity);
                    this.columnFert4DurationAccumulator = new global::System.Data.DataColumn("Fert4DurationAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4DurationAccumulator);
                    this.columnFert4Duration = new global::System.Data.DataColumn("Fert4Duration", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4Duration);
                    this.columnValveName = new global::System.Data.DataColumn("ValveName", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnValveName);
                    this.columnDisplayedTime = new global::System.Data.DataColumn("DisplayedTime", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDisplayedTime);
                    this.columnHasQuantity = new global::System.Data.DataColumn("HasQuantity", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasQuantity);
                    this.columnHasFert4 = new global::System.Data.DataColumn("HasFert4", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert4);
                    this.columnHasFert4Quantity = new global::System.Data.DataColumn("HasFert4Quantity", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert4Quantity);
                    this.columnHasFert3 = new global::System.Data.DataColumn("HasFert3", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert3);
                    this.columnHasFert3Quantity = new global::System.Data.DataColumn("HasFert3Quantity", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert3Quantity);
                    this.columnHasFert2 = new global::System.Data.DataColumn("HasFert2", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert2);
                    this.columnHasFert2Quantity = new global::System.Data.DataColumn("HasFert2Quantity", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert2Quantity);
                    this.columnHasFert1 = new global::System.Data.DataColumn("HasFert1", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert1);
                    this.columnHasFert1Quantity = new global::System.Data.DataColumn("HasFert1Quantity", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert1Quantity);
                    this.columnEntityType = new global::System.Data.DataColumn("EntityType", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnEntityType);
                    this.columnItemDesc = new global::System.Data.DataColumn("ItemDesc", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnItemDesc);
                    this.columnItemCropType = new global::System.Data.DataColumn("ItemCropType", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnItemCropType);
                    this.columnDays = new global::System.Data.DataColumn("Days", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDays);
                    this.columnGroundArea = new global::System.Data.DataColumn("GroundArea", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnGroundArea);
                    this.columnFert1DepthAccumulator = new global::System.Data.DataColumn("Fert1DepthAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1DepthAccumulator);
                    this.columnFert1Depth = new global::System.Data.DataColumn("Fert1Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1Depth);
                    this.columnFert2DepthAccumulator = new global::System.Data.DataColumn("Fert2DepthAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2DepthAccumulator);
                    this.columnFert2Depth = new global::System.Data.DataColumn("Fert2Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2Depth);
                    this.columnFert3DepthAccumulator = new global::System.Data.DataColumn("Fert3DepthAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3DepthAccumulator);
                    this.columnFert3Depth = new global::System.Data.DataColumn("Fert3Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3Depth);
                    this.columnFert4DepthAccumulator = new global::System.Data.DataColumn("Fert4DepthAccumulator", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4DepthAccumulator);
                    this.columnFert4Depth = new global::System.Data.DataColumn("Fert4Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4Depth);
                    this.columnHasDepth = new global::System.Data.DataColumn("HasDepth", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasDepth);
                    this.columnHasFert1Depth = new global::System.Data.DataColumn("HasFert1Depth", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert1Depth);
                    this.columnHasFert2Depth = new global::System.Data.DataColumn("HasFert2Depth", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert2Depth);
                    this.columnHasFert3Depth = new global::System.Data.DataColumn("HasFert3Depth", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert3Depth);
                    this.columnHasFert4Depth = new global::System.Data.DataColumn("HasFert4Depth", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasFert4Depth);
                    this.columnDepth = new global::System.Data.DataColumn("Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDepth);
                    this.columnNominalFlow = new global::System.Data.DataColumn("NominalFlow", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnNominalFlow);
                    this.columnMainLine = new global::System.Data.DataColumn("MainLine", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnMainLine);
                    this.columnFieldUnit = new global::System.Data.DataColumn("FieldUnit", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFieldUnit);
                    this.columnCropType = new global::System.Data.DataColumn("CropType", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnCropType);
                    this.columnDomain = new global::System.Data.DataColumn("Domain", typeof(string), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDomain);
                    this.columnHasRealData = new global::System.Data.DataColumn("HasRealData", typeof(bool), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnHasRealData);
                    this.columnFertType2DepthAcc = new global::System.Data.DataColumn("FertType2DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType2DepthAcc);
                    this.columnFertType3DepthAcc = new global::System.Data.DataColumn("FertType3DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType3DepthAcc);
                    this.columnFertType4DepthAcc = new global::System.Data.DataColumn("FertType4DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType4DepthAcc);
                    this.columnFertType5DepthAcc = new global::System.Data.DataColumn("FertType5DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType5DepthAcc);
                    this.columnFertType6DepthAcc = new global::System.Data.DataColumn("FertType6DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType6DepthAcc);
                    this.columnFertType7DepthAcc = new global::System.Data.DataColumn("FertType7DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType7DepthAcc);
                    this.columnFertType8DepthAcc = new global::System.Data.DataColumn("FertType8DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType8DepthAcc);
                    this.columnFertType9DepthAcc = new global::System.Data.DataColumn("FertType9DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType9DepthAcc);
                    this.columnFertType10DepthAcc = new global::System.Data.DataColumn("FertType10DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType10DepthAcc);
                    this.columnFertType1DepthAcc = new global::System.Data.DataColumn("FertType1DepthAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType1DepthAcc);
                    this.columnFertType2Acc = new global::System.Data.DataColumn("FertType2Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType2Acc);
                    this.columnFertType3Acc = new global::System.Data.DataColumn("FertType3Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType3Acc);
                    this.columnFertType4Acc = new global::System.Data.DataColumn("FertType4Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType4Acc);
                    this.columnFertType5Acc = new global::System.Data.DataColumn("FertType5Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType5Acc);
                    this.columnFertType6Acc = new global::System.Data.DataColumn("FertType6Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType6Acc);
                    this.columnFertType7Acc = new global::System.Data.DataColumn("FertType7Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType7Acc);
                    this.columnFertType8Acc = new global::System.Data.DataColumn("FertType8Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType8Acc);
                    this.columnFertType9Acc = new global::System.Data.DataColumn("FertType9Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType9Acc);
                    this.columnFertType10Acc = new global::System.Data.DataColumn("FertType10Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType10Acc);
                    this.columnFertType1Acc = new global::System.Data.DataColumn("FertType1Acc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType1Acc);
                    this.columnFertType2Depth = new global::System.Data.DataColumn("FertType2Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType2Depth);
                    this.columnFertType3Depth = new global::System.Data.DataColumn("FertType3Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType3Depth);
                    this.columnFertType4Depth = new global::System.Data.DataColumn("FertType4Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType4Depth);
                    this.columnFertType5Depth = new global::System.Data.DataColumn("FertType5Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType5Depth);
                    this.columnFertType6Depth = new global::System.Data.DataColumn("FertType6Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType6Depth);
                    this.columnFertType7Depth = new global::System.Data.DataColumn("FertType7Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType7Depth);
                    this.columnFertType8Depth = new global::System.Data.DataColumn("FertType8Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType8Depth);
                    this.columnFertType9Depth = new global::System.Data.DataColumn("FertType9Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType9Depth);
                    this.columnFertType10Depth = new global::System.Data.DataColumn("FertType10Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType10Depth);
                    this.columnFertType1Depth = new global::System.Data.DataColumn("FertType1Depth", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType1Depth);
                    this.columnFertType2 = new global::System.Data.DataColumn("FertType2", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType2);
                    this.columnFertType3 = new global::System.Data.DataColumn("FertType3", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType3);
                    this.columnFertType4 = new global::System.Data.DataColumn("FertType4", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType4);
                    this.columnFertType5 = new global::System.Data.DataColumn("FertType5", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType5);
                    this.columnFertType6 = new global::System.Data.DataColumn("FertType6", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType6);
                    this.columnFertType7 = new global::System.Data.DataColumn("FertType7", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType7);
                    this.columnFertType8 = new global::System.Data.DataColumn("FertType8", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType8);
                    this.columnFertType9 = new global::System.Data.DataColumn("FertType9", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType9);
                    this.columnFertType10 = new global::System.Data.DataColumn("FertType10", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType10);
                    this.columnFertType1 = new global::System.Data.DataColumn("FertType1", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFertType1);
                    this.columnKAcc = new global::System.Data.DataColumn("KAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnKAcc);
                    this.columnPAcc = new global::System.Data.DataColumn("PAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnPAcc);
                    this.columnNAcc = new global::System.Data.DataColumn("NAcc", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnNAcc);
                    this.columnK = new global::System.Data.DataColumn("K", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnK);
                    this.columnP = new global::System.Data.DataColumn("P", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnP);
                    this.columnN = new global::System.Data.DataColumn("N", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnN);
                    this.columnValveIndex = new global::System.Data.DataColumn("ValveIndex", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnValveIndex);
                    this.columnQuantityPrice = new global::System.Data.DataColumn("QuantityPrice", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnQuantityPrice);
                    this.columnFert4TypeCode = new global::System.Data.DataColumn("Fert4TypeCode", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert4TypeCode);
                    this.columnFert1TypeCode = new global::System.Data.DataColumn("Fert1TypeCode", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert1TypeCode);
                    this.columnFert2TypeCode = new global::System.Data.DataColumn("Fert2TypeCode", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert2TypeCode);
                    this.columnFert3TypeCode = new global::System.Data.DataColumn("Fert3TypeCode", typeof(int), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnFert3TypeCode);
                    this.columnDepthUnitFactor = new global::System.Data.DataColumn("DepthUnitFactor", typeof(double), null, global::System.Data.MappingType.Element);
                    base.Columns.Add(this.columnDepthUnitFactor);
                    this.Constraints.Add(new global::System.Data.UniqueConstraint("Constraint1", new global::System.Data.DataColumn[] {
                                    this.columnEntityType,
                                    this.columnTime,
                                    this.columnValveId}, true));
                    this.columnValveId.AllowDBNull = false;
                    this.columnTime.AllowDBNull = false;
                    this.columnDepthAccumulator.Caption = "QuantityAccumulator";
                    this.columnFert3Duration.Caption = "Fert2Duration";
                    this.columnFert4QuantityAccumulator.Caption = "Fert3QuantityAccumulator";
                    this.columnFert4Quantity.Caption = "Fert3Quantity";
                    this.columnFert4DurationAccumulator.Caption = "Fert3DurationAccumulator";
                    this.columnFert4Duration.Caption = "Fert3Duration";
                    this.columnValveName.ReadOnly = true;
                    this.columnHasQuantity.ReadOnly = true;
                    this.columnHasFert4.ReadOnly = true;
                    this.columnHasFert4.Caption = "HasFert1";
                    this.columnHasFert4Quantity.ReadOnly = true;
                    this.columnHasFert4Quantity.Caption = "HasFert1Quantity";
                    this.columnHasFert3.ReadOnly = true;
                    this.columnHasFert3.Caption = "HasFert1";
                    this.columnHasFert3Quantity.ReadOnly = true;
                    this.columnHasFert3Quantity.Caption = "HasFert1Quantity";
                    this.columnHasFert2.ReadOnly = true;
                    this.columnHasFert2.Caption = "HasFert1";
                    this.columnHasFert2Quantity.ReadOnly = true;
                    this.columnHasFert2Quantity.Caption = "HasFert1Quantity";
                    this.columnHasFert1.ReadOnly = true;
                    this.columnHasFert1Quantity.ReadOnly = true;
                    this.columnEntityType.AllowDBNull = false;
                    this.columnItemDesc.ReadOnly = true;
                    this.columnItemCropType.ReadOnly = true;
                    this.columnGroundArea.ReadOnly = true;
                    this.columnFert1DepthAccumulator.Caption = "Fert1QuantityAccumulator";
                    this.columnFert1Depth.Caption = "Fert1Quantity";
                    this.columnFert2DepthAccumulator.Caption = "Fert1QuantityAccumulator";
                    this.columnFert2Depth.Caption = "Fert1Quantity";
                    this.columnFert3DepthAccumulator.Caption = "Fert1QuantityAccumulator";
                    this.columnFert3Depth.Caption = "Fert1Quantity";
                    this.columnFert4DepthAccumulator.Caption = "Fert1QuantityAccumulator";
                    this.columnFert4Depth.Caption = "Fert1Quantity";
                    this.columnHasDepth.ReadOnly = true;
                    this.columnHasDepth.Caption = "HasQuantity";
                    this.columnHasFert1Depth.ReadOnly = true;
                    this.columnHasFert1Depth.Caption = "HasFert1Quantity";
                    this.columnHasFert2Depth.ReadOnly = true;
                    this.columnHasFert2Depth.Caption = "HasFert1Quantity";
                    this.columnHasFert3Depth.ReadOnly = true;
                    this.columnHasFert3Depth.Caption = "HasFert1Quantity";
                    this.columnHasFert4Depth.ReadOnly = true;
                    this.columnHasFert4Depth.Caption = "HasFert1Quantity";
                    this.columnNominalFlow.ReadOnly = true;
                    this.columnMainLine.ReadOnly = true;
                    this.columnFieldUnit.ReadOnly = true;
                    this.columnCropType.ReadOnly = true;
                    this.columnDomain.ReadOnly = true;
                    this.columnFertType2DepthAcc.Caption = "FertType1";
                    this.columnFertType3DepthAcc.Caption = "FertType1";
                    this.columnFertType4DepthAcc.Caption = "FertType1";
                    this.columnFertType5DepthAcc.Caption = "FertType1";
                    this.columnFertType6DepthAcc.Caption = "FertType1";
                    this.columnFertType7DepthAcc.Caption = "FertType1";
                    this.columnFertType8DepthAcc.Caption = "FertType1";
                    this.columnFertType9DepthAcc.Caption = "FertType1";
                    this.columnFertType10DepthAcc.Caption = "FertType1";
                    this.columnFertType1DepthAcc.Caption = "FertType1";
                    this.columnFertType2Acc.Caption = "FertType1";
                    this.columnFertType3Acc.Caption = "FertType1";
                    this.columnFertType4Acc.Caption = "FertType1";
                    this.columnFertType5Acc.Caption = "FertType1";
                    this.columnFertType6Acc.Caption = "FertType1";
                    this.columnFertType7Acc.Caption = "FertType1";
                    this.columnFertType8Acc.Caption = "FertType1";
                    this.columnFertType9Acc.Caption = "FertType1";
                    this.columnFertType10Acc.Caption = "FertType1";
                    this.columnFertType1Acc.Caption = "FertType1";
                    this.columnFertType2Depth.Caption = "FertType1";
                    this.columnFertType3Depth.Caption = "FertType1";
                    this.columnFertType4Depth.Caption = "FertType1";
                    this.columnFertType5Depth.Caption = "FertType1";
                    this.columnFertType6Depth.Caption = "FertType1";
                    this.columnFertType7Depth.Caption = "FertType1";
                    this.columnFertType8Depth.Caption = "FertType1";
                    this.columnFertType9Depth.Caption = "FertType1";
                    this.columnFertType10Depth.Caption = "FertType1";
                    this.columnFertType1Depth.Caption = "FertType1";
                    this.columnFertType2.Caption = "FertType1";
                    this.columnFertType3.Caption = "FertType1";
                    this.columnFertType4.Caption = "FertType1";
                    this.columnFertType5.Caption = "FertType1";
                    this.columnFertType6.Caption = "FertType1";
                    this.columnFertType7.Caption = "FertType1";
                    this.columnFertType8.Caption = "FertType1";
                    this.columnFertType9.Caption = "FertType1";
                    this.columnFertType10.Caption = "FertType1";
                    this.columnKAcc.Caption = "N";
                    this.columnPAcc.Caption = "N";
                    this.columnNAcc.Caption = "N";
                    this.columnK.Caption = "N";
                    this.columnP.Caption = "N";
                    this.columnValveIndex.ReadOnly = true;
                    this.columnFert4TypeCode.Caption = "Fert1TypeCode";
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                public AccDataRow NewAccDataRow() {
                    return ((AccDataRow)(this.NewRow()));
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                    return new AccDataRow(builder);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                protected override global::System.Type GetRowType() {
                    return typeof(AccDataRow);
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                private void InitExpressions() {
                    this.ValveNameColumn.Expression = "Parent(Valve_AccData).Name";
                    this.HasQuantityColumn.Expression = "Parent(Valve_AccData).HasQuantity";
                    this.HasFert4Column.Expression = "Parent(Valve_AccData).HasFert4";
                    this.HasFert4QuantityColumn.Expression = "Parent(Valve_AccData).HasFert4Quantity";
                    this.HasFert3Column.Expression = "Parent(Valve_AccData).HasFert3";
                    this.HasFert3QuantityColumn.Expression = "Parent(Valve_AccData).HasFert3Quantity";
                    this.HasFert2Column.Expression = "Parent(Valve_AccData).HasFert2";
                    this.HasFert2QuantityColumn.Expression = "Parent(Valve_AccData).HasFert2Quantity";
                    this.HasFert1Column.Expression = "Parent(Valve_AccData).HasFert1";
                    this.HasFert1QuantityColumn.Expression = "Parent(Valve_AccData).HasFert1Quantity";
                    this.ItemDescColumn.Expression = "Parent(Valve_AccData).Description";
                    this.ItemCropTypeColumn.Expression = "Parent(Valve_AccData).CropType";
                    this.GroundAreaColumn.Expression = "Parent(Valve_AccData).GroundArea";
                    this.HasDepthColumn.Expression = "Parent(Valve_AccData).HasDepth";
                    this.HasFert1DepthColumn.Expression = "Parent(Valve_AccData).HasFert1Depth";
                    this.HasFert2DepthColumn.Expression = "Parent(Valve_AccData).HasFert2Depth";
                    this.HasFert3DepthColumn.Expression = "Parent(Valve_AccData).HasFert3Depth";
                    this.HasFert4DepthColumn.Expression = "Parent(Valve_AccData).HasFert4Depth";
                    this.NominalFlowColumn.Expression = "Parent(Valve_AccData).NominalFlow";
                    this.MainLineColumn.Expression = "Parent(Valve_AccData).MainLine";
                    this.FieldUnitColumn.Expression = "Parent(Valve_AccData).FieldUnit";
                    this.CropTypeColumn.Expression = "Parent(Valve_AccData).CropType";
                    this.DomainColumn.Expression = "Parent(Valve_AccData).Domain";
                    this.ValveIndexColumn.Expression = "Parent(Valve_AccData).Index";
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                protected override void OnRowChanged(global::System.Data.DataRowChangeEventArgs e) {
                    base.OnRowChanged(e);
                    if ((this.AccDataRowChanged != null)) {
                        this.AccDataRowChanged(this, new AccDataRowChangeEvent(((AccDataRow)(e.Row)), e.Action));
                    }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                protected override void OnRowChanging(global::System.Data.DataRowChangeEventArgs e) {
                    base.OnRowChanging(e);
                    if ((this.AccDataRowChanging != null)) {
                        this.AccDataRowChanging(this, new AccDataRowChangeEvent(((AccDataRow)(e.Row)), e.Action));
                    }
                }

                [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
                [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "16.0.0.0")]
                protected override void OnRowDeleted(global::System.Data.DataRowChangeEventArgs e) {
                    base.OnRowDeleted(e);
                    if ((this.AccDataRowDeleted != null)) {
                        this.AccDataRowDeleted(this, new AccDataRowChangeEvent(((AccDataRow)(e.Row)), e.Action));
                    }
                }
            }
        }
}

#pragma warning restore 1591
