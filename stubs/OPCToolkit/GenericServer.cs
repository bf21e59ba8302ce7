// Stand-in for the OPC DA server toolkit's GenericServer (not served here): the base of a plug-in,
// through which the plug-in hands its items and their new values to the host. The host keeps them
// in one table per process; OPCToolkit.ServerHost reads that table and calls the plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

public abstract class GenericServer
{
    internal const int S_OK = 0;
    internal const int E_FAIL = unchecked((int)0x80004005);
    internal const int E_INVALIDARG = unchecked((int)0x80070057);

    /// <summary>
    /// Instance handle of the one server instance the host runs.
    /// </summary>
    internal const int InstanceHandle = 1;

    /// <summary>
    /// Names and descriptions of the standard properties, indexed by OPC_PROPERTIES_ID (index 0
    /// is unused).
    /// </summary>
    public static readonly string[] NameStandardProperties =
        { string.Empty, "DataType", "Value", "Quality", "Timestamp", "AccessRights", "ScanRate" };

    public static readonly string[] DescrStandardProperties =
        { string.Empty, "Item Canonical DataType", "Item Value", "Item Quality", "Item Timestamp", "Item Access Rights", "Server Scan Rate" };

    internal static readonly Dictionary<string, ServerItem> Items = new Dictionary<string, ServerItem>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Creates an item in the server's address space under the plug-in's handle. An item id or
    /// handle that is already there is refused with E_INVALIDARG.
    /// </summary>
    public static int AddItem(int appItemHandle, string itemId, int accessRights, object initValue, short quality, DateTime timestamp, int scanRate)
    {
        lock (Items)
        {
            if (string.IsNullOrEmpty(itemId) || Items.ContainsKey(itemId) || Items.Values.Any(i => i.Handle == appItemHandle))
            {
                return E_INVALIDARG;
            }

            Items.Add(itemId, new ServerItem
            {
                Handle = appItemHandle,
                ItemId = itemId,
                AccessRights = accessRights,
                Value = initValue,
                Quality = quality,
                Timestamp = timestamp,
                ScanRate = scanRate,
            });
            return S_OK;
        }
    }

    /// <summary>
    /// Gives the server a new value of an item the plug-in created; an unknown handle fails.
    /// </summary>
    public static int SetItemValue(int appItemHandle, object newValue, short quality, DateTime timestamp)
    {
        lock (Items)
        {
            ServerItem item = Items.Values.FirstOrDefault(i => i.Handle == appItemHandle);
            if (item == null)
            {
                return E_INVALIDARG;
            }

            item.Value = newValue;
            item.Quality = quality;
            item.Timestamp = timestamp;
            return S_OK;
        }
    }

    public static int GetServerInstanceInfo(int instanceHandle, out ServerInstanceInfo[] info)
    {
        if (instanceHandle != InstanceHandle)
        {
            info = new ServerInstanceInfo[0];
            return E_INVALIDARG;
        }

        info = new[] { new ServerInstanceInfo() };
        return S_OK;
    }
}

/// <summary>
/// An item as the server holds it; a copy of it is what a client reads.
/// </summary>
public class ServerItem
{
    public int Handle { get; internal set; }

    public string ItemId { get; internal set; }

    public int AccessRights { get; internal set; }

    public object Value { get; internal set; }

    public short Quality { get; internal set; }

    public DateTime Timestamp { get; internal set; }

    public int ScanRate { get; internal set; }

    internal ServerItem Copy()
    {
        return (ServerItem)MemberwiseClone();
    }
}
