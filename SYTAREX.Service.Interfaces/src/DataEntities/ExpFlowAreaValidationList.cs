/*
 * Carries an id, a name, a text and an integer IccId as a data-contract record, with a
 * parameterless constructor for serializers and a convenience constructor that fills all four
 * properties.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class ExpFlowAreaValidationList
    {
        public ExpFlowAreaValidationList()
        {
        }

        public ExpFlowAreaValidationList(int id, int iccId, string name, string text)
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
