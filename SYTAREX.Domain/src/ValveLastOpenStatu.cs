/*
 * Holds one row of per-valve opening times, a ValveId plus a ManualOpen and a ProgramOpen
 * DateTime, as a change-tracked entity that both Json.NET and DataContract can serialize. Every
 * setter first compares the new value with the stored one and returns early when they are equal,
 * so NotifyPropertyChanged fires only on a real change. Equality through IEquatable prefers the
 * serialized EntityIdentifier and otherwise falls back to Equals(object).
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference is set for both Json.NET and DataContract, so an instance reached twice in one
    /// graph is written once and referred to by reference after that.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class ValveLastOpenStatu : TrackableEntities.Client.ModelBase<ValveLastOpenStatu>, IEquatable<ValveLastOpenStatu>, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel
    {
        private int _Id;
        private int _ValveId;
        /// <summary>
        /// Both open times start at DateTime.MinValue until assigned, because DateTime is a value
        /// type.
        /// </summary>
        private DateTime _ManualOpen;
        private DateTime _ProgramOpen;

        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>Get the Id field (Property for a complex key must be namded as Id).</summary>
        public int GetId() 
		{
			return this.Id;
		}

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int ValveId
        {
            get { return _ValveId; }
            set
            {
                if (object.Equals(value, _ValveId)) return;
                _ValveId = value;
                NotifyPropertyChanged("ValveId");
            }
        }

        [DataMember]
        public DateTime ManualOpen
        {
            get { return _ManualOpen; }
            set
            {
                // DateTime equality compares ticks only, so the same instant with a different Kind
                // counts as unchanged and raises no notification.
                if (object.Equals(value, _ManualOpen)) return;
                _ManualOpen = value;
                NotifyPropertyChanged("ManualOpen");
            }
        }

        [DataMember]
        public DateTime ProgramOpen
        {
            get { return _ProgramOpen; }
            set
            {
                if (object.Equals(value, _ProgramOpen)) return;
                _ProgramOpen = value;
                NotifyPropertyChanged("ProgramOpen");
            }
        }

        /// <summary>
        /// JsonProperty and DataMember let both serializers include this private property, so the
        /// identifier survives a round trip.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This is an explicit implementation, so it runs only when called through an
        /// IEquatable&lt;ValveLastOpenStatu&gt; reference; a plain obj.Equals(x) call goes to the
        /// Equals(object) overload instead.
        /// </summary>
        bool IEquatable<ValveLastOpenStatu>.Equals(ValveLastOpenStatu other)
        {
            // A default Guid means no identifier was assigned, so the identity comparison is
            // skipped and the object-equality overload decides.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals((object)other);
        }
    }
}
