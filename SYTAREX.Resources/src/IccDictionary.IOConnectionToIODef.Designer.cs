namespace SYTAREX.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class IccDictionary {
        
        /// <summary>
        ///   Looks up a localized string similar to Format CH{0}.
        /// </summary>
        public static string IOConnectionDef_DigitalInputChannelFormatter {
            get {
                return ResourceManager.GetString("IOConnectionDef_DigitalInputChannelFormatter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DO_Auto.
        /// </summary>
        public static string IOConnectionDef_DigitalOutputAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_DigitalOutputAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format CH{0}.
        /// </summary>
        public static string IOConnectionDef_DigitalOutputChannelFormatter {
            get {
                return ResourceManager.GetString("IOConnectionDef_DigitalOutputChannelFormatter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Closed.
        /// </summary>
        public static string IOConnectionDef_DO_Closed {
            get {
                return ResourceManager.GetString("IOConnectionDef_DO_Closed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string IOConnectionDef_DO_ManualOpen {
            get {
                return ResourceManager.GetString("IOConnectionDef_DO_ManualOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string IOConnectionDef_DO_Open {
            get {
                return ResourceManager.GetString("IOConnectionDef_DO_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Element Type.
        /// </summary>
        public static string IOConnectionDef_ElementType {
            get {
                return ResourceManager.GetString("IOConnectionDef_ElementType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in update data.
        /// </summary>
        public static string IOConnectionDef_ErrorUpdateData {
            get {
                return ResourceManager.GetString("IOConnectionDef_ErrorUpdateData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Flag Auto.
        /// </summary>
        public static string IOConnectionDef_ExternalFlagAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_ExternalFlagAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FU Connection Channel.
        /// </summary>
        public static string IOConnectionDef_FUConnectionChannel {
            get {
                return ResourceManager.GetString("IOConnectionDef_FUConnectionChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Impacts.
        /// </summary>
        public static string IOConnectionDef_Impacts {
            get {
                return ResourceManager.GetString("IOConnectionDef_Impacts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Flag Auto.
        /// </summary>
        public static string IOConnectionDef_InternalFlagAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_InternalFlagAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Velvetro Slaves.
        /// </summary>
        public static string IOConnectionDef_VelvetroSlaves {
            get {
                return ResourceManager.GetString("IOConnectionDef_VelvetroSlaves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IRR IneMS Slave.
        /// </summary>
        public static string IOConnectionDef_IRRInetMSlave {
            get {
                return ResourceManager.GetString("IOConnectionDef_IRRInetMSlave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Name.
        /// </summary>
        public static string IOConnectionDef_ItemName {
            get {
                return ResourceManager.GetString("IOConnectionDef_ItemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Modules.
        /// </summary>
        public static string IOConnectionDef_LocalModules {
            get {
                return ResourceManager.GetString("IOConnectionDef_LocalModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log Flag Auto.
        /// </summary>
        public static string IOConnectionDef_LogFlagAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_LogFlagAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manually Opened.
        /// </summary>
        public static string IOCOnnectionDef_ManuallyOpened {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_ManuallyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manual Open.
        /// </summary>
        public static string IOConnectionDef_ManualOpen {
            get {
                return ResourceManager.GetString("IOConnectionDef_ManualOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter Auto.
        /// </summary>
        public static string IOConnectionDef_MeterAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_MeterAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Momentary On.
        /// </summary>
        public static string IOConnectionDef_MomentaryOn {
            get {
                return ResourceManager.GetString("IOConnectionDef_MomentaryOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I/O connection with name {0} already exist.
        /// </summary>
        public static string IOCOnnectionDef_NameAlreadyExist {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_NameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No channel number defined.
        /// </summary>
        public static string IOConnectionDef_NoChannelDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_NoChannelDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No element type defined.
        /// </summary>
        public static string IOConnectionDef_NoElementTypeDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_NoElementTypeDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Piccolo defined.
        /// </summary>
        public static string IOConnectionDef_NoPiccoloDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_NoPiccoloDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No RTU defined.
        /// </summary>
        public static string IOConnectionDef_NoRTUDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_NoRTUDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Source defined.
        /// </summary>
        public static string IOConnectionDef_NoSrcDecDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_NoSrcDecDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Manually.
        /// </summary>
        public static string IOCOnnectionDef_OpenManually {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_OpenManually", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection used.
        /// </summary>
        public static string IOConnectionDef_PhysicalConnectionType {
            get {
                return ResourceManager.GetString("IOConnectionDef_PhysicalConnectionType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piccolo not defined.
        /// </summary>
        public static string IOConnectionDef_PiccoloDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_PiccoloDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Piccolos.
        /// </summary>
        public static string IOConnectionDef_Piccolos {
            get {
                return ResourceManager.GetString("IOConnectionDef_Piccolos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format R{0}S{1}.
        /// </summary>
        public static string IOConnectionDef_RackSlotFormat {
            get {
                return ResourceManager.GetString("IOConnectionDef_RackSlotFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Item.
        /// </summary>
        public static string IOConnectionDef_RenameItem {
            get {
                return ResourceManager.GetString("IOConnectionDef_RenameItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTU not defined.
        /// </summary>
        public static string IOConnectionDef_RTUDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_RTUDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The desired name already used in another FU.
        /// </summary>
        public static string IOConnectionDef_SameNameInDiffFU {
            get {
                return ResourceManager.GetString("IOConnectionDef_SameNameInDiffFU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected name already used in other phy conn.
        /// </summary>
        public static string IOConnectionDef_SameNameInDiffPhyConn {
            get {
                return ResourceManager.GetString("IOConnectionDef_SameNameInDiffPhyConn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample text
        ///{0}Rack number automatically extracted.
        /// </summary>
        public static string IOConnectionDef_Sample_ToolTip {
            get {
                return ResourceManager.GetString("IOConnectionDef_Sample_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to select column.
        /// </summary>
        public static string IOConnectionDef_SelectColumn {
            get {
                return ResourceManager.GetString("IOConnectionDef_SelectColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select module.
        /// </summary>
        public static string IOConnectionDef_SelectModule {
            get {
                return ResourceManager.GetString("IOConnectionDef_SelectModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select module type.
        /// </summary>
        public static string IOConnectionDef_SelectModuleType {
            get {
                return ResourceManager.GetString("IOConnectionDef_SelectModuleType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor Auto.
        /// </summary>
        public static string IOConnectionDef_SensorAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_SensorAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set analog output for cut the desired value.
        /// </summary>
        public static string IOConnectionDef_SetAnalogOutput_ToolTip {
            get {
                return ResourceManager.GetString("IOConnectionDef_SetAnalogOutput_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set Value.
        /// </summary>
        public static string IOConnectionDef_SetValue {
            get {
                return ResourceManager.GetString("IOConnectionDef_SetValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format S{0}.
        /// </summary>
        public static string IOConnectionDef_SlotFormat {
            get {
                return ResourceManager.GetString("IOConnectionDef_SlotFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sources.
        /// </summary>
        public static string IOConnectionDef_SrcDecDefined {
            get {
                return ResourceManager.GetString("IOConnectionDef_SrcDecDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stable Off.
        /// </summary>
        public static string IOCOnnectionDef_StableOff {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_StableOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stable On.
        /// </summary>
        public static string IOCOnnectionDef_StableOn {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_StableOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update connection.
        /// </summary>
        public static string IOConnectionDef_UpdatePhysicalConnection {
            get {
                return ResourceManager.GetString("IOConnectionDef_UpdatePhysicalConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Table:.
        /// </summary>
        public static string IOConnectionDef_UserTable {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value ↴.
        /// </summary>
        public static string IOConnectionDef_UserTable_AI_1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_AI_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning →.
        /// </summary>
        public static string IOConnectionDef_UserTable_AI_2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_AI_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Val ↴.
        /// </summary>
        public static string IOConnectionDef_UserTable_AO_1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_AO_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mean →.
        /// </summary>
        public static string IOConnectionDef_UserTable_AO_2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_AO_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ON ↴.
        /// </summary>
        public static string IOConnectionDef_UserTable_DI_1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_DI_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning →.
        /// </summary>
        public static string IOConnectionDef_UserTable_DI_2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_DI_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ON ↴.
        /// </summary>
        public static string IOConnectionDef_UserTable_DO_1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_DO_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning →.
        /// </summary>
        public static string IOConnectionDef_UserTable_DO_2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTable_DO_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string IOConnectionDef_UserTableAI_Column1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableAI_Column1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning.
        /// </summary>
        public static string IOConnectionDef_UserTableAI_Column2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableAI_Column2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Val.
        /// </summary>
        public static string IOConnectionDef_UserTableAO_Column1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableAO_Column1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mean.
        /// </summary>
        public static string IOConnectionDef_UserTableAO_Column2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableAO_Column2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format CH{0} User Table.
        /// </summary>
        public static string IOConnectionDef_UserTableChannelFormatter {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableChannelFormatter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ON .
        /// </summary>
        public static string IOConnectionDef_UserTableDI_Column1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableDI_Column1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning.
        /// </summary>
        public static string IOConnectionDef_UserTableDI_Column2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableDI_Column2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ON.
        /// </summary>
        public static string IOConnectionDef_UserTableDO_Column1 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableDO_Column1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meaning.
        /// </summary>
        public static string IOConnectionDef_UserTableDO_Column2 {
            get {
                return ResourceManager.GetString("IOConnectionDef_UserTableDO_Column2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VAI_{0}.
        /// </summary>
        public static string IOConnectionDef_VirtualAIAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_VirtualAIAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual_Meter_{0}.
        /// </summary>
        public static string IOConnectionDef_VirtualMeterAutoNameStart {
            get {
                return ResourceManager.GetString("IOConnectionDef_VirtualMeterAutoNameStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} of {1}.
        /// </summary>
        public static string IOConnectionHeader {
            get {
                return ResourceManager.GetString("IOConnectionHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel number.
        /// </summary>
        public static string IODef_AI_Channel {
            get {
                return ResourceManager.GetString("IODef_AI_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source name.
        /// </summary>
        public static string IODef_AI_ExtraData {
            get {
                return ResourceManager.GetString("IODef_AI_ExtraData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_AI_FullId {
            get {
                return ResourceManager.GetString("IODef_AI_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog Input.
        /// </summary>
        public static string IODef_AI_IOType {
            get {
                return ResourceManager.GetString("IODef_AI_IOType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module ID.
        /// </summary>
        public static string IODef_AI_ModuleId {
            get {
                return ResourceManager.GetString("IODef_AI_ModuleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample Number.
        /// </summary>
        public static string IODef_AI_SampleNumber {
            get {
                return ResourceManager.GetString("IODef_AI_SampleNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enables sampling algorithm for filtering the signal.
        ///Set to 1 for no filtering.
        /// </summary>
        public static string IODef_AI_SampleNumber_ToolTip {
            get {
                return ResourceManager.GetString("IODef_AI_SampleNumber_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Samples Delay.
        /// </summary>
        public static string IODef_AI_SamplesDelay {
            get {
                return ResourceManager.GetString("IODef_AI_SamplesDelay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duration between consecutive samples.
        /// </summary>
        public static string IODef_AI_SamplesDelay_ToolTip {
            get {
                return ResourceManager.GetString("IODef_AI_SamplesDelay_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor type.
        /// </summary>
        public static string IODef_AI_SensorType {
            get {
                return ResourceManager.GetString("IODef_AI_SensorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid Range Min.
        /// </summary>
        public static string IODef_AI_ValidMinimumRange {
            get {
                return ResourceManager.GetString("IODef_AI_ValidMinimumRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog Inputs.
        /// </summary>
        public static string IODef_AnalogInputs {
            get {
                return ResourceManager.GetString("IODef_AnalogInputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog Outputs.
        /// </summary>
        public static string IODef_AnalogOutputs {
            get {
                return ResourceManager.GetString("IODef_AnalogOutputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel number.
        /// </summary>
        public static string IODef_AO_Channel {
            get {
                return ResourceManager.GetString("IODef_AO_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_AO_FullId {
            get {
                return ResourceManager.GetString("IODef_AO_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog Output.
        /// </summary>
        public static string IODef_AO_IOType {
            get {
                return ResourceManager.GetString("IODef_AO_IOType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module ID.
        /// </summary>
        public static string IODef_AO_ModuleId {
            get {
                return ResourceManager.GetString("IODef_AO_ModuleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        public static string IODef_Channel {
            get {
                return ResourceManager.GetString("IODef_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel specified must be between {0} and {1}.
        /// </summary>
        public static string IODef_ChannelOutOfRange {
            get {
                return ResourceManager.GetString("IODef_ChannelOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The channel specified for {0} must be between {1} and {2}.
        /// </summary>
        public static string IODef_ChannelOutOfRangeWithInfo {
            get {
                return ResourceManager.GetString("IODef_ChannelOutOfRangeWithInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition.
        /// </summary>
        public static string IODef_Condition {
            get {
                return ResourceManager.GetString("IODef_Condition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Strings.
        /// </summary>
        public static string IODef_DetailView {
            get {
                return ResourceManager.GetString("IODef_DetailView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use comma separated strings for table represetation.
        /// </summary>
        public static string IODef_DetailView_ToolTip {
            get {
                return ResourceManager.GetString("IODef_DetailView_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel number.
        /// </summary>
        public static string IODef_DI_Channel {
            get {
                return ResourceManager.GetString("IODef_DI_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Counters Since.
        /// </summary>
        public static string IODef_DI_CountersSince {
            get {
                return ResourceManager.GetString("IODef_DI_CountersSince", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_DI_FullId {
            get {
                return ResourceManager.GetString("IODef_DI_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital Input.
        /// </summary>
        public static string IODef_DI_IOType {
            get {
                return ResourceManager.GetString("IODef_DI_IOType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last On.
        /// </summary>
        public static string IODef_DI_LastOn {
            get {
                return ResourceManager.GetString("IODef_DI_LastOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module ID.
        /// </summary>
        public static string IODef_DI_ModuleId {
            get {
                return ResourceManager.GetString("IODef_DI_ModuleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Counter.
        /// </summary>
        public static string IODef_DI_OnCounter {
            get {
                return ResourceManager.GetString("IODef_DI_OnCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining Stability Time.
        /// </summary>
        public static string IODef_DI_RemainStabilityTime {
            get {
                return ResourceManager.GetString("IODef_DI_RemainStabilityTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report table.
        /// </summary>
        public static string IODef_DI_ReportTable {
            get {
                return ResourceManager.GetString("IODef_DI_ReportTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start-End table represents for counters.
        /// </summary>
        public static string IODef_DI_ReportTable_ToolTip {
            get {
                return ResourceManager.GetString("IODef_DI_ReportTable_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report row.
        /// </summary>
        public static string IODef_DI_ReportTableRow {
            get {
                return ResourceManager.GetString("IODef_DI_ReportTableRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Convert from row to column.
        /// </summary>
        public static string IODef_DI_ReportTableRow_ToolTip {
            get {
                return ResourceManager.GetString("IODef_DI_ReportTableRow_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Counters Only.
        /// </summary>
        public static string IODef_DI_ResetCounters {
            get {
                return ResourceManager.GetString("IODef_DI_ResetCounters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total On Time.
        /// </summary>
        public static string IODef_DI_TotalOnTime {
            get {
                return ResourceManager.GetString("IODef_DI_TotalOnTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital Inputs.
        /// </summary>
        public static string IODef_DigitalInputs {
            get {
                return ResourceManager.GetString("IODef_DigitalInputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital Outputs.
        /// </summary>
        public static string IODef_DigitalOutputs {
            get {
                return ResourceManager.GetString("IODef_DigitalOutputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert1.Quantity Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert1Quantity {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert1Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert1.Run Time Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert1Time {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert1Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert2.Quantity Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert2Quantity {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert2Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert2.Run Time Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert2Time {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert2Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert3.Quantity Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert3Quantity {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert3Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert3.Run Time Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert3Time {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert3Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert4.Quantity Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert4Quantity {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert4Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert4.Run Time Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_Fert4Time {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_Fert4Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water.Quantity Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_WaterQuantity {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_WaterQuantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water.Open Time Accumulation.
        /// </summary>
        public static string IODef_DO_Acc_WaterTime {
            get {
                return ResourceManager.GetString("IODef_DO_Acc_WaterTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detect Solenoid.
        /// </summary>
        public static string IODef_DO_AutoDetectSolenoidParameters {
            get {
                return ResourceManager.GetString("IODef_DO_AutoDetectSolenoidParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel number.
        /// </summary>
        public static string IODef_DO_Channel {
            get {
                return ResourceManager.GetString("IODef_DO_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Control Type.
        /// </summary>
        public static string IODef_DO_ControlType {
            get {
                return ResourceManager.GetString("IODef_DO_ControlType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Crop Type ID.
        /// </summary>
        public static string IODef_DO_CropTypeId {
            get {
                return ResourceManager.GetString("IODef_DO_CropTypeId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Efficiency %.
        /// </summary>
        public static string IODef_DO_Efficiency {
            get {
                return ResourceManager.GetString("IODef_DO_Efficiency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valve percent efficiency.
        /// </summary>
        public static string IODef_DO_Efficiency_ToolTip {
            get {
                return ResourceManager.GetString("IODef_DO_Efficiency_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow Source ID.
        /// </summary>
        public static string IODef_DO_FlowSourceId {
            get {
                return ResourceManager.GetString("IODef_DO_FlowSourceId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full control.
        /// </summary>
        public static string IODef_DO_FullControl {
            get {
                return ResourceManager.GetString("IODef_DO_FullControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_DO_FullId {
            get {
                return ResourceManager.GetString("IODef_DO_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ground Area.
        /// </summary>
        public static string IODef_DO_GroundArea {
            get {
                return ResourceManager.GetString("IODef_DO_GroundArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ground Area Decimal Places.
        /// </summary>
        public static string IODef_DO_GroundAreaDecimalPlaces {
            get {
                return ResourceManager.GetString("IODef_DO_GroundAreaDecimalPlaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ground Area Unit ID.
        /// </summary>
        public static string IODef_DO_GroundAreaUnit {
            get {
                return ResourceManager.GetString("IODef_DO_GroundAreaUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Digital Output.
        /// </summary>
        public static string IODef_DO_IOType {
            get {
                return ResourceManager.GetString("IODef_DO_IOType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Module ID.
        /// </summary>
        public static string IODef_DO_ModuleId {
            get {
                return ResourceManager.GetString("IODef_DO_ModuleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Norminal Flow.
        /// </summary>
        public static string IODef_DO_NominalFlow {
            get {
                return ResourceManager.GetString("IODef_DO_NominalFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation Domain ID.
        /// </summary>
        public static string IODef_DO_OperationalDomainId {
            get {
                return ResourceManager.GetString("IODef_DO_OperationalDomainId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OwnerStatus.
        /// </summary>
        public static string IODef_DO_OwnerStatus {
            get {
                return ResourceManager.GetString("IODef_DO_OwnerStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining Manual Open.
        /// </summary>
        public static string IODef_DO_RemainingManualOpen {
            get {
                return ResourceManager.GetString("IODef_DO_RemainingManualOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fert Accumulation.
        /// </summary>
        public static string IODef_DO_TabFertAccumulation {
            get {
                return ResourceManager.GetString("IODef_DO_TabFertAccumulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parameters.
        /// </summary>
        public static string IODef_DO_TabParameters {
            get {
                return ResourceManager.GetString("IODef_DO_TabParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water Accumulation.
        /// </summary>
        public static string IODef_DO_TabWaterAccumulation {
            get {
                return ResourceManager.GetString("IODef_DO_TabWaterAccumulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target Manual Close Time.
        /// </summary>
        public static string IODef_DO_TargetManualCloseTime {
            get {
                return ResourceManager.GetString("IODef_DO_TargetManualCloseTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_ExternalFlag_FullId {
            get {
                return ResourceManager.GetString("IODef_ExternalFlag_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Flags.
        /// </summary>
        public static string IODef_ExternalFlags {
            get {
                return ResourceManager.GetString("IODef_ExternalFlags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0–10 V.
        /// </summary>
        public static string IODef_FieldUnitRange_0to10V {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_0to10V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0–20 mA.
        /// </summary>
        public static string IODef_FieldUnitRange_0to20mA {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_0to20mA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 0–5 V.
        /// </summary>
        public static string IODef_FieldUnitRange_0to5V {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_0to5V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1–5 V.
        /// </summary>
        public static string IODef_FieldUnitRange_1to5V {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_1to5V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 4–20 mA.
        /// </summary>
        public static string IODef_FieldUnitRange_4to20mA {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_4to20mA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Range.
        /// </summary>
        public static string IODef_FieldUnitRange_Custom {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -10–10 V.
        /// </summary>
        public static string IODef_FieldUnitRange_m10to10V {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_m10to10V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -20–20 mA.
        /// </summary>
        public static string IODef_FieldUnitRange_m20to20mA {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_m20to20mA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to -5–5 V.
        /// </summary>
        public static string IODef_FieldUnitRange_m5to5V {
            get {
                return ResourceManager.GetString("IODef_FieldUnitRange_m5to5V", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I/O Definition.
        /// </summary>
        public static string IODef_FormCaption {
            get {
                return ResourceManager.GetString("IODef_FormCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hysteresis.
        /// </summary>
        public static string IODef_Hysteresis {
            get {
                return ResourceManager.GetString("IODef_Hysteresis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Impact.
        /// </summary>
        public static string IODef_Impact {
            get {
                return ResourceManager.GetString("IODef_Impact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changing Inlet Outlet list will clear all Impact.
        /// </summary>
        public static string IODef_InletOutletListWillClear {
            get {
                return ResourceManager.GetString("IODef_InletOutletListWillClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_InternalFlag_FullId {
            get {
                return ResourceManager.GetString("IODef_InternalFlag_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal Flags.
        /// </summary>
        public static string IODef_InternalFlags {
            get {
                return ResourceManager.GetString("IODef_InternalFlags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Velvetro.
        /// </summary>
        public static string IODef_Velvetro {
            get {
                return ResourceManager.GetString("IODef_Velvetro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IRR IneMS Slave.
        /// </summary>
        public static string IODef_IRRInetMSlave {
            get {
                return ResourceManager.GetString("IODef_IRRInetMSlave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is.
        /// </summary>
        public static string IODef_Is {
            get {
                return ResourceManager.GetString("IODef_Is", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local.
        /// </summary>
        public static string IODef_Local {
            get {
                return ResourceManager.GetString("IODef_Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Module.
        /// </summary>
        public static string IODef_LocalModule {
            get {
                return ResourceManager.GetString("IODef_LocalModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Farm Occupied.
        /// </summary>
        public static string IODef_LogicFlag_FertFarm_Occupied {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FertFarm_Occupied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Farm Unoccupied.
        /// </summary>
        public static string IODef_LogicFlag_FertFarm_Unoccupied {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FertFarm_Unoccupied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Defective.
        /// </summary>
        public static string IODef_LogicFlag_FertPump_Defective {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FertPump_Defective", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump Done.
        /// </summary>
        public static string IODef_LogicFlag_FertPump_Done {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FertPump_Done", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pump is Running.
        /// </summary>
        public static string IODef_LogicFlag_FertPump_Start {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FertPump_Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_LogicFlag_FullId {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off Stable Time (Sec).
        /// </summary>
        public static string IODef_LogicFlag_OffStabilityTime {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_OffStabilityTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Stable Time (Sec).
        /// </summary>
        public static string IODef_LogicFlag_OnStabilityTime {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_OnStabilityTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to And.
        /// </summary>
        public static string IODef_LogicFlag_Operand_And {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_Operand_And", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operand End.
        /// </summary>
        public static string IODef_LogicFlag_Operand_End {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_Operand_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Or.
        /// </summary>
        public static string IODef_LogicFlag_Operand_Or {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_Operand_Or", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remaining Stability Time.
        /// </summary>
        public static string IODef_LogicFlag_RemainingStabilityTime {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_RemainingStabilityTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Condition.
        /// </summary>
        public static string IODef_LogicFlag_TabCondition {
            get {
                return ResourceManager.GetString("IODef_LogicFlag_TabCondition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logic Flags.
        /// </summary>
        public static string IODef_LogicFlags {
            get {
                return ResourceManager.GetString("IODef_LogicFlags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.Quantity Accumulation.
        /// </summary>
        public static string IODef_Meter_Acc_Quantity {
            get {
                return ResourceManager.GetString("IODef_Meter_Acc_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.Quantity Accumulation Day.
        /// </summary>
        public static string IODef_Meter_AccDay_Quantity {
            get {
                return ResourceManager.GetString("IODef_Meter_AccDay_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.Quantity Accumulation Month.
        /// </summary>
        public static string IODef_Meter_AccMonth_Quantity {
            get {
                return ResourceManager.GetString("IODef_Meter_AccMonth_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.Quantity Accumulation Week.
        /// </summary>
        public static string IODef_Meter_AccWeek_Quantity {
            get {
                return ResourceManager.GetString("IODef_Meter_AccWeek_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Meter.Quantity Accumulation Year.
        /// </summary>
        public static string IODef_Meter_AccYear_Quantity {
            get {
                return ResourceManager.GetString("IODef_Meter_AccYear_Quantity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Analog Input.
        /// </summary>
        public static string IODef_Meter_AnalogInput {
            get {
                return ResourceManager.GetString("IODef_Meter_AnalogInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel.
        /// </summary>
        public static string IODef_Meter_Channel {
            get {
                return ResourceManager.GetString("IODef_Meter_Channel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Name.
        /// </summary>
        public static string IODef_Meter_ExtraData {
            get {
                return ResourceManager.GetString("IODef_Meter_ExtraData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field Range.
        /// </summary>
        public static string IODef_Meter_FieldUnitRangeType {
            get {
                return ResourceManager.GetString("IODef_Meter_FieldUnitRangeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow Cut off.
        /// </summary>
        public static string IODef_Meter_FlowCutOff {
            get {
                return ResourceManager.GetString("IODef_Meter_FlowCutOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full ID.
        /// </summary>
        public static string IODef_Meter_FullId {
            get {
                return ResourceManager.GetString("IODef_Meter_FullId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include in Sum.
        /// </summary>
        public static string IODef_Meter_IncludeInSum {
            get {
                return ResourceManager.GetString("IODef_Meter_IncludeInSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All meter marked with checkbox will combine together in one value.
        /// </summary>
        public static string IODef_Meter_IncludeInSum_ToolTip {
            get {
                return ResourceManager.GetString("IODef_Meter_IncludeInSum_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IO Type.
        /// </summary>
        public static string IODef_Meter_IOType {
            get {
                return ResourceManager.GetString("IODef_Meter_IOType", resourceCulture);
            }
        }
    }
}
