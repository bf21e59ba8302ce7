namespace SYTAREX.Application
{
    /// <summary>
    /// Where an I/O channel is physically connected (the byte PhysicalConnectionType of the I/O
    /// entities). The parts of the program name the same connection differently, so several names
    /// share one value; All (99) is the "any connection" filter of the requests.
    /// </summary>
    public enum IOPhysicalConnectionType : byte
    {
        // Not configured.
        None = 0,
        _None = 0,
        NotConfigured = 0,
        Undefined = 0,

        // On the field unit itself.
        FieldUnit = 1,
        OwnPLC = 1,
        IRIS = 1,
        CTA_PHYSICAL_CONNECTION_STATION = 1,

        // Local I/O module of the field unit.
        Local = 2,
        LocalModule = 2,
        Direct = 2,
        IOPCT_LOCAL = 2,
        IrriMaxSP = 2,
        CTA_PHYSICAL_CONNECTION_LOCAL_IO = 2,

        // Scorpio remote unit.
        Scorpio = 3,
        Inside = 3,
        IOPCT_SCORPIO = 3,
        RemoteUnitScorpio = 3,
        Intracs = 3,
        ScorpioTCP_Slave = 3,
        Scorpio_MPLU = 3,
        CTA_PHYSICAL_CONNECTION_STANDALONE_SATELLITE = 3,

        // Impact remote unit.
        Impact = 4,
        IOPCT_IMPACT = 4,
        RTU = 4,
        ModbusTCP_Slave = 4,
        CTA_PHYSICAL_CONNECTION_SE_BOX = 4,

        // IRRInet-M slave.
        IRRInetMSlave = 5,
        IRRInetMslave = 5,
        IOPCT_IRRINETM_SLAVE = 5,
        IRRInetM = 5,
        ICS_Master = 5,

        // Piccolo.
        Piccolo = 6,
        IOPCT_PICCOLO = 6,
        PiccoloXR = 6,

        // Source decoder.
        SrcDec = 7,
        SRC = 7,
        Srcdec = 7,
        IOPCT_SRCDEC = 7,
        SourDec_Slave = 7,
        CTA_PHYSICAL_CONNECTION_SOURCE_DECODER = 7,

        // User table.
        UserTable = 8,
        Usertable = 8,
        IOPCT_USER_TBL = 8,

        Virtual = 9,

        Modbus = 10,

        // SC communication module.
        SCComm = 11,
        Ethernet = 11,

        // Kinds of connection that only single callers name.
        HADA = 12,
        HornbillET = 13,
        Normal = 14,
        Analogic = 15,
        CANOpenExtension = 16,
        Telemecanique = 17,
        FieldBusHart = 18,
        SpecialFunction = 19,
        DigitalLocalHART = 20,
        DigitalStatus = 21,
        Simulated = 22,
        Valve = 23,
        Rack = 24,
        RemoteFieldUnit = 25,
        RemoteTelemetryUnit = 26,
        MeshTelemetryUnit = 27,
        SBD = 28,
        Scorpio8000BIO_Input7000_Out8000 = 29,
        PiccoloOUTPUT9000 = 30,
        ICX200 = 31,
        VeederRoot = 32,

        // Any connection (request filter).
        All = 99,
        Nothing = 99,
        NA = 99,
        Unknown = 99,
        IccPCTUnknown = 99,
    }
}
