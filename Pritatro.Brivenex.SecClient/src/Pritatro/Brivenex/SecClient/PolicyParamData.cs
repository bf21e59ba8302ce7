/*
 * Describes policy parameter definitions read by XmlSerializer: PolicyParams holds Group elements,
 * and each group holds Param elements with name, default, min, max and usage attributes. IsInteger
 * and IsBoolean infer a parameter's type from those attributes, and PolicyParameter uses them to
 * type stored and default values.
 */
namespace Pritatro.Brivenex.SecClient
{
    using System;
    using App.Integrity;
    using Pritatro.Brivenex.TboxCommon.Security;
    using System.Xml.Serialization;

    [Serializable]
    public sealed class PolicyParams
    {
        [XmlElement(ElementName="Group")]
        public PolicyParamGroup[] Groups { get; set; }
    }

    /// <summary>
    /// PolicyParam
    /// </summary>
    [Serializable]
    public sealed class PolicyParamData
    {

        [XmlAttribute(AttributeName="name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName="default")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// An absent min or max attribute leaves the value at 0.
        /// </summary>
        [XmlAttribute(AttributeName="min")]
        public int MinValue { get; set; }

        [XmlAttribute(AttributeName="max")]
        public int MaxValue { get; set; }

        [XmlAttribute(AttributeName="usage")]
        public Usage Usage { get; set; }

        [XmlIgnore]
        internal bool IsInteger
        {
            get
            {
                // With both bounds 0 the type comes from the default: "30" makes it integer, while
                // "yes" or an empty default does not; any nonzero bound makes it integer whatever
                // the default.
                if (MinValue == 0 && MaxValue == 0)
                {
                    int defaultValue;
                    return string.IsNullOrEmpty(DefaultValue) ? false : int.TryParse(DefaultValue, out defaultValue);
                }
                else
                {
                    return true;
                }
            }
        }

        [XmlIgnore]
        internal bool IsBoolean
        {
            get
            {
                bool defaultValue;
                // Only text that bool.TryParse accepts, such as "true" or "False", makes it
                // boolean.
                return string.IsNullOrEmpty(DefaultValue) ? false : bool.TryParse(DefaultValue, out defaultValue);
            }
        }
    }

    [Serializable]
    public sealed class PolicyParamGroup
    {
        [XmlAttribute(AttributeName="name")]
        public string Name { get; set; }

        [XmlElement(ElementName="Param")]
        public PolicyParamData[] Data { get; set; }

        [XmlAttribute(AttributeName = "prefix")]
        public string Prefix { get; set; }
    }
}
