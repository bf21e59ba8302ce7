/*
 * Holds one dated record for a valve key with a preset and an actual double quantity, as a
 * change-notifying entity that the data contract and Json.NET serializers carry with references
 * preserved. It has no navigation property, so ValveId is a bare number that nothing here checks
 * or links. Setters store and announce only values that differ from the current ones, and
 * IEquatable equality uses the Guid EntityIdentifier when it is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    #region ValveAccProgram

	/// <summary>
	/// Class that represents a DTO (Date Transfer Object) for ValveAccProgram
	/// which is a container for exchanging data
	/// with as little dependency as possible.
	/// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    [JsonObject(IsReference = true)]
    [Serializable()]
    public class ValveAccProgram
        : ModelBase<ValveAccProgram>, IEquatable<ValveAccProgram>, ITrackable, IValidatedModel
    {
        #region Fields
        private int _Id;
        private int _ValveId;
        private DateTime _Date;
        private double _PresetQuantity;
        private double _ActualQuantity;
        // Identifier to track entity
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Primitive properties

        /// <summary>
        /// Returns Id, which is 0 for an instance that has not been given a key.
        /// </summary>
        public int GetId()
        {
            return Id;
        }
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        /// <summary>
        /// ValveId
        /// </summary>
        [DataMember]
        public int ValveId
        {
            get { return _ValveId; }
            set
            {
                if (Equals(value, _ValveId)) return;
                _ValveId = value;
                NotifyPropertyChanged("ValveId");
            }
        }

        /// <summary>
        /// Date
        /// </summary>
        [DataMember]
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                if (Equals(value, _Date)) return;
                _Date = value;
                NotifyPropertyChanged("Date");
            }
        }

        /// <summary>
        /// PresetQuantity
        /// </summary>
        [DataMember]
        public double PresetQuantity
        {
            get { return _PresetQuantity; }
            set
            {
                // Boxed double equality treats NaN as equal to NaN and 0.0 as equal to -0.0, so
                // either replacement raises no notice and the old value stays.
                if (Equals(value, _PresetQuantity)) return;
                _PresetQuantity = value;
                NotifyPropertyChanged("PresetQuantity");
            }
        }

        /// <summary>
        /// ActualQuantity
        /// </summary>
        [DataMember]
        public double ActualQuantity
        {
            get { return _ActualQuantity; }
            set
            {
                // Set independently of PresetQuantity; no relation between the two quantities is
                // enforced or computed here.
                if (Equals(value, _ActualQuantity)) return;
                _ActualQuantity = value;
                NotifyPropertyChanged("ActualQuantity");
            }
        }

        #endregion

        #region Entity identifier

        /// <summary>
        /// Private, yet written and read by both serializers because of its attributes, so a Guid
        /// assigned on one side survives the round trip.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable<ValveAccProgram> Members

        /// <summary>
        /// Runs only through an IEquatable&lt;ValveAccProgram&gt; reference; with the default Guid,
        /// two instances fall back to the inherited Equals.
        /// </summary>
        bool IEquatable<ValveAccProgram>.Equals(ValveAccProgram other)
        {
            if (EntityIdentifier != default(Guid))
            {
                // Using trackable entity surrogate identifier
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                // Using persistent identifier
                return this.Equals(other);
            }
        }

        #endregion
    }

    #endregion
}
