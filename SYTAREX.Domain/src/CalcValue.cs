/*
 * Holds a change-tracked, serializable record for one calculated value: its Value and Expression,
 * four nullable alarm levels, a map position, on/off stability times and counters, and a
 * collection of CalcValueUser children. Every mapped property setter works the same way: it
 * compares old and new with static object.Equals, returns early when they match, and otherwise
 * stores the value and raises NotifyPropertyChanged from ModelBase with the property's name. The
 * constructor must run first, because it creates the child collection and an IOSample and names
 * both in ExcludedProperties. Equality through IEquatable uses the serialized EntityIdentifier
 * when it is set.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;
using TrackableEntities;

namespace SYTAREX.Domain
{
    /// <summary>
    /// IsReference = true on both the DataContract and the JsonObject attribute makes each
    /// serializer write an instance once and refer back to it by id, so shared or cyclic references
    /// in a graph are neither duplicated nor followed endlessly.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    [JsonObject(IsReference = true)]
    public class CalcValue: ModelBase<CalcValue>, IEquatable<CalcValue>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        private bool notValidExpression;        
        /// <summary>
        /// NotMapped gives this flag no database column, while DataMember still sends it whenever
        /// the object is serialized.
        /// </summary>
        [DataMember]
        [NotMapped]        
        public bool NotValidExpression
        {
            get { return notValidExpression; }
            set {
                // The flag is written and a notification raised only when the flag actually flips,
                // so repeated identical assignments do nothing.
                if (notValidExpression != value)
                {
                    notValidExpression = value;
                    NotifyPropertyChanged("Expression");
                  }
            }
        }
/// <summary>
/// Returns the current Id, which is 0 until one is assigned because an Int32 field defaults to 0.
/// </summary>
public Int32 GetId()
{
    return this.Id;
}
/// <summary>
/// The collection is assigned through its property, so its setter runs: null differs from the new
/// collection, the change is raised and SetOwner links the collection to this instance. Both child
/// property names are added to ModelBase's ExcludedProperties list at construction.
/// </summary>
public CalcValue() {CalcValueUsers = new ChangeTrackingCollection<CalcValueUser>();        ExcludedProperties.Add("CalcValueUsers");ExcludedProperties.Add("IOSample");
            // IOSample is written straight to the field, so, unlike the collection above, this
            // first instance raises no change and SetComplexOwner is not called; only a later
            // assignment through the IOSample setter links an owner.
            _ioSample = new IOSample();
        }

        private IOSample _ioSample;
        [DataMember]
        public IOSample IOSample
        {
            get { return _ioSample; }
            set
            {
                // Static object.Equals returns true for two nulls or the same instance and
                // otherwise uses IOSample's own Equals, so assigning an equal object is ignored
                // and the current owner link stays as it is.
                if (Equals(value, _ioSample)) return;
                _ioSample = value;
                NotifyPropertyChanged("IOSample");
                // A null assignment clears the field and raises the change but skips owner
                // linking.
                if (_ioSample != null) _ioSample.SetComplexOwner(this, "IOSample");
            }
        }

        private Int32 _Id;
        [DataMember]
        public Int32 Id
        {
            get { return _Id; }
            set
            {
                // For value types object.Equals boxes both sides and compares their values, so
                // writing the same Id twice raises only one notification.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        private String _Name;
        [DataMember]
        public String Name
        {
            get { return _Name; }
            set
            {
                // Strings compare by content, not by reference: a new string with the same
                // characters raises nothing, while null and the empty string count as different
                // values.
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        private String _Description;
        [DataMember]
        public String Description
        {
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        private Nullable<DateTime> _LastChangeTime;
        [DataMember]
        public Nullable<DateTime> LastChangeTime
        {
            get { return _LastChangeTime; }
            set
            {
                // An empty Nullable boxes to null, so clearing an already null LastChangeTime is a
                // no-op, while going from null to any DateTime notifies.
                if (Equals(value, _LastChangeTime)) return;
                _LastChangeTime = value;
                NotifyPropertyChanged("LastChangeTime");
            }
        }

        private Int32 _Status;
        [DataMember]
        public Int32 Status
        {
            get { return _Status; }
            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }

        private Double _Value;
        [DataMember]
        public Double Value
        {
            get { return _Value; }
            set
            {
                // Double.Equals treats NaN as equal to NaN, so assigning NaN over NaN raises no
                // notification even though NaN == NaN is false.
                if (Equals(value, _Value)) return;
                _Value = value;
                NotifyPropertyChanged("Value");
            }
        }

        private Boolean _Active;
        [DataMember]
        public Boolean Active
        {
            get { return _Active; }
            set
            {
                if (Equals(value, _Active)) return;
                _Active = value;
                NotifyPropertyChanged("Active");
            }
        }

        private String _Expression;
        [DataMember]
        public String Expression
        {
            get { return _Expression; }
            set
            {
                // Changing the expression text leaves NotValidExpression untouched; the flag keeps
                // its previous value until it is set separately.
                if (Equals(value, _Expression)) return;
                _Expression = value;
                NotifyPropertyChanged("Expression");
            }
        }

        private String _Details;
        [DataMember]
        public String Details
        {
            get { return _Details; }
            set
            {
                if (Equals(value, _Details)) return;
                _Details = value;
                NotifyPropertyChanged("Details");
            }
        }

        private Int32 _TimeStamp;
        [DataMember]
        public Int32 TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        private ChangeTrackingCollection<CalcValueUser> _CalcValueUsers;
        [DataMember]
        public ChangeTrackingCollection<CalcValueUser> CalcValueUsers
        {
            get { return _CalcValueUsers; }
            set
            {
                // Replacing the collection with another instance raises the change and links the
                // new instance through SetOwner; items added to or removed from the current
                // collection never pass through this setter.
                if (Equals(value, _CalcValueUsers)) return;
                _CalcValueUsers = value;
                NotifyPropertyChanged("CalcValueUsers");
                if (_CalcValueUsers != null) _CalcValueUsers.SetOwner(this, "CalcValueUsers");
            }
        }

        /// <summary>
        /// Latitude, Longitude and Zoom are independent nullable doubles: each can be null on its
        /// own, and these setters enforce no range.
        /// </summary>
        private Nullable<Double> _latitude;
        [DataMember]
        public Nullable<Double> Latitude
        {
            get { return _latitude; }
            set
            {
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        private Nullable<Double> _longitude;
        [DataMember]
        public Nullable<Double> Longitude
        {
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        private Nullable<Double> _zoom;
        [DataMember]
        public Nullable<Double> Zoom
        {
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        private Boolean _isDigital;
        [DataMember]
        public Boolean IsDigital
        {
            get { return _isDigital; }
            set
            {
                if (Equals(value, _isDigital)) return;
                _isDigital = value;
                NotifyPropertyChanged("IsDigital");
            }
        }

        /// <summary>
        /// Unit is nullable, so having no unit is null and is distinct from 0.
        /// </summary>
        private Nullable<Int32> _Unit;
        [DataMember]
        public Nullable<Int32> Unit
        {
            get { return _Unit; }
            set
            {
                if (Equals(value, _Unit)) return;
                _Unit = value;
                NotifyPropertyChanged("Unit");
            }
        }

        /// <summary>
        /// The stability durations are plain integers paired with nullable start times; no setter
        /// keeps a duration consistent with its start time, so that is left to whoever assigns
        /// them.
        /// </summary>
        private Int32 _OnStabilityTime;
        [DataMember]
        public Int32 OnStabilityTime
        {
            get { return _OnStabilityTime; }
            set
            {
                if (Equals(value, _OnStabilityTime)) return;
                _OnStabilityTime = value;
                NotifyPropertyChanged("OnStabilityTime");
            }
        }

        private Nullable<DateTime> _OnStabilityTimeStarted;
        [DataMember]
        public Nullable<DateTime> OnStabilityTimeStarted
        {
            get { return _OnStabilityTimeStarted; }
            set
            {
                if (Equals(value, _OnStabilityTimeStarted)) return;
                _OnStabilityTimeStarted = value;
                NotifyPropertyChanged("OnStabilityTimeStarted");
            }
        }

        private Int32 _OffStabilityTime;
        [DataMember]
        public Int32 OffStabilityTime
        {
            get { return _OffStabilityTime; }
            set
            {
                if (Equals(value, _OffStabilityTime)) return;
                _OffStabilityTime = value;
                NotifyPropertyChanged("OffStabilityTime");
            }
        }

        private Nullable<DateTime> _OffStabilityTimeStarted;
        [DataMember]
        public Nullable<DateTime> OffStabilityTimeStarted
        {
            get { return _OffStabilityTimeStarted; }
            set
            {
                if (Equals(value, _OffStabilityTimeStarted)) return;
                _OffStabilityTimeStarted = value;
                NotifyPropertyChanged("OffStabilityTimeStarted");
            }
        }

        private Nullable<DateTime> _LastOnStarted;
        [DataMember]
        public Nullable<DateTime> LastOnStarted
        {
            get { return _LastOnStarted; }
            set
            {
                if (Equals(value, _LastOnStarted)) return;
                _LastOnStarted = value;
                NotifyPropertyChanged("LastOnStarted");
            }
        }

        /// <summary>
        /// NumberOns and TotalOnTime only store what they are given: the setters do not accumulate,
        /// reject negatives or guard against overflow, and setting CountersResetDate does not reset
        /// them.
        /// </summary>
        private Int32 _NumberOns;
        [DataMember]
        public Int32 NumberOns
        {
            get { return _NumberOns; }
            set
            {
                if (Equals(value, _NumberOns)) return;
                _NumberOns = value;
                NotifyPropertyChanged("NumberOns");
            }
        }

        private Int32 _TotalOnTime;
        [DataMember]
        public Int32 TotalOnTime
        {
            get { return _TotalOnTime; }
            set
            {
                if (Equals(value, _TotalOnTime)) return;
                _TotalOnTime = value;
                NotifyPropertyChanged("TotalOnTime");
            }
        }

        private Nullable<DateTime> _CountersResetDate;
        [DataMember]
        public Nullable<DateTime> CountersResetDate
        {
            get { return _CountersResetDate; }
            set
            {
                if (Equals(value, _CountersResetDate)) return;
                _CountersResetDate = value;
                NotifyPropertyChanged("CountersResetDate");
            }
        }

        /// <summary>
        /// The four alarm levels are independent nullable doubles; nothing here requires Min ≤ Low
        /// ≤ High ≤ Max, and null leaves a level without a value.
        /// </summary>
        private Nullable<Double> _MinValueAlarmLevel;
        [DataMember]
        public Nullable<Double> MinValueAlarmLevel
        {
            get { return _MinValueAlarmLevel; }
            set
            {
                if (Equals(value, _MinValueAlarmLevel)) return;
                _MinValueAlarmLevel = value;
                NotifyPropertyChanged("MinValueAlarmLevel");
            }
        }

        private Nullable<Double> _MaxValueAlarmLevel;
        [DataMember]
        public Nullable<Double> MaxValueAlarmLevel
        {
            get { return _MaxValueAlarmLevel; }
            set
            {
                if (Equals(value, _MaxValueAlarmLevel)) return;
                _MaxValueAlarmLevel = value;
                NotifyPropertyChanged("MaxValueAlarmLevel");
            }
        }

        private Nullable<Double> _LowValueAlarmLevel;
        [DataMember]
        public Nullable<Double> LowValueAlarmLevel
        {
            get { return _LowValueAlarmLevel; }
            set
            {
                if (Equals(value, _LowValueAlarmLevel)) return;
                _LowValueAlarmLevel = value;
                NotifyPropertyChanged("LowValueAlarmLevel");
            }
        }

        private Nullable<Double> _HighValueAlarmLevel;
        [DataMember]
        public Nullable<Double> HighValueAlarmLevel
        {
            get { return _HighValueAlarmLevel; }
            set
            {
                if (Equals(value, _HighValueAlarmLevel)) return;
                _HighValueAlarmLevel = value;
                NotifyPropertyChanged("HighValueAlarmLevel");
            }
        }

        /// <summary>
        /// Although private, this field is included by both the data-contract and the Json.NET
        /// serializers because of DataMember and JsonProperty.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;

        /// <summary>
        /// Nothing in this class assigns EntityIdentifier; the serializers can fill it because of
        /// these attributes, and otherwise it stays Guid.Empty.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }        
        /// <summary>
        /// An explicit implementation, so it runs only when called through
        /// IEquatable&lt;CalcValue&gt;. With a non-empty identifier two objects match exactly when
        /// their Guids match, so two distinct deserialized copies carrying the same Guid compare
        /// equal. In that case other must not be null, because its identifier is read directly.
        /// </summary>
        bool IEquatable<CalcValue>.Equals(CalcValue other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // With Guid.Empty it falls back to the Equals overload reachable on this instance,
            // which cannot be this explicit method, so the call does not recurse.
            return this.Equals(other);
        }        
    }
}
