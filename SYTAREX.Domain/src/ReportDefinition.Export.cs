namespace SYTAREX.Domain
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Where a scheduled report writes its file, and which data it exports: ParentDataSource's
    /// children are the exported sources (for the accumulation export, one per main line, by name),
    /// each with the items it exports.
    /// </summary>
    public partial class ReportDefinition
    {
        [DataMember]
        public string ExportPath { get; set; }

        [DataMember]
        public string ExportFileName { get; set; }

        [DataMember]
        public DataSource ParentDataSource { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class DataSource
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<DataItems> Items { get; set; } = new List<DataItems>();

        [DataMember]
        public List<DataSource> ChildrenDataSource { get; set; } = new List<DataSource>();
    }

    /// <summary>
    /// One exported value of a data source, named by NameItemData (e.g. WaterQuantity, FertTime1).
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class DataItems
    {
        [DataMember]
        public string NameItemData { get; set; }
    }
}
