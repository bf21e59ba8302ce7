using System.Runtime.InteropServices;
using Pritatro.Brivenex.TboxCommon.Security;
//*****************************************************************************
// This file contains AuditID enumerated type definition.
// This file MUST be kept identical in TBSecurity and EventLogDloaderProj.
//*****************************************************************************
namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// This enum represents AuditIDs from TBoxSecurity. They must be in the same order.
    /// </summary>
    [ComVisibleAttribute(true)]
    public enum AuditID
    {
        // General
        General = 0x07000000,
        /// <summary>
        /// All IDs share the 0x07 high byte and rise by one; the values must match the other
        /// definition exactly.
        /// </summary>
        GeneralWarning = 0x07000001,
        GeneralError = 0x07000002,
    
        CreateSDB = 0x07000003,
    
        // Login/ logout
        Login = 0x07000004,
        Logout = 0x07000005,
    
        // User and password management
        UserAdded = 0x07000006,
        UserDeleted = 0x07000007,
        UserModified = 0x07000008,
        PasswordChanged = 0x07000009,
    
        // Role Management
        RoleAdded = 0x0700000A,
        RoleDeleted = 0x0700000B,
        RoleModified = 0x0700000C,
    
        // Policy
        PolicyParamSet = 0x0700000D,
        PolicyParamMultiSet = 0x0700000E,
        PolicyCopied = 0x0700000F,
    
        // UPSS 
        UserParamSet = 0x07000010,
    
        // IP Network
        SiteIdChanged = 0x07000011,
    
        // Encryption keys
        EncKeyAdded = 0x07000012,
        EncKeyModified = 0x07000013,
        EncKeyDeleted = 0x07000014,
        EncKeysReGenerated = 0x07000015,
        EncKeysGenerated = 0x07000016,
        EncKeysDeletedAll = 0x07000017,
        EncKeyAlgorithmChanged = 0x07000018,
        EncKeyGracetimeChanged = 0x07000019,
    
        // Authentication Server
        AuthServersChanged = 0x0700001A,
    
        // Save Site IDs
        SaveNewIrrinetSiteTable = 0x0700001B,
        SaveExistIrrinetSiteTable = 0x0700001C,
    
        // Save Gateway Site
        SaveNewGwSiteTable = 0x0700001D,
        SaveExistGwtSiteTable = 0x0700001E,
    
        // Time&Date
        SetDateTime = 0x0700001F,
        TimeSync = 0x07000020,
    
        // Advanced SsDB data
        LinkCosts = 0x07000021,
        SaveNetwork = 0x07000022,
    
        // Save CoreDump from ACE5000
        CoreDump = 0x07000023,
        SaveIpcTable = 0x07000024,
    
        // Change System Address
        ChangeSysAdd = 0x07000025,
    
        // Save Project
        SaveProject = 0x07000026,
    
        // Hardware text
        HWTFreezePs = 0x07000027,
        HWTRunPs = 0x07000028,
        HWTFreezeMod = 0x07000029,
    
        // calibrate
        HWTCalibrateAI = 0x0700002A,
        HWTCalibrateAO = 0x0700002B,
        HWTUncalibrateAO = 0x0700002C,
    
        // set filter
        HWTSetAIFilter = 0x0700002D,
        HWTSetAIDiffFilter = 0x0700002E,
    
        // copy chji
        HWTDeactivate = 0x0700002F,
        HWTResetCounter = 0x07000030,
        HWTChangeDOState = 0x07000031,
    
        // more TBUG
        HWTFreezee = 0x07000032,
        HWTOpen = 0x07000033,
        HWTUpgradeFpga = 0x07000034,
        HWTRunAppl = 0x07000035,
        HWTStopAppl = 0x07000036,
    
        // more PLC
        HWTSetDOLoop = 0x07000037,
        HWTUnfreeze = 0x07000038,
        HWTSetIOps = 0x07000039,
        HWTOperation = 0x0700003A,
        HWTChange = 0x0700003B,
    
        // More PLC
        EraseErrLogger = 0x0700003C,
        ReadSecLogger = 0x0700003D,
        EraseSecLogger = 0x0700003E,
    
        // More HWT
        HWTSetDIFilter = 0x0700003F,
        HWTSetDICounterFilter = 0x07000040,
    
        // Archive
        DefaultRolesRestored = 0x07000041,
        FileDownloaded = 0x07000042,
        FileUploaded = 0x07000043,
        FlashErased = 0x07000044,
        FlashErasedCfgPreserved = 0x07000045,
        FlashErasedPolicyPreserved = 0x07000046,
        FlashErasedSecPreserved = 0x07000047,
        KeyUsedAfterExpiration = 0x07000048,
    
        // PLC Save
        ApplicationSaved = 0x07000049,
        TabMonValuesUpdated = 0x0700004A,
        RungMonValueUpdated = 0x0700004B,
        IOLinkSaved = 0x0700004C,
        IOStateSaved = 0x0700004D,
    
        /// <summary>
        /// Values stay contiguous; appending a new ID means taking 0x07000064.
        /// </summary>
        EventLogFailed = 0x0700004E,
    
        MdlcEncSelfTestFailed = 0x0700004F,
    
        SiteIdAdded = 0x07000050,
        SiteIdDeleted = 0x07000051,
    
        UploadAllUsers = 0x07000052,
        UnlockAllUsers = 0x07000053,
        UnlockUser = 0x07000054,
    
        FileDownloadedLocal = 0x07000055,
        FileUploadedLocal = 0x07000056,
        FlashErasedLocal = 0x07000057,
    
    
        FlashErasedCfgPreservedLocal = 0x07000058,
        FlashErasedPolicyPreservedLocal = 0x07000059,
        FlashErasedSecPreservedLocal = 0x0700005A,
    
        UploadAllUsersLocal = 0x0700005B,
        UnlockAllUsersLocal = 0x0700005C,
        UnlockUserLocal = 0x0700005D,
    
        // Policy control
        SiteAdded = 0x0700005E,
        SiteRemoved = 0x0700005F,
    
        AppCompiled = 0x07000060,
    
        PermissionDenied = 0x07000061,
        AppCopied = 0x07000062,
        /// <summary>
        /// Last ID; new IDs go after it so existing numbers are kept.
        /// </summary>
        SignaturehardeningKeysChanged = 0x07000063 // The imported Security keys file for Signature Hardening is changed 
    };
}
