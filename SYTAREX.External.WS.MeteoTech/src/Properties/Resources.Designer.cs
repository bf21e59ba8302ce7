namespace SYTAREX.External.WS.MeteoTech.Properties {
    /// <summary>
    ///   בכיתה ממוענת ומוקלדת למשאבי מחרוזת וכו '.
    /// </summary>
    // הכיתה הזו נוצרה באופן אוטומטי על ידי מחלקת StronglyTypedResourceBuilder
    // באמצעות כלי כגון ResGen או Visual Studio.
    // להוספה או הסרה של חבר יש לערוך את קובץ ה- ResX ואז להריץ שוב את ResGen
    // עם האפשרות /str או יש לבנות מחדש את פרויקט ה- VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   מחזיר את מופע ResourceManager שבמטמון שמשמש מחלקה זו.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SYTAREX.External.WS.MeteoTech.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   מחזיר את תרבות המשאב הקשורה לכיתה ממוענת מוקלדת זו.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
    }
}
