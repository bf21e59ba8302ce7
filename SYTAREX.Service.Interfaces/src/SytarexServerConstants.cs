using System.ServiceModel;

namespace SYTAREX.Service.Interfaces {

    /// <summary>Password constants</summary>
    public enum PasswordStatuses {
        /// <summary>Password is valid</summary>
        OK = 1,
        /// <summary>Too short password codes</summary>
        TooShort = 2,
        /// <summary>Upper case letters are mssing in password</summary>
        Uppercase = 3,
        /// <summary>Lower case letters are mssing in password</summary>
        Lowercase = 4,
        /// <summary>Digits are missing in password</summary>
        Digits = 5,
        /// <summary>Special chars are missing in password</summary>
        SpecialChars = 6,
        /// <summary>New password cannot be the same as in the history</summary>
        History = 10,
        /// <summary>Age of the password exceeded</summary>
        Age = 11,
        /// <summary>Minimal Password Security Policy</summary>
        MinimalPasswordPolicy = 20,
    }

    /// <summary>Login status codes</summary>
    public enum LoginStatus {
        /// <summary>Wrong password</summary>
        WrongPassword = 1,
        /// <summary>User should change his password</summary>
        MustChangePassword = 2,
        /// <summary>The account became locked after it wasn't login</summary>
        LockedAfterNotLogin = 3,
        /// <summary>Successful login</summary>
        OK = 4,
        /// <summary>The account is not active</summary>
        NotActive = 5,
        /// <summary>The account is not authorized to login</summary>
        NotAuthorized = 6,
        /// <summary>Locked after too many retries</summary>
        LockedToManyRetries = 7,
        // The second-factor outcomes the web client (038) tells apart.
        /// <summary>Password right, second code wrong</summary>
        InvalidSecondCodeEntered = 8,
        /// <summary>Wrong one-time password</summary>
        IncorrectOtpPassword = 9,
        /// <summary>The one-time password has expired</summary>
        ExpiredOtp = 10
    }

    /// <summary>Login by codes</summary>
    public enum LoginBy {
        /// <summary>Windows client app (aka PC)</summary>
        PC,
        /// <summary>SMS application</summary>
        SMS,
        /// <summary>Web service application</summary>
        WebService,
        /// <summary>OPC application</summary>
        OPC,
        /// <summary>Web Browser</summary>
        WEB,
        Web = WEB,
        /// <summary>Web Browser, by user name and password</summary>
        Username = WEB,
        /// <summary>Web Browser, full site</summary>
        CompleteWeb,
        /// <summary>Tablet remote control</summary>
        Tablet,
    }

    /// <summary>Result codes that are used by SYTAREX clients and controller.</summary>
    public enum SytarexServerErrorCodes {
        /// <summary>Request completed without error</summary>
        NoError = 0,
        // Other names the clients use for success.
        None = NoError,
        NONE = NoError,
        NoErrors = NoError,
        NO_ERROR = NoError,
        NORMAL = NoError,
        Nothing = NoError,
        Ok = NoError,
        Success = NoError,
        Operation_Successful = NoError,
        /// <summary>Unknown error (use log for details)</summary>
        UnknownException = -1,
        /// <summary>Unexpected null value for parameter</summary>
        NullParameter = -2,
        /// <summary>Wrong value for parameter</summary>
        InvalidParameter = -3,
        /// <summary>The stored timestamp is newer than the one supplied in the request</summary>
		TimestampMismatch = -4,
        DataChange = TimestampMismatch,
        /// <summary>The request is cancelled (by server or by user).</summary>
        Cancelled = -5,
        OperationCanceled = Cancelled,
        /// <summary>General communication failure with service</summary>
        CommunicationFailureWithService = -10,
        CommunicationProblem = CommunicationFailureWithService,
        /// <summary>Request timed out</summary>
        TimeoutWithService = -11,
        TimeoutException = TimeoutWithService,
        /// <summary>Database update error</summary>
        UpdateDatabaseError = -50,
        DatabaseUpdateException = UpdateDatabaseError,
        /// <summary>No free space in field unit table (fieldUnit no.>999)</summary>
        NoFreeRowInFieldUnit = -100,
        /// <summary>Change in Device/Table not allowed while data is uploaded or downloaded</summary>
        CannotChangeWhileInUploadOrDownload = -101,
        /// <summary>Cannot resolve the field unit type for downloading the configuration</summary>
        CannotResolveFieldUnitType = -500,
        FieldUnitTypeCannotBeResolved = CannotResolveFieldUnitType,
        /// <summary>Cannot update IRR's Internet server</summary>
        CannotUpdateIRRInetServer = -2000,
        TableIRRinetServerCannotBeUpdated = CannotUpdateIRRInetServer,
        /// <summary>Meter to use in the virtual Meter (flow calculation) is already taken</summary>
        MeterUseInVirtualMeter = -3000,
        /// <summary>Real meters quantity in IRR fields must all be the same Metric/US</summary>
        NotAllRealMetersUnitAreEitherMetricOrUS = -3001,
        /// <summary>Meter is not defined in the SYTAREX_Application_Template</summary>
        MeterNotDefined = -3002,
        /// <summary>SYTAREX only allow configuring a fertilizer filter of a single owner</summary>
        MultipleOwnersInFilterProgram = -3003,
        /// <summary>The fertilizer filter program (FIP) install quantities must be measured by volume</summary>
        FilterProgramInQuantity = -3004,
        /// <summary>PIU is not defined in the SYTAREX_Application_Template</summary>
        PIUNotDefined = -3005,
        /// <summary>Cannot set PIU unique link in src unit when duplicating the destination unit</summary>
        PIULinkUseInSrcDec = -3006,
        /// <summary>Metering import: the field unit column was not found</summary>
        MeteringFieldUnitColNotFound = -3007,
        /// <summary>Metering import: a data column could not be read</summary>
        MeteringDataColError = -3008,
        /// <summary>Current user is not authorized for the operation</summary>
        CurrentUserAuthority = -4001,
        /// <summary>Exceeded the allowed water association limit (see SYTAREX_Requests_Limitations)</summary>
        WDRequestWaterAssocLimit = -5001,
        /// <summary>Exceeded the allowed flow limit on consumer point</summary>
        WDRequestConsumerPointFlowLimit = -5002,
        /// <summary>Exceeded the allowed water quota limit on consumer point</summary>
        WDRequestConsumerPointQuotaLimit = -5003,
        /// <summary>Exceeded the allowed water quota limit for given crop type</summary>
        WDRequestCropTypeQuotaLimit = -5004,
        /// <summary>Exceeded the allowed flow limit on distribution node</summary>
        WDRequestDistNodeFlowLimit = -5005,
        /// <summary>Exceeded the allowed flow limit on water source</summary>
        WDRequestWaterSourceFlowLimit = -5006,
        /// <summary>Exceeded the allowed water quota on water source</summary>
        WDRequestWaterSourceQuotaLimit = -5007,
        /// <summary>The water event is happening at a time where there are restrictions</summary>
        WDRequestTimeError = -5008,
        WDRequestWaterSourceTimeError = WDRequestTimeError,
        /// <summary>The request is exceeding the maximum requests per day</summary>
        WDRequestMaxDayRequestsError = -5009,
        WDRequestDayRequestCountError = WDRequestMaxDayRequestsError,
        /// <summary>The request is exceeding the maximum requests per week</summary>
        WDRequestMaxWeekRequestsError = -5010,
        WDRequestWeekRequestCountError = WDRequestMaxWeekRequestsError,
        /// <summary>The request is exceeding the maximum requests per month</summary>
        WDRequestMaxMonthRequestsError = -5011,
        WDRequestMonthRequestCountError = WDRequestMaxMonthRequestsError,
        /// <summary>The water event is time blocked (i.e. no water is allowed at that time)</summary>
        WDRequestBlockedError = -5012,
        /// <summary>Exceeded the allowed number of IRR systems while licensed mode is off</summary>
        LicenseNewIrrivExceeded = -99997,
        ExceedMaxNewIrriv = LicenseNewIrrivExceeded,
        /// <summary>Exceeded the allowed rows in user table while licensed mode is off</summary>
        LicenseUserTableExceeded = -99998,
        ExceedMaxUserTableElements = LicenseUserTableExceeded,
        /// <summary>General license exceeded warning (licensed mode is off)</summary>
        LicenseExceeded = -99999,
        ExceedMaxElements = LicenseExceeded,
        // Further codes the client's error display (034 BaseController) tells apart.
        /// <summary>The requested item does not exist</summary>
        NotFound = -6,
        /// <summary>A database error that is not shown to the user</summary>
        SQLError_UNKNOW = -51,
        /// <summary>The server refused the application's licence</summary>
        LicenseError = -99996,
        /// <summary>The calling application is not registered at the server</summary>
        UnRegisteredApp = -4002,
        /// <summary>No user is registered for the request; the server's message tells more</summary>
        ThereIsNoRegistratedUser = -4003,
        /// <summary>A chip proportion needed by the calculation is missing</summary>
        MissingChipProportionError = -3009,
    }

    /// <summary>A response can be one of the following states</summary>
    public enum WDRequestProblemCode {
        /// <summary>Start order for water cycle</summary>
        StartTime = 0,
        /// <summary>Maximum requests limit per month</summary>
        MaxRequestsInMonthExceeded = 1,
        /// <summary>Maximum requests limit per week</summary>
        MaxRequestsInWeekExceeded = 2,
        /// <summary>Maximum requests limit per day</summary>
        MaxRequestsInDayExceeded = 3,
        /// <summary>Flow rate problem at consumer level</summary>
        ConsumerPointFlowLimit = 4,
        /// <summary>Flow rate problem at distribution node level</summary>
        DistNodeFlowLimit = 5,
        /// <summary>flow rate problem at water source level</summary>
        WaterSourceFlowLimit = 6,
        /// <summary>Water blocked period problem</summary>
        BlockedTime = 7,
        /// <summary>Exceed maximum water association request duration (minutes) limit</summary>
        ExceedWaterAssocMaximumRequestDurationLimit = 8,
        /// <summary>Exceed maximum water association request volume limit</summary>
        ExceedWaterAssocMaximumRequestVolumeLimit = 9,
        /// <summary>Exceed maximum water association request depth limit</summary>
        ExceedWaterAssocMaximumRequestDepthLimit = 10,
        /// <summary>Exceed daily quota limit</summary>
        DailyQuotaLimit = 11,
        /// <summary>Exceed weekly quota limit</summary>
        WeeklyQuotaLimit = 12,
        /// <summary>Exceed monthly quota limit</summary>
        MonthlyQuotaLimit = 13,
        /// <summary>Exceed yearly quota limit</summary>
        YearlyQuotaLimit = 14,
        /// <summary>Unexpected failure</summary>
        UnexpectedFailure = 15,
        // The names the request rules use.
        DateMustBeFuture = StartTime,
        ValveError = BlockedTime,
        DistNodeLimit = DistNodeFlowLimit,
        WaterSourceLimit = WaterSourceFlowLimit,
        LimitMaxDuration = ExceedWaterAssocMaximumRequestDurationLimit,
        LimitMaxVolume = ExceedWaterAssocMaximumRequestVolumeLimit,
        LimitMaxDepth = ExceedWaterAssocMaximumRequestDepthLimit,
        LimitRequestPerDay = MaxRequestsInDayExceeded,
        RequestGreaterThanRemaintingPerDay = DailyQuotaLimit,
        RequestGreaterThanRemaintingPerWeek = WeeklyQuotaLimit,
        RequestGreaterThanRemaintingPerMonth = MonthlyQuotaLimit,
        RequestGreaterThanRemaintingPerYear = YearlyQuotaLimit,
    }

}
