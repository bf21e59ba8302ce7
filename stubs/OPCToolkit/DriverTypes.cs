// Stand-in for the OPC DA server toolkit's driver types (namespace drvtypes, not served here):
// the access-right and quality codes and the item data-type names the plug-in's item definitions
// use.
using System;
using System.Collections.Generic;
using System.Xml;

namespace drvtypes
{
    public static class OPCAccessRight
    {
        public const int readable = 1;
        public const int writeable = 2;
    }

    /// <summary>
    /// OPC quality codes: good 0xC0, uncertain 0x40.
    /// </summary>
    public static class DrvQuality
    {
        public const short QUALITY_GOOD = 0xC0;
        public const short QUALITY_UNCERTAIN = 0x40;
    }

    public static class Type
    {
        private const string Xsd = "http://www.w3.org/2001/XMLSchema";

        private static readonly Dictionary<System.Type, string> Names = new Dictionary<System.Type, string>
        {
            { typeof(bool), "boolean" },
            { typeof(int), "int" },
            { typeof(double), "double" },
            { typeof(decimal), "decimal" },
            { typeof(DateTime), "dateTime" },
            { typeof(string), "string" },
        };

        /// <summary>
        /// The XML schema name of an item's value type, e.g. typeof(bool) gives xs:boolean; a type
        /// without one gives xs:anyType.
        /// </summary>
        public static XmlQualifiedName GetQName(System.Type type)
        {
            return new XmlQualifiedName(Names.TryGetValue(type, out string name) ? name : "anyType", Xsd);
        }
    }
}
