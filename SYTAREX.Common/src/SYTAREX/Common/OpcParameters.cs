/*
 * Holds OPC server connection settings as a data contract and converts them to and from JSON
 * through XmlHelper.
 */
using System.Runtime.Serialization;

namespace SYTAREX.Common
{
    [DataContract]
    public class OpcParameters
    {
        [DataMember]
        public string ServerAddress { get; set; }
        [DataMember]
        public int ServerPort { get; set; }
        [DataMember]
        public string UserName { get; set; }
        [DataMember]
        public string UserPassword { get; set; }

        /// <summary>
        /// Get reads back what GetSerialized writes; only the DataMember properties take part.
        /// </summary>
        public string GetSerialized()
        {
            return XmlHelper.SerializeToJson(this);
        }
        public static OpcParameters Get(string json)
        {
            return XmlHelper.DeserializeFromJson<OpcParameters>(json);
        }
    }
}
