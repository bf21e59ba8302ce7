/*
 * Holds one water source as a change-tracked entity. Its data covers settings, sensor and input
 * identifiers, map coordinates, status counters and per-period quota, allocation and consumption
 * figures, plus links to child distribution nodes, flow rates and a parent water association. Each
 * hand-written setter compares the new value with its backing field, returns early if they are
 * equal, and otherwise stores it and raises NotifyPropertyChanged with the property name as a
 * string. The child collections are passed to SetOwner when assigned, and the parent association
 * is mirrored into a private one-item tracking collection with its Id copied into WDWaterAssocId.
 * Json.NET and the data contract serializer are both set to preserve object references, so one
 * instance reached twice in a graph is written once and referenced after that.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    /// <summary>
    ///     A simple POCO entity representing Fuente  
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true), DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]    
    public class WDWaterSource : ModelBase<WDWaterSource>, IEquatable<WDWaterSource>, ITrackable, IValidatedModel, IGISElement, IElement
    {
        /// <summary>
        /// The data contract serializer creates instances without calling constructors, while
        /// Json.NET calls this parameterless one. Code that relies on the collection and
        /// registrations set up here must allow for that difference.
        /// </summary>
        public WDWaterSource()
        {
            // Assigning through the property rather than the field runs the setter. The new empty
            // collection is therefore passed to SetOwner, and a WDDistNodes notification is raised
            // during construction. WDFlowRates gets no such default and stays null until assigned.
            this.WDDistNodes = new ChangeTrackingCollection<WDDistNode>();
            // Names are stored as strings, so renaming WDDistNodes without updating this entry
            // breaks the registration without any compile error. Only WDDistNodes is added here;
            // the other child collection, WDFlowRates, is not.
            this.ExcludedProperties.Add("WDDistNodes");                        
            // Both the navigation property and its private one-item tracker are registered by
            // name. The second string must keep matching the private WDWaterAssocChangeTracker
            // property declared further down.
            this.ParentProperties.Add("WDWaterAssoc");                        
            this.ParentProperties.Add("WDWaterAssocChangeTracker");                
        }

        /// <summary>
        /// Backing fields for the first block of scalar properties. Value-type fields start at 0 or
        /// false and nullable ones at null, so a new instance reports Id 0 and has no coordinates,
        /// quota limit or dates until they are assigned.
        /// </summary>
        private string _Name;
        private string _Description;
        private int _Id;
        private int _AccessId;
        private string _Notes;
        private int _DomainId;
        private int _MainLineId;
        private int _PressureSensorId;
        private int _PressureSensorType;
        private int _LevelSensorId;
        private int _LevelSensorType;
        private int _DigitalInputId;
        private string _WeekFlows;
        private bool _WeekFlowsDetailed;
        private DateTime? _Disable;
        private double? _QuotaLimitQuantity;
        private DateTime? _QuotaLimitDate;
        private double _QuotaLimitCurrQuantity;
        private DateTime? _LastUpdate;
        private int _PendingRequest;
        private int _TimeStamp;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        /// <summary>
        /// Reads through the Id property, so it returns the same value Id does, which is 0 on an
        /// instance whose Id was never set.
        /// </summary>
        public int GetId() => this.Id;

        /// <summary>
        /// Name shows the shape that each scalar property below repeats: a DataMember property over
        /// a private backing field, whose setter guards against no-op assignments before storing
        /// and notifying.
        /// </summary>
        [DataMember]
        public string Name
        { 
            get { return _Name; }
            set
            {
                // Returning early means that assigning the value already held raises no
                // notification, so listeners hear only about real changes.
                if (Equals(value, _Name)) return;
                _Name = value;
                // The property name is passed as a literal string. It must be edited along with
                // the property when renaming, or notifications will name a member that does not
                // exist.
                NotifyPropertyChanged("Name");
            }
        }

        [DataMember]
        public string Description
        { 
            get { return _Description; }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Changing Id does not propagate anywhere in this class. By contrast, WDWaterAssocId is
        /// copied from an association's Id only when that association is assigned.
        /// </summary>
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
        /// AccessId, DomainId and MainLineId are bare integer keys with no navigation properties
        /// here, so nothing in this class checks that they refer to anything; each defaults to 0.
        /// </summary>
        [DataMember]
        public int AccessId
        { 
            get { return _AccessId; }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }

        [DataMember]
        public string Notes
        { 
            get { return _Notes; }
            set
            {
                if (Equals(value, _Notes)) return;
                _Notes = value;
                NotifyPropertyChanged("Notes");
            }
        }

        [DataMember]
        public int DomainId
        { 
            get { return _DomainId; }
            set
            {
                if (Equals(value, _DomainId)) return;
                _DomainId = value;
                NotifyPropertyChanged("DomainId");
            }
        }

        [DataMember]
        public int MainLineId
        { 
            get { return _MainLineId; }
            set
            {
                if (Equals(value, _MainLineId)) return;
                _MainLineId = value;
                NotifyPropertyChanged("MainLineId");
            }
        }

        /// <summary>
        /// Each sensor is described by an id and a separate type integer. They are stored and
        /// notified independently, so setting one never changes or validates the other.
        /// </summary>
        [DataMember]
        public int PressureSensorId
        { 
            get { return _PressureSensorId; }
            set
            {
                if (Equals(value, _PressureSensorId)) return;
                _PressureSensorId = value;
                NotifyPropertyChanged("PressureSensorId");
            }
        }

        [DataMember]
        public int PressureSensorType
        { 
            get { return _PressureSensorType; }
            set
            {
                if (Equals(value, _PressureSensorType)) return;
                _PressureSensorType = value;
                NotifyPropertyChanged("PressureSensorType");
            }
        }

        [DataMember]
        public int LevelSensorId
        { 
            get { return _LevelSensorId; }
            set
            {
                if (Equals(value, _LevelSensorId)) return;
                _LevelSensorId = value;
                NotifyPropertyChanged("LevelSensorId");
            }
        }

        [DataMember]
        public int LevelSensorType
        { 
            get { return _LevelSensorType; }
            set
            {
                if (Equals(value, _LevelSensorType)) return;
                _LevelSensorType = value;
                NotifyPropertyChanged("LevelSensorType");
            }
        }

        [DataMember]
        public int DigitalInputId
        { 
            get { return _DigitalInputId; }
            set
            {
                if (Equals(value, _DigitalInputId)) return;
                _DigitalInputId = value;
                NotifyPropertyChanged("DigitalInputId");
            }
        }

        /// <summary>
        /// WeekFlows is kept as one string with no parsing or format check here. WeekFlowsDetailed
        /// is a separate flag that nothing in this class ties to the string's content.
        /// </summary>
        [DataMember]
        public string WeekFlows
        { 
            get { return _WeekFlows; }
            set
            {
                if (Equals(value, _WeekFlows)) return;
                _WeekFlows = value;
                NotifyPropertyChanged("WeekFlows");
            }
        }

        [DataMember]
        public bool WeekFlowsDetailed
        { 
            get { return _WeekFlowsDetailed; }
            set
            {
                if (Equals(value, _WeekFlowsDetailed)) return;
                _WeekFlowsDetailed = value;
                NotifyPropertyChanged("WeekFlowsDetailed");
            }
        }

        /// <summary>
        /// Disable is nullable, so null is a distinct value, and switching between null and a date
        /// raises a notification like any other change.
        /// </summary>
        [DataMember]
        public DateTime? Disable
        { 
            get { return _Disable; }
            set
            {
                if (Equals(value, _Disable)) return;
                _Disable = value;
                NotifyPropertyChanged("Disable");
            }
        }

        /// <summary>
        /// Both quota limit fields are nullable, but QuotaLimitCurrQuantity below is a plain
        /// double. The current quantity therefore always holds a number, 0 by default, even when no
        /// limit quantity or date is set. Nothing here compares the current quantity against the
        /// limit.
        /// </summary>
        [DataMember]
        public double? QuotaLimitQuantity
        { 
            get { return _QuotaLimitQuantity; }
            set
            {
                if (Equals(value, _QuotaLimitQuantity)) return;
                _QuotaLimitQuantity = value;
                NotifyPropertyChanged("QuotaLimitQuantity");
            }
        }

        [DataMember]
        public DateTime? QuotaLimitDate
        { 
            get { return _QuotaLimitDate; }
            set
            {
                if (Equals(value, _QuotaLimitDate)) return;
                _QuotaLimitDate = value;
                NotifyPropertyChanged("QuotaLimitDate");
            }
        }

        /// <summary>
        /// Unlike the two limit fields above, this one cannot be null, so callers reading it get 0
        /// rather than a missing value before it is first set.
        /// </summary>
        [DataMember]
        public double QuotaLimitCurrQuantity
        { 
            get { return _QuotaLimitCurrQuantity; }
            set
            {
                if (Equals(value, _QuotaLimitCurrQuantity)) return;
                _QuotaLimitCurrQuantity = value;
                NotifyPropertyChanged("QuotaLimitCurrQuantity");
            }
        }

        /// <summary>
        /// LastUpdate is the only name listed in RuntimeProperties at the end of the class; its
        /// setter itself behaves like every other.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        { 
            get { return _LastUpdate; }
            set
            {
                if (Equals(value, _LastUpdate)) return;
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
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }

        /// <summary>
        /// TimeStamp is a plain int with the same equality guard. Nothing in this class increments
        /// or checks it when other properties change.
        /// </summary>
        [DataMember]
        public int TimeStamp
        { 
            get { return _TimeStamp; }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Latitude, Longitude and Zoom are nullable and set independently. A caller may leave a
        /// position half set, for instance with latitude present and longitude null, and this class
        /// will not object.
        /// </summary>
        [DataMember]
        public double? Latitude
        { 
            get { return _latitude; }
            set
            {
                if (Equals(value, _latitude)) return;
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        [DataMember]
        public double? Longitude
        { 
            get { return _longitude; }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        [DataMember]
        public double? Zoom
        { 
            get { return _zoom; }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        /// <summary>
        /// Backing field for the distribution node children. The constructor fills it with an empty
        /// collection, so it is non-null on a new instance unless later set to null.
        /// </summary>
        private ChangeTrackingCollection<WDDistNode> _WDDistNodes;        
        [DataMember]
        public ChangeTrackingCollection<WDDistNode> WDDistNodes
        {
            get { return _WDDistNodes; }
            set
            {
                // Reassigning the same collection instance returns here, before the notification
                // and before SetOwner.
                if (Equals(value, _WDDistNodes)) return;
                _WDDistNodes = value;

                // The notification is raised before SetOwner runs, so a handler reacting to
                // WDDistNodes sees the new collection before it has been given its owner.
                NotifyPropertyChanged("WDDistNodes");

                // Null is accepted and only skips SetOwner. This setter does nothing to the
                // previously held collection.
                if(_WDDistNodes != null)
	                _WDDistNodes.SetOwner(this, "WDDistNodes");
            }
        }

        /// <summary>
        /// WDWaterTypeId is a bare foreign key with no navigation property in this class. Unlike
        /// WDWaterAssocId, nothing updates it from a related object.
        /// </summary>
        private int _WDWaterTypeId;        
        [DataMember]
        public int WDWaterTypeId
        { 
            get { return _WDWaterTypeId; }
            set
            {
                if (Equals(value, _WDWaterTypeId)) return;
                _WDWaterTypeId = value;
                NotifyPropertyChanged("WDWaterTypeId");
            }
        }
        /// <summary>
        /// AnnualCapacity is stored as given. Nothing in this class compares it with AnnuallyQuota
        /// or the annual consumption values further down.
        /// </summary>
        private double _AnnualCapacity;        
        [DataMember]
        public double AnnualCapacity
        { 
            get { return _AnnualCapacity; }
            set
            {
                if (Equals(value, _AnnualCapacity)) return;
                _AnnualCapacity = value;
                NotifyPropertyChanged("AnnualCapacity");
            }
        }

        /// <summary>
        /// WDFlowRates uses the same setter shape as WDDistNodes: notify, then call SetOwner when
        /// non-null. The constructor does not create it, though, so it starts null and callers must
        /// check before adding rates.
        /// </summary>
        private ChangeTrackingCollection<WDFlowRate> _WDFlowRates;        
        [DataMember]
        public ChangeTrackingCollection<WDFlowRate> WDFlowRates
        {
            get { return _WDFlowRates; }
            set
            {
                if (Equals(value, _WDFlowRates)) return;
                _WDFlowRates = value;

                NotifyPropertyChanged("WDFlowRates");

                if(_WDFlowRates != null)
	                _WDFlowRates.SetOwner(this, "WDFlowRates");
            }
        }

        /// <summary>
        /// WDWaterAssocId can be set on its own. Doing so leaves WDWaterAssoc and its tracker
        /// unchanged, so the two can disagree until an association is assigned again.
        /// </summary>
        private int _WDWaterAssocId;        
        [DataMember]
        public int WDWaterAssocId
        { 
            get { return _WDWaterAssocId; }
            set
            {
                if (Equals(value, _WDWaterAssocId)) return;
                _WDWaterAssocId = value;
                NotifyPropertyChanged("WDWaterAssocId");
            }
        }

        /// <summary>
        /// Holds the parent association. Each real change to it updates three things together: this
        /// field, the private one-item tracker and WDWaterAssocId.
        /// </summary>
        private WDWaterAssoc _WDWaterAssoc;        
        [DataMember]
        public WDWaterAssoc WDWaterAssoc
        {
            get { return _WDWaterAssoc; }
            set
            {
                // The early return also skips rebuilding the tracker and recopying the Id. If the
                // association's Id changed after it was assigned, reassigning the same object does
                // not refresh WDWaterAssocId.
                if (Equals(value, _WDWaterAssoc)) return;
                _WDWaterAssoc = value;
                // A new single-item collection is built on each real change instead of reusing the
                // old one, and null clears it. After each change the tracker holds just the
                // current association, or is null when the association is cleared.
                WDWaterAssocChangeTracker = _WDWaterAssoc != null ? new ChangeTrackingCollection<WDWaterAssoc> { _WDWaterAssoc } : null;
                // This notification fires before WDWaterAssocId is updated, so a handler reacting
                // to it still reads the previous Id.
                NotifyPropertyChanged("WDWaterAssoc");
                
                // Example: assigning an association with Id 7 to a source whose WDWaterAssocId is
                // 0 first sets the tracker to a collection holding that association. It then
                // notifies WDWaterAssoc and sets WDWaterAssocId to 7, which raises its own
                // notification. The Id is copied once, at assignment.
                if(_WDWaterAssoc != null) 
                {
                    WDWaterAssocId = _WDWaterAssoc.Id;
                } 
                else 
                {
                    // When the association is cleared, the key is reset to 0. If WDWaterAssocId
                    // was already 0, its setter returns early and no second notification is
                    // raised.
                    WDWaterAssocId = 0;
                }
            }
        }
        /// <summary>
        /// The tracker has no DataMember attribute, so under the class's data contract neither
        /// serializer writes it. It is rebuilt only through the WDWaterAssoc setter, and the
        /// serializers run that setter when they read the member.
        /// </summary>
        private ChangeTrackingCollection<WDWaterAssoc> WDWaterAssocChangeTracker {get; set;}
        /// <summary>
        /// InCommFail and InFailure are integers set from outside. This class neither derives them
        /// from its children nor limits their range.
        /// </summary>
        private int _InCommFail;        
        [DataMember]
        public int InCommFail
        { 
            get { return _InCommFail; }
            set
            {
                if (Equals(value, _InCommFail)) return;
                _InCommFail = value;
                NotifyPropertyChanged("InCommFail");
            }
        }
        private int _InFailure;        
        [DataMember]
        public int InFailure
        { 
            get { return _InFailure; }
            set
            {
                if (Equals(value, _InFailure)) return;
                _InFailure = value;
                NotifyPropertyChanged("InFailure");
            }
        }
        /// <summary>
        /// The distribution node counters are stored values, not computed from WDDistNodes, so
        /// DistributionNodesCount can differ from that collection's Count. The disabled,
        /// communication-failure and failure counts are likewise not checked against the total.
        /// </summary>
        private int _DistributionNodesCount;        
        [DataMember]
        public int DistributionNodesCount
        { 
            get { return _DistributionNodesCount; }
            set
            {
                if (Equals(value, _DistributionNodesCount)) return;
                _DistributionNodesCount = value;
                NotifyPropertyChanged("DistributionNodesCount");
            }
        }
        private int _DisabledDistributionNodes;        
        [DataMember]
        public int DisabledDistributionNodes
        { 
            get { return _DisabledDistributionNodes; }
            set
            {
                if (Equals(value, _DisabledDistributionNodes)) return;
                _DisabledDistributionNodes = value;
                NotifyPropertyChanged("DisabledDistributionNodes");
            }
        }
        private int _DistributionNodesInCommFail;        
        [DataMember]
        public int DistributionNodesInCommFail
        { 
            get { return _DistributionNodesInCommFail; }
            set
            {
                if (Equals(value, _DistributionNodesInCommFail)) return;
                _DistributionNodesInCommFail = value;
                NotifyPropertyChanged("DistributionNodesInCommFail");
            }
        }
        private int _DistributionNodesInFailure;        
        [DataMember]
        public int DistributionNodesInFailure
        { 
            get { return _DistributionNodesInFailure; }
            set
            {
                if (Equals(value, _DistributionNodesInFailure)) return;
                _DistributionNodesInFailure = value;
                NotifyPropertyChanged("DistributionNodesInFailure");
            }
        }
        /// <summary>
        /// The consumer point counters mirror the four distribution node counters and, like them,
        /// are independent stored values. This class holds no consumer point collection to derive
        /// them from.
        /// </summary>
        private int _ConsumerPointsCount;        
        [DataMember]
        public int ConsumerPointsCount
        { 
            get { return _ConsumerPointsCount; }
            set
            {
                if (Equals(value, _ConsumerPointsCount)) return;
                _ConsumerPointsCount = value;
                NotifyPropertyChanged("ConsumerPointsCount");
            }
        }
        private int _DisabledConsumerPoints;        
        [DataMember]
        public int DisabledConsumerPoints
        { 
            get { return _DisabledConsumerPoints; }
            set
            {
                if (Equals(value, _DisabledConsumerPoints)) return;
                _DisabledConsumerPoints = value;
                NotifyPropertyChanged("DisabledConsumerPoints");
            }
        }
        private int _ConsumerPointsInCommFail;        
        [DataMember]
        public int ConsumerPointsInCommFail
        { 
            get { return _ConsumerPointsInCommFail; }
            set
            {
                if (Equals(value, _ConsumerPointsInCommFail)) return;
                _ConsumerPointsInCommFail = value;
                NotifyPropertyChanged("ConsumerPointsInCommFail");
            }
        }
        private int _ConsumerPointsInFailure;        
        [DataMember]
        public int ConsumerPointsInFailure
        { 
            get { return _ConsumerPointsInFailure; }
            set
            {
                if (Equals(value, _ConsumerPointsInFailure)) return;
                _ConsumerPointsInFailure = value;
                NotifyPropertyChanged("ConsumerPointsInFailure");
            }
        }
        /// <summary>
        /// ActualFlow is a single stored reading. Nothing here relates it to WDFlowRates or to the
        /// content of WeekFlows.
        /// </summary>
        private double _ActualFlow;        
        [DataMember]
        public double ActualFlow
        { 
            get { return _ActualFlow; }
            set
            {
                if (Equals(value, _ActualFlow)) return;
                _ActualFlow = value;
                NotifyPropertyChanged("ActualFlow");
            }
        }
        /// <summary>
        /// From here on, each period (daily, weekly, monthly, annual and a custom period) carries
        /// six values: quota, allocations and actual consumption, each with a matching price. That
        /// makes thirty stored doubles, each with its own setter and notification. No total, price
        /// or difference is computed from the others in this class.
        /// </summary>
        private double _DailyQuota;        
        [DataMember]
        public double DailyQuota
        { 
            get { return _DailyQuota; }
            set
            {
                if (Equals(value, _DailyQuota)) return;
                _DailyQuota = value;
                NotifyPropertyChanged("DailyQuota");
            }
        }
        private double _DailyQuotaPrice;        
        [DataMember]
        public double DailyQuotaPrice
        { 
            get { return _DailyQuotaPrice; }
            set
            {
                if (Equals(value, _DailyQuotaPrice)) return;
                _DailyQuotaPrice = value;
                NotifyPropertyChanged("DailyQuotaPrice");
            }
        }
        private double _DailyAllocations;        
        [DataMember]
        public double DailyAllocations
        { 
            get { return _DailyAllocations; }
            set
            {
                if (Equals(value, _DailyAllocations)) return;
                _DailyAllocations = value;
                NotifyPropertyChanged("DailyAllocations");
            }
        }
        private double _DailyAllocationsPrice;        
        [DataMember]
        public double DailyAllocationsPrice
        { 
            get { return _DailyAllocationsPrice; }
            set
            {
                if (Equals(value, _DailyAllocationsPrice)) return;
                _DailyAllocationsPrice = value;
                NotifyPropertyChanged("DailyAllocationsPrice");
            }
        }
        private double _DailyActualConsumption;        
        [DataMember]
        public double DailyActualConsumption
        { 
            get { return _DailyActualConsumption; }
            set
            {
                if (Equals(value, _DailyActualConsumption)) return;
                _DailyActualConsumption = value;
                NotifyPropertyChanged("DailyActualConsumption");
            }
        }
        private double _DailyActualConsumptionPrice;        
        [DataMember]
        public double DailyActualConsumptionPrice
        { 
            get { return _DailyActualConsumptionPrice; }
            set
            {
                if (Equals(value, _DailyActualConsumptionPrice)) return;
                _DailyActualConsumptionPrice = value;
                NotifyPropertyChanged("DailyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Weekly figures are set independently of the daily ones; a weekly quota is not derived
        /// from daily quotas here.
        /// </summary>
        private double _WeeklyQuota;        
        [DataMember]
        public double WeeklyQuota
        { 
            get { return _WeeklyQuota; }
            set
            {
                if (Equals(value, _WeeklyQuota)) return;
                _WeeklyQuota = value;
                NotifyPropertyChanged("WeeklyQuota");
            }
        }
        private double _WeeklyQuotaPrice;        
        [DataMember]
        public double WeeklyQuotaPrice
        { 
            get { return _WeeklyQuotaPrice; }
            set
            {
                if (Equals(value, _WeeklyQuotaPrice)) return;
                _WeeklyQuotaPrice = value;
                NotifyPropertyChanged("WeeklyQuotaPrice");
            }
        }
        private double _WeeklyAllocations;        
        [DataMember]
        public double WeeklyAllocations
        { 
            get { return _WeeklyAllocations; }
            set
            {
                if (Equals(value, _WeeklyAllocations)) return;
                _WeeklyAllocations = value;
                NotifyPropertyChanged("WeeklyAllocations");
            }
        }
        private double _WeeklyAllocationsPrice;        
        [DataMember]
        public double WeeklyAllocationsPrice
        { 
            get { return _WeeklyAllocationsPrice; }
            set
            {
                if (Equals(value, _WeeklyAllocationsPrice)) return;
                _WeeklyAllocationsPrice = value;
                NotifyPropertyChanged("WeeklyAllocationsPrice");
            }
        }
        private double _WeeklyActualConsumption;        
        [DataMember]
        public double WeeklyActualConsumption
        { 
            get { return _WeeklyActualConsumption; }
            set
            {
                if (Equals(value, _WeeklyActualConsumption)) return;
                _WeeklyActualConsumption = value;
                NotifyPropertyChanged("WeeklyActualConsumption");
            }
        }
        private double _WeeklyActualConsumptionPrice;        
        [DataMember]
        public double WeeklyActualConsumptionPrice
        { 
            get { return _WeeklyActualConsumptionPrice; }
            set
            {
                if (Equals(value, _WeeklyActualConsumptionPrice)) return;
                _WeeklyActualConsumptionPrice = value;
                NotifyPropertyChanged("WeeklyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// Changing one monthly value raises only its own notification. A view that shows quota
        /// against consumption must therefore listen for both property names.
        /// </summary>
        private double _MonthlyQuota;        
        [DataMember]
        public double MonthlyQuota
        { 
            get { return _MonthlyQuota; }
            set
            {
                if (Equals(value, _MonthlyQuota)) return;
                _MonthlyQuota = value;
                NotifyPropertyChanged("MonthlyQuota");
            }
        }
        private double _MonthlyQuotaPrice;        
        [DataMember]
        public double MonthlyQuotaPrice
        { 
            get { return _MonthlyQuotaPrice; }
            set
            {
                if (Equals(value, _MonthlyQuotaPrice)) return;
                _MonthlyQuotaPrice = value;
                NotifyPropertyChanged("MonthlyQuotaPrice");
            }
        }
        private double _MonthlyAllocations;        
        [DataMember]
        public double MonthlyAllocations
        { 
            get { return _MonthlyAllocations; }
            set
            {
                if (Equals(value, _MonthlyAllocations)) return;
                _MonthlyAllocations = value;
                NotifyPropertyChanged("MonthlyAllocations");
            }
        }
        private double _MonthlyAllocationsPrice;        
        [DataMember]
        public double MonthlyAllocationsPrice
        { 
            get { return _MonthlyAllocationsPrice; }
            set
            {
                if (Equals(value, _MonthlyAllocationsPrice)) return;
                _MonthlyAllocationsPrice = value;
                NotifyPropertyChanged("MonthlyAllocationsPrice");
            }
        }
        private double _MonthlyActualConsumption;        
        [DataMember]
        public double MonthlyActualConsumption
        { 
            get { return _MonthlyActualConsumption; }
            set
            {
                if (Equals(value, _MonthlyActualConsumption)) return;
                _MonthlyActualConsumption = value;
                NotifyPropertyChanged("MonthlyActualConsumption");
            }
        }
        private double _MonthlyActualConsumptionPrice;        
        [DataMember]
        public double MonthlyActualConsumptionPrice
        { 
            get { return _MonthlyActualConsumptionPrice; }
            set
            {
                if (Equals(value, _MonthlyActualConsumptionPrice)) return;
                _MonthlyActualConsumptionPrice = value;
                NotifyPropertyChanged("MonthlyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// The annual group uses the prefix Annually, not Annual as in AnnualCapacity above. The
        /// strings passed to NotifyPropertyChanged must match these exact spellings.
        /// </summary>
        private double _AnnuallyQuota;        
        [DataMember]
        public double AnnuallyQuota
        { 
            get { return _AnnuallyQuota; }
            set
            {
                if (Equals(value, _AnnuallyQuota)) return;
                _AnnuallyQuota = value;
                NotifyPropertyChanged("AnnuallyQuota");
            }
        }
        private double _AnnuallyQuotaPrice;        
        [DataMember]
        public double AnnuallyQuotaPrice
        { 
            get { return _AnnuallyQuotaPrice; }
            set
            {
                if (Equals(value, _AnnuallyQuotaPrice)) return;
                _AnnuallyQuotaPrice = value;
                NotifyPropertyChanged("AnnuallyQuotaPrice");
            }
        }
        private double _AnnuallyAllocations;        
        [DataMember]
        public double AnnuallyAllocations
        { 
            get { return _AnnuallyAllocations; }
            set
            {
                if (Equals(value, _AnnuallyAllocations)) return;
                _AnnuallyAllocations = value;
                NotifyPropertyChanged("AnnuallyAllocations");
            }
        }
        private double _AnnuallyAllocationsPrice;        
        [DataMember]
        public double AnnuallyAllocationsPrice
        { 
            get { return _AnnuallyAllocationsPrice; }
            set
            {
                if (Equals(value, _AnnuallyAllocationsPrice)) return;
                _AnnuallyAllocationsPrice = value;
                NotifyPropertyChanged("AnnuallyAllocationsPrice");
            }
        }
        private double _AnnuallyActualConsumption;        
        [DataMember]
        public double AnnuallyActualConsumption
        { 
            get { return _AnnuallyActualConsumption; }
            set
            {
                if (Equals(value, _AnnuallyActualConsumption)) return;
                _AnnuallyActualConsumption = value;
                NotifyPropertyChanged("AnnuallyActualConsumption");
            }
        }
        private double _AnnuallyActualConsumptionPrice;        
        [DataMember]
        public double AnnuallyActualConsumptionPrice
        { 
            get { return _AnnuallyActualConsumptionPrice; }
            set
            {
                if (Equals(value, _AnnuallyActualConsumptionPrice)) return;
                _AnnuallyActualConsumptionPrice = value;
                NotifyPropertyChanged("AnnuallyActualConsumptionPrice");
            }
        }
        /// <summary>
        /// This class stores no start or end date for the custom period, only these six amounts.
        /// </summary>
        private double _CustomPeriodQuota;        
        [DataMember]
        public double CustomPeriodQuota
        { 
            get { return _CustomPeriodQuota; }
            set
            {
                if (Equals(value, _CustomPeriodQuota)) return;
                _CustomPeriodQuota = value;
                NotifyPropertyChanged("CustomPeriodQuota");
            }
        }
        private double _CustomPeriodQuotaPrice;        
        [DataMember]
        public double CustomPeriodQuotaPrice
        { 
            get { return _CustomPeriodQuotaPrice; }
            set
            {
                if (Equals(value, _CustomPeriodQuotaPrice)) return;
                _CustomPeriodQuotaPrice = value;
                NotifyPropertyChanged("CustomPeriodQuotaPrice");
            }
        }
        private double _CustomPeriodAllocations;        
        [DataMember]
        public double CustomPeriodAllocations
        { 
            get { return _CustomPeriodAllocations; }
            set
            {
                if (Equals(value, _CustomPeriodAllocations)) return;
                _CustomPeriodAllocations = value;
                NotifyPropertyChanged("CustomPeriodAllocations");
            }
        }
        private double _CustomPeriodAllocationsPrice;        
        [DataMember]
        public double CustomPeriodAllocationsPrice
        { 
            get { return _CustomPeriodAllocationsPrice; }
            set
            {
                if (Equals(value, _CustomPeriodAllocationsPrice)) return;
                _CustomPeriodAllocationsPrice = value;
                NotifyPropertyChanged("CustomPeriodAllocationsPrice");
            }
        }
        private double _CustomPeriodActualConsumption;        
        [DataMember]
        public double CustomPeriodActualConsumption
        { 
            get { return _CustomPeriodActualConsumption; }
            set
            {
                if (Equals(value, _CustomPeriodActualConsumption)) return;
                _CustomPeriodActualConsumption = value;
                NotifyPropertyChanged("CustomPeriodActualConsumption");
            }
        }
        private double _CustomPeriodActualConsumptionPrice;        
        [DataMember]
        public double CustomPeriodActualConsumptionPrice
        { 
            get { return _CustomPeriodActualConsumptionPrice; }
            set
            {
                if (Equals(value, _CustomPeriodActualConsumptionPrice)) return;
                _CustomPeriodActualConsumptionPrice = value;
                NotifyPropertyChanged("CustomPeriodActualConsumptionPrice");
            }
        }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        /// <summary>
        /// This is added to support JSON.  It's a client-generated GUID
        /// over the wire used to provide an identity for entities.  
        /// </summary>
        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// Test for equality
        /// </summary>
        bool IEquatable<WDWaterSource>.Equals(WDWaterSource other)
        {
            // If the identifier is set, check for identifier equality.
            if (EntityIdentifier != default(Guid))
                return other != null && EntityIdentifier == other.EntityIdentifier;

            // Otherwise fall back to object equality.
            return this.Equals((object)other);
        }

        /// <summary>
        /// Lists property names as plain strings, here only LastUpdate, so entries must match
        /// property names exactly. As a static field, the array is shared by every instance rather
        /// than held per object.
        /// </summary>
        public static string[] RuntimeProperties =  {
        	"LastUpdate" 
        };
    }
}
