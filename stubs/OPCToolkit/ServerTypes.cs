// Stand-in for the OPC DA server toolkit (not served here): the types the QuaveTo plug-in names
// without a namespace, as the toolkit hands them to a plug-in.
using System;

/// <summary>
/// The standard OPC item properties, by their OPC ids.
/// </summary>
public enum OPC_PROPERTIES_ID
{
    OPC_PROPERTY_DATATYPE = 1,
    OPC_PROPERTY_VALUE = 2,
    OPC_PROPERTY_QUALITY = 3,
    OPC_PROPERTY_TIMESTAMP = 4,
    OPC_PROPERTY_ACCESS_RIGHTS = 5,
    OPC_PROPERTY_SCAN_RATE = 6,
}

public static class HRESULTS
{
    /// <summary>
    /// Success codes are zero or positive (S_OK, S_FALSE); failures have the top bit set.
    /// </summary>
    public static bool Succeeded(int hresult)
    {
        return hresult >= 0;
    }
}

/// <summary>
/// One value a client writes, addressed by the plug-in's own item handle.
/// </summary>
public class DeviceItemValue
{
    public int Handle { get; set; }

    public object Value { get; set; }

    public bool QualitySpecified { get; set; }

    public short Quality { get; set; }

    public bool TimestampSpecified { get; set; }

    public DateTime Timestamp { get; set; }
}

/// <summary>
/// One node of a browse answer: a branch (Flags 1, has children) or an item (Flags 2).
/// </summary>
public class BrowseNodeInfo
{
    public int Flags { get; set; }

    public string ItemID { get; set; }

    public string Name { get; set; }
}

/// <summary>
/// What the host tells a plug-in about one of its server instances; the plug-in reads none of it.
/// </summary>
public class ServerInstanceInfo
{
}
