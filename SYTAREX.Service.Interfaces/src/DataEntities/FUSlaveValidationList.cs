/*
 * Holds a field unit entry's id, name, address, site and slave flag as a serializable data
 * contract, with all seven properties sent as data members.
 */
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class FUSlaveValidationList
    {
        public FUSlaveValidationList()
        {
        }

        /// <summary>
        /// Sets only five properties; FieldUnitId and SystemAddress are not parameters and stay 0
        /// until assigned separately.
        /// </summary>
        public FUSlaveValidationList(int id, string name, long address, int siteID, bool isSlave)
        {
            Id = id;
            Name = name;
            Address = address;
            SiteID = siteID;
            IsSlave = isSlave;
        }

        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Address is a long, wider than the int SystemAddress.
        /// </summary>
        [DataMember]
        public long Address { get; set; }

        [DataMember]
        public int SiteID { get; set; }

        [DataMember]
        public bool IsSlave { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }

        [DataMember]
        public int SystemAddress { get; set; }
    }
}
