// Stand-in for the OPC DA interop assembly OpcRcw.Da (not served here): the codes the QuaveTo
// plug-in names, with their values from the OPC Data Access specification.
namespace OpcRcw.Da
{
    public enum OPCACCESSRIGHTS
    {
        OPC_READABLE = 1,
        OPC_WRITEABLE = 2,
    }

    public enum OPCQUALITY
    {
        OPC_QUALITY_GOOD = 0xC0,
    }

    public enum OPCPROPERTYID
    {
        OPC_PROPERTY_EU_UNITS = 100,
        OPC_PROPERTY_HIGH_EU = 102,
        OPC_PROPERTY_LOW_EU = 103,
    }
}
