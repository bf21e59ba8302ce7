#pragma warning disable 1591

namespace SYTAREX.External.WS.uManage.uManageService {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="uManageService.IPublicService")]
    public interface IPublicService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetLocations", ReplyAction="http://tempuri.org/IPublicService/GetLocationsResponse")]
        BasicListResponse GetLocations();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetLocations", ReplyAction="http://tempuri.org/IPublicService/GetLocationsResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetLocationsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetBlocks", ReplyAction="http://tempuri.org/IPublicService/GetBlocksResponse")]
        BasicListResponse GetBlocks(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetBlocks", ReplyAction="http://tempuri.org/IPublicService/GetBlocksResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetBlocksAsync(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataGroups", ReplyAction="http://tempuri.org/IPublicService/GetDataGroupsResponse")]
        BasicListResponse GetDataGroups(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataGroups", ReplyAction="http://tempuri.org/IPublicService/GetDataGroupsResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetDataGroupsAsync(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataUnits", ReplyAction="http://tempuri.org/IPublicService/GetDataUnitsResponse")]
        BasicListResponse GetDataUnits(string pDataGroupKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataUnits", ReplyAction="http://tempuri.org/IPublicService/GetDataUnitsResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetDataUnitsAsync(string pDataGroupKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/UploadDataSeries", ReplyAction="http://tempuri.org/IPublicService/UploadDataSeriesResponse")]
        UploadSeriesResponse UploadDataSeries(string pUnitKey, DataSeriesValue[] pDataSeries);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/UploadDataSeries", ReplyAction="http://tempuri.org/IPublicService/UploadDataSeriesResponse")]
        System.Threading.Tasks.Task<UploadSeriesResponse> UploadDataSeriesAsync(string pUnitKey, DataSeriesValue[] pDataSeries);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetBlockDetails", ReplyAction="http://tempuri.org/IPublicService/GetBlockDetailsResponse")]
        BlockDetailsResponse GetBlockDetails(string pBlockKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetBlockDetails", ReplyAction="http://tempuri.org/IPublicService/GetBlockDetailsResponse")]
        System.Threading.Tasks.Task<BlockDetailsResponse> GetBlockDetailsAsync(string pBlockKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetLocationDetails", ReplyAction="http://tempuri.org/IPublicService/GetLocationDetailsResponse")]
        LocationDetailsResponse GetLocationDetails(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetLocationDetails", ReplyAction="http://tempuri.org/IPublicService/GetLocationDetailsResponse")]
        System.Threading.Tasks.Task<LocationDetailsResponse> GetLocationDetailsAsync(string pLocationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataGroupDetails", ReplyAction="http://tempuri.org/IPublicService/GetDataGroupDetailsResponse")]
        DataGroupDetailsResponse GetDataGroupDetails(string pDataGroupKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataGroupDetails", ReplyAction="http://tempuri.org/IPublicService/GetDataGroupDetailsResponse")]
        System.Threading.Tasks.Task<DataGroupDetailsResponse> GetDataGroupDetailsAsync(string pDataGroupKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataUnitDetails", ReplyAction="http://tempuri.org/IPublicService/GetDataUnitDetailsResponse")]
        DataUnitDetailsResponse GetDataUnitDetails(string pDataUnitKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetDataUnitDetails", ReplyAction="http://tempuri.org/IPublicService/GetDataUnitDetailsResponse")]
        System.Threading.Tasks.Task<DataUnitDetailsResponse> GetDataUnitDetailsAsync(string pDataUnitKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetTimeSeriesData", ReplyAction="http://tempuri.org/IPublicService/GetTimeSeriesDataResponse")]
        TimeSeriesDataResponse GetTimeSeriesData(string pSeriesObject, System.DateTime pStartDate, System.DateTime pEndDate, string pSeriesKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetTimeSeriesData", ReplyAction="http://tempuri.org/IPublicService/GetTimeSeriesDataResponse")]
        System.Threading.Tasks.Task<TimeSeriesDataResponse> GetTimeSeriesDataAsync(string pSeriesObject, System.DateTime pStartDate, System.DateTime pEndDate, string pSeriesKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetIrrigationEventsData", ReplyAction="http://tempuri.org/IPublicService/GetIrrigationEventsDataResponse")]
        IrrigationEventsDataResponse GetIrrigationEventsData(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetIrrigationEventsData", ReplyAction="http://tempuri.org/IPublicService/GetIrrigationEventsDataResponse")]
        System.Threading.Tasks.Task<IrrigationEventsDataResponse> GetIrrigationEventsDataAsync(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetRainEventsData", ReplyAction="http://tempuri.org/IPublicService/GetRainEventsDataResponse")]
        RainEventsDataResponse GetRainEventsData(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetRainEventsData", ReplyAction="http://tempuri.org/IPublicService/GetRainEventsDataResponse")]
        System.Threading.Tasks.Task<RainEventsDataResponse> GetRainEventsDataAsync(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnits", ReplyAction="http://tempuri.org/IPublicService/GetUnitsResponse")]
        UnitsResponse GetUnits();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnits", ReplyAction="http://tempuri.org/IPublicService/GetUnitsResponse")]
        System.Threading.Tasks.Task<UnitsResponse> GetUnitsAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnitRoles", ReplyAction="http://tempuri.org/IPublicService/GetUnitRolesResponse")]
        BasicListResponse GetUnitRoles();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnitRoles", ReplyAction="http://tempuri.org/IPublicService/GetUnitRolesResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetUnitRolesAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnitDimensions", ReplyAction="http://tempuri.org/IPublicService/GetUnitDimensionsResponse")]
        BasicListResponse GetUnitDimensions();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPublicService/GetUnitDimensions", ReplyAction="http://tempuri.org/IPublicService/GetUnitDimensionsResponse")]
        System.Threading.Tasks.Task<BasicListResponse> GetUnitDimensionsAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="IrrigationEventStartReason", Namespace="http://schemas.datacontract.org/2004/07/CMT.BusinessLogic.BaseClasses")]
    public enum IrrigationEventStartReason : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UncompletedProgram = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManualValve = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ManualProgram = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DryContact = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RadiationSum = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaterMeter = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MinimumTime = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaximumTime = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VPDSum = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnalogSensor = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ObservedState = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Future = 12,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseStatus", Namespace="http://schemas.datacontract.org/2004/07/uManage.Services.PublicServices")]
    public enum ResponseStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ok = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Failed = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ResponseStatusError", Namespace="http://schemas.datacontract.org/2004/07/uManage.Services.PublicServices")]
    public enum ResponseStatusError : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnauthorizedAccess = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoUnitExists = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedToCommunicate = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UnknownError = 3,
    }
}

#pragma warning restore 1591
