using SYTAREX.Common;
using SYTAREX.Resources;

namespace SYTAREX.Application
{
    /// <summary>
    /// IO or Local Module
    /// </summary>
    public class LocalModuleBL
    {
        /// <summary>
        /// Obtém o Tipo de módulo com base no Slot.
        /// </summary>
        /// <param name="slotType"></param>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        public static int GetModuleType(SlotType slotType, int moduleType)
        {
            // Only Application slots remap module type ids, and only for 31 and 47. Any other slot
            // type or id comes back unchanged.
            if (slotType == SlotType.Application)
            {
                if (moduleType == 31)                
                    return 8191;
                
                if (moduleType == 47)
                    return 12287;
            }
            
            return moduleType;            
        }

        /// <summary>
        /// The rt properties
        /// </summary>
        public static System.Collections.Generic.List<string> RealtimeDatabaseProperties = new System.Collections.Generic.List<string>() { "ConcurrentlyOutputs", "IOModuleTypeId", "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// Propriedades que devem ser sincronizadas durante o realtime
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastSample", "LastUpdate", "Status" };

        /// <summary>
        /// If valid module type.
        /// </summary>
        /// <param name="slotType">Type of the slot.</param>
        /// <param name="moduleTypeId">Module type id.</param>
        /// <returns></returns>
        public static bool IsValidModuleType(SlotType slotType, int moduleTypeId)
        {
            // Looks the id up in the cached module type table, so the result depends on what the
            // cache holds at call time.
            var moduleType = CacheData.Cache.GetModuleType(moduleTypeId);

            // An unknown id is invalid for every slot.
            if (moduleType == null)
                return false;

            // A known type is valid only for the slot type it was defined for. The cached SlotType
            // is an int, so the enum is cast before comparing.
            if (moduleType.SlotType != (int)slotType)
                return false;
                        
            return true;
        }

        /// <summary>
        /// Gets the status text. The strings used here MUST be the same located into ICC.Resources.LocalModuleDef.resx
        /// </summary>
        /// <param name="status"></param>        
        /// <returns></returns>
        public static string GetAlarmStatusText(int status, bool returnOK)
        {
            // The starting value is what comes back when no mask bit matches. It is the OK text
            // when returnOK is set, otherwise an empty string.
            string result = SytarexDictionary.StatusOK;

            if (!returnOK)
                result = string.Empty;

            // Each call takes the result of the previous one, so the order of these calls can
            // change the final text when several bits are set. The last two arguments are the same
            // here, while for 0x4 and later the last argument is the generic hardware failure
            // text.
            result = Utilities.SetStatusText(status, 0x1, result, IccDictionary.LocalModuleDef_Failure_DIFailure, IccDictionary.LocalModuleDef_Failure_DIFailure);
            result = Utilities.SetStatusText(status, 0x10, result, IccDictionary.LocalModuleDef_Failure_DOFailure, IccDictionary.LocalModuleDef_Failure_DOFailure);
            result = Utilities.SetStatusText(status, 0x2, result, IccDictionary.LocalModuleDef_Failure_AIFailure, IccDictionary.LocalModuleDef_Failure_AIFailure);
            result = Utilities.SetStatusText(status, 0x4, result, IccDictionary.LocalModuleDef_Failure_NoAck, IccDictionary.HardwareFailure);
            result = Utilities.SetStatusText(status, 0x1000, result, IccDictionary.LocalModuleDef_Failure_SC_40V_Fail, IccDictionary.HardwareFailure);
            result = Utilities.SetStatusText(status, 0x2000, result, IccDictionary.LocalModuleDef_Failure_SC_LineSenseFail, IccDictionary.HardwareFailure);
            result = Utilities.SetStatusText(status, 0x8, result, IccDictionary.LocalModuleDef_Failure_Failure, IccDictionary.HardwareFailure);


            return result;
        }

        /// <summary>
        /// Gets the type of the status.  The strings used here MUST be the same located into ICC.Resources.LocalModuleDef.resx
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        public static Utilities.StatusType GetAlarmStatusType(int status)
        {
            // Every bit checked here maps to HWFail, so a status with none of 0x1, 0x2, 0x4, 0x8, 0x10,
            // 0x1000 or 0x2000 set stays OK.
            Utilities.StatusType result = Utilities.StatusType.OK;
            result = Utilities.SetStatusType(status, 0x1, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x10, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x2, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x4, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x1000, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x2000, result, Utilities.StatusType.HWFail);
            result = Utilities.SetStatusType(status, 0x8, result, Utilities.StatusType.HWFail);

            return result;
        }

        /// <summary>
        /// Gets the status tooltip.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public static string GetAlarmStatusTooltip(int status)
        {
            // Starts empty, so a status with none of the listed bits gives an empty tooltip. Masks
            // are decimal here: 16 = 0x10, 4096 = 0x1000, 8192 = 0x2000.
            string result = "";

            result = Utilities.SetStatusTooltip(status, 1, result, IccDictionary.LocalModuleDef_Failure_DIFailure);
            result = Utilities.SetStatusTooltip(status, 16, result, IccDictionary.LocalModuleDef_Failure_DOFailure);
            result = Utilities.SetStatusTooltip(status, 2, result, IccDictionary.LocalModuleDef_Failure_AIFailure);
            result = Utilities.SetStatusTooltip(status, 4, result, IccDictionary.LocalModuleDef_Failure_NoAck);
            result = Utilities.SetStatusTooltip(status, 4096, result, IccDictionary.LocalModuleDef_Failure_SC_40V_Fail);
            result = Utilities.SetStatusTooltip(status, 8192, result, IccDictionary.LocalModuleDef_Failure_SC_LineSenseFail);
            result = Utilities.SetStatusTooltip(status, 8, result, IccDictionary.LocalModuleDef_Failure_Failure);

            return result;
        }

        /// <summary>
        /// Fills the hardware keys.
        /// </summary>
        /// <param name="epvd"></param>
        /// <param name="hwStatus"></param>
        public static void FillModuleHardwareStatus(ElementPropertiesViewData epvd, int hwStatus)
        {
            // The hardware bits are taken from the upper 16 bits, so the same masks as the
            // low-half status can be used. For example, 0x00050000 becomes 0x5, which sets
            // DIFailure and NoAck. For a negative input the shift fills with ones, but only bits
            // up to 0x2000 are tested.
            hwStatus = hwStatus >> 16;

            bool AIFailure = (hwStatus & 0x2) != 0;
            bool DIFailure = (hwStatus & 0x1) != 0;
            bool DOFailure = (hwStatus & 0x10) != 0;
            bool Failure = (hwStatus & 0x8) != 0;
            bool NoAck = (hwStatus & 0x4) != 0;
            bool SC_40V_Fail = (hwStatus & 0x1000) != 0;
            bool SC_LineSenseFail = (hwStatus & 0x2000) != 0;

            // Every set bit writes under the same LocalModule key. One property entry is set per
            // failure, in the order below.
            if (AIFailure)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_AIFailure);

            if (DIFailure)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_DIFailure);

            if (DOFailure)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_DOFailure);

            if (Failure)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_Failure);

            if (NoAck)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_NoAck);

            if (SC_40V_Fail)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_SC_40V_Fail);

            if (SC_LineSenseFail)
                epvd.SetProperty(IccDictionary.LocalModule, IccDictionary.LocalModuleDef_Failure_SC_LineSenseFail);
        }

        /// <summary>
        /// Índice da coluna em ICC.Application.Localization.LocalizationLists.GetLocalModuleData
        /// </summary>
        public enum Columns
        {
            /// <summary>
            /// The values are column indices, not declaration order. Slot is 5 even though it is
            /// declared before StatusText (3) and LastUpdate (4), so change a value only together
            /// with the list that uses these indices.
            /// </summary>
            None = 0,            
            /// <summary>
            /// Tipo de módulo
            /// </summary>
            ModuleType = 1,
            ConcurrentlyOutputs = 2,
            Slot = 5,
            /// <summary>
            /// Status
            /// </summary>
            StatusText = 3,
            /// <summary>
            /// Data da última leitura
            /// </summary>
            LastUpdate = 4            
        }

        /// <summary>
        /// Índice do filtro empregado em ICC.Application.Localization.LocalizationLists.GetLocalModuleData e ICC.Client.Graphics.UI.IccLocalModuleControlDataMediator.OnChangeFilter
        /// </summary>
        public enum FilterId
        {
            /// <summary>
            /// All is the only filter, with index 0.
            /// </summary>
            All = 0
        }
    }
}
