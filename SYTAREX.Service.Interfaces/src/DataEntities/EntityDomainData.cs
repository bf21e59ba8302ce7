/*
 * Identifies one entity by type and id, together with its field unit and owner, for transfer as a
 * data contract. The constructor and Fill set the same five members, so an existing instance can
 * be refilled instead of a new one being created.
 */
using SYTAREX.Application;
using System;
using System.Runtime.Serialization;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    [Serializable]
    [DataContract]
    public class EntityDomainData
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int FieldUnitId { get; set; }
        
        [DataMember]
        public IccEntityType EntityType { get; set; }
        
        [DataMember]
        public IccEntityType OwnerType { get; set; }

        [DataMember]
        public int OwnerId { get; set; }

        /// <summary>
        /// No parameterless constructor is declared. DataContractSerializer does not run
        /// constructors, so deserialized copies take their values only from the data.
        /// </summary>
        public EntityDomainData(IccEntityType entityType, int id, int fieldUnitId, IccEntityType ownerType, int ownerId)
        {
            this.EntityType = entityType;
            this.Id = id;
            this.FieldUnitId = fieldUnitId;
            this.OwnerType = ownerType;
            this.OwnerId = ownerId;
        }

        /// <summary>
        /// Fill uses the same parameter order as the constructor. The arguments are positional, so
        /// swapping id, fieldUnitId and ownerId, or the two IccEntityType values, still compiles.
        /// </summary>
        public void Fill(IccEntityType entityType, int id, int fieldUnitId, IccEntityType ownerType, int ownerId)
        {
            this.EntityType = entityType;
            this.Id = id;
            this.FieldUnitId = fieldUnitId;
            this.OwnerType = ownerType;
            this.OwnerId = ownerId;
        }
    }
}
