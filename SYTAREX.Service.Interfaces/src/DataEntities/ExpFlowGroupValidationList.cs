/*
 * Holds the same four data-contract fields as the area variant: Id, IccId, Name and Text. The
 * empty constructor serves deserialization, and the four-argument constructor takes iccId second,
 * before name and text.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class ExpFlowGroupValidationList
    {
        public ExpFlowGroupValidationList()
        {
        }

        public ExpFlowGroupValidationList(int id, int iccId, string name, string text)
        {
            Id = id;
            Name = name;
            Text = text;
            IccId = iccId;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int IccId { get; set; }

        [DataMember]
        public string Text { get; set; }
    }
}
