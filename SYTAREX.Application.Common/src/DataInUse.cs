// ===============================================================================
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Application
{
    /// <summary>
    /// Marked both [Serializable] and [DataContract]; the data-contract serializer writes only the
    /// four [DataMember] properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataInUse
    {
        /// <summary>
        /// Leaves Id at 0, UseByEntityType at its default enum value and both strings null until
        /// they are assigned.
        /// </summary>
        public DataInUse()
        { }

        public DataInUse(int id, IccEntityType useByEntityType, string useByName, string useByDescription)
        {
            Id = id;
            UseByEntityType = useByEntityType;
            UseByName = useByName;
            UseByDescription = useByDescription;
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public IccEntityType UseByEntityType { get; set; }
        [DataMember]
        public string UseByName { get; set; }
        [DataMember]
        public string UseByDescription { get; set; }

    }
}
