namespace SYTAREX.Resources {
    public partial class SytarexDictionary {

        public static string WeatherStationDef_ToolBar_Sample_ToolTip {
            get {
                return ResourceManager.GetString("WeatherStationDef_ToolBar_Sample_ToolTip", resourceCulture);
            }
        }
        
        public static string WeatherStationDef_UseRainForEtCalc {
            get {
                return ResourceManager.GetString("WeatherStationDef_UseRainForEtCalc", resourceCulture);
            }
        }
        
        public static string WeatherStationDef_UseRainForEtCalc_ToolTip {
            get {
                return ResourceManager.GetString("WeatherStationDef_UseRainForEtCalc_ToolTip", resourceCulture);
            }
        }
        
        public static string WeatherStationDef_WeatherStationETList {
            get {
                return ResourceManager.GetString("WeatherStationDef_WeatherStationETList", resourceCulture);
            }
        }
        
        public static string WeatherStationDef_WeatherStationUsersList {
            get {
                return ResourceManager.GetString("WeatherStationDef_WeatherStationUsersList", resourceCulture);
            }
        }
        
        public static string WeatherStationOperation_ETUnits {
            get {
                return ResourceManager.GetString("WeatherStationOperation_ETUnits", resourceCulture);
            }
        }
        
        public static string WeatherStationOperationMode_ActualAndBackup {
            get {
                return ResourceManager.GetString("WeatherStationOperationMode_ActualAndBackup", resourceCulture);
            }
        }
        
        public static string WeatherStationOperationMode_ActualOnly {
            get {
                return ResourceManager.GetString("WeatherStationOperationMode_ActualOnly", resourceCulture);
            }
        }
        
        public static string WeatherStationOperationMode_BackupOnly {
            get {
                return ResourceManager.GetString("WeatherStationOperationMode_BackupOnly", resourceCulture);
            }
        }
        
        public static string Web_CalcValueAnalogs {
            get {
                return ResourceManager.GetString("Web_CalcValueAnalogs", resourceCulture);
            }
        }
        
        public static string Web_CalcValueDigitals {
            get {
                return ResourceManager.GetString("Web_CalcValueDigitals", resourceCulture);
            }
        }
        
        public static string WebAccumulator {
            get {
                return ResourceManager.GetString("WebAccumulator", resourceCulture);
            }
        }
        
        public static string WebAckChecked {
            get {
                return ResourceManager.GetString("WebAckChecked", resourceCulture);
            }
        }
        
        public static string WebAckEvents {
            get {
                return ResourceManager.GetString("WebAckEvents", resourceCulture);
            }
        }
        
        public static string WebChangeSiteUser {
            get {
                return ResourceManager.GetString("WebChangeSiteUser", resourceCulture);
            }
        }
        
        public static string WebClearAlarmChecked {
            get {
                return ResourceManager.GetString("WebClearAlarmChecked", resourceCulture);
            }
        }
        
        public static string WebClearAlarms {
            get {
                return ResourceManager.GetString("WebClearAlarms", resourceCulture);
            }
        }
        
        public static string WebFertData {
            get {
                return ResourceManager.GetString("WebFertData", resourceCulture);
            }
        }
        
        public static string WebIrrigateNow {
            get {
                return ResourceManager.GetString("WebIrrigateNow", resourceCulture);
            }
        }
        
        public static string WebIrrigateToday {
            get {
                return ResourceManager.GetString("WebIrrigateToday", resourceCulture);
            }
        }
        
        public static string WebOnTime {
            get {
                return ResourceManager.GetString("WebOnTime", resourceCulture);
            }
        }
        
        public static string WebSiteAllowRememberMe {
            get {
                return ResourceManager.GetString("WebSiteAllowRememberMe", resourceCulture);
            }
        }
        
        public static string WebSiteHttpsOnly {
            get {
                return ResourceManager.GetString("WebSiteHttpsOnly", resourceCulture);
            }
        }
        
        public static string Week {
            get {
                return ResourceManager.GetString("Week", resourceCulture);
            }
        }
        
        public static string WeekConsumption {
            get {
                return ResourceManager.GetString("WeekConsumption", resourceCulture);
            }
        }
        
        public static string WeekQuota {
            get {
                return ResourceManager.GetString("WeekQuota", resourceCulture);
            }
        }
        
        public static string WholeWord {
            get {
                return ResourceManager.GetString("WholeWord", resourceCulture);
            }
        }
        
        public static string WindDirection {
            get {
                return ResourceManager.GetString("WindDirection", resourceCulture);
            }
        }
        
        public static string WindSpeed {
            get {
                return ResourceManager.GetString("WindSpeed", resourceCulture);
            }
        }
        
        public static string WorkingFolder {
            get {
                return ResourceManager.GetString("WorkingFolder", resourceCulture);
            }
        }
        
        public static string WS_Metos_UseNewAPI {
            get {
                return ResourceManager.GetString("WS_Metos_UseNewAPI", resourceCulture);
            }
        }
        
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        public static string YourLocation {
            get {
                return ResourceManager.GetString("YourLocation", resourceCulture);
            }
        }
        
        public static string Zoom {
            get {
                return ResourceManager.GetString("Zoom", resourceCulture);
            }
        }
    }
}
