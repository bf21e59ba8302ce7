/*
 * Holds one quota record as a change-notifying entity: each public property stores into its own
 * private field and, only when the new value differs, raises a property-changed notification
 * through the base type so change tracking sees edits. The DataMember and JsonProperty attributes,
 * including on private identity members, decide what travels over data-contract and Json.NET
 * serialization, and IsReference keeps shared instances as references. Equality through IEquatable
 * uses the serialized EntityIdentifier when it is set and falls back to object equality otherwise.
 * TimeTypes supplies named values for the integer TimeType.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public partial class WDQuota : ModelBase<WDQuota>, IEquatable<WDQuota>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Backing fields hold the state; only the properties raise notifications, so code inside
        /// the class that writes these fields directly bypasses change notification.
        /// </summary>
        private int _Id;
        private int _CropTypeId;
        private int _ConsumerPointId;
        private string _Name;
        private string _Description;
        private DateTime? _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        private int _TimeType;
        private double _Quota;
        private double _WeekQuota;
        private double _DayQuota;
        private int _QuotaUnit;
        private int _Year;
        private int _Month;
        private DateTime _StartTime;
        private DateTime _EndTime;
        private bool _IsQuotaFactor;
        private double _QuotaFactor;

        /// <summary>
        /// Returns the same value as the Id property by reading through its getter.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
        [DataMember]
        public int Id
        {
            get { return _Id; }
            // object.Equals boxes both values and compares them, so assigning the current value,
            // such as 5 over 5, returns early without notifying; only a real change stores the
            // value and notifies.
            set
            {
                if (object.Equals(value, _Id))
                    return;
                _Id = value;
                // The string passed must match the property name exactly, since notifications are
                // keyed by that text; renaming the property without updating it would announce the
                // wrong name.
                NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public int CropTypeId
        {
            get { return _CropTypeId; }
            set
            {
                if (object.Equals(value, _CropTypeId))
                    return;
                _CropTypeId = value;
                NotifyPropertyChanged("CropTypeId");
            }
        }
        [DataMember]
        public int ConsumerPointId
        {
            get { return _ConsumerPointId; }
            set
            {
                if (object.Equals(value, _ConsumerPointId))
                    return;
                _ConsumerPointId = value;
                NotifyPropertyChanged("ConsumerPointId");
            }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (object.Equals(value, _Name))
                    return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (object.Equals(value, _Description))
                    return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        /// <summary>
        /// Nullable, so null is a valid value; object.Equals(null, null) is true, so clearing an
        /// already empty LastUpdate raises nothing.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (object.Equals(value, _LastUpdate))
                    return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest))
                    return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp))
                    return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        [DataMember]
        public int TimeType
        {
            get { return _TimeType; }
            set
            {
                if (object.Equals(value, _TimeType))
                    return;
                _TimeType = value;
                NotifyPropertyChanged("TimeType");
            }
        }
        /// <summary>
        /// For doubles, object.Equals uses Double.Equals, which treats NaN as equal to NaN, so
        /// setting NaN twice notifies once; 0.0 and -0.0 also compare equal and do not notify.
        /// </summary>
        [DataMember]
        public double Quota
        {
            get { return _Quota; }
            set
            {
                if (object.Equals(value, _Quota))
                    return;
                _Quota = value;
                NotifyPropertyChanged("Quota");
            }
        }
        [DataMember]
        public double WeekQuota
        {
            get { return _WeekQuota; }
            set
            {
                if (object.Equals(value, _WeekQuota))
                    return;
                _WeekQuota = value;
                NotifyPropertyChanged("WeekQuota");
            }
        }
        [DataMember]
        public double DayQuota
        {
            get { return _DayQuota; }
            set
            {
                if (object.Equals(value, _DayQuota))
                    return;
                _DayQuota = value;
                NotifyPropertyChanged("DayQuota");
            }
        }
        [DataMember]
        public int QuotaUnit
        {
            get { return _QuotaUnit; }
            set
            {
                if (object.Equals(value, _QuotaUnit))
                    return;
                _QuotaUnit = value;
                NotifyPropertyChanged("QuotaUnit");
            }
        }
        [DataMember]
        public int Year
        {
            get { return _Year; }
            set
            {
                if (object.Equals(value, _Year))
                    return;
                _Year = value;
                NotifyPropertyChanged("Year");
            }
        }
        [DataMember]
        public int Month
        {
            get { return _Month; }
            set
            {
                if (object.Equals(value, _Month))
                    return;
                _Month = value;
                NotifyPropertyChanged("Month");
            }
        }
        /// <summary>
        /// DateTime comparison through object.Equals compares ticks only, so a value differing only
        /// in Kind counts as unchanged and does not notify.
        /// </summary>
        [DataMember]
        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                if (object.Equals(value, _StartTime))
                    return;
                _StartTime = value;
                NotifyPropertyChanged("StartTime");
            }
        }
        [DataMember]
        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                if (object.Equals(value, _EndTime))
                    return;
                _EndTime = value;
                NotifyPropertyChanged("EndTime");
            }
        }
        [DataMember]
        public bool IsQuotaFactor
        {
            get { return _IsQuotaFactor; }
            set
            {
                if (object.Equals(value, _IsQuotaFactor))
                    return;
                _IsQuotaFactor = value;
                NotifyPropertyChanged("IsQuotaFactor");
            }
        }
        [DataMember]
        public double QuotaFactor
        {
            get { return _QuotaFactor; }
            set
            {
                if (object.Equals(value, _QuotaFactor))
                    return;
                _QuotaFactor = value;
                NotifyPropertyChanged("QuotaFactor");
            }
        }
        /// <summary>
        /// Serialized alongside EntityIdentifier even though private, since JsonProperty and
        /// DataMember both opt private members in.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;
        /// <summary>
        /// Private but serialized, so the identity survives a round trip; default(Guid) means no
        /// identity has been assigned.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Explicit implementation, reached only through an IEquatable&lt;WDQuota&gt; reference,
        /// for example by generic collections using the default comparer. With an identifier set, a
        /// null other gives false and otherwise the Guids decide; with the default Guid, the cast
        /// to object routes to the virtual object Equals.
        /// </summary>
        bool IEquatable<WDQuota>.Equals(WDQuota other)
        {
            return EntityIdentifier != default(Guid)
                ? other != null && EntityIdentifier == other.EntityIdentifier
                : this.Equals((object)other);
        }

        /// <summary>
        /// Property names held as strings, so this entry must be renamed along with LastUpdate.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastUpdate" };

        /// <summary>
        /// Byte-based while TimeType is int, so a cast is needed between them; no member has the
        /// value 0, which is TimeType's default.
        /// </summary>
        public enum TimeTypes : byte
        {
            Daily = 1,
            Weekly = 2,
            Monthly = 3,
            Yearly = 4,
            Period = 5
        }
    }
}
