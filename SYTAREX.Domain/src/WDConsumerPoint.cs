/*
 * Holds one consumer point as a serializable entity that raises change notifications. Each public
 * property keeps a private backing field. A setter skips the write when the new value equals the
 * stored one under Object.Equals, and otherwise stores it and calls the base class's
 * NotifyPropertyChanged. Only three setters do more: WDDistNode also rebuilds a one-element
 * tracking collection and rewrites WDDistNodeId, and the two quota collection setters register
 * this instance as the collection's owner. The constructor must run before use, because it creates
 * both quota collections and registers property names in base-class lists. Equality through
 * IEquatable prefers a serialized Guid identifier when one is set.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both the data contract and the Json.NET attribute set IsReference = true, so the serializers
    /// write object references: an instance reached twice in one graph, including through a cycle,
    /// is written once and referred to afterwards.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    public class WDConsumerPoint : ModelBase<WDConsumerPoint>, IEquatable<WDConsumerPoint>, ITrackable, IValidatedModel, IGISElement, IElement
    {
        /// <summary>
        /// The quota collections are assigned through their setters rather than their fields. Each
        /// new instance therefore starts with two empty, non-null collections already owned by it,
        /// and two change notifications are raised during construction.
        /// </summary>
        public WDConsumerPoint()
        {
            ConsumerPointQuotas = new ChangeTrackingCollection<WDQuota>();
            // The names given to ExcludedProperties and ParentProperties are plain strings, so
            // renaming any of those four properties means updating these lines too.
            ExcludedProperties.Add("ConsumerPointQuotas");
            CropTypeQuotas = new ChangeTrackingCollection<WDQuota>();
            ExcludedProperties.Add("CropTypeQuotas");
            ParentProperties.Add("WDDistNode");
            // WDDistNodeChangeTracker is the private wrapper the WDDistNode setter builds; it is
            // registered here by name even though it is not public.
            ParentProperties.Add("WDDistNodeChangeTracker");
        }

        /// <summary>
        /// Strings compare by value under Object.Equals, so assigning an equal string, or null over
        /// null, raises no notification. Every public property below follows this same
        /// skip-if-equal pattern.
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // The early return keeps listeners from seeing a change event when nothing
                // changed; removing it would make every redundant assignment mark the entity as
                // modified to observers.
                if (System.Object.Equals(value, _Name))
                    return;
                _Name = value;
                NotifyPropertyChanged(m => m.Name);
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (System.Object.Equals(value, _Description))
                    return;
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }
        private string _Description;

        /// <summary>
        /// Starts at 0 until assigned. GetId returns this value, and the WDDistNode setter copies
        /// the node's Id into WDDistNodeId the same way.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (System.Object.Equals(value, _Id))
                    return;
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }
        private int _Id;

        /// <summary>
        /// Written directly or by the WDDistNode setter. Setting it here does not touch WDDistNode,
        /// so the id and the node can disagree until a node is assigned again.
        /// </summary>
        [DataMember]
        public int WDDistNodeId
        {
            get { return _WDDistNodeId; }
            set
            {
                if (System.Object.Equals(value, _WDDistNodeId))
                    return;
                _WDDistNodeId = value;
                NotifyPropertyChanged(m => m.WDDistNodeId);
            }
        }
        private int _WDDistNodeId;

        [DataMember]
        public WDDistNode WDDistNode
        {
            get { return _WDDistNode; }
            set
            {
                // Object.Equals checks reference identity and null before calling the node's own
                // Equals, so reassigning the current node, or null over null, leaves the tracker,
                // the id and the notifications untouched.
                if (Object.Equals(value, _WDDistNode))
                    return;
                _WDDistNode = value;
                // A fresh tracker is built on every change: a new collection holding just the
                // node, or null when the node is cleared. The previous tracker instance is
                // dropped, not reused.
                WDDistNodeChangeTracker = _WDDistNode != null ? new ChangeTrackingCollection<WDDistNode>() { _WDDistNode } : null;
                // This notification fires before WDDistNodeId is rewritten, so a handler reacting
                // to it still reads the old id. The id's own notification follows only if its
                // value actually changes.
                NotifyPropertyChanged(m => m.WDDistNode);
                // Example: assigning a node whose Id is 7 while WDDistNodeId is 3 sets the id to 7
                // and notifies. Assigning null sets it to 0, and if it was already 0 nothing more
                // is raised.
                if (_WDDistNode != null) WDDistNodeId = _WDDistNode.Id;
                else WDDistNodeId = default(int);
            }
        }
        private WDDistNode _WDDistNode;
        /// <summary>
        /// Holds the current node wrapped in a ChangeTrackingCollection, or null when there is
        /// none. Only the WDDistNode setter writes it.
        /// </summary>
        private ChangeTrackingCollection<WDDistNode> WDDistNodeChangeTracker { get; set; }

        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (System.Object.Equals(value, _AccessId))
                    return;
                _AccessId = value;
                NotifyPropertyChanged(m => m.AccessId);
            }
        }
        private int _AccessId;

        /// <summary>
        /// Nullable: null and a DateTime compare as unequal, and two nulls as equal, so clearing an
        /// already-null value is silent.
        /// </summary>
        [DataMember]
        public System.DateTime? Disable
        {
            get { return _Disable; }
            set
            {
                if (System.Object.Equals(value, _Disable))
                    return;
                _Disable = value;
                NotifyPropertyChanged(m => m.Disable);
            }
        }
        private System.DateTime? _Disable;

        /// <summary>
        /// AssocMemberId, AssocMemberAsUser, UserId and MainLineId are stored independently. No
        /// setter here changes one because another changed, and 0 is simply the unassigned default.
        /// </summary>
        [DataMember]
        public int AssocMemberId
        {
            get { return _AssocMemberId; }
            set
            {
                if (System.Object.Equals(value, _AssocMemberId))
                    return;
                _AssocMemberId = value;
                NotifyPropertyChanged(m => m.AssocMemberId);
            }
        }
        private int _AssocMemberId;

        [DataMember]
        public bool AssocMemberAsUser
        {
            get { return _AssocMemberAsUser; }
            set
            {
                if (System.Object.Equals(value, _AssocMemberAsUser))
                    return;
                _AssocMemberAsUser = value;
                NotifyPropertyChanged(m => m.AssocMemberAsUser);
            }
        }
        private bool _AssocMemberAsUser;

        [DataMember]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                if (System.Object.Equals(value, _UserId))
                    return;
                _UserId = value;
                NotifyPropertyChanged(m => m.UserId);
            }
        }
        private int _UserId;

        [DataMember]
        public int MainLineId
        {
            get { return _MainLineId; }
            set
            {
                if (System.Object.Equals(value, _MainLineId))
                    return;
                _MainLineId = value;
                NotifyPropertyChanged(m => m.MainLineId);
            }
        }
        private int _MainLineId;

        /// <summary>
        /// Kept as a string, so leading zeros or letters survive unchanged; no format is checked.
        /// </summary>
        [DataMember]
        public string PlotNumber
        {
            get { return _PlotNumber; }
            set
            {
                if (System.Object.Equals(value, _PlotNumber))
                    return;
                _PlotNumber = value;
                NotifyPropertyChanged(m => m.PlotNumber);
            }
        }
        private string _PlotNumber;

        [DataMember]
        public string Notes
        {
            get { return _Notes; }
            set
            {
                if (System.Object.Equals(value, _Notes))
                    return;
                _Notes = value;
                NotifyPropertyChanged(m => m.Notes);
            }
        }
        private string _Notes;

        /// <summary>
        /// The flag and the day and hour settings below are stored independently. Turning the flag
        /// off does not clear them, and turning it on does not check them.
        /// </summary>
        [DataMember]
        public bool RestrictAllocationTime
        {
            get { return _RestrictAllocationTime; }
            set
            {
                if (System.Object.Equals(value, _RestrictAllocationTime))
                    return;
                _RestrictAllocationTime = value;
                NotifyPropertyChanged(m => m.RestrictAllocationTime);
            }
        }
        private bool _RestrictAllocationTime;

        [DataMember]
        public int RestrictAllocationDays
        {
            get { return _RestrictAllocationDays; }
            set
            {
                if (System.Object.Equals(value, _RestrictAllocationDays))
                    return;
                _RestrictAllocationDays = value;
                NotifyPropertyChanged(m => m.RestrictAllocationDays);
            }
        }
        private int _RestrictAllocationDays;

        /// <summary>
        /// No range check: nothing here keeps the start and end hours within 0 to 23, or the start
        /// before the end. Any int, negative included, is stored as given.
        /// </summary>
        [DataMember]
        public int RestrictAllocationStartHour
        {
            get { return _RestrictAllocationStartHour; }
            set
            {
                if (System.Object.Equals(value, _RestrictAllocationStartHour))
                    return;
                _RestrictAllocationStartHour = value;
                NotifyPropertyChanged(m => m.RestrictAllocationStartHour);
            }
        }
        private int _RestrictAllocationStartHour;

        [DataMember]
        public int RestrictAllocationEndHour
        {
            get { return _RestrictAllocationEndHour; }
            set
            {
                if (System.Object.Equals(value, _RestrictAllocationEndHour))
                    return;
                _RestrictAllocationEndHour = value;
                NotifyPropertyChanged(m => m.RestrictAllocationEndHour);
            }
        }
        private int _RestrictAllocationEndHour;

        /// <summary>
        /// Object.Equals on boxed doubles uses Double.Equals, so NaN counts as equal to NaN and 0.0
        /// equals -0.0. Switching between either pair produces no notification; the same holds for
        /// every double property here.
        /// </summary>
        [DataMember]
        public double MaxFlow
        {
            get { return _MaxFlow; }
            set
            {
                if (System.Object.Equals(value, _MaxFlow))
                    return;
                _MaxFlow = value;
                NotifyPropertyChanged(m => m.MaxFlow);
            }
        }
        private double _MaxFlow;
        /// <summary>
        /// LastUpdate is the one name listed in RuntimeProperties at the end of the class.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get => _LastUpdate;
            set
            {
                if (object.Equals(value, this._LastUpdate)) return;
                this._LastUpdate = value;
                // The explicit cast gives the lambda the type the other setters infer,
                // Expression<Func<WDConsumerPoint, DateTime?>>, so the notification behaves like
                // theirs.
                this.NotifyPropertyChanged((System.Linq.Expressions.Expression<Func<WDConsumerPoint, DateTime?>>)(m => m.LastUpdate));
            }
        }

        private DateTime? _LastUpdate;

        /// <summary>
        /// A plain int with no range limit; nothing here increments it, resets it or relates it to
        /// the quota fields.
        /// </summary>
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (System.Object.Equals(value, _PendingRequest))
                    return;
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest);
            }
        }
        private int _PendingRequest;

        /// <summary>
        /// An int, not a DateTime; it is stored and compared exactly as given, with no conversion.
        /// </summary>
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (System.Object.Equals(value, _TimeStamp))
                    return;
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }
        private int _TimeStamp;

        /// <summary>
        /// Latitude, Longitude and Zoom are nullable and unchecked: any double is accepted,
        /// including out-of-range degrees or NaN, and null means no value is stored.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (System.Object.Equals(value, _latitude))
                    return;
                _latitude = value;
                NotifyPropertyChanged(m => m.Latitude);
            }
        }
        private double? _latitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (System.Object.Equals(value, _longitude))
                    return;
                _longitude = value;
                NotifyPropertyChanged(m => m.Longitude);
            }
        }
        private double? _longitude;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (System.Object.Equals(value, _zoom))
                    return;
                _zoom = value;
                NotifyPropertyChanged(m => m.Zoom);
            }
        }
        private double? _zoom;

        /// <summary>
        /// Holds WDQuota items and is listed in ExcludedProperties by the constructor, which also
        /// fills it with an empty collection.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDQuota> CropTypeQuotas
        {
            get { return _CropTypeQuotas; }
            set
            {
                if (Object.Equals(value, _CropTypeQuotas))
                    return;
                _CropTypeQuotas = value;
                NotifyPropertyChanged(m => m.CropTypeQuotas);
                // SetOwner runs after the notification and only for a non-null collection. A
                // replacement collection gets this instance as owner, but the old one is left as
                // it was, and assigning null leaves the property null until it is reassigned.
                if (_CropTypeQuotas != null) _CropTypeQuotas.SetOwner(this, "CropTypeQuotas");
            }
        }
        private ChangeTrackingCollection<WDQuota> _CropTypeQuotas;

        /// <summary>
        /// Works like CropTypeQuotas under its own name. The string passed to SetOwner must match
        /// the property name.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDQuota> ConsumerPointQuotas
        {
            get { return _ConsumerPointQuotas; }
            set
            {
                if (Object.Equals(value, _ConsumerPointQuotas))
                    return;
                _ConsumerPointQuotas = value;
                NotifyPropertyChanged(m => m.ConsumerPointQuotas);
                if (_ConsumerPointQuotas != null) _ConsumerPointQuotas.SetOwner(this, "ConsumerPointQuotas");
            }
        }
        private ChangeTrackingCollection<WDQuota> _ConsumerPointQuotas;

        /// <summary>
        /// Backed by a byte and numbered from 1, so default(Statuses), which is 0, has no named
        /// member. An uninitialised field of this type holds an unnamed value.
        /// </summary>
        public enum Statuses : byte
        {
            /// <summary>Irrigante regando</summary>
            Watered = 1,
            /// <summary>Irrigante normal</summary>
            Normal = 2,
            /// <summary>Irrigante lockado</summary>
            Disabled = 3
        }

        /// <summary>
        /// Stored next to MaxFlow, but no check keeps ActualFlow at or below MaxFlow, or at zero or
        /// above.
        /// </summary>
        [DataMember]
        public double ActualFlow
        {
            get { return _ActualFlow; }
            set{
                if (System.Object.Equals(value, _ActualFlow))
                    return;
                _ActualFlow = value;
                NotifyPropertyChanged(m => m.ActualFlow);
            }
        }
        private double _ActualFlow;

        /// <summary>
        /// Carries no [DataMember], so DataContractSerializer leaves it out of the data contract
        /// even though it notifies like the other properties.
        /// </summary>
        public bool CommFail
        {
            get { return _CommFail; }
            set
            {
                if (System.Object.Equals(value, _CommFail))
                    return;
                _CommFail = value;
                NotifyPropertyChanged(m => m.CommFail);
            }
        }
        private bool _CommFail;

        /// <summary>
        /// Same as CommFail: not a data member, and independent of CommFail; neither setter changes
        /// the other.
        /// </summary>
        public bool Failure
        {
            get { return _Failure; }
            set
            {
                if (System.Object.Equals(value, _Failure))
                    return;
                _Failure = value;
                NotifyPropertyChanged(m => m.Failure);
            }
        }
        private bool _Failure;

        /// <summary>
        /// Each period (daily, weekly, monthly, annually and custom) has six doubles: quota,
        /// allocations and actual consumption, each with a matching price. They are stored
        /// independently, and no code here derives a price from its amount or totals one period
        /// from another.
        /// </summary>
        [DataMember]
        public double DailyQuota
        {
            get { return _DailyQuota; }
            set
            {
                if (System.Object.Equals(value, _DailyQuota))
                    return;
                _DailyQuota = value;
                NotifyPropertyChanged(m => m.DailyQuota);
            }
        }
        private double _DailyQuota;

        [DataMember]
        public double DailyQuotaPrice
        {
            get { return _DailyQuotaPrice; }
            set
            {
                if (System.Object.Equals(value, _DailyQuotaPrice))
                    return;
                _DailyQuotaPrice = value;
                NotifyPropertyChanged(m => m.DailyQuotaPrice);
            }
        }
        private double _DailyQuotaPrice;

        /// <summary>
        /// Allocations and quota are separate values; nothing stops allocations from exceeding the
        /// quota, and negatives are stored as given.
        /// </summary>
        [DataMember]
        public double DailyAllocations
        {
            get { return _DailyAllocations; }
            set
            {
                if (System.Object.Equals(value, _DailyAllocations))
                    return;
                _DailyAllocations = value;
                NotifyPropertyChanged(m => m.DailyAllocations);
            }
        }
        private double _DailyAllocations;

        [DataMember]
        public double DailyAllocationsPrice
        {
            get { return _DailyAllocationsPrice; }
            set
            {
                if (System.Object.Equals(value, _DailyAllocationsPrice))
                    return;
                _DailyAllocationsPrice = value;
                NotifyPropertyChanged(m => m.DailyAllocationsPrice);
            }
        }
        private double _DailyAllocationsPrice;

        /// <summary>
        /// Actual consumption is set from outside like the rest; this class does not accumulate it
        /// or compare it with the quota.
        /// </summary>
        [DataMember]
        public double DailyActualConsumption
        {
            get { return _DailyActualConsumption; }
            set
            {
                if (System.Object.Equals(value, _DailyActualConsumption))
                    return;
                _DailyActualConsumption = value;
                NotifyPropertyChanged(m => m.DailyActualConsumption);
            }
        }
        private double _DailyActualConsumption;

        [DataMember]
        public double DailyActualConsumptionPrice
        {
            get { return _DailyActualConsumptionPrice; }
            set
            {
                if (System.Object.Equals(value, _DailyActualConsumptionPrice))
                    return;
                _DailyActualConsumptionPrice = value;
                NotifyPropertyChanged(m => m.DailyActualConsumptionPrice);
            }
        }
        private double _DailyActualConsumptionPrice;

        /// <summary>
        /// The weekly block has the same six-field layout as the daily one, and each value defaults
        /// to 0.0 until set.
        /// </summary>
        [DataMember]
        public double WeeklyQuota
        {
            get { return _WeeklyQuota; }
            set
            {
                if (System.Object.Equals(value, _WeeklyQuota))
                    return;
                _WeeklyQuota = value;
                NotifyPropertyChanged(m => m.WeeklyQuota);
            }
        }
        private double _WeeklyQuota;

        [DataMember]
        public double WeeklyQuotaPrice
        {
            get { return _WeeklyQuotaPrice; }
            set
            {
                if (System.Object.Equals(value, _WeeklyQuotaPrice))
                    return;
                _WeeklyQuotaPrice = value;
                NotifyPropertyChanged(m => m.WeeklyQuotaPrice);
            }
        }
        private double _WeeklyQuotaPrice;

        [DataMember]
        public double WeeklyAllocations
        {
            get { return _WeeklyAllocations; }
            set
            {
                if (System.Object.Equals(value, _WeeklyAllocations))
                    return;
                _WeeklyAllocations = value;
                NotifyPropertyChanged(m => m.WeeklyAllocations);
            }
        }
        private double _WeeklyAllocations;

        [DataMember]
        public double WeeklyAllocationsPrice
        {
            get { return _WeeklyAllocationsPrice; }
            set
            {
                if (System.Object.Equals(value, _WeeklyAllocationsPrice))
                    return;
                _WeeklyAllocationsPrice = value;
                NotifyPropertyChanged(m => m.WeeklyAllocationsPrice);
            }
        }
        private double _WeeklyAllocationsPrice;

        [DataMember]
        public double WeeklyActualConsumption
        {
            get { return _WeeklyActualConsumption; }
            set
            {
                if (System.Object.Equals(value, _WeeklyActualConsumption))
                    return;
                _WeeklyActualConsumption = value;
                NotifyPropertyChanged(m => m.WeeklyActualConsumption);
            }
        }
        private double _WeeklyActualConsumption;

        [DataMember]
        public double WeeklyActualConsumptionPrice
        {
            get { return _WeeklyActualConsumptionPrice; }
            set
            {
                if (System.Object.Equals(value, _WeeklyActualConsumptionPrice))
                    return;
                _WeeklyActualConsumptionPrice = value;
                NotifyPropertyChanged(m => m.WeeklyActualConsumptionPrice);
            }
        }
        private double _WeeklyActualConsumptionPrice;

        /// <summary>
        /// The monthly block repeats the six-field layout; it is not updated when the weekly values
        /// change.
        /// </summary>
        [DataMember]
        public double MonthlyQuota
        {
            get { return _MonthlyQuota; }
            set
            {
                if (System.Object.Equals(value, _MonthlyQuota))
                    return;
                _MonthlyQuota = value;
                NotifyPropertyChanged(m => m.MonthlyQuota);
            }
        }
        private double _MonthlyQuota;

        [DataMember]
        public double MonthlyQuotaPrice
        {
            get { return _MonthlyQuotaPrice; }
            set
            {
                if (System.Object.Equals(value, _MonthlyQuotaPrice))
                    return;
                _MonthlyQuotaPrice = value;
                NotifyPropertyChanged(m => m.MonthlyQuotaPrice);
            }
        }
        private double _MonthlyQuotaPrice;

        [DataMember]
        public double MonthlyAllocations
        {
            get { return _MonthlyAllocations; }
            set
            {
                if (System.Object.Equals(value, _MonthlyAllocations))
                    return;
                _MonthlyAllocations = value;
                NotifyPropertyChanged(m => m.MonthlyAllocations);
            }
        }
        private double _MonthlyAllocations;

        [DataMember]
        public double MonthlyAllocationsPrice
        {
            get { return _MonthlyAllocationsPrice; }
            set
            {
                if (System.Object.Equals(value, _MonthlyAllocationsPrice))
                    return;
                _MonthlyAllocationsPrice = value;
                NotifyPropertyChanged(m => m.MonthlyAllocationsPrice);
            }
        }
        private double _MonthlyAllocationsPrice;

        [DataMember]
        public double MonthlyActualConsumption
        {
            get { return _MonthlyActualConsumption; }
            set
            {
                if (System.Object.Equals(value, _MonthlyActualConsumption))
                    return;
                _MonthlyActualConsumption = value;
                NotifyPropertyChanged(m => m.MonthlyActualConsumption);
            }
        }
        private double _MonthlyActualConsumption;

        [DataMember]
        public double MonthlyActualConsumptionPrice
        {
            get { return _MonthlyActualConsumptionPrice; }
            set
            {
                if (System.Object.Equals(value, _MonthlyActualConsumptionPrice))
                    return;
                _MonthlyActualConsumptionPrice = value;
                NotifyPropertyChanged(m => m.MonthlyActualConsumptionPrice);
            }
        }
        private double _MonthlyActualConsumptionPrice;

        /// <summary>
        /// The annual block follows the same layout, with no link to the shorter periods.
        /// </summary>
        [DataMember]
        public double AnnuallyQuota
        {
            get { return _AnnuallyQuota; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyQuota))
                    return;
                _AnnuallyQuota = value;
                NotifyPropertyChanged(m => m.AnnuallyQuota);
            }
        }
        private double _AnnuallyQuota;

        [DataMember]
        public double AnnuallyQuotaPrice
        {
            get { return _AnnuallyQuotaPrice; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyQuotaPrice))
                    return;
                _AnnuallyQuotaPrice = value;
                NotifyPropertyChanged(m => m.AnnuallyQuotaPrice);
            }
        }
        private double _AnnuallyQuotaPrice;

        [DataMember]
        public double AnnuallyAllocations
        {
            get { return _AnnuallyAllocations; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyAllocations))
                    return;
                _AnnuallyAllocations = value;
                NotifyPropertyChanged(m => m.AnnuallyAllocations);
            }
        }
        private double _AnnuallyAllocations;

        [DataMember]
        public double AnnuallyAllocationsPrice
        {
            get { return _AnnuallyAllocationsPrice; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyAllocationsPrice))
                    return;
                _AnnuallyAllocationsPrice = value;
                NotifyPropertyChanged(m => m.AnnuallyAllocationsPrice);
            }
        }
        private double _AnnuallyAllocationsPrice;

        [DataMember]
        public double AnnuallyActualConsumption
        {
            get { return _AnnuallyActualConsumption; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyActualConsumption))
                    return;
                _AnnuallyActualConsumption = value;
                NotifyPropertyChanged(m => m.AnnuallyActualConsumption);
            }
        }
        private double _AnnuallyActualConsumption;

        [DataMember]
        public double AnnuallyActualConsumptionPrice
        {
            get { return _AnnuallyActualConsumptionPrice; }
            set
            {
                if (System.Object.Equals(value, _AnnuallyActualConsumptionPrice))
                    return;
                _AnnuallyActualConsumptionPrice = value;
                NotifyPropertyChanged(m => m.AnnuallyActualConsumptionPrice);
            }
        }
        private double _AnnuallyActualConsumptionPrice;

        /// <summary>
        /// The custom-period block follows the same layout; no start or end of the period is stored
        /// in this class.
        /// </summary>
        [DataMember]
        public double CustomPeriodQuota
        {
            get { return _CustomPeriodQuota; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodQuota))
                    return;
                _CustomPeriodQuota = value;
                NotifyPropertyChanged(m => m.CustomPeriodQuota);
            }
        }
        private double _CustomPeriodQuota;

        [DataMember]
        public double CustomPeriodQuotaPrice
        {
            get { return _CustomPeriodQuotaPrice; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodQuotaPrice))
                    return;
                _CustomPeriodQuotaPrice = value;
                NotifyPropertyChanged(m => m.CustomPeriodQuotaPrice);
            }
        }
        private double _CustomPeriodQuotaPrice;

        [DataMember]
        public double CustomPeriodAllocations
        {
            get { return _CustomPeriodAllocations; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodAllocations))
                    return;
                _CustomPeriodAllocations = value;
                NotifyPropertyChanged(m => m.CustomPeriodAllocations);
            }
        }
        private double _CustomPeriodAllocations;

        [DataMember]
        public double CustomPeriodAllocationsPrice
        {
            get { return _CustomPeriodAllocationsPrice; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodAllocationsPrice))
                    return;
                _CustomPeriodAllocationsPrice = value;
                NotifyPropertyChanged(m => m.CustomPeriodAllocationsPrice);
            }
        }
        private double _CustomPeriodAllocationsPrice;

        [DataMember]
        public double CustomPeriodActualConsumption
        {
            get { return _CustomPeriodActualConsumption; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodActualConsumption))
                    return;
                _CustomPeriodActualConsumption = value;
                NotifyPropertyChanged(m => m.CustomPeriodActualConsumption);
            }
        }
        private double _CustomPeriodActualConsumption;

        [DataMember]
        public double CustomPeriodActualConsumptionPrice
        {
            get { return _CustomPeriodActualConsumptionPrice; }
            set
            {
                if (System.Object.Equals(value, _CustomPeriodActualConsumptionPrice))
                    return;
                _CustomPeriodActualConsumptionPrice = value;
                NotifyPropertyChanged(m => m.CustomPeriodActualConsumptionPrice);
            }
        }
        private double _CustomPeriodActualConsumptionPrice;

        /// <summary>
        /// Stored as a plain int; no packing, unpacking or validation happens here.
        /// </summary>
        [DataMember]
        public int Color
        {
            get { return _Color; }
            set
            {
                if (System.Object.Equals(value, _Color))
                    return;
                _Color = value;
                NotifyPropertyChanged(m => m.Color);
            }
        }
        private int _Color;

        [JsonProperty, DataMember]
        private Guid _entityIdentity = default(Guid);
        
        /// <summary>
        /// Private, but marked [JsonProperty] and [DataMember], so both serializers read and write
        /// it despite its visibility. It therefore survives a round trip and drives the equality
        /// below.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// As an explicit interface implementation, this runs only when the object is used as
        /// IEquatable&lt;WDConsumerPoint&gt;, for example through
        /// EqualityComparer&lt;WDConsumerPoint&gt;.Default in collection lookups. When
        /// EntityIdentifier holds a non-default Guid, two instances with the same identifier are
        /// equal even if their other fields differ.
        /// </summary>
        bool IEquatable<WDConsumerPoint>.Equals(WDConsumerPoint other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            else
                return Equals(other);
        }

        /// <summary>
        /// Returns Id unchanged, which is 0 for an instance whose Id was never set.
        /// </summary>
        public int GetId()
        {
            return this.Id;
        }
        /// <summary>
        /// A static array shared by all instances. It holds a property name as a string, so
        /// renaming LastUpdate means updating it here as well.
        /// </summary>
        public static string[] RuntimeProperties = { "LastUpdate" };
    }
}
