/*
 * Adds read-only text properties to the IccDictionary resource class, each returning the localized
 * string stored under a key identical to its own name. Every getter goes through the shared
 * ResourceManager with resourceCulture and caches nothing, so each read repeats the lookup and
 * follows the current culture setting.
 */
namespace SYTAREX.Resources {
    // Keys that the validation part (011) reads and that no designer file of the dictionary
    // declared; their strings are in IccDictionary.resx with the rest.
    public partial class IccDictionary {
        
        public static string MainLineDef_LeakControl {
            get {
                return ResourceManager.GetString("MainLineDef_LeakControl", resourceCulture);
            }
        }
        
        public static string MainLineDef_MainLineValves {
            get {
                return ResourceManager.GetString("MainLineDef_MainLineValves", resourceCulture);
            }
        }
        
        public static string MainLineDef_MainValve {
            get {
                return ResourceManager.GetString("MainLineDef_MainValve", resourceCulture);
            }
        }
        
        public static string MainLineDef_MeterID {
            get {
                return ResourceManager.GetString("MainLineDef_MeterID", resourceCulture);
            }
        }
        
        public static string MainLineDef_UnopenTimeoutLessLineFillTimeError {
            get {
                return ResourceManager.GetString("MainLineDef_UnopenTimeoutLessLineFillTimeError", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key must match the resource entry exactly; when no entry exists for it in the
        /// culture fallback chain, GetString returns null rather than throwing.
        /// </summary>
        public static string Message_ErrorCannotNestesCentralFerts {
            get {
                return ResourceManager.GetString("Message_ErrorCannotNestesCentralFerts", resourceCulture);
            }
        }
        
        public static string PiccoloDef_PIUId {
            get {
                return ResourceManager.GetString("PiccoloDef_PIUId", resourceCulture);
            }
        }
    }
}
