namespace SYTAREX.External.WS.uManage.uManageService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DataUnitRole", Namespace="http://schemas.datacontract.org/2004/07/CMT.BusinessLogic.DataObjects")]
    public enum DataUnitRole : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Undefined = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AirTemperature = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoilMoisture = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoilTemperature = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaterPressure = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Brightness = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DewPoint = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DryContact = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoilEC = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindDirection = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaterMeter = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SolarRadiation = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RainFallMeter = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DendroMeter = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Evapotranspiration = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FertilizerMeter = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LeafWetness = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RelativeHumidity = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindSpeed = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SoilPH = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaterTemperature = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SolarFluence = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VPD = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DegreeDay = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FlowMeter = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DrainMeter = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RadiantExposure = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EvapotranspirationSum = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RainFallDailyMeter = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindSpeedMax = 29,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PublicServiceClient : System.ServiceModel.ClientBase<IPublicService>, IPublicService {
        
        public PublicServiceClient() {
        }
        
        public PublicServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PublicServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PublicServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PublicServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public BasicListResponse GetLocations() {
            return base.Channel.GetLocations();
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetLocationsAsync() {
            return base.Channel.GetLocationsAsync();
        }
        
        public BasicListResponse GetBlocks(string pLocationKey) {
            return base.Channel.GetBlocks(pLocationKey);
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetBlocksAsync(string pLocationKey) {
            return base.Channel.GetBlocksAsync(pLocationKey);
        }
        
        public BasicListResponse GetDataGroups(string pLocationKey) {
            return base.Channel.GetDataGroups(pLocationKey);
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetDataGroupsAsync(string pLocationKey) {
            return base.Channel.GetDataGroupsAsync(pLocationKey);
        }
        
        public BasicListResponse GetDataUnits(string pDataGroupKey) {
            return base.Channel.GetDataUnits(pDataGroupKey);
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetDataUnitsAsync(string pDataGroupKey) {
            return base.Channel.GetDataUnitsAsync(pDataGroupKey);
        }
        
        public UploadSeriesResponse UploadDataSeries(string pUnitKey, DataSeriesValue[] pDataSeries) {
            return base.Channel.UploadDataSeries(pUnitKey, pDataSeries);
        }
        
        public System.Threading.Tasks.Task<UploadSeriesResponse> UploadDataSeriesAsync(string pUnitKey, DataSeriesValue[] pDataSeries) {
            return base.Channel.UploadDataSeriesAsync(pUnitKey, pDataSeries);
        }
        
        public BlockDetailsResponse GetBlockDetails(string pBlockKey) {
            return base.Channel.GetBlockDetails(pBlockKey);
        }
        
        public System.Threading.Tasks.Task<BlockDetailsResponse> GetBlockDetailsAsync(string pBlockKey) {
            return base.Channel.GetBlockDetailsAsync(pBlockKey);
        }
        
        public LocationDetailsResponse GetLocationDetails(string pLocationKey) {
            return base.Channel.GetLocationDetails(pLocationKey);
        }
        
        public System.Threading.Tasks.Task<LocationDetailsResponse> GetLocationDetailsAsync(string pLocationKey) {
            return base.Channel.GetLocationDetailsAsync(pLocationKey);
        }
        
        public DataGroupDetailsResponse GetDataGroupDetails(string pDataGroupKey) {
            return base.Channel.GetDataGroupDetails(pDataGroupKey);
        }
        
        public System.Threading.Tasks.Task<DataGroupDetailsResponse> GetDataGroupDetailsAsync(string pDataGroupKey) {
            return base.Channel.GetDataGroupDetailsAsync(pDataGroupKey);
        }
        
        public DataUnitDetailsResponse GetDataUnitDetails(string pDataUnitKey) {
            return base.Channel.GetDataUnitDetails(pDataUnitKey);
        }
        
        public System.Threading.Tasks.Task<DataUnitDetailsResponse> GetDataUnitDetailsAsync(string pDataUnitKey) {
            return base.Channel.GetDataUnitDetailsAsync(pDataUnitKey);
        }
        
        public TimeSeriesDataResponse GetTimeSeriesData(string pSeriesObject, System.DateTime pStartDate, System.DateTime pEndDate, string pSeriesKey) {
            return base.Channel.GetTimeSeriesData(pSeriesObject, pStartDate, pEndDate, pSeriesKey);
        }
        
        public System.Threading.Tasks.Task<TimeSeriesDataResponse> GetTimeSeriesDataAsync(string pSeriesObject, System.DateTime pStartDate, System.DateTime pEndDate, string pSeriesKey) {
            return base.Channel.GetTimeSeriesDataAsync(pSeriesObject, pStartDate, pEndDate, pSeriesKey);
        }
        
        public IrrigationEventsDataResponse GetIrrigationEventsData(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate) {
            return base.Channel.GetIrrigationEventsData(pObjectKey, pStartDate, pEndDate);
        }
        
        public System.Threading.Tasks.Task<IrrigationEventsDataResponse> GetIrrigationEventsDataAsync(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate) {
            return base.Channel.GetIrrigationEventsDataAsync(pObjectKey, pStartDate, pEndDate);
        }
        
        public RainEventsDataResponse GetRainEventsData(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate) {
            return base.Channel.GetRainEventsData(pObjectKey, pStartDate, pEndDate);
        }
        
        public System.Threading.Tasks.Task<RainEventsDataResponse> GetRainEventsDataAsync(string pObjectKey, System.DateTime pStartDate, System.DateTime pEndDate) {
            return base.Channel.GetRainEventsDataAsync(pObjectKey, pStartDate, pEndDate);
        }
        
        public UnitsResponse GetUnits() {
            return base.Channel.GetUnits();
        }
        
        public System.Threading.Tasks.Task<UnitsResponse> GetUnitsAsync() {
            return base.Channel.GetUnitsAsync();
        }
        
        public BasicListResponse GetUnitRoles() {
            return base.Channel.GetUnitRoles();
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetUnitRolesAsync() {
            return base.Channel.GetUnitRolesAsync();
        }
        
        public BasicListResponse GetUnitDimensions() {
            return base.Channel.GetUnitDimensions();
        }
        
        public System.Threading.Tasks.Task<BasicListResponse> GetUnitDimensionsAsync() {
            return base.Channel.GetUnitDimensionsAsync();
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DimensionType", Namespace="http://schemas.datacontract.org/2004/07/uManage.SystemUtils.Units")]
    public enum DimensionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Area = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AreaObj = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Temperature = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Length = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Diameter = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Electric = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Direction = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Number = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Radiation = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RadiantExposure = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flow = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Custom = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Tension = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Soil = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Speed = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pressure = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Volume = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Thickness = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WaterBalance = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        EC = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Humidity = 22,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wetness = 23,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Weight = 24,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Currency = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DegreeDay = 26,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProportionalVolume = 27,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AmountPerVolume = 28,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WeightPerVolume = 29,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProportionalAmount = 30,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Turbidity = 31,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Digital = 32,
    }
}
