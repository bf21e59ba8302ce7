namespace SYTAREX.Service.Interfaces.DataEntities
{
    /// <summary>
    /// Kind of a chart channel (the ItemType of the chart's lookup rows); the first four equal
    /// ChannelIOType.
    /// </summary>
    public enum ChannelTypes
    {
        DI = 0,
        DO = 1,
        AI = 2,
        AO = 3,
        MDI,
        SDI,
        VAI,
        VMDI,
        InternalFlag,
        ExternalFlag,
        LogicFlag,
        STRUCT_TYPE_CALCVALUE_A_SENSOR_ID,
        STRUCT_TYPE_CALCVALUE_D_SENSOR_ID,
        STRUCT_TYPE_IRRIGATION_PROGRAM,
        STRUCT_TYPE_FERT_TANK,
    }
}
