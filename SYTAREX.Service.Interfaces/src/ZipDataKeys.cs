namespace SYTAREX.Service.Interfaces
{
    /// <summary>
    /// Keys of FertPumpResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum FertPumpResponseFields
    {
        FertPumps,
        LookupDataList,
        ValidationList,
        FieldList,
        GroupsHeaders,
        SearchStrings,
        FieldUnits_InUploadDownload,
        FertFarmsLookup,
        FertTanks_Lookup,
        FertTypes_Lookup,
        AO_Lookup,
        DO_Lookup,
        Meter_Lookup,
    }

    /// <summary>
    /// Keys of FieldUnitResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum FieldUnitDataType
    {
        FieldUnits,
        LookupDataList,
        ValidationList,
        GroupsHeaders,
        SearchStrings,
        FieldUnitsInUploadDownload,
        ViewLookupDataList,
        Links,
        CommProfileLookup,
        OperationalDomainLookup,
        ParamsProfileLookup,
        SampleProfileLookup,
        DigitalOutputLookup,
        ImpactLookup,
        LocalModuleLookup,
        PiccoloLookup,
        PIULookup,
        SCCommLookup,
        ScorpioLookup,
        SlaveLookup,
        SrcDecAdapterLookup,
        SrcDecLookup,
        UserTableLookup,
    }

    /// <summary>
    /// Keys of WDDistNodeResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum ListTypes
    {
        WDDistNodes,
        WDLookupData,
        ValidationList,
        FieldList,
        SearchStrings,
        LookupList1,
        LookupList2,
        LookupList3,
        LookupList6,
    }

    /// <summary>
    /// Keys of SrcDecResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum ZipDataKey
    {
        SrcDecs,
        LookupDataList,
        ValidationList,
        FieldList,
        GroupsHeaders,
        SearchStrings,
        FieldUnits_InUploadDownload,
        FieldUnits_Lookup,
        IOLookupDataList,
        Adapter_Lookup,
        AI_Lookup,
        AO_Lookup,
        DI_Lookup,
        DO_Lookup,
        Meter_Lookup,
        Sensor_Lookup,
    }

    /// <summary>
    /// Keys of IRRInetMSlaveResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum IRRInetMSlaveResponseList
    {
        Slaves,
        LookupDataList,
        ValidationList,
        FieldList,
        GroupsHeaders,
        SearchStrings,
        FieldUnits_InUploadDownload,
        FieldUnitsLookup,
        IOLookup,
        RoutersLookup,
        AnalogInputLookup,
        AnalogOutputLookup,
        DigitalInputLookup,
        DigitalOutputLookup,
        MeterLookup,
        SensorLookup,
    }

    /// <summary>
    /// Keys of CommProfileResponse and WeatherStationResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum ZipDataType
    {
        commProfiles,
        commProfileLookupList,
        WeatherStations,
        LookupDataList,
        ValidationList,
        FieldList,
        GroupsHeaders,
        SearchStrings,
        UsersLookup,
        UsedByOperDomain,
        WeatherStationActualETs,
        WeatherStationForceETs,
        WeatherStationUsedETs,
    }

    /// <summary>
    /// Keys of SrcDecAdapterResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum DataIds
    {
        SrcDecAdapters_ID,
        LookupData_ID,
        ValidationList_ID,
        FieldList_ID,
        GroupHeaders_ID,
        SearchStrings_ID,
        FieldUnits_InUploadDownload_ID,
        FieldUnits_Lookup_ID,
        SrcDec_Lookup_ID,
        AI_ID,
        AO_ID,
        DI_ID,
        DO_ID,
        Meter_Lookup_ID,
        Sensor_Lookup_ID,
    }

    /// <summary>
    /// Keys of DIResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum DIPropertyKey
    {
        DIs,
        LookupDataList,
        ValidationList,
        FieldList,
        GroupsHeaders,
        SearchStrings,
        FieldUnits_InUploadDownload,
        IOChannelValidationList,
        ReportTableValidationList,
        Scorpios_Lookup,
        Piccolos_Lookup,
        IRRInetMSlaves_Lookup,
        LocalModules_Lookup,
        SrcDecs_Lookup,
    }

    /// <summary>
    /// Keys of FertFarmResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum ResponseUncompresed
    {
        FertFarms,
        LookupDataList,
        ValidationList,
        Field_List,
        GroupsHeaders,
        SearchStrings,
        FieldUnits_InUploadDownload,
        FertPumps,
        MainLines,
    }

    /// <summary>
    /// Keys of WDWaterAssocUserResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum WDWaterAssocUserResponseDataIds
    {
        WDWaterAssocs,
        LookupDataList,
        ValidationDataList,
        FieldList,
        SearchStrings,
        IdsList,
        IdsListById,
    }

    /// <summary>
    /// Keys of WDWaterAssocResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
    /// </summary>
    public enum WDWaterAssocResponseDataIds
    {
        WDWaterAssocs,
        LookupDataList,
        ValidationDataList,
        FieldList,
        SearchStrings,
        IdsList,
        IdsListById,
    }

    public static class Enums
    {
        /// <summary>
        /// Keys of PIUResponse.ZipData: each entry holds one of the reply's lists, serialized and zipped.
        /// </summary>
        public enum ListType
        {
            PIUs,
            LookupDataList,
            ValidaitonList,
            FieldList,
            GroupsHeaders,
            SearchStrings,
            FieldUnits_InUploadDownload,
            FieldUnits_Lookup,
            Piccolo_Lookup,
            AI_Lookup,
            AO_Lookup,
            DI_Lookup,
            DO_Lookup,
            Meter_Lookup,
            Sensor_Lookup,
        }
    }
}
