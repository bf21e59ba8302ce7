/*
 * Numeric codes for every kind of entity the application works with, from I/O points and field
 * units to users, reports, charts and water-distribution records. ILookupData.OwnerType holds one
 * of these codes. Each kind is defined by its number, not by where it sits in the list. Codes come
 * in ranges with gaps, so any int cast to this type depends on these exact values.
 */
namespace SYTAREX.Application
{
    /// <summary>
    /// Entity types handled by the control center
    /// </summary>
    public enum IccEntityType
    {
        /// <summary>
        /// None is 0, so it is default(IccEntityType) and the value of any OwnerType that was never
        /// set.
        /// </summary>
        None = 0,
        DigitalInput = 1,
        DigitalOutput = 2,
        AnalogInput = 3,
        AnalogOutput = 4,
        MeterDI = 5,
        SensorDI = 6,
        VirtualMeter = 7,
        VirtualAI = 8,
        DummyFlag = 9,
        ExternalFlag = 10,
        LogicFlag = 11,
        VirtualMeterInOut = 12,
        VirtualAIInOut = 13,
        DataLogger = 14,
        /// <summary>
        /// Values 15 and 16 belong to no member, so the codes jump from 14 to 17. A cast such as
        /// (IccEntityType)15 still compiles, but Enum.IsDefined returns false for it.
        /// </summary>
        SrcDecAdapter = 17,
        SrcDec = 18,
        SCComm = 19,
        Scorpio = 20,
        PiccoloXR = 21,
        IRRInetMSlave = 22,
        Impact = 23,
        PIU = 24,
        IRRInetMSlaveMdlc = 25,
        FertFarm = 26,
        FilterProgram = 27,
        FilterProgramValve = 28,
        MainLine = 29,
        FertPump = 30,
        PiccoloXRSecondary = 31,
        LogicFlagExpression = 32,
        LogicFlagVariable = 33,
        /// <summary>
        /// Scorpio-family remote modules (kept apart from Scorpio), the RTU and feed-forward
        /// event elements, and the measuring-device history key.
        /// </summary>
        REMOTEC = 34,
        REMOTES = 35,
        RTU = 36,
        FeedForward = 37,
        MeasuringDevice = 38,
        LocalModule = 40,
        UserTable = 41,
        FieldUnit = 50,
        FieldUnitType = 51,
        CommProfile = 100,
        ParameterProfile = 101,
        SampleProgram = 102,
        SampleProfile = 103,
        FertType = 110,
        FertTank = 111,
        SolenoidType = 125,
        MeterDataLogger = 150,
        SensorDataLogger = 151,
        AnalogInputDataLogger = 152,
        VirtualMeterDataLogger = 153,
        VirtualAIDataLogger = 154,
        MeterDigitalInput = 160,
        SensorDigitalInput = 161,
        VirtualMeterMeter = 162,
        MeterAnalogInput = 163,
        IrrigationGroup = 170,
        IrrigationProgram = 171,
        IrrigationProgramOutputs = 172,
        IrrigationProgramFertPumps = 173,
        CropType = 180,
        OperationalDomain = 181,
        WeatherStation = 182,
        NetProtect = 183,
        UserBalanceFactor = 184,
        CalcValueDigital = 185,
        CalcValueAnalog = 186,
        ScheduledTask = 187,
        FieldUnitSummary = 190,
        DomainSummary = 191,
        UserSummary = 192,
        User = 200,
        Role = 201,
        UserRoleDomain = 202,
        Domain = 203,
        DomainItem = 204,
        Region = 205,
        SubSystemSummary = 206,
        EventType = 210,
        EventGroup = 211,
        EventLog = 212,
        /// <summary>
        /// The alarms view of the client's fixed views.
        /// </summary>
        Alarms = 213,
        /// <summary>
        /// The starting-point view of the client's fixed views.
        /// </summary>
        MustStartingPoint = 214,
        /// <summary>
        /// The filter sites view of the client's fixed views.
        /// </summary>
        FilterSite = 217,
        /// <summary>
        /// FilterSite (217) is written before these members, but sorting by value places it after
        /// Condition (216) and before UserView (218).
        /// </summary>
        ConditionGroup = 215,
        Condition = 216,
        UserView = 218,
        ReportDefinition = 220,
        EmailMessage = 222,
        SMSMessage = 223,
        Map = 225,
        FlowSource = 226,
        ExpFlowArea = 227,
        ExpFlowGroup = 228,
        PredefinedChart = 230,
        /// <summary>
        /// The Chart_ kinds form one unbroken run of codes, 231 through 248.
        /// </summary>
        Chart_DI = 231,
        Chart_DO = 232,
        Chart_AI = 233,
        Chart_AO = 234,
        Chart_Meter = 235,
        Chart_Sensor = 236,
        Chart_VirtualMeter = 237,
        Chart_VirtualAI = 238,
        Chart_IntFlag = 239,
        Chart_ExtFlag = 240,
        Chart_LogicFlag = 241,
        Chart_CVD = 242,
        Chart_CVA = 243,
        Chart_DO_Acc = 244,
        Chart_Meter_Acc = 245,
        Chart_IrrigationProgram_MeterDI_Flow = 246,
        Chart_IrrigationProgram_Alarms = 247,
        Chart_VirtualMeter_Acc = 248,
        License = 254,
        /// <summary>
        /// WDWaterSource and WDDistNode share 110 and 111 with FertType and FertTank, so each pair
        /// compares equal. A switch cannot list both names of a pair, and Enum.ToString on 110 or
        /// 111 may return either name.
        /// </summary>
        WDWaterSource = 110,
        WDDistNode = 111,
        WDConsumerPoint = 112,
        WDWaterAssoc = 113,
        WDWaterAssocWaterType = 114,
        WDWaterAssocUser = 115,
        WDWaterType = 116,
        WDWaterTypePrice = 117,
        WDQuota = 118,
        WDTicket = 119,
        WDTicketNote = 120,
        WDRequest = 121,
        WDWaterAssocTechnician = 122,
        /// <summary>
        /// All is 255, the highest code, and every member lies between 0 and 255.
        /// </summary>
        All = 255
    }
}
