/*
 * Holds one change-tracked record of names, ids, access and field-unit numbers, status, timing and
 * map-position values, with no logic beyond storing them. Every public property uses the same
 * setter: it compares the incoming value with its backing field, and only when they differ it
 * stores the value and raises a change notification through the ModelBase<DummyFlag> base.
 * JSON.NET and the data-contract serializer can both write the object, including the private
 * EntityIdentifier, and that identifier decides the typed equality check. No setter reads another
 * property, so assignments can happen in any order.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference = true on both the JSON and data-contract attributes makes each serializer write
    /// an instance once and refer back to it by id when it appears again in the same graph. That
    /// keeps shared instances shared after a round trip and stops cyclic references from recursing.
    /// The data-contract namespace is fixed, so the one on the other side of the wire has to match
    /// it.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true,
      Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class DummyFlag : ModelBase<DummyFlag>, IEquatable<DummyFlag>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Returns the same value as the Id property and has no side effects.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }

        /// <summary>
        /// Private, but the JsonProperty and DataMember attributes still make both serializers
        /// include it. A value that arrives through deserialization is the one the typed Equals
        /// below compares.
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
            // Equals here is the static object.Equals, so a string matches by content: assigning
            // "A" over "A" returns at once and raises no notification. Assigning null over null
            // does the same, while "A" over null stores the value and notifies.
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
                // The int values are boxed before comparison, so assigning 5 when Id is already 5
                // changes nothing, and 5 to 6 stores 6 and notifies once.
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
                // For a nullable value, null against null counts as equal and is skipped. Changing
                // from null to false is a real change and raises a notification.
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

        private bool _IsBurst;
        [DataMember]
        public bool IsBurst 
        {
            get { return _IsBurst; }
            set
            {
                if (Equals(value, _IsBurst)) return;
                _IsBurst = value;
                // The lambda picks the property to report, so it has to name the property being
                // set, here IsBurst.
                NotifyPropertyChanged(m => m.IsBurst );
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

        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // Two nullable DateTime values are equal only when both are null, or both hold the
                // same value, Kind aside.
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
                NotifyPropertyChanged(m => m.LastSample );
            }
        }

        private int _CurrIrrigationProgram;
        [DataMember]
        public int CurrIrrigationProgram 
        {
            get { return _CurrIrrigationProgram; }
            set
            {
                if (Equals(value, _CurrIrrigationProgram)) return;
                _CurrIrrigationProgram = value;
                NotifyPropertyChanged(m => m.CurrIrrigationProgram );
            }
        }

        private int _ProgramStatus;
        [DataMember]
        public int ProgramStatus 
        {
            get { return _ProgramStatus; }
            set
            {
                if (Equals(value, _ProgramStatus)) return;
                _ProgramStatus = value;
                NotifyPropertyChanged(m => m.ProgramStatus );
            }
        }

        private int _OwnerStatus;
        [DataMember]
        public int OwnerStatus 
        {
            get { return _OwnerStatus; }
            set
            {
                if (Equals(value, _OwnerStatus)) return;
                _OwnerStatus = value;
                NotifyPropertyChanged(m => m.OwnerStatus );
            }
        }

        private int _PendingRequest;
        [DataMember]
        public int PendingRequest 
        {
            get { return _PendingRequest; }
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest );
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
                NotifyPropertyChanged(m => m.TimeStamp );
            }
        }
        private double? _latitude;
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // Boxed double equality treats NaN as equal to NaN, so assigning NaN when Latitude
                // already holds NaN is skipped with no notification.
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

        #region IEquatable<DummyFlag> interface

        /// <summary>
        /// When EntityIdentifier holds something other than default(Guid), two instances are equal
        /// only if the other is non-null and has the same identifier; a null other gives false.
        /// Otherwise it calls the instance Equals, which cannot reach this explicit interface
        /// implementation, so there is no recursion. The result is not symmetric when exactly one
        /// of the two instances has an identifier set.
        /// </summary>
        bool IEquatable<DummyFlag>.Equals(DummyFlag other)
        {
            return this.EntityIdentifier != default(Guid) ? other != null && this.EntityIdentifier == other.EntityIdentifier : this.Equals(other);
        }

        #endregion

        /// <summary>
        /// Starts at 1, so a value cast from default(int) has no named member.
        /// </summary>
        public enum DummyFlagEvent
        {
            StatusEvent = 1,
        }
    }
}
