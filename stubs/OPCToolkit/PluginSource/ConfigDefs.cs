// Stand-in for the OPC DA server toolkit's item settings class (Settings.ConfigDefs, not served
// here). It names the plug-in's own PropertyDef and SignalType, so the plug-in's project compiles
// this file itself (with a global using of Settings for the files that name it bare).
using System.Xml;
using QuaveTo;

namespace Settings
{
    /// <summary>
    /// The definition an item is created with. Each xxxSpecified flag tells whether xxx was set.
    /// </summary>
    public class ConfigDefs
    {
        public int accRight;
        public bool accRightSpecified;
        public bool activeDef;
        public XmlQualifiedName dataType;
        public bool dataTypeSpecified;
        public short quality;
        public bool qualitySpecified;
        public int scanRate;
        public bool scanRateSpecified;
        public SignalType signalType;
        public bool signalTypeSpecified;

        /// <summary>
        /// The item's own properties beside the six standard ones; null when it has none.
        /// </summary>
        public PropertyDef[] properties;
    }
}
