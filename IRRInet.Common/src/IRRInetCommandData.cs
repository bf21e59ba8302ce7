/*
 * Defines the serializable request items that describe IRRInet table reads, table writes and
 * commands. Each concrete item derives from IRRInetDataItem, and its constructor stamps ItemType,
 * so code holding a base reference can branch on the kind without type checks. Table writes carry
 * IRRInetFieldData entries, whose column values are merged with SetData. Collection properties
 * start empty from the constructors, so callers can add to them at once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IRRInet.Common
{
    /// <summary>
    /// The DataContract and XML serializers accept these subclasses where the base type is declared
    /// only because they are listed here; a new subclass needs both attributes.
    /// </summary>
    [Serializable()]
    [DataContract]
    [KnownType(typeof(IRRInetTableReadDataItem))]
    [KnownType(typeof(IRRInetTableWriteDataItem))]
    [KnownType(typeof(IRRInetSendCommandDataItem))]
    [XmlInclude(typeof(IRRInetTableReadDataItem))]
    [XmlInclude(typeof(IRRInetTableWriteDataItem))]
    [XmlInclude(typeof(IRRInetSendCommandDataItem))]
    public abstract class IRRInetDataItem
    {
        /// <summary>
        /// Each subclass constructor sets this once; the protected setter keeps outside code from
        /// changing it.
        /// </summary>
        [DataMember]
        public IRRInetDataItemType ItemType { get; protected set; }

    }

    [Serializable]
    [DataContract]
    public class IRRInetFieldData
    {
        [DataMember]
        public byte Table { get; set; }

        [DataMember]
        public byte Row { get; set; }

        [DataMember]
        public Dictionary<byte, object> ColumnData { get; set; }

        public IRRInetFieldData ()
        {            
            ColumnData = new Dictionary<byte, object>();            
        }
        
        public IRRInetFieldData(byte table, byte row): this()
        {
            Table = table;
            Row = row;
        }

        /// <summary>
        /// Merges rather than replaces: new keys are added, existing keys are overwritten, and keys
        /// absent from values are kept. For example, {1:a, 2:b} merged with {2:c, 3:d} gives {1:a,
        /// 2:c, 3:d}. A null values argument throws on enumeration.
        /// </summary>
        public void SetData(Dictionary<byte, object> values)
        {           
            foreach (var key in values.Keys)
            {
                var data = values[key];
                if (!ColumnData.ContainsKey(key))
                {
                    ColumnData.Add(key, data);
                }
                else
                {
                    ColumnData[key] = data;
                }
            }
        }
    }

    [Serializable]
    [DataContract]
    public class IRRInetSendCommandDataItem : IRRInetDataItem
    {
        [DataMember]
        public byte ModuleId { get; set; }        
        [DataMember]
        public byte CommandId { get; set; }
        /// <summary>
        /// The private setter means callers fill this list in place instead of assigning a new one.
        /// </summary>
        [DataMember]
        public List<byte> CommandData { get; private set; }
        [DataMember]
        public bool SpecialExtraData { get; set; }
        [DataMember]
        public object SpecialExtraDataMoreInfo { get; set; }
        public IRRInetSendCommandDataItem()
        {
            ItemType = IRRInetDataItemType.SendCommand;
            CommandData = new List<byte>();
        }
    }

    [Serializable()]
    [DataContract]
    public class IRRInetTableReadDataItem : IRRInetDataItem
    {
        [DataMember]
        public Byte Table { get; set; }
        [DataMember]
        public List<Byte> Rows { get; set; }
        [DataMember]
        public List<Byte> Columns { get; set; }
        [DataMember]
        public List<Byte> Qualification { get; set; }

        public IRRInetTableReadDataItem ()
        {
            ItemType = IRRInetDataItemType.ReadTable;
            Rows = new List<byte>();
            Columns = new List<byte>();
            Qualification = new List<byte>();
        }
        
        [DataMember]
        public Boolean ReceiveCosOnly { get; set; }
    }

    [Serializable()]
    [DataContract]
    public class IRRInetTableWriteDataItem : IRRInetDataItem
    {
        /// <summary>
        /// Binary serialization writes this field; the DataContract and XML serializers use the
        /// Items property instead.
        /// </summary>
        private List<IRRInetFieldData> items;
        /// <summary>
        /// As with CommandData, callers fill this list in place; each IRRInetFieldData entry names
        /// its own table and row.
        /// </summary>
        [DataMember]
        public List<IRRInetFieldData> Items
        {
            get
            {
                return items;
            }
            private set
            {
                items = value;
            }
        }

        public IRRInetTableWriteDataItem()
        {
            ItemType = IRRInetDataItemType.WriteTable;
            items = new List<IRRInetFieldData>();
        }

        [DataMember]
        public Byte Table { get; set; }        
        
        [DataMember]
        public Byte[] Columns { get; set; }        
        [DataMember]
        public Boolean UpdateCRC { get; set; }
    }
}
