/*
 * Declares the delegate signatures and enumerations shared between the plugin and the generic OPC
 * server host. The delegates cover adding and deleting items, querying item, refresh and server
 * information, pushing values and server state, and requesting shutdown. The enumerations define
 * codes for browsing, access rights, quality, server state, events and validation. These codes
 * cross the boundary as plain integers; AppPlugin casts BROWSEMODE, ValidateMode and the browse
 * enums to and from int, so every member's number must stay as declared.
 */
using System;

namespace QuaveTo
{
    /// <summary>
    /// Same parameter order as the AddItem call in AppPlugin.ValidateItems, which passes -1 as
    /// scanRate when none is specified.
    /// </summary>
    public delegate int AddItem(int AppItemHandle, string ItemId, int AccessRights, object InitValue, short quality, DateTime timestamp, int scanRate);

    public delegate int DeleteItem(int AppItemHandle);

    public delegate int GetItemInfo(string itemID, out int GroupLinkCounter, out int GroupActiveLinkCounter, out int AppHandle, out int ScanRate, out int SamplingRate, out Type DataType);

    public delegate int GetRefreshNeed(int mode, int maxAge, out int numHandles, out IntPtr AppItemHandles);

    public delegate int GetServerInfo(out int state, out int instanceCount, out IntPtr groupCount);

    public delegate int GetServerInstanceInfo(int handle, out int num, out IntPtr info);

    public delegate int SetItemValue(int AppItemHandle, object newValue, short quality, DateTime timestamp);

    public delegate void SetServerState(int state);

    public delegate void ShutDownRequest(string reason);

    /// <summary>
    /// GetServerParameters reports VIRTUAL, and no member has the value 1.
    /// </summary>
    public enum BROWSEMODE : int
    {
        REAL = 0,
        VIRTUAL = 2,
    }

    public enum ClientUpdateHandlingMode : int
    {
        ManyChanges = 0,
        ManyItems = 1,
    }

    /// <summary>
    /// Bit flags, so states combine; for example, Enabled | Active is 3.
    /// </summary>
    [Flags]
    public enum ConditionState : int
    {
        Enabled = 1,
        Active = 2,
        Acked = 4,
    }

    public enum EventBrowseType : int
    {
        Area = 1,
        Source = 2,
    }

    [Flags]
    public enum EventChangeMask : int
    {
        ActiveState = 1,
        AckState = 2,
        EnableState = 4,
        Quality = 8,
        Severity = 16,
        SubCondition = 32,
        Message = 64,
        Attribute = 128,
    }

    [Flags]
    public enum EventFilter : int
    {
        ByEvent = 1,
        ByCategory = 2,
        BySeverity = 4,
        ByArea = 8,
        BySource = 16,
    }

    [Flags]
    public enum EventType : int
    {
        SimpleEvent = 1,
        TrackingEvent = 2,
        ConditionEvent = 4,
        /// <summary>
        /// The union of the three kinds: 1 | 2 | 4 = 7.
        /// </summary>
        All = 7,
    }

    public enum ExeStartMode : int
    {
        Partial = 0,
        Full = 1,
    }

    public enum LookupMode : int
    {
        Generic = 0,
        GenericNoUpdate = 1,
        PluginHandled = 2,
    }

    /// <summary>
    /// READWRITEABLE equals READABLE | WRITEABLE (1 | 2 = 3), although the enum has no Flags
    /// attribute.
    /// </summary>
    public enum OPCAccess : short
    {
        READABLE = 1,
        WRITEABLE = 2,
        READWRITEABLE = 3,
    }

    public enum OPCBROWSEDIRECTION : int
    {
        OPC_BROWSE_UP = 1,
        OPC_BROWSE_DOWN = 2,
        OPC_BROWSE_TO = 3,
    }

    public enum OPCBROWSETYPE : int
    {
        OPC_BRANCH = 1,
        OPC_LEAF = 2,
        OPC_FLAT = 3,
    }

    /// <summary>
    /// Status values sit on the BAD, UNCERTAIN and GOOD bases; for example, LAST_USABLE 68 = 64 + 4
    /// and LOCAL_OVERRIDE 216 = 192 + 24.
    /// </summary>
    public enum OPCQuality : short
    {
        BAD = 0,
        UNCERTAIN = 64,
        GOOD = 192,
        CONFIG_ERROR = 4,
        NOT_CONNECTED = 8,
        DEVICE_FAILURE = 12,
        SENSOR_FAILURE = 16,
        LAST_KNOWN = 20,
        COMM_FAILURE = 24,
        OUT_OF_SERVICE = 28,
        LAST_USABLE = 68,
        SENSOR_CAL = 80,
        EGU_EXCEEDED = 84,
        SUB_NORMAL = 88,
        LOCAL_OVERRIDE = 216,
    }

    /// <summary>
    /// Browse fetches branches for ALL or BRANCHES, and leaves for ALL or ITEMS.
    /// </summary>
    public enum OPCV3BrowseType : int
    {
        OPC_BROWSE_FILTER_ALL = 1,
        OPC_BROWSE_FILTER_BRANCHES = 2,
        OPC_BROWSE_FILTER_ITEMS = 3,
    }

    public enum OPCV3NodeType : int
    {
        OPC_BROWSE_HASCHILDREN = 1,
        OPC_BROWSE_ISITEM = 2,
    }

    public enum OpcServerState : int
    {
        OPC_STATUS_RUNNING = 1,
        OPC_STATUS_FAILED = 2,
        OPC_STATUS_NOCONFIG = 3,
        OPC_STATUS_SUSPENDED = 4,
        OPC_STATUS_TEST = 5,
        OPC_STATUS_COMM_FAULT = 6,
    }

    public enum OpcSeverityLevel : int
    {
        Minimum = 1,
        /// <summary>
        /// Minimum and Low share the value 1, so converting 1 back to a name may give either one.
        /// </summary>
        Low = 1,
        MediumLow = 201,
        Medium = 401,
        MediumHigh = 601,
        High = 801,
        Maximum = 1000,
    }

    public struct SrvRegDef
    {
        public string ClsidServer;
        public string ClsidApp;
        public string PrgidServer;
        public string PrgidCurrServer;
        public string NameServer;
        public string NameCurrServer;
        public string CompanyName;
    }

    public enum ValidateMode : int
    {
        UnknownItems = 0,
        Never = 1,
        /// <summary>
        /// AppPlugin reports Always through GetServerParameters.
        /// </summary>
        Always = 2,
    }

    public enum ValidateReason : int
    {
        ValidateItems = 0,
        AddItems = 1,
        Read = 2,
        Write = 3,
        QueryAvailableProperties = 4,
        GetItemProperties = 5,
        GetPropertiesV3 = 6,
        LookupItemIDs = 7,
    }

    public enum WriteCacheUpdateHandlingMode : int
    {
        GenericServer = 0,
        Custom = 1,
    }
}
