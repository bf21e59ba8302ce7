/*
 * Defines the numeric codes of the STS permissions and tags most of them with the components that
 * use them, through a Usage attribute carrying flags from the Usage enum declared below. Each
 * member's integer is its permission code, set explicitly rather than by position. Usage is a
 * bit-flag enum with XML names, so one attribute value can name Sts, Rtu or both. Any code reading
 * the attribute can tell from the flags whether a permission applies to the Sts side, the Rtu side
 * or both.
 */
using System;
using System.Xml.Serialization;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// STS Permissions.
    /// Each permission is marked with the components that use it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum StsPermissions
    {
        /// <summary>
        /// The attribute stores the single Sts flag, value 1, so this permission is tagged for the
        /// Sts component alone.
        /// </summary>
        [Usage(Usage.Sts)]
        ViewDownloader = 0,
        /// <summary>
        /// Usage.Sts | Usage.Rtu is the bitwise OR of 1 and 2, so the attribute holds 3 and tags
        /// this permission for both components. Testing either flag with a bitwise AND succeeds.
        /// </summary>
        [Usage(Usage.Sts | Usage.Rtu)]
        PerformDownload = 1,
        [Usage(Usage.Sts | Usage.Rtu)]
        UploadNewOrExistingSite = 2,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadFieldViewInfo = 2,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadDiagnostics = 4,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadHwTest = 5,
        [Usage(Usage.Sts | Usage.Rtu)]
        PerformHwTestOperations = 6,
        [Usage(Usage.Sts)]
        ReadStsAuditLog = 7,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadRtuSecurityLog = 9,
        [Usage(Usage.Sts | Usage.Rtu)]
        ClearRtuSecurityLog = 10,
        [Usage(Usage.Sts | Usage.Rtu)]
        ViewUsers = 11,
        [Usage(Usage.Sts)]
        ModifyUsers = 12,
        [Usage(Usage.Sts)]
        ViewEncryptionKeys = 13,
        [Usage(Usage.Sts)]
        ModifyEncryptionKeys = 14,
        [Usage(Usage.Sts)]
        ViewPolicy = 15,
        [Usage(Usage.Sts)]
        ModifyPolicy = 16,
        [Usage(Usage.Sts)]
        ViewRoles = 17,
        [Usage(Usage.Sts)]
        ModifyRoles = 18,
        [Usage(Usage.Sts)]
        ViewSiteConf = 19,
        [Usage(Usage.Sts)]
        ModifySiteConf = 20,
        [Usage(Usage.Sts)]
        ViewApplications = 21,
        [Usage(Usage.Sts)]
        ModifyApplications = 22,
        [Usage(Usage.Sts)]
        ViewApplicationDb = 21,
        [Usage(Usage.Sts)]
        ModifyApplicationDb = 22,
        [Usage(Usage.Sts)]
        ViewNetwork = 25,
        [Usage(Usage.Sts)]
        ModifyNetwork = 26,
        [Usage(Usage.Sts)]
        ViewIPC = 27,
        [Usage(Usage.Sts)]
        ModifyIPC = 28,
        [Usage(Usage.Sts)]
        ViewSiteTable = 29,
        [Usage(Usage.Sts)]
        ModifySiteTable = 30,
        [Usage(Usage.Sts)]
        ViewAddOns = 19,
        [Usage(Usage.Sts)]
        ModifyAddOns = 20,
        [Usage(Usage.Sts)]
        ViewLinkCost = 33,
        [Usage(Usage.Sts)]
        ModifyLinkCost = 34,
        [Usage(Usage.Sts)]
        ViewLinksConfig = 33,
        [Usage(Usage.Sts)]
        ModifyLinksConfig = 34,
        [Usage(Usage.Sts)]
        ViewDialupDial = 37,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadDateTime = 38,
        [Usage(Usage.Sts | Usage.Rtu)]
        SetDateTime = 39,
        [Usage(Usage.Sts)]
        ViewSystemAddress = 40,
        [Usage(Usage.Sts)]
        ModifySystemAddress = 41,
        [Usage(Usage.Sts)]
        ViewPrisSystemAddress = 40,
        [Usage(Usage.Sts)]
        ModifyPrisSystemAddress = 41,
        [Usage(Usage.Sts | Usage.Rtu)]
        PerformSync = 44,
        [Usage(Usage.Sts)]
        ModifySecuredProject = 45,
        [Usage(Usage.Sts | Usage.Rtu)]
        ViewMonitorData = 46,
        [Usage(Usage.Sts | Usage.Rtu)]
        ModifyMonitorData = 47,
        [Usage(Usage.Sts | Usage.Rtu)]
        DownloadPolicy = 48,
        [Usage(Usage.Sts | Usage.Rtu)]
        DownloadKeys = 49,
        [Usage(Usage.Sts | Usage.Rtu)]
        DownloadUsers = 50,
        [Usage(Usage.Sts)]
        UnsecureProject = 51,
        [Usage(Usage.Sts)]
        ImportProject = 52, // for stand-alone import/export project operations.
        [Usage(Usage.Sts)]
        ExportProject = 53, // for stand-alone import/export project operations.
        [Usage(Usage.Sts | Usage.Rtu)]
        UploadCoreDump = 54,
        [Usage(Usage.Sts)]
        ChangeRtuVersion = 55,
        [Usage(Usage.Sts | Usage.Rtu)]
        EraseRTUFlash = 56,
        [Usage(Usage.Sts)]
        UnsecureSite = 57,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadErrorLog = 58,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadTimeTag = 59,
        [Usage(Usage.Sts | Usage.Rtu)]
        ClearTimeTag = 60,
        [Usage(Usage.Sts | Usage.Rtu)]
        ClearErrorLog = 61,
        [Usage(Usage.Sts)]
        ViewPhonebook = 62,
        /// <summary>
        /// ModifyPhonebook is tagged for both components while ViewPhonebook above is tagged for
        /// Sts only, so the two codes of a view/modify pair need not share a tag.
        /// </summary>
        [Usage(Usage.Sts | Usage.Rtu)]
        ModifyPhonebook = 63,
        [Usage(Usage.Sts | Usage.Rtu)]
        DownloadFirmware = 64,

        /// <summary>
        /// These two members carry no Usage attribute, so a lookup of the attribute on them finds
        /// nothing. Code that filters permissions by component has to handle that case rather than
        /// expect a flag value.
        /// </summary>
        CapplSession = 65,
        CapplMonitorData = 66,
        [Usage(Usage.Sts | Usage.Rtu)]
        RtuQueryGet = 67,

        /// <summary>
        /// The mini-session and ladder members below have no Usage attribute either; their codes
        /// still follow on, 68 through 74.
        /// </summary>
        MiniSessionWideComm = 68,
        MiniSessionBurst = 69,
        MiniSessionBroadcast = 70,
        MiniSessionAuthSrvrClient = 71,
        MiniSessionAuthSrvrServer = 72,

        LadderFrameSequence = 73,
        LadderBurstSequence = 74,

        /// <summary>
        /// These two have no Usage attribute, while ChangeSiteId just after them is tagged for Sts.
        /// </summary>
        APLIC_HEALTHCHECK = 75,
        APLIC_PLCS_COMM = 76,
        [Usage(Usage.Sts)]
        ChangeSiteId = 77,
        [Usage(Usage.Sts | Usage.Rtu)]
        ReadClassifiedDiag = 78,
        /// <summary>
        /// ReadRtuFileGroup, ClearRtuFileGroup and ClearRtuCoreDump are untagged, even though
        /// related members such as UploadCoreDump and ReadClassifiedDiag carry Sts and Rtu.
        /// </summary>
        ReadRtuFileGroup = 79,
        ClearRtuFileGroup = 80,

        ClearRtuCoreDump = 81,

        [Usage(Usage.Sts)]
        ChangeLegacyMdlcPassword = 82,

        [Usage(Usage.Sts)]
        ModifySignatureKeys = 83,

        [Usage(Usage.Sts)]
        ExportSignatureKeys = 84,

        [Usage(Usage.Sts)]
        EncryptFiles = 85,

        [Usage(Usage.Sts)]
        GetEncryptedFiles = 86,

        /// <summary>
        /// TotalCount has no explicit value, so C# gives it one more than the member before it:
        /// GetEncryptedFiles is 86, making TotalCount 87. It has no Usage attribute.
        /// </summary>
        TotalCount
    };

    /// <summary>
    /// Bit flags of permission usage.
    /// </summary>
    [Flags]
    public enum Usage
    {
        /// <summary>
        /// Empty permission.
        /// </summary>
        None = 0,

        /// <summary>
        /// Sts
        /// </summary>
        [XmlEnum("sts")]
        Sts = 1 << 0,

        /// <summary>
        /// Rtu
        /// </summary>
        [XmlEnum("rtu")]
        Rtu = 1 << 1
    };
}
