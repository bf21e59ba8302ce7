/*
 * Exposes localized UI text as static string properties. Each property looks up one resource entry
 * by a fixed key every time it is read. Every getter passes the same shared culture member to the
 * class's ResourceManager, so a single culture setting governs all of these strings. Because
 * nothing here caches a result, a change to that setting shows up on the next read. The getters
 * need no particular order of calls and share no state other than those two class members.
 */
namespace SYTAREX.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class IccDictionary {
        
        /// <summary>
        /// The key passed to GetString is a string literal that matches the property name character
        /// for character, for example FilterProgramDef_RemainIntervalBetweenFlushesVolume here.
        /// Renaming the property does not rename the key. After a rename, either the literal must
        /// stay as it was or the resource entry must be renamed along with it; otherwise the lookup
        /// asks for a name the resources no longer hold.
        /// </summary>
        public static string FilterProgramDef_RemainIntervalBetweenFlushesVolume {
            get {
                // Each read of the property makes a fresh lookup through the ResourceManager
                // member with the shared resourceCulture value, and nothing is kept in a field.
                // Code that reads the same string many times in a loop pays for a lookup on every
                // read. It can hold the result in a local instead, accepting that a later culture
                // change will not reach that local copy.
                return ResourceManager.GetString("FilterProgramDef_RemainIntervalBetweenFlushesVolume", resourceCulture);
            }
        }
        /// <summary>
        /// FilterProgramDef_ResetFlushing and FilterProgramDef_ResetFlushingApprove on the next
        /// property are separate entries with separate keys. Neither getter takes its text from the
        /// other, so each key must be present in the resources on its own. One culture's set can
        /// hold the first while the second is served from a parent culture.
        /// </summary>
        public static string FilterProgramDef_ResetFlushing {
            get {
                return ResourceManager.GetString("FilterProgramDef_ResetFlushing", resourceCulture);
            }
        }
        public static string FilterProgramDef_ResetFlushingApprove {
            get {
                // With the standard ResourceManager, a culture that lacks this entry falls back
                // through its parent cultures to the neutral resources, for example fr-FR, then
                // fr, then neutral. Only if the name is absent at every level does GetString
                // return null for it. A caller binding this value to a label should therefore
                // tolerate null.
                return ResourceManager.GetString("FilterProgramDef_ResetFlushingApprove", resourceCulture);
            }
        }
        /// <summary>
        /// These getters return the stored text exactly as held in the resources, with no trimming,
        /// formatting or placeholder substitution. Any combination with other values, such as
        /// inserting a program name or a number, is left to the code that reads the property.
        /// </summary>
        public static string FilterProgramDef_TabFilteringMethod {
            get {
                return ResourceManager.GetString("FilterProgramDef_TabFilteringMethod", resourceCulture);
            }
        }
        public static string FilterProgramDef_TabStructure {
            get {
                return ResourceManager.GetString("FilterProgramDef_TabStructure", resourceCulture);
            }
        }
        public static string FilterProgramDef_TimeIntervalBetweenFlushing {
            get {
                return ResourceManager.GetString("FilterProgramDef_TimeIntervalBetweenFlushing", resourceCulture);
            }
        }
        /// <summary>
        /// Entries ending in _ToolTip are independent keys and are not derived from the entry
        /// without the suffix on the line above. A caller showing both the label and its tooltip
        /// makes two lookups. A missing tooltip entry falls back or yields null on its own, without
        /// affecting the label text.
        /// </summary>
        public static string FilterProgramDef_TimeIntervalBetweenFlushing_ToolTip {
            get {
                return ResourceManager.GetString("FilterProgramDef_TimeIntervalBetweenFlushing_ToolTip", resourceCulture);
            }
        }
        public static string FilterProgramDef_VolumeIntervalBetweenFlushing {
            get {
                return ResourceManager.GetString("FilterProgramDef_VolumeIntervalBetweenFlushing", resourceCulture);
            }
        }
        public static string FilterProgramHeader {
            get {
                return ResourceManager.GetString("FilterProgramHeader", resourceCulture);
            }
        }
        /// <summary>
        /// Properties are arranged by name without regard to letter case: FilterProgramHeader,
        /// FilterPrograms and FilterProgramValve differ at the fourteenth character as H, s and V,
        /// which sort as h, s, v. The order has no effect at run time, so a new property works
        /// wherever it is placed. Keeping the same arrangement only makes a given key easier to
        /// find.
        /// </summary>
        public static string FilterPrograms {
            get {
                return ResourceManager.GetString("FilterPrograms", resourceCulture);
            }
        }
        public static string FilterProgramValve {
            get {
                return ResourceManager.GetString("FilterProgramValve", resourceCulture);
            }
        }
        public static string FilterProgramView_FilterOption_AutoOpenValve {
            get {
                return ResourceManager.GetString("FilterProgramView_FilterOption_AutoOpenValve", resourceCulture);
            }
        }
        public static string FilterProgramView_FilterOption_Flushing {
            get {
                return ResourceManager.GetString("FilterProgramView_FilterOption_Flushing", resourceCulture);
            }
        }
        public static string FilterProgramView_FilterOption_ManualOpenValve {
            get {
                return ResourceManager.GetString("FilterProgramView_FilterOption_ManualOpenValve", resourceCulture);
            }
        }
        public static string FindSolenoidParameters {
            get {
                return ResourceManager.GetString("FindSolenoidParameters", resourceCulture);
            }
        }
        public static string FindSolenoidParameters_ToolTip {
            get {
                return ResourceManager.GetString("FindSolenoidParameters_ToolTip", resourceCulture);
            }
        }
        public static string FinishTime {
            get {
                return ResourceManager.GetString("FinishTime", resourceCulture);
            }
        }
        public static string FirstReportTable {
            get {
                return ResourceManager.GetString("FirstReportTable", resourceCulture);
            }
        }
        public static string FirstReportTable_ToolTip {
            get {
                return ResourceManager.GetString("FirstReportTable_ToolTip", resourceCulture);
            }
        }
        /// <summary>
        /// The FixView_ActionCenter family, like the FixView_Hardware and FixView_Logical families
        /// below it, shares only a name prefix. Nothing in code groups them, and each member is a
        /// standalone getter with its own literal key. Adding a member to a family means adding a
        /// resource entry and a getter of the same shape.
        /// </summary>
        public static string FixView_ActionCenter {
            get {
                return ResourceManager.GetString("FixView_ActionCenter", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_CropType {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_CropType", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_FieldUnits {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_FieldUnits", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_FlowSource {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_FlowSource", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_IFI {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_IFI", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_NetProtection {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_NetProtection", resourceCulture);
            }
        }
        public static string FixView_ActionCenter_WS {
            get {
                return ResourceManager.GetString("FixView_ActionCenter_WS", resourceCulture);
            }
        }
        public static string FixView_ConditionProgram {
            get {
                return ResourceManager.GetString("FixView_ConditionProgram", resourceCulture);
            }
        }
        public static string FixView_DisplayAllOrActiveOnlyPrograms {
            get {
                return ResourceManager.GetString("FixView_DisplayAllOrActiveOnlyPrograms", resourceCulture);
            }
        }
        public static string FixView_Hardware {
            get {
                return ResourceManager.GetString("FixView_Hardware", resourceCulture);
            }
        }
        public static string FixView_Hardware_FieldUnits {
            get {
                return ResourceManager.GetString("FixView_Hardware_FieldUnits", resourceCulture);
            }
        }
        public static string FixView_Hardware_Impacts {
            get {
                return ResourceManager.GetString("FixView_Hardware_Impacts", resourceCulture);
            }
        }
        /// <summary>
        /// The key here is FixView_Hardware_Intracts, while the hardware definition entry further
        /// down uses HardwareDef_Intracs. Each getter looks up exactly the literal it passes, so
        /// these are two distinct entries, and each must exist under its own spelling.
        /// </summary>
        public static string FixView_Hardware_Intracts {
            get {
                return ResourceManager.GetString("FixView_Hardware_Intracts", resourceCulture);
            }
        }
        public static string FixView_Hardware_IRRInetMSlaves {
            get {
                return ResourceManager.GetString("FixView_Hardware_IRRInetMSlaves", resourceCulture);
            }
        }
        public static string FixView_Hardware_LocalModules {
            get {
                return ResourceManager.GetString("FixView_Hardware_LocalModules", resourceCulture);
            }
        }
        public static string FixView_Hardware_Piccolos {
            get {
                return ResourceManager.GetString("FixView_Hardware_Piccolos", resourceCulture);
            }
        }
        /// <summary>
        /// The standard ResourceManager compares resource names case-sensitively by default. The
        /// entry must therefore carry the same capitals as the literal FixView_Hardware_PIUs. An
        /// entry stored as FixView_Hardware_Pius would not be found under the default setting.
        /// </summary>
        public static string FixView_Hardware_PIUs {
            get {
                return ResourceManager.GetString("FixView_Hardware_PIUs", resourceCulture);
            }
        }
        public static string FixView_Hardware_SCComms {
            get {
                return ResourceManager.GetString("FixView_Hardware_SCComms", resourceCulture);
            }
        }
        public static string FixView_Hardware_SrcDecAdapters {
            get {
                return ResourceManager.GetString("FixView_Hardware_SrcDecAdapters", resourceCulture);
            }
        }
        public static string FixView_Hardware_SrcDecs {
            get {
                return ResourceManager.GetString("FixView_Hardware_SrcDecs", resourceCulture);
            }
        }
        public static string FixView_IconView_ToolTip {
            get {
                return ResourceManager.GetString("FixView_IconView_ToolTip", resourceCulture);
            }
        }
        public static string FixView_IrrigationGroupHoldUntil {
            get {
                return ResourceManager.GetString("FixView_IrrigationGroupHoldUntil", resourceCulture);
            }
        }
        public static string FixView_ListView {
            get {
                return ResourceManager.GetString("FixView_ListView", resourceCulture);
            }
        }
        public static string FixView_ListView_Expanded {
            get {
                return ResourceManager.GetString("FixView_ListView_Expanded", resourceCulture);
            }
        }
        public static string FixView_ListView_Normal {
            get {
                return ResourceManager.GetString("FixView_ListView_Normal", resourceCulture);
            }
        }
        public static string FixView_Logical {
            get {
                return ResourceManager.GetString("FixView_Logical", resourceCulture);
            }
        }
        public static string FixView_Logical_AnalogInput {
            get {
                return ResourceManager.GetString("FixView_Logical_AnalogInput", resourceCulture);
            }
        }
        public static string FixView_Logical_AnalogOutput {
            get {
                return ResourceManager.GetString("FixView_Logical_AnalogOutput", resourceCulture);
            }
        }
        public static string FixView_Logical_DigitalInput {
            get {
                return ResourceManager.GetString("FixView_Logical_DigitalInput", resourceCulture);
            }
        }
        public static string FixView_Logical_DigitalOutput {
            get {
                return ResourceManager.GetString("FixView_Logical_DigitalOutput", resourceCulture);
            }
        }
        /// <summary>
        /// The FixView_Logical getters return display text only. Reading or changing one of these
        /// strings alters labels and has no effect on any logical element, input, output or flag
        /// that the names mention.
        /// </summary>
        public static string FixView_Logical_DummyFlag {
            get {
                return ResourceManager.GetString("FixView_Logical_DummyFlag", resourceCulture);
            }
        }
        public static string FixView_Logical_ExternalFlag {
            get {
                return ResourceManager.GetString("FixView_Logical_ExternalFlag", resourceCulture);
            }
        }
        public static string FixView_Logical_FertFarms {
            get {
                return ResourceManager.GetString("FixView_Logical_FertFarms", resourceCulture);
            }
        }
        public static string FixView_Logical_FertPumps {
            get {
                return ResourceManager.GetString("FixView_Logical_FertPumps", resourceCulture);
            }
        }
        public static string FixView_Logical_FieldUnits {
            get {
                return ResourceManager.GetString("FixView_Logical_FieldUnits", resourceCulture);
            }
        }
        public static string FixView_Logical_FilterPrograms {
            get {
                return ResourceManager.GetString("FixView_Logical_FilterPrograms", resourceCulture);
            }
        }
        public static string FixView_Logical_InputOutputs {
            get {
                return ResourceManager.GetString("FixView_Logical_InputOutputs", resourceCulture);
            }
        }
        public static string FixView_Logical_IrrigationPrograms {
            get {
                return ResourceManager.GetString("FixView_Logical_IrrigationPrograms", resourceCulture);
            }
        }
        public static string FixView_Logical_LogicFlag {
            get {
                return ResourceManager.GetString("FixView_Logical_LogicFlag", resourceCulture);
            }
        }
        public static string FixView_Logical_MainLines {
            get {
                return ResourceManager.GetString("FixView_Logical_MainLines", resourceCulture);
            }
        }
        public static string FixView_Logical_Meter {
            get {
                return ResourceManager.GetString("FixView_Logical_Meter", resourceCulture);
            }
        }
        public static string FixView_Logical_Sensor {
            get {
                return ResourceManager.GetString("FixView_Logical_Sensor", resourceCulture);
            }
        }
        public static string FixView_Logical_VirtualAI {
            get {
                return ResourceManager.GetString("FixView_Logical_VirtualAI", resourceCulture);
            }
        }
        public static string FixView_Logical_VirtualMeter {
            get {
                return ResourceManager.GetString("FixView_Logical_VirtualMeter", resourceCulture);
            }
        }
        /// <summary>
        /// FixView_NoCropTypeFilterOptionSelected and FixView_NoFilterOptionSelected on the next
        /// property are separate messages. The calling code decides which one to show, since
        /// neither getter inspects any selection state.
        /// </summary>
        public static string FixView_NoCropTypeFilterOptionSelected {
            get {
                return ResourceManager.GetString("FixView_NoCropTypeFilterOptionSelected", resourceCulture);
            }
        }
        public static string FixView_NoFilterOptionSelected {
            get {
                return ResourceManager.GetString("FixView_NoFilterOptionSelected", resourceCulture);
            }
        }
        public static string FixView_SelectScopeAndViewClickShow {
            get {
                return ResourceManager.GetString("FixView_SelectScopeAndViewClickShow", resourceCulture);
            }
        }
        public static string FixView_ShowHideDetailView {
            get {
                return ResourceManager.GetString("FixView_ShowHideDetailView", resourceCulture);
            }
        }
        public static string FixView_ShowHideMainLineView {
            get {
                return ResourceManager.GetString("FixView_ShowHideMainLineView", resourceCulture);
            }
        }
        public static string FixView_ShowHidePrograms {
            get {
                return ResourceManager.GetString("FixView_ShowHidePrograms", resourceCulture);
            }
        }
        /// <summary>
        /// Short keys such as Flow are still exact names, not prefixes. Reading this property
        /// returns only the entry named Flow, never FlowDecimalPlaces, FlowPeriod or any other
        /// entry that starts with the same letters.
        /// </summary>
        public static string Flow {
            get {
                return ResourceManager.GetString("Flow", resourceCulture);
            }
        }
        public static string FlowDecimalPlaces {
            get {
                return ResourceManager.GetString("FlowDecimalPlaces", resourceCulture);
            }
        }
        public static string FlowPeriod {
            get {
                return ResourceManager.GetString("FlowPeriod", resourceCulture);
            }
        }
        public static string FlowPeriod_ToolTip {
            get {
                return ResourceManager.GetString("FlowPeriod_ToolTip", resourceCulture);
            }
        }
        /// <summary>
        /// FlowSensor_K and FlowSensor_O are separate entries that differ only in their final
        /// letter. The getter treats the suffix as part of an opaque key and attaches no meaning to
        /// it.
        /// </summary>
        public static string FlowSensor_K {
            get {
                return ResourceManager.GetString("FlowSensor_K", resourceCulture);
            }
        }
        public static string FlowSensor_O {
            get {
                return ResourceManager.GetString("FlowSensor_O", resourceCulture);
            }
        }
        public static string FlowSource_NoItems {
            get {
                return ResourceManager.GetString("FlowSource_NoItems", resourceCulture);
            }
        }
        public static string FlowSourceDef_AddFlowSourceUser {
            get {
                return ResourceManager.GetString("FlowSourceDef_AddFlowSourceUser", resourceCulture);
            }
        }
        public static string FlowSourceDef_Children {
            get {
                return ResourceManager.GetString("FlowSourceDef_Children", resourceCulture);
            }
        }
        public static string FlowSourceDef_EditFlowSourceUser {
            get {
                return ResourceManager.GetString("FlowSourceDef_EditFlowSourceUser", resourceCulture);
            }
        }
        /// <summary>
        /// Every getter is static and uses no instance state, so these strings can be read without
        /// creating an IccDictionary object. Calls from different places all reach the same
        /// resource manager and culture member.
        /// </summary>
        public static string FlowSourceDef_ErrorUserMaySelectOnlyOnce {
            get {
                return ResourceManager.GetString("FlowSourceDef_ErrorUserMaySelectOnlyOnce", resourceCulture);
            }
        }
        public static string FlowSourceDef_FlowDeviation {
            get {
                return ResourceManager.GetString("FlowSourceDef_FlowDeviation", resourceCulture);
            }
        }
        public static string FlowSourceDef_FlowSourceUsersList {
            get {
                return ResourceManager.GetString("FlowSourceDef_FlowSourceUsersList", resourceCulture);
            }
        }
        public static string FlowSourceDef_FlowTotal {
            get {
                return ResourceManager.GetString("FlowSourceDef_FlowTotal", resourceCulture);
            }
        }
        public static string FlowSourceDef_InfoText {
            get {
                return ResourceManager.GetString("FlowSourceDef_InfoText", resourceCulture);
            }
        }
        /// <summary>
        /// Every getter passes the same resourceCulture member, so assigning it switches all of
        /// these strings together. There is no per-property culture. Showing one string in a
        /// different language from the rest requires calling the resource manager directly rather
        /// than going through these properties.
        /// </summary>
        public static string FlowSourceDef_LastUpdateDetails {
            get {
                return ResourceManager.GetString("FlowSourceDef_LastUpdateDetails", resourceCulture);
            }
        }
        public static string FlowSourceDef_MaxFlow {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlow", resourceCulture);
            }
        }
        public static string FlowSourceDef_MaxFlowAlert {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlowAlert", resourceCulture);
            }
        }
        /// <summary>
        /// When resourceCulture is null, the standard GetString overload uses the reading thread's
        /// CurrentUICulture. In that case the returned text follows the UI culture of whichever
        /// thread reads the property, so two threads with different UI cultures can get different
        /// text for the same key.
        /// </summary>
        public static string FlowSourceDef_MaxFlowDateTime {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlowDateTime", resourceCulture);
            }
        }
        public static string FlowSourceDef_MaxFlowDetected {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlowDetected", resourceCulture);
            }
        }
        public static string FlowSourceDef_MaxFlowError {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlowError", resourceCulture);
            }
        }
        public static string FlowSourceDef_MaxFlowTime {
            get {
                return ResourceManager.GetString("FlowSourceDef_MaxFlowTime", resourceCulture);
            }
        }
        public static string FlowSourceDef_Name {
            get {
                return ResourceManager.GetString("FlowSourceDef_Name", resourceCulture);
            }
        }
        public static string FlowSourceDef_ProgramDuration {
            get {
                return ResourceManager.GetString("FlowSourceDef_ProgramDuration", resourceCulture);
            }
        }
        public static string FlowSourceDef_TabChildren {
            get {
                return ResourceManager.GetString("FlowSourceDef_TabChildren", resourceCulture);
            }
        }
        public static string FlowSourceDef_ValvesCount {
            get {
                return ResourceManager.GetString("FlowSourceDef_ValvesCount", resourceCulture);
            }
        }
        public static string FlowSourceDetails {
            get {
                return ResourceManager.GetString("FlowSourceDetails", resourceCulture);
            }
        }
        public static string FlowUnit {
            get {
                return ResourceManager.GetString("FlowUnit", resourceCulture);
            }
        }
        /// <summary>
        /// ForDate, ForMonth and ForWeek are three independent entries. The getters take no
        /// parameters and do no date arithmetic, so any date shown beside these labels is computed
        /// and formatted by the caller.
        /// </summary>
        public static string ForDate {
            get {
                return ResourceManager.GetString("ForDate", resourceCulture);
            }
        }
        public static string ForMonth {
            get {
                return ResourceManager.GetString("ForMonth", resourceCulture);
            }
        }
        public static string ForWeek {
            get {
                return ResourceManager.GetString("ForWeek", resourceCulture);
            }
        }
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        /// <summary>
        /// GetOTP, GetServerDetails and GetServerLoggers are only getters for text. Despite the
        /// verbs in their names, they contact nothing and perform no action beyond the resource
        /// lookup, so reading them has no side effects.
        /// </summary>
        public static string GetOTP {
            get {
                return ResourceManager.GetString("GetOTP", resourceCulture);
            }
        }
        public static string GetServerDetails {
            get {
                return ResourceManager.GetString("GetServerDetails", resourceCulture);
            }
        }
        public static string GetServerLoggers {
            get {
                return ResourceManager.GetString("GetServerLoggers", resourceCulture);
            }
        }
        /// <summary>
        /// The GIS_ and GISDef_ prefixes make distinct keys even where the rest of the name
        /// matches, for example GIS_Zoom and GISDef_Zoom, or GIS_LabelZoom and GISDef_LabelZoom.
        /// Each lookup returns only its own entry, so editing the text of one does not change the
        /// other.
        /// </summary>
        public static string GIS_GetElementLocation {
            get {
                return ResourceManager.GetString("GIS_GetElementLocation", resourceCulture);
            }
        }
        public static string GIS_LabelZoom {
            get {
                return ResourceManager.GetString("GIS_LabelZoom", resourceCulture);
            }
        }
        public static string GIS_PlaceElementHere {
            get {
                return ResourceManager.GetString("GIS_PlaceElementHere", resourceCulture);
            }
        }
        public static string GIS_PlaceElementHere_ToolTip {
            get {
                return ResourceManager.GetString("GIS_PlaceElementHere_ToolTip", resourceCulture);
            }
        }
        public static string GIS_ProjectDefaultView {
            get {
                return ResourceManager.GetString("GIS_ProjectDefaultView", resourceCulture);
            }
        }
        public static string GIS_SetMapLocationAndZoom {
            get {
                return ResourceManager.GetString("GIS_SetMapLocationAndZoom", resourceCulture);
            }
        }
        public static string GIS_UserDefaultView {
            get {
                return ResourceManager.GetString("GIS_UserDefaultView", resourceCulture);
            }
        }
        public static string GIS_Zoom {
            get {
                return ResourceManager.GetString("GIS_Zoom", resourceCulture);
            }
        }
        public static string GISData {
            get {
                return ResourceManager.GetString("GISData", resourceCulture);
            }
        }
        public static string GISData_ToolTip {
            get {
                return ResourceManager.GetString("GISData_ToolTip", resourceCulture);
            }
        }
        public static string GISDef_EntityType {
            get {
                return ResourceManager.GetString("GISDef_EntityType", resourceCulture);
            }
        }
        public static string GISDef_InfoText {
            get {
                return ResourceManager.GetString("GISDef_InfoText", resourceCulture);
            }
        }
        public static string GISDef_LabelZoom {
            get {
                return ResourceManager.GetString("GISDef_LabelZoom", resourceCulture);
            }
        }
        public static string GISDef_Zoom {
            get {
                return ResourceManager.GetString("GISDef_Zoom", resourceCulture);
            }
        }
        public static string GraphicPreview {
            get {
                return ResourceManager.GetString("GraphicPreview", resourceCulture);
            }
        }
        public static string Group_WaitClosingDelay {
            get {
                return ResourceManager.GetString("Group_WaitClosingDelay", resourceCulture);
            }
        }
        /// <summary>
        /// The five GroupBy entries (Day, EventType, Month, Week and Year) are individual
        /// properties rather than one lookup that takes a parameter. Code that maps a grouping
        /// choice to its label has to select among these properties itself. A new grouping needs
        /// both a new resource entry and a new getter.
        /// </summary>
        public static string GroupBy_Day {
            get {
                return ResourceManager.GetString("GroupBy_Day", resourceCulture);
            }
        }
        public static string GroupBy_EventType {
            get {
                return ResourceManager.GetString("GroupBy_EventType", resourceCulture);
            }
        }
        public static string GroupBy_Month {
            get {
                return ResourceManager.GetString("GroupBy_Month", resourceCulture);
            }
        }
        public static string GroupBy_Week {
            get {
                return ResourceManager.GetString("GroupBy_Week", resourceCulture);
            }
        }
        public static string GroupBy_Year {
            get {
                return ResourceManager.GetString("GroupBy_Year", resourceCulture);
            }
        }
        public static string GroupInternalNumber {
            get {
                return ResourceManager.GetString("GroupInternalNumber", resourceCulture);
            }
        }
        public static string HardwareDef_AnalogInputUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_AnalogInputUseChannels", resourceCulture);
            }
        }
        public static string HardwareDef_AnalogOutputIOUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_AnalogOutputIOUseChannels", resourceCulture);
            }
        }
        /// <summary>
        /// HardwareDef_CannotChangeModuleType and HardwareDef_ChannelInUsed on the next property
        /// only return text. The getter checks nothing about modules or channels and returns the
        /// same string whether or not any such condition holds.
        /// </summary>
        public static string HardwareDef_CannotChangeModuleType {
            get {
                return ResourceManager.GetString("HardwareDef_CannotChangeModuleType", resourceCulture);
            }
        }
        public static string HardwareDef_ChannelInUsed {
            get {
                return ResourceManager.GetString("HardwareDef_ChannelInUsed", resourceCulture);
            }
        }
        public static string HardwareDef_DigitalInputUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_DigitalInputUseChannels", resourceCulture);
            }
        }
        public static string HardwareDef_DigitalOutputUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_DigitalOutputUseChannels", resourceCulture);
            }
        }
        public static string HardwareDef_Impacts {
            get {
                return ResourceManager.GetString("HardwareDef_Impacts", resourceCulture);
            }
        }
        public static string HardwareDef_Intracs {
            get {
                return ResourceManager.GetString("HardwareDef_Intracs", resourceCulture);
            }
        }
        public static string HardwareDef_Intracs_Details {
            get {
                return ResourceManager.GetString("HardwareDef_Intracs_Details", resourceCulture);
            }
        }
        public static string HardwareDef_IRRInetMSlaves {
            get {
                return ResourceManager.GetString("HardwareDef_IRRInetMSlaves", resourceCulture);
            }
        }
        public static string HardwareDef_IRRInetMSlaves_Details {
            get {
                return ResourceManager.GetString("HardwareDef_IRRInetMSlaves_Details", resourceCulture);
            }
        }
        public static string HardwareDef_LocalModules {
            get {
                return ResourceManager.GetString("HardwareDef_LocalModules", resourceCulture);
            }
        }
        public static string HardwareDef_MetersUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_MetersUseChannels", resourceCulture);
            }
        }
        public static string HardwareDef_Piccolos {
            get {
                return ResourceManager.GetString("HardwareDef_Piccolos", resourceCulture);
            }
        }
        public static string HardwareDef_PIUs {
            get {
                return ResourceManager.GetString("HardwareDef_PIUs", resourceCulture);
            }
        }
        public static string HardwareDef_SCComm {
            get {
                return ResourceManager.GetString("HardwareDef_SCComm", resourceCulture);
            }
        }
        public static string HardwareDef_SCComm_Details {
            get {
                return ResourceManager.GetString("HardwareDef_SCComm_Details", resourceCulture);
            }
        }
        /// <summary>
        /// These properties have a get accessor and no setter, so their text cannot be changed
        /// through this class at run time. Only edits to the resource entries, or a different
        /// culture, change what HardwareDef_SelectView returns.
        /// </summary>
        public static string HardwareDef_SelectView {
            get {
                return ResourceManager.GetString("HardwareDef_SelectView", resourceCulture);
            }
        }
        public static string HardwareDef_SensorsUseChannels {
            get {
                return ResourceManager.GetString("HardwareDef_SensorsUseChannels", resourceCulture);
            }
        }
        public static string HardwareDef_SrcDec {
            get {
                return ResourceManager.GetString("HardwareDef_SrcDec", resourceCulture);
            }
        }
        public static string HardwareDef_SrcDec_Details {
            get {
                return ResourceManager.GetString("HardwareDef_SrcDec_Details", resourceCulture);
            }
        }
        public static string HardwareDef_SrcDecAdapter {
            get {
                return ResourceManager.GetString("HardwareDef_SrcDecAdapter", resourceCulture);
            }
        }
        public static string HardwareDef_SrcDecAdapter_Details {
            get {
                return ResourceManager.GetString("HardwareDef_SrcDecAdapter_Details", resourceCulture);
            }
        }
        public static string HardwareFailure {
            get {
                return ResourceManager.GetString("HardwareFailure", resourceCulture);
            }
        }
        /// <summary>
        /// HasActiveScheduledTask, HasActiveScheduledTasks and HasOneActiveScheduledTask are three
        /// separate entries. None of the getters takes a count, so the calling code chooses among
        /// them for a given number of tasks.
        /// </summary>
        public static string HasActiveScheduledTask {
            get {
                return ResourceManager.GetString("HasActiveScheduledTask", resourceCulture);
            }
        }
        public static string HasActiveScheduledTasks {
            get {
                return ResourceManager.GetString("HasActiveScheduledTasks", resourceCulture);
            }
        }
        public static string HasOneActiveScheduledTask {
            get {
                return ResourceManager.GetString("HasOneActiveScheduledTask", resourceCulture);
            }
        }
        public static string HelpNotInstalled {
            get {
                return ResourceManager.GetString("HelpNotInstalled", resourceCulture);
            }
        }
        public static string HideDetails {
            get {
                return ResourceManager.GetString("HideDetails", resourceCulture);
            }
        }
        public static string HighDayAcc {
            get {
                return ResourceManager.GetString("HighDayAcc", resourceCulture);
            }
        }
        public static string HighMonthAcc {
            get {
                return ResourceManager.GetString("HighMonthAcc", resourceCulture);
            }
        }
        public static string HighWeekAcc {
            get {
                return ResourceManager.GetString("HighWeekAcc", resourceCulture);
            }
        }
        public static string HighYearAcc {
            get {
                return ResourceManager.GetString("HighYearAcc", resourceCulture);
            }
        }
        /// <summary>
        /// HoldVoltage and HoldVolts are different keys. A missing entry for one is never filled
        /// from the other; each falls back only through parent cultures under its own name.
        /// </summary>
        public static string HoldVoltage {
            get {
                return ResourceManager.GetString("HoldVoltage", resourceCulture);
            }
        }
        public static string HoldVolts {
            get {
                return ResourceManager.GetString("HoldVolts", resourceCulture);
            }
        }
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        public static string Humidity {
            get {
                return ResourceManager.GetString("Humidity", resourceCulture);
            }
        }
        /// <summary>
        /// HWDef_HardwareConfiguration and HWFailure use the HW abbreviation, while HardwareFailure
        /// above spells the word out. HardwareFailure and HWFailure are separate keys, so their
        /// texts can differ within any one culture.
        /// </summary>
        public static string HWDef_HardwareConfiguration {
            get {
                return ResourceManager.GetString("HWDef_HardwareConfiguration", resourceCulture);
            }
        }
        public static string HWFailure {
            get {
                return ResourceManager.GetString("HWFailure", resourceCulture);
            }
        }
        public static string ICC_Permission {
            get {
                return ResourceManager.GetString("ICC_Permission", resourceCulture);
            }
        }
        public static string ICC_Running_CreateNewInstance {
            get {
                return ResourceManager.GetString("ICC_Running_CreateNewInstance", resourceCulture);
            }
        }
        /// <summary>
        /// The ICC_Server_Message properties add a number to a fixed prefix, but that number is
        /// only part of the literal key. No getter here accepts a number, so code holding a numeric
        /// value must map it to one of these properties itself. A number without a matching
        /// property gets no text from this class.
        /// </summary>
        public static string ICC_Server_Message_1 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_1", resourceCulture);
            }
        }
        public static string ICC_Server_Message_10 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_10", resourceCulture);
            }
        }
        /// <summary>
        /// Within the numbered messages, names are ordered by character, not by numeric value.
        /// ICC_Server_Message_100 sits before ICC_Server_Message_15 because, after the shared 1,
        /// the character 0 sorts before 5. Likewise 5 comes after 45 and before 50. Moving a
        /// property changes nothing at run time.
        /// </summary>
        public static string ICC_Server_Message_100 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_100", resourceCulture);
            }
        }
        public static string ICC_Server_Message_15 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_15", resourceCulture);
            }
        }
        public static string ICC_Server_Message_2 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_2", resourceCulture);
            }
        }
        public static string ICC_Server_Message_20 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_20", resourceCulture);
            }
        }
        public static string ICC_Server_Message_21 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_21", resourceCulture);
            }
        }
        public static string ICC_Server_Message_25 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_25", resourceCulture);
            }
        }
        public static string ICC_Server_Message_26 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_26", resourceCulture);
            }
        }
        public static string ICC_Server_Message_30 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_30", resourceCulture);
            }
        }
        public static string ICC_Server_Message_31 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_31", resourceCulture);
            }
        }
        public static string ICC_Server_Message_40 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_40", resourceCulture);
            }
        }
        public static string ICC_Server_Message_41 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_41", resourceCulture);
            }
        }
        public static string ICC_Server_Message_45 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_45", resourceCulture);
            }
        }
        public static string ICC_Server_Message_5 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_5", resourceCulture);
            }
        }
        public static string ICC_Server_Message_50 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_50", resourceCulture);
            }
        }
        public static string ICC_Server_Message_51 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_51", resourceCulture);
            }
        }
        public static string ICC_Server_Message_6 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_6", resourceCulture);
            }
        }
        public static string ICC_Server_Message_60 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_60", resourceCulture);
            }
        }
        public static string ICC_Server_Message_61 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_61", resourceCulture);
            }
        }
        public static string ICC_Server_Message_7 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_7", resourceCulture);
            }
        }
        public static string ICC_Server_Message_70 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_70", resourceCulture);
            }
        }
        public static string ICC_Server_Message_75 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_75", resourceCulture);
            }
        }
        public static string ICC_Server_Message_80 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_80", resourceCulture);
            }
        }
        public static string ICC_Server_Message_81 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_81", resourceCulture);
            }
        }
        public static string ICC_Server_Message_82 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_82", resourceCulture);
            }
        }
        public static string ICC_Server_Message_9 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_9", resourceCulture);
            }
        }
        /// <summary>
        /// ICC_Server_Message_999 ends the numbered run because the characters 99 sort after the
        /// single 9 on the previous property. To keep the same arrangement, a number added later
        /// goes where its characters place it, not where its value would.
        /// </summary>
        public static string ICC_Server_Message_999 {
            get {
                return ResourceManager.GetString("ICC_Server_Message_999", resourceCulture);
            }
        }
        /// <summary>
        /// ICC_Server_Running_CannotStartStandalone and ICC_Server_Running_CannotStartTerminal on
        /// the next property are text only. The getters check no server or process state and return
        /// the same string whether or not a server is running.
        /// </summary>
        public static string ICC_Server_Running_CannotStartStandalone {
            get {
                return ResourceManager.GetString("ICC_Server_Running_CannotStartStandalone", resourceCulture);
            }
        }
        public static string ICC_Server_Running_CannotStartTerminal {
            get {
                return ResourceManager.GetString("ICC_Server_Running_CannotStartTerminal", resourceCulture);
            }
        }
        /// <summary>
        /// The four ICC_Server_VersionMismatch entries (Details, DownloadFromServer, RestartClient
        /// and Title) are fetched one at a time. Assembling them into a single prompt is up to the
        /// caller. Each may fall back to a different culture if a translation set holds only some
        /// of them.
        /// </summary>
        public static string ICC_Server_VersionMismatch_Details {
            get {
                return ResourceManager.GetString("ICC_Server_VersionMismatch_Details", resourceCulture);
            }
        }
        public static string ICC_Server_VersionMismatch_DownloadFromServer {
            get {
                return ResourceManager.GetString("ICC_Server_VersionMismatch_DownloadFromServer", resourceCulture);
            }
        }
        public static string ICC_Server_VersionMismatch_RestartClient {
            get {
                return ResourceManager.GetString("ICC_Server_VersionMismatch_RestartClient", resourceCulture);
            }
        }
        public static string ICC_Server_VersionMismatch_Title {
            get {
                return ResourceManager.GetString("ICC_Server_VersionMismatch_Title", resourceCulture);
            }
        }
        public static string ICC_Service {
            get {
                return ResourceManager.GetString("ICC_Service", resourceCulture);
            }
        }
        /// <summary>
        /// The ICC_Service entries resolve to text only. Reading ICC_Service_ActiveProject or the
        /// entries that begin with Can does not query any service, project or database, and it has
        /// no effect on them.
        /// </summary>
        public static string ICC_Service_ActiveProject {
            get {
                return ResourceManager.GetString("ICC_Service_ActiveProject", resourceCulture);
            }
        }
        public static string ICC_Service_CanBackupDatabase {
            get {
                return ResourceManager.GetString("ICC_Service_CanBackupDatabase", resourceCulture);
            }
        }
        public static string ICC_Service_CanChangeDatabaseScheme {
            get {
                return ResourceManager.GetString("ICC_Service_CanChangeDatabaseScheme", resourceCulture);
            }
        }
        /// <summary>
        /// Every property in this class follows the same shape: a static string property with a get
        /// accessor that makes a single GetString call with its own literal key and the shared
        /// culture. A new entry is added by repeating that shape with a new key and a matching
        /// resource entry. The name must not duplicate any other property of the class, because a
        /// second definition with the same name fails to compile.
        /// </summary>
        public static string ICC_Service_CanCreateDatabase {
            get {
                return ResourceManager.GetString("ICC_Service_CanCreateDatabase", resourceCulture);
            }
        }
    }
}
