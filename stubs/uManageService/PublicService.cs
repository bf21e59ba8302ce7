// Stand-in for the vendor's uManage public service (a WCF basic-HTTP service on the vendor's
// server, not here). It hosts the operations the uManage plug-in (027) calls, as synchronous
// operations with the same names, actions and data contracts on the wire (Mono's WCF never
// completes a Task-based operation), answering from a site file: locations, their data groups, the
// groups' data units and each unit's series of dated values. A unit without values answers
// GetTimeSeriesData with Status Failed. Each series request is written to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace uManageService
{
    internal static class Namespaces
    {
        public const string PublicServices = "http://schemas.datacontract.org/2004/07/uManage.Services.PublicServices";
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public enum ResponseStatus
    {
        [EnumMember] Ok = 0,
        [EnumMember] Failed = 1,
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public class KeyStringValueString
    {
        [DataMember] public string Key { get; set; }
        [DataMember] public string Text { get; set; }
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public class BasicListResponse
    {
        [DataMember] public KeyStringValueString[] List { get; set; }
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public class DataValue
    {
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public double Value { get; set; }
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public class TimeSeries
    {
        [DataMember] public DataValue[] Data { get; set; }
    }

    [DataContract(Namespace = Namespaces.PublicServices)]
    public class TimeSeriesDataResponse
    {
        [DataMember] public ResponseStatus Status { get; set; }
        [DataMember] public TimeSeries[] DataValues { get; set; }
    }

    [ServiceContract(Name = "IPublicService", Namespace = "http://tempuri.org/")]
    public interface IPublicService
    {
        [OperationContract(Action = "http://tempuri.org/IPublicService/GetLocations", ReplyAction = "http://tempuri.org/IPublicService/GetLocationsResponse")]
        BasicListResponse GetLocations();

        [OperationContract(Action = "http://tempuri.org/IPublicService/GetDataGroups", ReplyAction = "http://tempuri.org/IPublicService/GetDataGroupsResponse")]
        BasicListResponse GetDataGroups(string pLocationKey);

        [OperationContract(Action = "http://tempuri.org/IPublicService/GetDataUnits", ReplyAction = "http://tempuri.org/IPublicService/GetDataUnitsResponse")]
        BasicListResponse GetDataUnits(string pDataGroupKey);

        [OperationContract(Action = "http://tempuri.org/IPublicService/GetTimeSeriesData", ReplyAction = "http://tempuri.org/IPublicService/GetTimeSeriesDataResponse")]
        TimeSeriesDataResponse GetTimeSeriesData(string pSeriesObject, DateTime pStartDate, DateTime pEndDate, string pSeriesKey);
    }

    /// <summary>The site file: { "locations": [ { "key", "text", "groups": [ { "key", "text", "units": [ { "key", "text", "values": [ { "date", "value" } ] } ] } ] } ] }.</summary>
    public class Site
    {
        public List<Node> locations { get; set; } = new List<Node>();
    }

    public class Node
    {
        public string key { get; set; }
        public string text { get; set; }
        public List<Node> groups { get; set; }
        public List<Node> units { get; set; }
        public List<DataValue> values { get; set; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, AddressFilterMode = AddressFilterMode.Any)]
    public class PublicService : IPublicService
    {
        private readonly Site site;

        public PublicService(Site site)
        {
            this.site = site;
        }

        public BasicListResponse GetLocations() => List(site.locations);

        public BasicListResponse GetDataGroups(string pLocationKey) => List(site.locations.FirstOrDefault(l => l.key == pLocationKey)?.groups);

        public BasicListResponse GetDataUnits(string pDataGroupKey) => List(Groups().FirstOrDefault(g => g.key == pDataGroupKey)?.units);

        /// <summary>The unit's values from start to end, in time order.</summary>
        public TimeSeriesDataResponse GetTimeSeriesData(string pSeriesObject, DateTime pStartDate, DateTime pEndDate, string pSeriesKey)
        {
            Console.WriteLine($"GetTimeSeriesData {pSeriesObject} {pStartDate:s} {pEndDate:s}");
            Node unit = Groups().SelectMany(g => g.units ?? new List<Node>()).FirstOrDefault(u => u.key == pSeriesObject);
            if (unit?.values == null)
                return new TimeSeriesDataResponse { Status = ResponseStatus.Failed };

            DataValue[] values = unit.values.Where(v => v.Date.Ticks >= pStartDate.Ticks && v.Date.Ticks <= pEndDate.Ticks).OrderBy(v => v.Date).ToArray();
            return new TimeSeriesDataResponse { Status = ResponseStatus.Ok, DataValues = new[] { new TimeSeries { Data = values } } };
        }

        private IEnumerable<Node> Groups() => site.locations.SelectMany(l => l.groups ?? new List<Node>());

        private static BasicListResponse List(List<Node> nodes) =>
            new BasicListResponse { List = nodes?.Select(n => new KeyStringValueString { Key = n.key, Text = n.text }).ToArray() };
    }
}
