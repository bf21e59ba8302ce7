/*
 * Exposes a second set of static text properties on SytarexDictionary, a subclass of
 * IccDictionary, that read the same resource entries under different property names. Each getter
 * passes its key string, which often differs from the property name, to the inherited
 * ResourceManager together with resourceCulture, which forwards the inherited Culture. Nothing is
 * stored in this class, so setting the static Culture through either class name changes what every
 * getter here returns on its next read.
 */
namespace SYTAREX.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // SytarexDictionary is the SYTAREX name of IccDictionary: the two designer halves hold one
    // dictionary, callers use either name for any key, and both read the one resource set
    // ICC.Resources.IccDictionary. ResourceManager and Culture are inherited from IccDictionary.
    public partial class SytarexDictionary : IccDictionary {
        
        /// <summary>
        /// Returns Culture unchanged; when that is null, ResourceManager.GetString falls back to
        /// the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture {
            get {
                return Culture;
            }
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SytarexDictionary() {
        }
        
        /// <summary>
        /// Property and key names differ: this returns the entry stored under EventGroupDef_IccId,
        /// so renaming the property leaves the lookup intact, but editing the key string changes
        /// which entry is read.
        /// </summary>
        public static string EventGroupDef_SytarexId {
            get {
                return ResourceManager.GetString("EventGroupDef_IccId", resourceCulture);
            }
        }
        
        public static string EventTypeDef_SytarexId {
            get {
                return ResourceManager.GetString("EventTypeDef_IccId", resourceCulture);
            }
        }
        
        public static string IOConnectionDef_DI_StableOff {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_StableOff", resourceCulture);
            }
        }
        
        public static string IOConnectionDef_DI_StableOn {
            get {
                return ResourceManager.GetString("IOCOnnectionDef_StableOn", resourceCulture);
            }
        }
        
        public static string SYTAREX_Permission {
            get {
                return ResourceManager.GetString("ICC_Permission", resourceCulture);
            }
        }
        
        public static string SYTAREX_Service_License {
            get {
                return ResourceManager.GetString("ICC_Service_License", resourceCulture);
            }
        }
        
        public static string SYTAREX_Service_License_LicenseKey {
            get {
                return ResourceManager.GetString("ICC_Service_License_LicenseKey", resourceCulture);
            }
        }
        
        public static string SYTAREX_Service_License_Warning_ExceedMaxElements {
            get {
                return ResourceManager.GetString("ICC_Service_License_Warning_ExceedMaxElements", resourceCulture);
            }
        }
        
        public static string SYTAREX_Service_License_Warning_ExceedMaxNewIrriv {
            get {
                return ResourceManager.GetString("ICC_Service_License_Warning_ExceedMaxNewIrriv", resourceCulture);
            }
        }
        
        public static string SYTAREX_Service_License_Warning_ExceedMaxUserTableElements {
            get {
                return ResourceManager.GetString("ICC_Service_License_Warning_ExceedMaxUserTableElements", resourceCulture);
            }
        }
    }
}
