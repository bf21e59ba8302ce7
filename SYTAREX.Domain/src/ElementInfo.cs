/*
 * ElementInfo is a change-notifying data holder for a named element, carrying a Name, Description,
 * Id, EntityType, FieldUnitId, AccessId and an integer TimeStamp. Every public property follows
 * the same pattern: the getter returns a private backing field, and the setter writes the field
 * and calls the base class's NotifyPropertyChanged, but only when the new value differs. The class
 * is marked for both DataContract and Json.NET serialization. Equality through IEquatable prefers
 * a private GUID identifier when one has been set.
 */
namespace SYTAREX.Domain
{
    using System;
    using SYTAREX.Resources;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using TrackableEntities;
    using TrackableEntities.Client;
    
    
    /// <summary>
    /// IsReference=true on both the DataContract and the Json.NET attribute makes the serializers
    /// keep object identity. An instance reached twice in one graph is written once and referenced
    /// after that.
    /// </summary>
    [DataContractAttribute(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable()]
    [Newtonsoft.Json.JsonObjectAttribute(IsReference=true)]
    public class ElementInfo : TrackableEntities.Client.ModelBase<ElementInfo>, System.IEquatable<ElementInfo>, TrackableEntities.ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Returns the same value as the Id property, without any conversion.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
        /// <summary>
        /// Create a new ElementInfo object.
        /// </summary>
        public ElementInfo()
        {
        }
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // object.Equals compares strings by value and case-sensitively. Assigning "Pump"
                // over "Pump" raises no notification, while "pump" over "Pump" does. Null over ""
                // also counts as a change.
                if ((object.Equals(value, this._Name) == false))
                {
                    this._Name = value;
                    this.NotifyPropertyChanged("Name");
                }
            }
        }
        private string _Name;
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                if ((object.Equals(value, this._Description) == false))
                {
                    this._Description = value;
                    this.NotifyPropertyChanged("Description");
                }
            }
        }
        private string _Description;
        [DataMemberAttribute()]
        public int Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                if ((object.Equals(value, this._Id) == false))
                {
                    this._Id = value;
                    this.NotifyPropertyChanged("Id");
                }
            }
        }
        private int _Id;
        [DataMemberAttribute()]
        public int EntityType
        {
            get
            {
                return this._EntityType;
            }
            set
            {
                if ((object.Equals(value, this._EntityType) == false))
                {
                    this._EntityType = value;
                    this.NotifyPropertyChanged("EntityType");
                }
            }
        }
        private int _EntityType;
        [DataMemberAttribute()]
        public int FieldUnitId
        {
            get
            {
                return this._FieldUnitId;
            }
            set
            {
                if ((object.Equals(value, this._FieldUnitId) == false))
                {
                    this._FieldUnitId = value;
                    this.NotifyPropertyChanged("FieldUnitId");
                }
            }
        }
        private int _FieldUnitId;
        [DataMemberAttribute()]
        public int AccessId
        {
            get
            {
                return this._AccessId;
            }
            set
            {
                if ((object.Equals(value, this._AccessId) == false))
                {
                    this._AccessId = value;
                    this.NotifyPropertyChanged("AccessId");
                }
            }
        }
        private int _AccessId;
        [DataMemberAttribute()]
        public int TimeStamp
        {
            get
            {
                return this._TimeStamp;
            }
            set
            {
                if ((object.Equals(value, this._TimeStamp) == false))
                {
                    this._TimeStamp = value;
                    this.NotifyPropertyChanged("TimeStamp");
                }
            }
        }
        private int _TimeStamp;
        /// <summary>
        /// This is private and nothing in this class assigns it. Its value comes in through
        /// DataContract or Json.NET deserialization, both of which read attributed private members.
        /// Until then it stays Guid.Empty.
        /// </summary>
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid EntityIdentifier { get; set; }
        [DataMemberAttribute()]
        [Newtonsoft.Json.JsonPropertyAttribute()]
        private System.Guid _entityIdentity = default(System.Guid);
        /// <summary>
        /// When EntityIdentifier is set, two instances are equal exactly when their GUIDs match,
        /// and other must then be non-null because its identifier is read. When the identifier is
        /// Guid.Empty, the call goes to Equals(object). An explicit interface member cannot be
        /// reached through this, so the call does not recurse into this method.
        /// </summary>
        bool System.IEquatable<SYTAREX.Domain.ElementInfo>.Equals(ElementInfo other)
        {
            if (EntityIdentifier != System.Guid.Empty)
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }
    }
}
