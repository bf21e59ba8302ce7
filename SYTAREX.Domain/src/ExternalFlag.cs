/*
 * Holds one change-tracked record of names, ids, access and field-unit numbers, status, timing and
 * map-position values, with two nested enums. Every public setter stores a value and raises a
 * notification through ModelBase<ExternalFlag> only when the value differs from the backing field.
 * Both JSON.NET and data-contract serialization include the private EntityIdentifier, and that
 * identifier drives the typed equality check.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Reference tracking in both serializers writes a repeated instance once and points back to it
    /// later, so shared references stay shared after a round trip. The data-contract namespace must
    /// match the peer's.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true,
      Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class ExternalFlag : ModelBase<ExternalFlag>, IEquatable<ExternalFlag>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Gives the value of Id through a method call, with no side effects.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }

        /// <summary>
        /// The attributes put this private property into both serialized forms, so the identity
        /// that equality depends on survives a round trip.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #region Index properties

        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            // The static object.Equals compares strings by content, so repeating the current value
            // is silent; only a real change updates the field and notifies.
            set
            {
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged(m => m.Name);
            }
        }

        private string _Description;
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }

        private int _Id;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }

        private int _InternalNumber;
        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (Equals(value, _InternalNumber)) return;
                _InternalNumber = value;
                NotifyPropertyChanged(m => m.InternalNumber);
            }
        }

        private int _AccessId;
        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged(m => m.AccessId);
            }
        }

        private bool? _RecordHistory;
        [DataMember]
        public bool? RecordHistory
        {
            get { return _RecordHistory; }
            set
            {
                // Null against null counts as unchanged. Null to true, or true to false, stores
                // the value and notifies.
                if (Equals(value, _RecordHistory)) return;
                _RecordHistory = value;
                NotifyPropertyChanged(m => m.RecordHistory);
            }
        }

        private int _FieldUnitId;
        [DataMember]
        public int FieldUnitId
        {
            get { return _FieldUnitId; }
            set
            {
                if (Equals(value, _FieldUnitId)) return;
                _FieldUnitId = value;
                NotifyPropertyChanged(m => m.FieldUnitId);
            }
        }

        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged(m => m.LastUpdate);
            }
        }

        private DateTime? _LastSample;
        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                if (Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged(m => m.LastSample);
            }
        }

        private bool _Status;
        [DataMember]
        public bool Status
        {
            get { return _Status; }
            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged(m => m.Status);
            }
        }

        private int _PendingRequest;
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                // Compares boxed ints by value: setting 2 over 2 is skipped, 1 to 2 notifies.
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest);
            }
        }

        private int _TimeStamp;
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }
        private double? _latitude;
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // Boxed double equality counts NaN as equal to NaN, so assigning NaN over NaN
                // raises no notification.
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged(m => m.Latitude);
            }
        }

        private double? _longitude;
        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged(m => m.Longitude);
            }
        }

        private double? _zoom;
        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged(m => m.Zoom);
            }
        }
        #endregion

        #region IEquatable<ExternalFlag> interface

        /// <summary>
        /// A non-default EntityIdentifier decides equality on its own, and a null other returns
        /// false. Without one, the call goes to the instance Equals, never back into this explicit
        /// implementation. Comparing an instance that has an identifier with one that does not can
        /// give different answers depending on which side is asked.
        /// </summary>
        bool IEquatable<ExternalFlag>.Equals(ExternalFlag other)
        {
            return this.EntityIdentifier != default(Guid) ? other != null && this.EntityIdentifier == other.EntityIdentifier : this.Equals(other);
        }

        #endregion

        public enum ExternalFlagCommand
        {
            /// <summary>
            /// Its single member is 1, so 0 has no name.
            /// </summary>
            ChangeStatusCommand = 1
        }

        /// <summary>
        /// Defines 1 and 2 only; casting 0 or any value above 2 gives an unnamed value rather than
        /// an error.
        /// </summary>
        public enum ExternalFlagPendingRequest
        {
            Open = 1,
            Close = 2
        }
    }
}
