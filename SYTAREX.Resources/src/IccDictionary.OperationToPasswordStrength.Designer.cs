namespace SYTAREX.Resources {
#pragma warning disable CS1591

    #region Icc Dictionary

    public partial class IccDictionary {

        public static string Operation_GoToPiccoloXR {
            get {
                return ResourceManager.GetString("Operation_GoToPiccoloXR", resourceCulture);
            }
        }

        public static string Operation_GoToPIU {
            get {
                return ResourceManager.GetString("Operation_GoToPIU", resourceCulture);
            }
        }

        public static string Operation_GoToSrcDec {
            get {
                return ResourceManager.GetString("Operation_GoToSrcDec", resourceCulture);
            }
        }

        public static string Operation_GoToSrcDecAdapter {
            get {
                return ResourceManager.GetString("Operation_GoToSrcDecAdapter", resourceCulture);
            }
        }

        public static string Operation_GoToValve {
            get {
                return ResourceManager.GetString("Operation_GoToValve", resourceCulture);
            }
        }

        public static string Operation_NoProgramForElement {
            get {
                return ResourceManager.GetString("Operation_NoProgramForElement", resourceCulture);
            }
        }

        public static string Operation_NoProgramForElement_Details {
            get {
                return ResourceManager.GetString("Operation_NoProgramForElement_Details", resourceCulture);
            }
        }

        public static string Operation_SelectFertPump {
            get {
                return ResourceManager.GetString("Operation_SelectFertPump", resourceCulture);
            }
        }

        public static string OperationalDoamin_DefineElement {
            get {
                return ResourceManager.GetString("OperationalDoamin_DefineElement", resourceCulture);
            }
        }

        public static string OperationalDomain_CannotDeleteOperationalDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_CannotDeleteOperationalDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_ChangeFactorToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_ChangeFactorToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_ConfirmDeleteOperationalDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_ConfirmDeleteOperationalDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_DeleteOperationalDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_DeleteOperationalDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_DoResumeDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_DoResumeDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_DoResumeDomainDetails {
            get {
                return ResourceManager.GetString("OperationalDomain_DoResumeDomainDetails", resourceCulture);
            }
        }

        public static string OperationalDomain_DoStopDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_DoStopDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_DoStopDomainDetails {
            get {
                return ResourceManager.GetString("OperationalDomain_DoStopDomainDetails", resourceCulture);
            }
        }

        public static string OperationalDomain_DoUpdateAllProgramsDetails {
            get {
                return ResourceManager.GetString("OperationalDomain_DoUpdateAllProgramsDetails", resourceCulture);
            }
        }

        public static string OperationalDomain_DoUpdatePrograms {
            get {
                return ResourceManager.GetString("OperationalDomain_DoUpdatePrograms", resourceCulture);
            }
        }

        public static string OperationalDomain_DoUpdateProgramsDetails {
            get {
                return ResourceManager.GetString("OperationalDomain_DoUpdateProgramsDetails", resourceCulture);
            }
        }

        public static string OperationalDomain_ErrorMaxFactor {
            get {
                return ResourceManager.GetString("OperationalDomain_ErrorMaxFactor", resourceCulture);
            }
        }

        public static string OperationalDomain_ErrorMinFactor {
            get {
                return ResourceManager.GetString("OperationalDomain_ErrorMinFactor", resourceCulture);
            }
        }

        public static string OperationalDomain_OperationalDomainHasAssignments {
            get {
                return ResourceManager.GetString("OperationalDomain_OperationalDomainHasAssignments", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseFailed {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseFailed", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseFor {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseFor", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseFor_toolbar {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseFor_toolbar", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseHeader {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseHeader", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseResumeAt {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseResumeAt", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseState {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseState", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseSuccessfull {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseSuccessfull", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseUntil {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseUntil", resourceCulture);
            }
        }

        public static string OperationalDomain_PauseUntil_toolbar {
            get {
                return ResourceManager.GetString("OperationalDomain_PauseUntil_toolbar", resourceCulture);
            }
        }

        public static string OperationalDomain_ResumeDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_ResumeDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_ResumeDomain_ToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_ResumeDomain_ToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_ResumeFailed {
            get {
                return ResourceManager.GetString("OperationalDomain_ResumeFailed", resourceCulture);
            }
        }

        public static string OperationalDomain_ResumeSuccessful {
            get {
                return ResourceManager.GetString("OperationalDomain_ResumeSuccessful", resourceCulture);
            }
        }

        public static string OperationalDomain_RunAllMainLines {
            get {
                return ResourceManager.GetString("OperationalDomain_RunAllMainLines", resourceCulture);
            }
        }

        public static string OperationalDomain_RunMainLineFailure {
            get {
                return ResourceManager.GetString("OperationalDomain_RunMainLineFailure", resourceCulture);
            }
        }

        public static string OperationalDomain_RunMainLines {
            get {
                return ResourceManager.GetString("OperationalDomain_RunMainLines", resourceCulture);
            }
        }

        public static string OperationalDomain_RunMainLineSuccessful {
            get {
                return ResourceManager.GetString("OperationalDomain_RunMainLineSuccessful", resourceCulture);
            }
        }

        public static string OperationalDomain_RunningState {
            get {
                return ResourceManager.GetString("OperationalDomain_RunningState", resourceCulture);
            }
        }

        public static string OperationalDomain_SelectAsActiveDomainToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_SelectAsActiveDomainToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_SetAsRoot {
            get {
                return ResourceManager.GetString("OperationalDomain_SetAsRoot", resourceCulture);
            }
        }

        public static string OperationalDomain_SetFactor {
            get {
                return ResourceManager.GetString("OperationalDomain_SetFactor", resourceCulture);
            }
        }

        public static string OperationalDomain_StopAllMainLines {
            get {
                return ResourceManager.GetString("OperationalDomain_StopAllMainLines", resourceCulture);
            }
        }

        public static string OperationalDomain_StopDomain {
            get {
                return ResourceManager.GetString("OperationalDomain_StopDomain", resourceCulture);
            }
        }

        public static string OperationalDomain_StopDomain_toolbar {
            get {
                return ResourceManager.GetString("OperationalDomain_StopDomain_toolbar", resourceCulture);
            }
        }

        public static string OperationalDomain_StopFailed {
            get {
                return ResourceManager.GetString("OperationalDomain_StopFailed", resourceCulture);
            }
        }

        public static string OperationalDomain_StopMainLineFailure {
            get {
                return ResourceManager.GetString("OperationalDomain_StopMainLineFailure", resourceCulture);
            }
        }

        public static string OperationalDomain_StopMainLines {
            get {
                return ResourceManager.GetString("OperationalDomain_StopMainLines", resourceCulture);
            }
        }

        public static string OperationalDomain_StopMainLineSuccessful {
            get {
                return ResourceManager.GetString("OperationalDomain_StopMainLineSuccessful", resourceCulture);
            }
        }

        public static string OperationalDomain_StoppedSuccessfull {
            get {
                return ResourceManager.GetString("OperationalDomain_StoppedSuccessfull", resourceCulture);
            }
        }

        public static string OperationalDomain_StopState {
            get {
                return ResourceManager.GetString("OperationalDomain_StopState", resourceCulture);
            }
        }

        public static string OperationalDomain_TimeTooShort {
            get {
                return ResourceManager.GetString("OperationalDomain_TimeTooShort", resourceCulture);
            }
        }

        public static string OperationalDomain_ToggleIrrigationFactorImpactToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_ToggleIrrigationFactorImpactToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_ToggleWeatherFactorImpactToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_ToggleWeatherFactorImpactToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateAllProgramsFailed {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateAllProgramsFailed", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateAllProgramSuccessful {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateAllProgramSuccessful", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateProgramFailed {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateProgramFailed", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateProgramsQuantity {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateProgramsQuantity", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateProgramsQuantity_ToolTip {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateProgramsQuantity_ToolTip", resourceCulture);
            }
        }

        public static string OperationalDomain_UpdateProgramSuccessful {
            get {
                return ResourceManager.GetString("OperationalDomain_UpdateProgramSuccessful", resourceCulture);
            }
        }

        public static string OperationalDomainAutoNameStart {
            get {
                return ResourceManager.GetString("OperationalDomainAutoNameStart", resourceCulture);
            }
        }

        public static string OperationalDomainDef_AccessId {
            get {
                return ResourceManager.GetString("OperationalDomainDef_AccessId", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Description {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Description", resourceCulture);
            }
        }

        public static string OperationalDomainDef_EditUser {
            get {
                return ResourceManager.GetString("OperationalDomainDef_EditUser", resourceCulture);
            }
        }

        public static string OperationalDomainDef_EditWSUser {
            get {
                return ResourceManager.GetString("OperationalDomainDef_EditWSUser", resourceCulture);
            }
        }

        public static string OperationalDomainDef_ErrorUserMaySelectOnlyOnce {
            get {
                return ResourceManager.GetString("OperationalDomainDef_ErrorUserMaySelectOnlyOnce", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Factor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Factor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_FactorImpact {
            get {
                return ResourceManager.GetString("OperationalDomainDef_FactorImpact", resourceCulture);
            }
        }

        public static string OperationalDomainDef_FactorMax {
            get {
                return ResourceManager.GetString("OperationalDomainDef_FactorMax", resourceCulture);
            }
        }

        public static string OperationalDomainDef_FactorMin {
            get {
                return ResourceManager.GetString("OperationalDomainDef_FactorMin", resourceCulture);
            }
        }

        public static string OperationalDomainDef_FactorPreview {
            get {
                return ResourceManager.GetString("OperationalDomainDef_FactorPreview", resourceCulture);
            }
        }

        public static string OperationalDomainDef_FactorType {
            get {
                return ResourceManager.GetString("OperationalDomainDef_FactorType", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Header {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Header", resourceCulture);
            }
        }

        public static string OperationalDomainDef_IrrigationFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_IrrigationFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_ItemsSummary {
            get {
                return ResourceManager.GetString("OperationalDomainDef_ItemsSummary", resourceCulture);
            }
        }

        public static string OperationalDomainDef_ItemsSummary_EntityDescription {
            get {
                return ResourceManager.GetString("OperationalDomainDef_ItemsSummary_EntityDescription", resourceCulture);
            }
        }

        public static string OperationalDomainDef_ItemsSummary_EntityName {
            get {
                return ResourceManager.GetString("OperationalDomainDef_ItemsSummary_EntityName", resourceCulture);
            }
        }

        public static string OperationalDomainDef_ItemsSummary_EntityTypeName {
            get {
                return ResourceManager.GetString("OperationalDomainDef_ItemsSummary_EntityTypeName", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Linked {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Linked", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LinkedFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LinkedFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LinkedFactorNotFound {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LinkedFactorNotFound", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LinkedNoETDefined {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LinkedNoETDefined", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LinkedWeatherFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LinkedWeatherFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Local {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Local", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LocalFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LocalFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LocalNoETDefined {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LocalNoETDefined", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LocalWeatherFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LocalWeatherFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_LowerText {
            get {
                return ResourceManager.GetString("OperationalDomainDef_LowerText", resourceCulture);
            }
        }

        public static string OperationalDomainDef_Name {
            get {
                return ResourceManager.GetString("OperationalDomainDef_Name", resourceCulture);
            }
        }

        public static string OperationalDomainDef_NoFactorDefined {
            get {
                return ResourceManager.GetString("OperationalDomainDef_NoFactorDefined", resourceCulture);
            }
        }

        public static string OperationalDomainDef_NoStations {
            get {
                return ResourceManager.GetString("OperationalDomainDef_NoStations", resourceCulture);
            }
        }

        public static string OperationalDomainDef_NoWeatherFactorDefined {
            get {
                return ResourceManager.GetString("OperationalDomainDef_NoWeatherFactorDefined", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainMainLines {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainMainLines", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainMainLines_EntityDescription {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainMainLines_EntityDescription", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainMainLines_EntityName {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainMainLines_EntityName", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainStations {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainStations", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainStations_EntityDescription {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainStations_EntityDescription", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainStations_EntityName {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainStations_EntityName", resourceCulture);
            }
        }

        public static string OperationalDomainDef_OperationalDomainUsersList {
            get {
                return ResourceManager.GetString("OperationalDomainDef_OperationalDomainUsersList", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabAllocation {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabAllocation", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabFactor {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabFactor", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabGeneral {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabGeneral", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabMainLines {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabMainLines", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabStations {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabStations", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabUser {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabUser", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TabWS {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TabWS", resourceCulture);
            }
        }

        public static string OperationalDomainDef_TotalStations {
            get {
                return ResourceManager.GetString("OperationalDomainDef_TotalStations", resourceCulture);
            }
        }

        public static string OperationalDomainDef_WeatherStation {
            get {
                return ResourceManager.GetString("OperationalDomainDef_WeatherStation", resourceCulture);
            }
        }

        public static string OperationalDomainDef_WeatherStationPreview {
            get {
                return ResourceManager.GetString("OperationalDomainDef_WeatherStationPreview", resourceCulture);
            }
        }

        public static string OperationalDomainDef_WSImpact {
            get {
                return ResourceManager.GetString("OperationalDomainDef_WSImpact", resourceCulture);
            }
        }

        public static string OperationalDomainDef_WSType {
            get {
                return ResourceManager.GetString("OperationalDomainDef_WSType", resourceCulture);
            }
        }

        public static string OperationalDomainMainLines_AssociatedTypeName {
            get {
                return ResourceManager.GetString("OperationalDomainMainLines_AssociatedTypeName", resourceCulture);
            }
        }

        public static string OperationalDomainStations_AssociatedTypeName {
            get {
                return ResourceManager.GetString("OperationalDomainStations_AssociatedTypeName", resourceCulture);
            }
        }

        public static string OperationFailed {
            get {
                return ResourceManager.GetString("OperationFailed", resourceCulture);
            }
        }

        public static string Operations {
            get {
                return ResourceManager.GetString("Operations", resourceCulture);
            }
        }

        public static string OperationWasSuccessful {
            get {
                return ResourceManager.GetString("OperationWasSuccessful", resourceCulture);
            }
        }

        public static string Operators_Add {
            get {
                return ResourceManager.GetString("Operators_Add", resourceCulture);
            }
        }

        public static string Operators_Div {
            get {
                return ResourceManager.GetString("Operators_Div", resourceCulture);
            }
        }

        public static string Operators_EqualityOperator {
            get {
                return ResourceManager.GetString("Operators_EqualityOperator", resourceCulture);
            }
        }

        public static string Operators_GreaterThenEqualOperator {
            get {
                return ResourceManager.GetString("Operators_GreaterThenEqualOperator", resourceCulture);
            }
        }

        public static string Operators_GreaterThenOperator {
            get {
                return ResourceManager.GetString("Operators_GreaterThenOperator", resourceCulture);
            }
        }

        public static string Operators_InequalityOperator {
            get {
                return ResourceManager.GetString("Operators_InequalityOperator", resourceCulture);
            }
        }

        public static string Operators_LessThenEqualOperator {
            get {
                return ResourceManager.GetString("Operators_LessThenEqualOperator", resourceCulture);
            }
        }

        public static string Operators_LessThenOperator {
            get {
                return ResourceManager.GetString("Operators_LessThenOperator", resourceCulture);
            }
        }

        public static string Operators_LogicAnd {
            get {
                return ResourceManager.GetString("Operators_LogicAnd", resourceCulture);
            }
        }

        public static string Operators_LogicNot {
            get {
                return ResourceManager.GetString("Operators_LogicNot", resourceCulture);
            }
        }

        public static string Operators_LogicOr {
            get {
                return ResourceManager.GetString("Operators_LogicOr", resourceCulture);
            }
        }

        public static string Operators_Mul {
            get {
                return ResourceManager.GetString("Operators_Mul", resourceCulture);
            }
        }

        public static string Operators_Sub {
            get {
                return ResourceManager.GetString("Operators_Sub", resourceCulture);
            }
        }

        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }

        public static string ParameterProfilesHeader {
            get {
                return ResourceManager.GetString("ParameterProfilesHeader", resourceCulture);
            }
        }

        public static string ParametersProfile {
            get {
                return ResourceManager.GetString("ParametersProfile", resourceCulture);
            }
        }

        public static string ParametersProfileDef_DebtOptionAccumulative {
            get {
                return ResourceManager.GetString("ParametersProfileDef_DebtOptionAccumulative", resourceCulture);
            }
        }

        public static string ParametersProfileDef_DebtOptionLastOnly {
            get {
                return ResourceManager.GetString("ParametersProfileDef_DebtOptionLastOnly", resourceCulture);
            }
        }

        public static string ParametersProfileDef_FlowCheckWait {
            get {
                return ResourceManager.GetString("ParametersProfileDef_FlowCheckWait", resourceCulture);
            }
        }

        public static string ParametersProfileDef_FlowCheckWait_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_FlowCheckWait_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_LoggerAlmostFull {
            get {
                return ResourceManager.GetString("ParametersProfileDef_LoggerAlmostFull", resourceCulture);
            }
        }

        public static string ParametersProfileDef_LoggerAlmostFull_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_LoggerAlmostFull_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_MaxOutputsAtOnce {
            get {
                return ResourceManager.GetString("ParametersProfileDef_MaxOutputsAtOnce", resourceCulture);
            }
        }

        public static string ParametersProfileDef_MaxOutputsAtOnce_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_MaxOutputsAtOnce_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_ProgramDebtOption {
            get {
                return ResourceManager.GetString("ParametersProfileDef_ProgramDebtOption", resourceCulture);
            }
        }

        public static string ParametersProfileDef_ProgramDebtOption_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_ProgramDebtOption_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_ShortPowerFail {
            get {
                return ResourceManager.GetString("ParametersProfileDef_ShortPowerFail", resourceCulture);
            }
        }

        public static string ParametersProfileDef_ShortPowerFail_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_ShortPowerFail_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_StillUncontrolledTime {
            get {
                return ResourceManager.GetString("ParametersProfileDef_StillUncontrolledTime", resourceCulture);
            }
        }

        public static string ParametersProfileDef_StillUncontrolledTime_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_StillUncontrolledTime_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_UncontrolFertStabilityTime {
            get {
                return ResourceManager.GetString("ParametersProfileDef_UncontrolFertStabilityTime", resourceCulture);
            }
        }

        public static string ParametersProfileDef_UncontrolFertStabilityTime_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_UncontrolFertStabilityTime_ToolTip", resourceCulture);
            }
        }

        public static string ParametersProfileDef_UncontrolWaterStabilityTime {
            get {
                return ResourceManager.GetString("ParametersProfileDef_UncontrolWaterStabilityTime", resourceCulture);
            }
        }

        public static string ParametersProfileDef_UncontrolWaterStabilityTime_ToolTip {
            get {
                return ResourceManager.GetString("ParametersProfileDef_UncontrolWaterStabilityTime_ToolTip", resourceCulture);
            }
        }

        public static string PasswordNotMatchRetypePassword {
            get {
                return ResourceManager.GetString("PasswordNotMatchRetypePassword", resourceCulture);
            }
        }

        public static string PasswordPolicy_ComplexityLevel {
            get {
                return ResourceManager.GetString("PasswordPolicy_ComplexityLevel", resourceCulture);
            }
        }

        public static string PasswordPolicy_ComplexityLevel_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_ComplexityLevel_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_EnforcePasswordHistory {
            get {
                return ResourceManager.GetString("PasswordPolicy_EnforcePasswordHistory", resourceCulture);
            }
        }

        public static string PasswordPolicy_EnforcePasswordHistory_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_EnforcePasswordHistory_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_LockAfterNotLogin {
            get {
                return ResourceManager.GetString("PasswordPolicy_LockAfterNotLogin", resourceCulture);
            }
        }

        public static string PasswordPolicy_LockAfterNotLogin_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_LockAfterNotLogin_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MaximumPasswordAge {
            get {
                return ResourceManager.GetString("PasswordPolicy_MaximumPasswordAge", resourceCulture);
            }
        }

        public static string PasswordPolicy_MaximumPasswordAge_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MaximumPasswordAge_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MaximumRetries {
            get {
                return ResourceManager.GetString("PasswordPolicy_MaximumRetries", resourceCulture);
            }
        }

        public static string PasswordPolicy_MaximumRetries_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MaximumRetries_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumDigits {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumDigits", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumDigits_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumDigits_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumLength {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumLength", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumLength_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumLength_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumLowercase {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumLowercase", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumLowercase_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumLowercase_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumPasswordAge {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumPasswordAge", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumPasswordAge_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumPasswordAge_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumSpecialChars {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumSpecialChars", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumSpecialChars_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumSpecialChars_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumUppercase {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumUppercase", resourceCulture);
            }
        }

        public static string PasswordPolicy_MinimumUppercase_ToolTip {
            get {
                return ResourceManager.GetString("PasswordPolicy_MinimumUppercase_ToolTip", resourceCulture);
            }
        }

        public static string PasswordPolicy_ShowCaptcha {
            get {
                return ResourceManager.GetString("PasswordPolicy_ShowCaptcha", resourceCulture);
            }
        }

        public static string PasswordPolicy_ShowCaptcha_Tool {
            get {
                return ResourceManager.GetString("PasswordPolicy_ShowCaptcha_Tool", resourceCulture);
            }
        }

        public static string PasswordStrengh_MinimalPasswordPolicy {
            get {
                return ResourceManager.GetString("PasswordStrengh_MinimalPasswordPolicy", resourceCulture);
            }
        }

        public static string PasswordStrength_Good {
            get {
                return ResourceManager.GetString("PasswordStrength_Good", resourceCulture);
            }
        }

        public static string PasswordStrength_MinimumCapitalLetters {
            get {
                return ResourceManager.GetString("PasswordStrength_MinimumCapitalLetters", resourceCulture);
            }
        }
    }
    #endregion

#pragma warning restore CS1591
}
