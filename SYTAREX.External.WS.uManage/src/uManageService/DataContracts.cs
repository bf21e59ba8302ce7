// The data contracts of the vendor's public service that the proxy (Reference.cs,
// Reference.ServiceContract.cs) names, written from their callers: only the members this plug-in
// reads are declared. A reply may carry more; DataContractSerializer skips what a contract does
// not declare.
namespace SYTAREX.External.WS.uManage.uManageService
{
    using System;
    using System.Runtime.Serialization;

    internal static class ContractNamespace
    {
        public const string PublicServices = "http://schemas.datacontract.org/2004/07/uManage.Services.PublicServices";
    }

    /// <summary>A key and its display text (a location, data group or data unit).</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class KeyStringValueString
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Text { get; set; }
    }

    /// <summary>Reply of the list operations (locations, blocks, data groups, data units, roles, dimensions).</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class BasicListResponse
    {
        [DataMember]
        public KeyStringValueString[] List { get; set; }
    }

    /// <summary>One sample of a series.</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class DataValue
    {
        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public double Value { get; set; }
    }

    /// <summary>The samples of one series.</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class TimeSeries
    {
        [DataMember]
        public DataValue[] Data { get; set; }
    }

    /// <summary>Reply of GetTimeSeriesData: a status and the series found for the object.</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class TimeSeriesDataResponse
    {
        [DataMember]
        public ResponseStatus Status { get; set; }

        [DataMember]
        public TimeSeries[] DataValues { get; set; }
    }

    /// <summary>A sample uploaded with UploadDataSeries (this plug-in uploads none).</summary>
    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class DataSeriesValue
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class UploadSeriesResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class BlockDetailsResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class LocationDetailsResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class DataGroupDetailsResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class DataUnitDetailsResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class IrrigationEventsDataResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class RainEventsDataResponse
    {
    }

    [DataContract(Namespace = ContractNamespace.PublicServices)]
    public class UnitsResponse
    {
    }
}
