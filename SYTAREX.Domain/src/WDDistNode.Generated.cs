/*
 * Holds one WDDistNode record as a change-tracked, serializable model. Each public property keeps
 * its value in its own backing field and raises a property-change notification only when the new
 * value differs from the stored one. The constructor sets up an owned collection of consumer
 * points and registers property names with the base ModelBase lists. Setting WDWaterSource also
 * rebuilds a private one-item tracker collection and copies the source's Id into WDWaterSourceId,
 * so the navigation object and its key change together. Equality through IEquatable uses
 * EntityIdentifier when that GUID is set and otherwise defers to the base comparison.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Newtonsoft.Json;

    using TrackableEntities;
    using TrackableEntities.Client;

    /// <summary>
    /// A domain class representing the WDDistNode entity.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WDDistNode: ModelBase<WDDistNode>, IEquatable<WDDistNode>, ITrackable, IValidatedModel, IGISElement, IElement
    {

        #region Fields
        /// <summary>
        /// Backing fields for the public properties below, from _Name to
        /// _CustomPeriodActualConsumptionPrice. In this class each is written only through its
        /// property setter, the constructor included, so every change passes that setter's equality
        /// check and notification.
        /// </summary>
        private string _Name;
        private string _Description;
        private int _Id;
        private string _Notes;
        /// <summary>
        /// _WDWaterSourceId and _WDWaterSource are kept in step only by the WDWaterSource setter.
        /// Writing WDWaterSourceId on its own leaves the navigation object and its tracker
        /// unchanged, so the two can hold different sources until WDWaterSource is set again.
        /// </summary>
        private int _WDWaterSourceId;
        private WDWaterSource _WDWaterSource;
        private int _AccessId;
        private int _DomainId;
        private int _MainLineId;
        private DateTime? _Disable;
        private int _PressureSensorId;
        private int _PressureSensorType;
        private int _DigitalInputId;
        private double _MaxFlow;
        private DateTime? _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        /// <summary>
        /// Latitude, longitude and zoom are nullable, so a node can exist without a map position.
        /// In the setters, null and a number compare as different, and assigning null over null
        /// raises nothing.
        /// </summary>
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        /// <summary>
        /// Not null after construction, because the constructor assigns an empty collection. A
        /// caller may later assign null, and the setter stores that without calling SetOwner.
        /// </summary>
        private ChangeTrackingCollection<WDConsumerPoint> _WDConsumerPoints;
        private int _InCommFail;
        private int _InFailure;
        /// <summary>
        /// These counts are plain stored values. Nothing in this class recomputes
        /// ConsumerPointsCount, DisabledConsumerPoints or the failure counts from WDConsumerPoints,
        /// so they change only when a caller sets them.
        /// </summary>
        private int _ConsumerPointsCount;
        private int _DisabledConsumerPoints;
        private int _ConsumerPointsInCommFail;
        private int _ConsumerPointsInFailure;
        private double _ActualFlow;
        /// <summary>
        /// Quota, allocation and actual-consumption figures come in five period groups (daily,
        /// weekly, monthly, annually, custom period), and each figure has a matching price: thirty
        /// doubles in all. The class stores each one independently and derives none from another.
        /// </summary>
        private double _DailyQuota;
        private double _DailyQuotaPrice;
        private double _DailyAllocations;
        private double _DailyAllocationsPrice;
        private double _DailyActualConsumption;
        private double _DailyActualConsumptionPrice;
        private double _WeeklyQuota;
        private double _WeeklyQuotaPrice;
        private double _WeeklyAllocations;
        private double _WeeklyAllocationsPrice;
        private double _WeeklyActualConsumption;
        private double _WeeklyActualConsumptionPrice;
        private double _MonthlyQuota;
        private double _MonthlyQuotaPrice;
        private double _MonthlyAllocations;
        private double _MonthlyAllocationsPrice;
        private double _MonthlyActualConsumption;
        private double _MonthlyActualConsumptionPrice;
        private double _AnnuallyQuota;
        private double _AnnuallyQuotaPrice;
        private double _AnnuallyAllocations;
        private double _AnnuallyAllocationsPrice;
        private double _AnnuallyActualConsumption;
        private double _AnnuallyActualConsumptionPrice;
        private double _CustomPeriodQuota;
        private double _CustomPeriodQuotaPrice;
        private double _CustomPeriodAllocations;
        private double _CustomPeriodAllocationsPrice;
        private double _CustomPeriodActualConsumption;
        private double _CustomPeriodActualConsumptionPrice;
        /// <summary>
        /// Marked for both Json.NET and data-contract serialization even though it is private. It
        /// is a separate member from the EntityIdentifier property that Equals reads.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = default(Guid);
        #endregion

        #region Constructor
        /// <summary>
        /// Assigns the consumer-point collection through the WDConsumerPoints property rather than
        /// the field. Because the field starts null, the setter runs in full: it raises a
        /// WDConsumerPoints notification and calls SetOwner during construction. The three names
        /// added afterwards are plain strings and must match the property names exactly, including
        /// the private WDWaterSourceChangeTracker.
        /// </summary>
        public WDDistNode()
        {
            WDConsumerPoints = new ChangeTrackingCollection<WDConsumerPoint>();
            // These names are added only after the collection is assigned, so they are not yet in
            // the lists when that first notification is raised.
            ExcludedProperties.Add("WDConsumerPoints");
            ParentProperties.Add("WDWaterSource");
            ParentProperties.Add("WDWaterSourceChangeTracker");
        }
        #endregion

        /// <summary>
        /// Returns the same value as Id, which is 0 for a node that has not been given one.
        /// </summary>
        public int GetId() { return Id; }

        #region Properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals on two strings compares them ordinally and case-sensitively.
                // Changing "Node" to "node" therefore stores the new value and notifies, while
                // assigning an equal string returns early. Null over null also returns early.
                if(object.Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if(object.Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Both ints are boxed and compared by value, so assigning the current Id again
                // raises no notification. The WDWaterSource setter of this class follows the same
                // rule for WDWaterSourceId.
                if(object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        /// <summary>
        /// Gets or sets the Notes.
        /// </summary>
        [DataMember]
        public string Notes
        {
            get { return _Notes; }
            set
            {
                if(object.Equals(value, _Notes)) return;
                _Notes = value;
                NotifyPropertyChanged("Notes");
            }
        }
        /// <summary>
        /// Gets or sets the WDWaterSourceId.
        /// </summary>
        [DataMember]
        public int WDWaterSourceId
        {
            get { return _WDWaterSourceId; }
            set
            {
                // The WDWaterSource setter calls this after raising its own notification, so
                // listeners see WDWaterSource change first and WDWaterSourceId second. A direct
                // assignment here leaves WDWaterSource and its tracker untouched.
                if(object.Equals(value, _WDWaterSourceId)) return;
                _WDWaterSourceId = value;
                NotifyPropertyChanged("WDWaterSourceId");
            }
        }
        /// <summary>
        /// Gets or sets the WDWaterSource.
        /// </summary>
        [DataMember]
        public WDWaterSource WDWaterSource
        {
            get { return _WDWaterSource; }
            set
            {
                // Compared with object.Equals, so the result depends on whatever Equals(object)
                // WDWaterSource defines. When the new value counts as equal, the setter returns
                // early and neither the tracker nor the key is touched.
                if(object.Equals(value, _WDWaterSource)) return;
                _WDWaterSource = value;
                // Sync up FK to related entity's PK
                WDWaterSourceChangeTracker = _WDWaterSource != null ? new ChangeTrackingCollection<WDWaterSource>{_WDWaterSource} : null;
                // Raised after the tracker collection has been rebuilt, so code reacting to this
                // notification already sees the new one-item collection, or null.
                NotifyPropertyChanged("WDWaterSource");
                // Example: assigning a source whose Id is 7 while WDWaterSourceId is 0 sets the
                // key to 7 and raises a second notification. Assigning null resets the key to 0,
                // which notifies only if the key was not already 0. A source whose own Id is still
                // 0 also leaves the key at 0.
                if (_WDWaterSource != null) WDWaterSourceId = _WDWaterSource.Id;
                else WDWaterSourceId = default(int);
            }
        }
        /// <summary>
        /// Private and without DataMember, so DataContractSerializer skips it. Json.NET skips it
        /// too, as a non-public member without JsonProperty. It is set only by the WDWaterSource
        /// setter and holds either null or a collection containing exactly that source.
        /// </summary>
        private ChangeTrackingCollection<WDWaterSource> WDWaterSourceChangeTracker { get; set; }
        /// <summary>
        /// Gets or sets the AccessId.
        /// </summary>
        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if(object.Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }
        /// <summary>
        /// Gets or sets the DomainId.
        /// </summary>
        [DataMember]
        public int DomainId
        {
            get { return _DomainId; }
            set
            {
                if(object.Equals(value, _DomainId)) return;
                _DomainId = value;
                NotifyPropertyChanged("DomainId");
            }
        }
        /// <summary>
        /// Gets or sets the MainLineId.
        /// </summary>
        [DataMember]
        public int MainLineId
        {
            get { return _MainLineId; }
            set
            {
                if(object.Equals(value, _MainLineId)) return;
                _MainLineId = value;
                NotifyPropertyChanged("MainLineId");
            }
        }
        /// <summary>
        /// Gets or sets the Disable.
        /// </summary>
        [DataMember]
        public DateTime? Disable
        {
            get { return _Disable; }
            set
            {
                // Both sides box to either null or a DateTime. Null over null returns early.
                // DateTime equality compares ticks and ignores Kind, so a value that differs only
                // in Kind counts as unchanged and is not stored.
                if(object.Equals(value, _Disable)) return;
                _Disable = value;
                NotifyPropertyChanged("Disable");
            }
        }
        /// <summary>
        /// Gets or sets the PressureSensorId.
        /// </summary>
        [DataMember]
        public int PressureSensorId
        {
            get { return _PressureSensorId; }
            set
            {
                if(object.Equals(value, _PressureSensorId)) return;
                _PressureSensorId = value;
                NotifyPropertyChanged("PressureSensorId");
            }
        }
        /// <summary>
        /// Gets or sets the PressureSensorType.
        /// </summary>
        [DataMember]
        public int PressureSensorType
        {
            get { return _PressureSensorType; }
            set
            {
                if(object.Equals(value, _PressureSensorType)) return;
                _PressureSensorType = value;
                NotifyPropertyChanged("PressureSensorType");
            }
        }
        /// <summary>
        /// Gets or sets the DigitalInputId.
        /// </summary>
        [DataMember]
        public int DigitalInputId
        {
            get { return _DigitalInputId; }
            set
            {
                if(object.Equals(value, _DigitalInputId)) return;
                _DigitalInputId = value;
                NotifyPropertyChanged("DigitalInputId");
            }
        }
        /// <summary>
        /// Gets or sets the MaxFlow.
        /// </summary>
        [DataMember]
        public double MaxFlow
        {
            get { return _MaxFlow; }
            set
            {
                // Doubles are compared with Double.Equals after boxing. NaN equals NaN, so
                // assigning NaN twice raises one notification. 0.0 equals -0.0, so switching
                // between them keeps the old sign and raises nothing.
                if(object.Equals(value, _MaxFlow)) return;
                _MaxFlow = value;
                NotifyPropertyChanged("MaxFlow");
            }
        }
        /// <summary>
        /// Gets or sets the LastUpdate.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // LastUpdate is the one name listed in RuntimeProperties below, so renaming this
                // property means updating that string too.
                if(object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        /// <summary>
        /// Gets or sets the PendingRequest.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if(object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        /// <summary>
        /// Gets or sets the TimeStamp.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if(object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                // The notification name is the public property name "Latitude", not the lowercase
                // field name. Longitude and Zoom follow the same pattern.
                if(object.Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }
        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if(object.Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }
        /// <summary>
        /// Gets or sets the zoom.
        /// </summary>
        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if(object.Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }
        /// <summary>
        /// Gets or sets the WDConsumerPoints.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDConsumerPoint> WDConsumerPoints
        {
            get { return _WDConsumerPoints; }
            set
            {
                // Assigning a collection that compares equal, such as the same instance, returns
                // before SetOwner. Ownership is therefore set once for each distinct collection
                // assigned.
                if (Object.Equals(value, _WDConsumerPoints)) return;
                _WDConsumerPoints = value;
                NotifyPropertyChanged("WDConsumerPoints");
                // SetOwner receives this node and the property's own name. Assigning null skips
                // the call, and nothing here clears the owner on the collection that was replaced.
                if (_WDConsumerPoints != null)
				    _WDConsumerPoints.SetOwner(this, "WDConsumerPoints");
            }
        }
        /// <summary>
        /// Gets or sets the InCommFail.
        /// </summary>
        [DataMember]
        public int InCommFail
        {
            get { return _InCommFail; }
            set
            {
                // InCommFail and InFailure are ints stored on the node itself, separate from
                // ConsumerPointsInCommFail and ConsumerPointsInFailure. Neither pair is derived
                // from the other in this class.
                if(object.Equals(value, _InCommFail)) return;
                _InCommFail = value;
                NotifyPropertyChanged("InCommFail");
            }
        }
        /// <summary>
        /// Gets or sets the InFailure.
        /// </summary>
        [DataMember]
        public int InFailure
        {
            get { return _InFailure; }
            set
            {
                if(object.Equals(value, _InFailure)) return;
                _InFailure = value;
                NotifyPropertyChanged("InFailure");
            }
        }
        /// <summary>
        /// Gets or sets the ConsumerPointsCount.
        /// </summary>
        [DataMember]
        public int ConsumerPointsCount
        {
            get { return _ConsumerPointsCount; }
            set
            {
                if(object.Equals(value, _ConsumerPointsCount)) return;
                _ConsumerPointsCount = value;
                NotifyPropertyChanged("ConsumerPointsCount");
            }
        }
        /// <summary>
        /// Gets or sets the DisabledConsumerPoints.
        /// </summary>
        [DataMember]
        public int DisabledConsumerPoints
        {
            get { return _DisabledConsumerPoints; }
            set
            {
                if(object.Equals(value, _DisabledConsumerPoints)) return;
                _DisabledConsumerPoints = value;
                NotifyPropertyChanged("DisabledConsumerPoints");
            }
        }
        /// <summary>
        /// Gets or sets the ConsumerPointsInCommFail.
        /// </summary>
        [DataMember]
        public int ConsumerPointsInCommFail
        {
            get { return _ConsumerPointsInCommFail; }
            set
            {
                if(object.Equals(value, _ConsumerPointsInCommFail)) return;
                _ConsumerPointsInCommFail = value;
                NotifyPropertyChanged("ConsumerPointsInCommFail");
            }
        }
        /// <summary>
        /// Gets or sets the ConsumerPointsInFailure.
        /// </summary>
        [DataMember]
        public int ConsumerPointsInFailure
        {
            get { return _ConsumerPointsInFailure; }
            set
            {
                if(object.Equals(value, _ConsumerPointsInFailure)) return;
                _ConsumerPointsInFailure = value;
                NotifyPropertyChanged("ConsumerPointsInFailure");
            }
        }
        /// <summary>
        /// Gets or sets the ActualFlow.
        /// </summary>
        [DataMember]
        public double ActualFlow
        {
            get { return _ActualFlow; }
            set
            {
                // Stored independently of MaxFlow. Nothing here compares ActualFlow with MaxFlow
                // or limits it.
                if(object.Equals(value, _ActualFlow)) return;
                _ActualFlow = value;
                NotifyPropertyChanged("ActualFlow");
            }
        }
        /// <summary>
        /// Gets or sets the DailyQuota.
        /// </summary>
        [DataMember]
        public double DailyQuota
        {
            get { return _DailyQuota; }
            set
            {
                if(object.Equals(value, _DailyQuota)) return;
                _DailyQuota = value;
                NotifyPropertyChanged("DailyQuota");
            }
        }
        /// <summary>
        /// Gets or sets the DailyQuotaPrice.
        /// </summary>
        [DataMember]
        public double DailyQuotaPrice
        {
            get { return _DailyQuotaPrice; }
            set
            {
                // Each price sits beside its quantity but is set separately. Changing DailyQuota
                // does not update DailyQuotaPrice, and each raises its own notification.
                if(object.Equals(value, _DailyQuotaPrice)) return;
                _DailyQuotaPrice = value;
                NotifyPropertyChanged("DailyQuotaPrice");
            }
        }
        /// <summary>
        /// Gets or sets the DailyAllocations.
        /// </summary>
        [DataMember]
        public double DailyAllocations
        {
            get { return _DailyAllocations; }
            set
            {
                if(object.Equals(value, _DailyAllocations)) return;
                _DailyAllocations = value;
                NotifyPropertyChanged("DailyAllocations");
            }
        }
        /// <summary>
        /// Gets or sets the DailyAllocationsPrice.
        /// </summary>
        [DataMember]
        public double DailyAllocationsPrice
        {
            get { return _DailyAllocationsPrice; }
            set
            {
                if(object.Equals(value, _DailyAllocationsPrice)) return;
                _DailyAllocationsPrice = value;
                NotifyPropertyChanged("DailyAllocationsPrice");
            }
        }
        /// <summary>
        /// Gets or sets the DailyActualConsumption.
        /// </summary>
        [DataMember]
        public double DailyActualConsumption
        {
            get { return _DailyActualConsumption; }
            set
            {
                if(object.Equals(value, _DailyActualConsumption)) return;
                _DailyActualConsumption = value;
                NotifyPropertyChanged("DailyActualConsumption");
            }
        }
        /// <summary>
        /// Gets or sets the DailyActualConsumptionPrice.
        /// </summary>
        [DataMember]
        public double DailyActualConsumptionPrice
        {
            get { return _DailyActualConsumptionPrice; }
            set
            {
                if(object.Equals(value, _DailyActualConsumptionPrice)) return;
                _DailyActualConsumptionPrice = value;
                NotifyPropertyChanged("DailyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyQuota.
        /// </summary>
        [DataMember]
        public double WeeklyQuota
        {
            get { return _WeeklyQuota; }
            set
            {
                if(object.Equals(value, _WeeklyQuota)) return;
                _WeeklyQuota = value;
                NotifyPropertyChanged("WeeklyQuota");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyQuotaPrice.
        /// </summary>
        [DataMember]
        public double WeeklyQuotaPrice
        {
            get { return _WeeklyQuotaPrice; }
            set
            {
                if(object.Equals(value, _WeeklyQuotaPrice)) return;
                _WeeklyQuotaPrice = value;
                NotifyPropertyChanged("WeeklyQuotaPrice");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyAllocations.
        /// </summary>
        [DataMember]
        public double WeeklyAllocations
        {
            get { return _WeeklyAllocations; }
            set
            {
                if(object.Equals(value, _WeeklyAllocations)) return;
                _WeeklyAllocations = value;
                NotifyPropertyChanged("WeeklyAllocations");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyAllocationsPrice.
        /// </summary>
        [DataMember]
        public double WeeklyAllocationsPrice
        {
            get { return _WeeklyAllocationsPrice; }
            set
            {
                if(object.Equals(value, _WeeklyAllocationsPrice)) return;
                _WeeklyAllocationsPrice = value;
                NotifyPropertyChanged("WeeklyAllocationsPrice");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyActualConsumption.
        /// </summary>
        [DataMember]
        public double WeeklyActualConsumption
        {
            get { return _WeeklyActualConsumption; }
            set
            {
                if(object.Equals(value, _WeeklyActualConsumption)) return;
                _WeeklyActualConsumption = value;
                NotifyPropertyChanged("WeeklyActualConsumption");
            }
        }
        /// <summary>
        /// Gets or sets the WeeklyActualConsumptionPrice.
        /// </summary>
        [DataMember]
        public double WeeklyActualConsumptionPrice
        {
            get { return _WeeklyActualConsumptionPrice; }
            set
            {
                if(object.Equals(value, _WeeklyActualConsumptionPrice)) return;
                _WeeklyActualConsumptionPrice = value;
                NotifyPropertyChanged("WeeklyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyQuota.
        /// </summary>
        [DataMember]
        public double MonthlyQuota
        {
            get { return _MonthlyQuota; }
            set
            {
                if(object.Equals(value, _MonthlyQuota)) return;
                _MonthlyQuota = value;
                NotifyPropertyChanged("MonthlyQuota");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyQuotaPrice.
        /// </summary>
        [DataMember]
        public double MonthlyQuotaPrice
        {
            get { return _MonthlyQuotaPrice; }
            set
            {
                if(object.Equals(value, _MonthlyQuotaPrice)) return;
                _MonthlyQuotaPrice = value;
                NotifyPropertyChanged("MonthlyQuotaPrice");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyAllocations.
        /// </summary>
        [DataMember]
        public double MonthlyAllocations
        {
            get { return _MonthlyAllocations; }
            set
            {
                if(object.Equals(value, _MonthlyAllocations)) return;
                _MonthlyAllocations = value;
                NotifyPropertyChanged("MonthlyAllocations");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyAllocationsPrice.
        /// </summary>
        [DataMember]
        public double MonthlyAllocationsPrice
        {
            get { return _MonthlyAllocationsPrice; }
            set
            {
                if(object.Equals(value, _MonthlyAllocationsPrice)) return;
                _MonthlyAllocationsPrice = value;
                NotifyPropertyChanged("MonthlyAllocationsPrice");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyActualConsumption.
        /// </summary>
        [DataMember]
        public double MonthlyActualConsumption
        {
            get { return _MonthlyActualConsumption; }
            set
            {
                if(object.Equals(value, _MonthlyActualConsumption)) return;
                _MonthlyActualConsumption = value;
                NotifyPropertyChanged("MonthlyActualConsumption");
            }
        }
        /// <summary>
        /// Gets or sets the MonthlyActualConsumptionPrice.
        /// </summary>
        [DataMember]
        public double MonthlyActualConsumptionPrice
        {
            get { return _MonthlyActualConsumptionPrice; }
            set
            {
                if(object.Equals(value, _MonthlyActualConsumptionPrice)) return;
                _MonthlyActualConsumptionPrice = value;
                NotifyPropertyChanged("MonthlyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyQuota.
        /// </summary>
        [DataMember]
        public double AnnuallyQuota
        {
            get { return _AnnuallyQuota; }
            set
            {
                if(object.Equals(value, _AnnuallyQuota)) return;
                _AnnuallyQuota = value;
                NotifyPropertyChanged("AnnuallyQuota");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyQuotaPrice.
        /// </summary>
        [DataMember]
        public double AnnuallyQuotaPrice
        {
            get { return _AnnuallyQuotaPrice; }
            set
            {
                if(object.Equals(value, _AnnuallyQuotaPrice)) return;
                _AnnuallyQuotaPrice = value;
                NotifyPropertyChanged("AnnuallyQuotaPrice");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyAllocations.
        /// </summary>
        [DataMember]
        public double AnnuallyAllocations
        {
            get { return _AnnuallyAllocations; }
            set
            {
                if(object.Equals(value, _AnnuallyAllocations)) return;
                _AnnuallyAllocations = value;
                NotifyPropertyChanged("AnnuallyAllocations");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyAllocationsPrice.
        /// </summary>
        [DataMember]
        public double AnnuallyAllocationsPrice
        {
            get { return _AnnuallyAllocationsPrice; }
            set
            {
                if(object.Equals(value, _AnnuallyAllocationsPrice)) return;
                _AnnuallyAllocationsPrice = value;
                NotifyPropertyChanged("AnnuallyAllocationsPrice");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyActualConsumption.
        /// </summary>
        [DataMember]
        public double AnnuallyActualConsumption
        {
            get { return _AnnuallyActualConsumption; }
            set
            {
                if(object.Equals(value, _AnnuallyActualConsumption)) return;
                _AnnuallyActualConsumption = value;
                NotifyPropertyChanged("AnnuallyActualConsumption");
            }
        }
        /// <summary>
        /// Gets or sets the AnnuallyActualConsumptionPrice.
        /// </summary>
        [DataMember]
        public double AnnuallyActualConsumptionPrice
        {
            get { return _AnnuallyActualConsumptionPrice; }
            set
            {
                if(object.Equals(value, _AnnuallyActualConsumptionPrice)) return;
                _AnnuallyActualConsumptionPrice = value;
                NotifyPropertyChanged("AnnuallyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodQuota.
        /// </summary>
        [DataMember]
        public double CustomPeriodQuota
        {
            get { return _CustomPeriodQuota; }
            set
            {
                if(object.Equals(value, _CustomPeriodQuota)) return;
                // The custom-period figures follow the same pattern as the fixed periods. This
                // class stores no start or end for the period they cover.
                _CustomPeriodQuota = value;
                NotifyPropertyChanged("CustomPeriodQuota");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodQuotaPrice.
        /// </summary>
        [DataMember]
        public double CustomPeriodQuotaPrice
        {
            get { return _CustomPeriodQuotaPrice; }
            set
            {
                if(object.Equals(value, _CustomPeriodQuotaPrice)) return;
                _CustomPeriodQuotaPrice = value;
                NotifyPropertyChanged("CustomPeriodQuotaPrice");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodAllocations.
        /// </summary>
        [DataMember]
        public double CustomPeriodAllocations
        {
            get { return _CustomPeriodAllocations; }
            set
            {
                if(object.Equals(value, _CustomPeriodAllocations)) return;
                _CustomPeriodAllocations = value;
                NotifyPropertyChanged("CustomPeriodAllocations");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodAllocationsPrice.
        /// </summary>
        [DataMember]
        public double CustomPeriodAllocationsPrice
        {
            get { return _CustomPeriodAllocationsPrice; }
            set
            {
                if(object.Equals(value, _CustomPeriodAllocationsPrice)) return;
                _CustomPeriodAllocationsPrice = value;
                NotifyPropertyChanged("CustomPeriodAllocationsPrice");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodActualConsumption.
        /// </summary>
        [DataMember]
        public double CustomPeriodActualConsumption
        {
            get { return _CustomPeriodActualConsumption; }
            set
            {
                if(object.Equals(value, _CustomPeriodActualConsumption)) return;
                _CustomPeriodActualConsumption = value;
                NotifyPropertyChanged("CustomPeriodActualConsumption");
            }
        }
        /// <summary>
        /// Gets or sets the CustomPeriodActualConsumptionPrice.
        /// </summary>
        [DataMember]
        public double CustomPeriodActualConsumptionPrice
        {
            get { return _CustomPeriodActualConsumptionPrice; }
            set
            {
                if(object.Equals(value, _CustomPeriodActualConsumptionPrice)) return;
                _CustomPeriodActualConsumptionPrice = value;
                NotifyPropertyChanged("CustomPeriodActualConsumptionPrice");
            }
        }
        /// <summary>
        /// A private auto-property that Json.NET and DataContractSerializer still include because
        /// of its attributes, so the identifier survives a serialization round trip. It starts as
        /// Guid.Empty, and nothing in this class assigns it.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// An explicit implementation, so it runs when the node is compared as
        /// IEquatable&lt;WDDistNode&gt;, for example through
        /// EqualityComparer&lt;WDDistNode&gt;.Default in List.Contains or IndexOf. A plain call on
        /// a WDDistNode variable binds to whatever public Equals the type exposes instead.
        /// </summary>
        bool IEquatable<WDDistNode>.Equals(WDDistNode other)
        {
            // When this node's GUID is set, the GUIDs alone decide. Two nodes with the same
            // non-empty EntityIdentifier are equal even if every other property differs, and in
            // this branch a null other is never equal.
            if (EntityIdentifier != default(Guid))
            {
                return other != null && EntityIdentifier == other.EntityIdentifier;
            }
            // When this node's identifier is empty, the comparison falls back to base.Equals, even
            // if other has a GUID set.
            return base.Equals(other);
        }

        /// <summary>
        /// A single static array shared by every WDDistNode instance. It names only "LastUpdate",
        /// as a string that has to match the property name.
        /// </summary>
        public static string[] RuntimeProperties= new string[]{"LastUpdate"};

        #endregion
    }
}
