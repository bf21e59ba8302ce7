/*
 * Holds one WDWaterAssoc record as a change-tracked entity: identity and contact text, unit and
 * display settings, request limits, alert thresholds, device counters, and per-period quota,
 * allocation and consumption totals with their prices. Each setter stores a value only when it
 * differs from the current one, then raises a change notification named by a string literal, so
 * observers hear only about real changes. The constructor creates the four child collections
 * through their setters, which hand each new collection this entity and its property name.
 * GetRequestMaxDate is the only calculation: it turns MaxReqPeriod and MaxReqTimeType into a
 * cutoff date. The explicit IEquatable implementation compares instances by EntityIdentifier when
 * this instance has one.
 */
namespace SYTAREX.Domain
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using TrackableEntities;
    using TrackableEntities.Client;

    /// <summary>
    /// JsonObject and DataContract both set IsReference. Json.NET and DataContractSerializer
    /// therefore write an object that occurs more than once in a graph only once and refer back to
    /// it afterwards, which lets graphs with cycles serialize. Because the class carries
    /// DataContract, DataContractSerializer writes only members marked DataMember. Those are the
    /// public properties and the two private Guid members, not the backing fields or the methods.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class WDWaterAssoc : ModelBase<WDWaterAssoc>, IEquatable<WDWaterAssoc>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Backing fields for the public properties. In this class they are written only inside the
        /// matching setters, so assigning a field directly would skip the Equals check and the
        /// change notification. Until set, they hold the CLR defaults: null, 0 or 0.0.
        /// </summary>
        private String _Name;
        private String _Description;
        private Int32 _Id;
        private Int32 _AccessId;
        private Int32 _UserId;
        private DateTime? _LastUpdate;
        private Int32 _PendingRequest;
        private Int32 _TimeStamp;
        private String _Address;
        private String _Email;
        private String _WebSite;
        private String _Phone;
        private String _Fax;
        private Int32 _WaterVolumeUnit;
        private Int32 _FlowUnit;
        private Int32 _AreaUnit;
        private Int32 _MaxReqTime;
        private Double _MaxReqQuantity;
        private Int32 _MaxReqDepth;
        private Int32 _MaxReqTimeType;
        private Int32 _MaxReqPeriod;
        private Int32 _MaxReqCountDay;
        private Int32 _MaxReqCountWeek;
        private Int32 _MaxReqCountMonth;
        private Int32 _WaterFlowExceedAction;
        private Int32 _WaterQuotaExceedAction;
        private Int32 _WaterQuotaExceedWarning1;
        private Int32 _WaterQuotaExceedWarning2;
        private Int32 _WaterUnopenAlertMin;
        private Double _WaterLeakAlertQuantity;
        private Int32 _HighFlowExceedPercent;
        private Int32 _HighFlowWaitTime;
        private Int32 _FlowDecimalDigits;
        private Int32 _AreaDecimalDigits;
        private Int32 _WaterVolumeDecimalDigits;
        private Int32 _OngoingWeekDefault;
        private Int32 _OngoingWeekMax;
        /// <summary>
        /// The constructor creates these collections empty, so a newly built instance never starts
        /// with them null. A later call to a setter can still store null.
        /// </summary>
        private ChangeTrackingCollection<WDWaterAssocUser> _WDWaterAssocUsers;
        private ChangeTrackingCollection<WDWaterAssocTechnician> _WDWaterAssocTechnicians;
        private ChangeTrackingCollection<WDWaterAssocWaterType> _WDWaterAssocWaterTypes;
        private ChangeTrackingCollection<WDWaterSource> _WDWaterSources;
        /// <summary>
        /// These are nullable, so a missing value is kept as null and stays distinct from 0.0.
        /// </summary>
        private Double? _latitude;
        private Double? _longitude;
        private Double? _zoom;
        /// <summary>
        /// Counters stored exactly as given. Nothing in this class recomputes them from
        /// WDWaterSources or any other collection, so they keep their last assigned value.
        /// </summary>
        private Int32 _WaterSourcesCount;
        private Int32 _DisabledWaterSources;
        private Int32 _WaterSourcesInCommFail;
        private Int32 _WaterSourcesInFailure;
        private Int32 _DistributionNodesCount;
        private Int32 _DisabledDistributionNodes;
        private Int32 _DistributionNodesInCommFail;
        private Int32 _DistributionNodesInFailure;
        private Int32 _ConsumerPointsCount;
        private Int32 _DisabledConsumerPoints;
        private Int32 _ConsumerPointsInCommFail;
        private Int32 _ConsumerPointsInFailure;
        /// <summary>
        /// Per-period figures for day, week, month, year and a custom period, each paired with a
        /// Price field. They are plain stored doubles. No arithmetic here links a quantity to its
        /// price or one period to another.
        /// </summary>
        private Double _ActualFlow;
        private Double _DailyQuota;
        private Double _DailyQuotaPrice;
        private Double _DailyAllocations;
        private Double _DailyAllocationsPrice;
        private Double _DailyActualConsumption;
        private Double _DailyActualConsumptionPrice;
        private Double _WeeklyQuota;
        private Double _WeeklyQuotaPrice;
        private Double _WeeklyAllocations;
        private Double _WeeklyAllocationsPrice;
        private Double _WeeklyActualConsumption;
        private Double _WeeklyActualConsumptionPrice;
        private Double _MonthlyQuota;
        private Double _MonthlyQuotaPrice;
        private Double _MonthlyAllocations;
        private Double _MonthlyAllocationsPrice;
        private Double _MonthlyActualConsumption;
        private Double _MonthlyActualConsumptionPrice;
        private Double _AnnuallyQuota;
        private Double _AnnuallyQuotaPrice;
        private Double _AnnuallyAllocations;
        private Double _AnnuallyAllocationsPrice;
        private Double _AnnuallyActualConsumption;
        private Double _AnnuallyActualConsumptionPrice;
        private Double _CustomPeriodQuota;
        private Double _CustomPeriodQuotaPrice;
        private Double _CustomPeriodAllocations;
        private Double _CustomPeriodAllocationsPrice;
        private Double _CustomPeriodActualConsumption;
        private Double _CustomPeriodActualConsumptionPrice;

        /// <summary>
        /// Private, but marked for both Json.NET and DataContract serialization, so it travels with
        /// the entity. The equality check at the end of the class reads EntityIdentifier, not this
        /// field.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Each collection is assigned through its public property rather than its field, so the
        /// setter runs. The field is still null at that point, the Equals check fails, a
        /// notification is raised and SetOwner is called on the new collection. Each name is then
        /// added to the inherited ExcludedProperties. These are plain strings, so renaming a
        /// property does not update them.
        /// </summary>
        public WDWaterAssoc()
        {
            WDWaterAssocUsers = new ChangeTrackingCollection<WDWaterAssocUser>();
            ExcludedProperties.Add("WDWaterAssocUsers");

            // Same two steps for technicians. Each setter touches only its own field, so the four
            // pairs do not depend on one another's order.
            WDWaterAssocTechnicians = new ChangeTrackingCollection<WDWaterAssocTechnician>();
            ExcludedProperties.Add("WDWaterAssocTechnicians");

            WDWaterAssocWaterTypes = new ChangeTrackingCollection<WDWaterAssocWaterType>();
            ExcludedProperties.Add("WDWaterAssocWaterTypes");

            WDWaterSources = new ChangeTrackingCollection<WDWaterSource>();
            ExcludedProperties.Add("WDWaterSources");

        }

		//  Get association max date allowed for meter requests
        public DateTime GetRequestMaxDate()
        {
            // The result is either a date at midnight with no time part or DateTime.MaxValue when
            // no limit applies. MaxReqPeriod is tested before the switch, so MaxReqTimeType has no
            // effect whenever the period is zero.
            DateTime result;
            // A zero period means no limit. For example, MaxReqPeriod 0 with MaxReqTimeType 2
            // still returns DateTime.MaxValue. A negative period is not filtered here and reaches
            // the switch, which yields a date before today.
            if (this.MaxReqPeriod == 0)
                result = DateTime.MaxValue;
            else
            {
                // DateTime.Now.Date takes the local machine's current date cut to midnight. The
                // result therefore follows the server's time zone and is the same for every call
                // within one local day.
                DateTime today = DateTime.Now.Date;
                switch (this.MaxReqTimeType)
                {
                    // Days (1): MaxReqPeriod 10 gives midnight ten days after today.
                    case (int)PeriodTypes.Days:
                        result = today.Date.AddDays(this.MaxReqPeriod);
                        break;
                    // Weeks (2): the period is multiplied by 7 and added as days, so MaxReqPeriod
                    // 3 gives today plus 21 days.
                    case (int)PeriodTypes.Weeks:
                        result = today.Date.AddDays(7 * this.MaxReqPeriod);
                        break;
                    // Months (3): AddMonths keeps the day of the month and clamps it to the last
                    // valid day when the target month is shorter. Adding one month to the 31st of
                    // a month therefore lands on the last day of the next month if that month has
                    // fewer days.
                    case (int)PeriodTypes.Months:
                        result = today.Date.AddMonths(this.MaxReqPeriod);
                        break;
                    // Any MaxReqTimeType other than 1, 2 or 3 counts as no limit, the same as a
                    // zero period. That includes 0, which every new instance holds.
                    default:
                        result = DateTime.MaxValue;
                        break;
                }
            }
            // AddDays and AddMonths throw ArgumentOutOfRangeException when the result would leave
            // DateTime's range. A very large period therefore makes this method throw instead of
            // returning a date.
            return result;
        }
        
        /// <summary>
        /// Returns the same value as the Id property. No conversion is needed because Id is a
        /// non-nullable Int32.
        /// </summary>
        public int GetId()
        {
            return Id;
        }


        /// <summary>
        /// Every scalar property below uses the same setter: return early when the new value equals
        /// the stored one, otherwise store it and notify using a string literal. The literal is not
        /// checked against the property, so a rename must update it by hand or notifications go out
        /// under the old name.
        /// </summary>
        [DataMember]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // The static object.Equals treats two nulls as equal and compares strings by
                // content. Setting Name to an equal string that is a different instance therefore
                // raises no notification.
                if (Equals(value, _Name)) return;
                _Name = value;

                ((ModelBase)this).NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Free text with no length or content checks; null and empty string are different values
        /// here, so switching between them notifies.
        /// </summary>
        [DataMember]
        public String Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;

                ((ModelBase)this).NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Id is the value GetId returns. Changing it raises a notification like any other
        /// property; nothing here prevents changing it after creation.
        /// </summary>
        [DataMember]
        public Int32 Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Int32 values are boxed before object.Equals compares them, so the comparison is
                // by value, not by reference.
                if (Equals(value, _Id)) return;
                _Id = value;

                ((ModelBase)this).NotifyPropertyChanged("Id");
            }
        }

        [DataMember]
        public Int32 AccessId
        {
            get
            {
                return _AccessId;
            }
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;

                ((ModelBase)this).NotifyPropertyChanged("AccessId");
            }
        }

        [DataMember]
        public Int32 UserId
        {
            get
            {
                return _UserId;
            }
            set
            {
                if (Equals(value, _UserId)) return;
                _UserId = value;

                ((ModelBase)this).NotifyPropertyChanged("UserId");
            }
        }

        /// <summary>
        /// A nullable DateTime. Two nulls compare equal, so clearing an already cleared value
        /// raises nothing. Its name is the only entry in RuntimeProperties.
        /// </summary>
        [DataMember]
        public DateTime? LastUpdate
        {
            get
            {
                return _LastUpdate;
            }
            set
            {
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;

                ((ModelBase)this).NotifyPropertyChanged("LastUpdate");
            }
        }

        /// <summary>
        /// Held as an Int32 count or flag with no range check; this class never changes it except
        /// through this setter.
        /// </summary>
        [DataMember]
        public Int32 PendingRequest
        {
            get
            {
                return _PendingRequest;
            }
            set
            {
                if (Equals(value, _PendingRequest)) return;
                _PendingRequest = value;

                ((ModelBase)this).NotifyPropertyChanged("PendingRequest");
            }
        }

        /// <summary>
        /// Held as an Int32, not a DateTime. Nothing in this class reads or updates it apart from
        /// the property itself.
        /// </summary>
        [DataMember]
        public Int32 TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;

                ((ModelBase)this).NotifyPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Address, WebSite, Phone and Fax are free text. Only Email carries a validation
        /// attribute.
        /// </summary>
        [DataMember]
        public String Address
        {
            get
            {
                return _Address;
            }
            set
            {
                if (Equals(value, _Address)) return;
                _Address = value;

                ((ModelBase)this).NotifyPropertyChanged("Address");
            }
        }


        /// <summary>
        /// EmailAddressAttribute treats null as valid, so an unset Email passes. The check runs
        /// only when a DataAnnotations validator evaluates the attribute; the setter itself accepts
        /// any string.
        /// </summary>
        [EmailAddress]
        [DataMember]
        public String Email
        {
            get
            {
                return _Email;
            }
            set
            {
                if (Equals(value, _Email)) return;
                _Email = value;

                ((ModelBase)this).NotifyPropertyChanged("Email");
            }
        }

        [DataMember]
        public String WebSite
        {
            get
            {
                return _WebSite;
            }
            set
            {
                if (Equals(value, _WebSite)) return;
                _WebSite = value;

                ((ModelBase)this).NotifyPropertyChanged("WebSite");
            }
        }

        [DataMember]
        public String Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                if (Equals(value, _Phone)) return;
                _Phone = value;

                ((ModelBase)this).NotifyPropertyChanged("Phone");
            }
        }

        [DataMember]
        public String Fax
        {
            get
            {
                return _Fax;
            }
            set
            {
                if (Equals(value, _Fax)) return;
                _Fax = value;

                ((ModelBase)this).NotifyPropertyChanged("Fax");
            }
        }

        /// <summary>
        /// Stored as Int32, while the unit enums at the end of the class are based on uint.
        /// Comparing this value with their members needs an explicit cast.
        /// </summary>
        [DataMember]
        public Int32 WaterVolumeUnit
        {
            get
            {
                return _WaterVolumeUnit;
            }
            set
            {
                if (Equals(value, _WaterVolumeUnit)) return;
                _WaterVolumeUnit = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterVolumeUnit");
            }
        }

        [DataMember]
        public Int32 FlowUnit
        {
            get
            {
                return _FlowUnit;
            }
            set
            {
                if (Equals(value, _FlowUnit)) return;
                _FlowUnit = value;

                ((ModelBase)this).NotifyPropertyChanged("FlowUnit");
            }
        }

        [DataMember]
        public Int32 AreaUnit
        {
            get
            {
                return _AreaUnit;
            }
            set
            {
                if (Equals(value, _AreaUnit)) return;
                _AreaUnit = value;

                ((ModelBase)this).NotifyPropertyChanged("AreaUnit");
            }
        }

        /// <summary>
        /// GetRequestMaxDate does not read this value; it uses only MaxReqPeriod and
        /// MaxReqTimeType.
        /// </summary>
        [DataMember]
        public Int32 MaxReqTime
        {
            get
            {
                return _MaxReqTime;
            }
            set
            {
                if (Equals(value, _MaxReqTime)) return;
                _MaxReqTime = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqTime");
            }
        }

        /// <summary>
        /// A Double, unlike the other request limits, which are Int32. Fractional amounts are kept.
        /// </summary>
        [DataMember]
        public Double MaxReqQuantity
        {
            get
            {
                return _MaxReqQuantity;
            }
            set
            {
                if (Equals(value, _MaxReqQuantity)) return;
                _MaxReqQuantity = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqQuantity");
            }
        }

        [DataMember]
        public Int32 MaxReqDepth
        {
            get
            {
                return _MaxReqDepth;
            }
            set
            {
                if (Equals(value, _MaxReqDepth)) return;
                _MaxReqDepth = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqDepth");
            }
        }

        /// <summary>
        /// Compared in GetRequestMaxDate against PeriodTypes members cast to int: 1 for days, 2 for
        /// weeks, 3 for months. Any other value makes that method return DateTime.MaxValue.
        /// </summary>
        [DataMember]
        public Int32 MaxReqTimeType
        {
            get
            {
                return _MaxReqTimeType;
            }
            set
            {
                if (Equals(value, _MaxReqTimeType)) return;
                _MaxReqTimeType = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqTimeType");
            }
        }

        /// <summary>
        /// The number of MaxReqTimeType units that GetRequestMaxDate adds to today; 0 disables the
        /// limit there.
        /// </summary>
        [DataMember]
        public Int32 MaxReqPeriod
        {
            get
            {
                return _MaxReqPeriod;
            }
            set
            {
                if (Equals(value, _MaxReqPeriod)) return;
                _MaxReqPeriod = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqPeriod");
            }
        }

        /// <summary>
        /// MaxReqCountDay, MaxReqCountWeek and MaxReqCountMonth are stored independently. Nothing
        /// here checks that they agree with one another.
        /// </summary>
        [DataMember]
        public Int32 MaxReqCountDay
        {
            get
            {
                return _MaxReqCountDay;
            }
            set
            {
                if (Equals(value, _MaxReqCountDay)) return;
                _MaxReqCountDay = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqCountDay");
            }
        }

        [DataMember]
        public Int32 MaxReqCountWeek
        {
            get
            {
                return _MaxReqCountWeek;
            }
            set
            {
                if (Equals(value, _MaxReqCountWeek)) return;
                _MaxReqCountWeek = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqCountWeek");
            }
        }

        [DataMember]
        public Int32 MaxReqCountMonth
        {
            get
            {
                return _MaxReqCountMonth;
            }
            set
            {
                if (Equals(value, _MaxReqCountMonth)) return;
                _MaxReqCountMonth = value;

                ((ModelBase)this).NotifyPropertyChanged("MaxReqCountMonth");
            }
        }

        /// <summary>
        /// A plain Int32 with no range check, so any value assigned is kept and notified.
        /// </summary>
        [DataMember]
        public Int32 WaterFlowExceedAction
        {
            get
            {
                return _WaterFlowExceedAction;
            }
            set
            {
                if (Equals(value, _WaterFlowExceedAction)) return;
                _WaterFlowExceedAction = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterFlowExceedAction");
            }
        }
        
        [DataMember]
        public Int32 WaterQuotaExceedAction
        {
            get
            {
                return _WaterQuotaExceedAction;
            }
            set
            {
                if (Equals(value, _WaterQuotaExceedAction)) return;
                _WaterQuotaExceedAction = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterQuotaExceedAction");
            }
        }

        /// <summary>
        /// The two warning levels are separate Int32 values. No ordering between them is enforced
        /// here.
        /// </summary>
        [DataMember]
        public Int32 WaterQuotaExceedWarning1
        {
            get
            {
                return _WaterQuotaExceedWarning1;
            }
            set
            {
                if (Equals(value, _WaterQuotaExceedWarning1)) return;
                _WaterQuotaExceedWarning1 = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterQuotaExceedWarning1");
            }
        }

        [DataMember]
        public Int32 WaterQuotaExceedWarning2
        {
            get
            {
                return _WaterQuotaExceedWarning2;
            }
            set
            {
                if (Equals(value, _WaterQuotaExceedWarning2)) return;
                _WaterQuotaExceedWarning2 = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterQuotaExceedWarning2");
            }
        }

        /// <summary>
        /// Stored as given; a zero or negative value is not rejected.
        /// </summary>
        [DataMember]
        public Int32 WaterUnopenAlertMin
        {
            get
            {
                return _WaterUnopenAlertMin;
            }
            set
            {
                if (Equals(value, _WaterUnopenAlertMin)) return;
                _WaterUnopenAlertMin = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterUnopenAlertMin");
            }
        }

        /// <summary>
        /// Boxed doubles compare with Double.Equals, which treats NaN as equal to NaN. Assigning
        /// NaN twice therefore notifies only once.
        /// </summary>
        [DataMember]
        public Double WaterLeakAlertQuantity
        {
            get
            {
                return _WaterLeakAlertQuantity;
            }
            set
            {
                if (Equals(value, _WaterLeakAlertQuantity)) return;
                _WaterLeakAlertQuantity = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterLeakAlertQuantity");
            }
        }

        /// <summary>
        /// An Int32 with no bounds, so values above 100 or below 0 are stored unchanged.
        /// </summary>
        [DataMember]
        public Int32 HighFlowExceedPercent
        {
            get
            {
                return _HighFlowExceedPercent;
            }
            set
            {
                if (Equals(value, _HighFlowExceedPercent)) return;
                _HighFlowExceedPercent = value;

                ((ModelBase)this).NotifyPropertyChanged("HighFlowExceedPercent");
            }
        }

        [DataMember]
        public Int32 HighFlowWaitTime
        {
            get
            {
                return _HighFlowWaitTime;
            }
            set
            {
                if (Equals(value, _HighFlowWaitTime)) return;
                _HighFlowWaitTime = value;

                ((ModelBase)this).NotifyPropertyChanged("HighFlowWaitTime");
            }
        }

        /// <summary>
        /// The digit counts for flow, area and volume are stored without range checks, so a
        /// negative count is kept as given.
        /// </summary>
        [DataMember]
        public Int32 FlowDecimalDigits
        {
            get
            {
                return _FlowDecimalDigits;
            }
            set
            {
                if (Equals(value, _FlowDecimalDigits)) return;
                _FlowDecimalDigits = value;

                ((ModelBase)this).NotifyPropertyChanged("FlowDecimalDigits");
            }
        }

        [DataMember]
        public Int32 AreaDecimalDigits
        {
            get
            {
                return _AreaDecimalDigits;
            }
            set
            {
                if (Equals(value, _AreaDecimalDigits)) return;
                _AreaDecimalDigits = value;

                ((ModelBase)this).NotifyPropertyChanged("AreaDecimalDigits");
            }
        }

        [DataMember]
        public Int32 WaterVolumeDecimalDigits
        {
            get
            {
                return _WaterVolumeDecimalDigits;
            }
            set
            {
                if (Equals(value, _WaterVolumeDecimalDigits)) return;
                _WaterVolumeDecimalDigits = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterVolumeDecimalDigits");
            }
        }

        /// <summary>
        /// OngoingWeekDefault and OngoingWeekMax are independent. The setters do not keep the
        /// default at or below the maximum.
        /// </summary>
        [DataMember]
        public Int32 OngoingWeekDefault
        {
            get
            {
                return _OngoingWeekDefault;
            }
            set
            {
                if (Equals(value, _OngoingWeekDefault)) return;
                _OngoingWeekDefault = value;

                ((ModelBase)this).NotifyPropertyChanged("OngoingWeekDefault");
            }
        }

        [DataMember]
        public Int32 OngoingWeekMax
        {
            get
            {
                return _OngoingWeekMax;
            }
            set
            {
                if (Equals(value, _OngoingWeekMax)) return;
                _OngoingWeekMax = value;

                ((ModelBase)this).NotifyPropertyChanged("OngoingWeekMax");
            }
        }
        
        /// <summary>
        /// Unlike the scalar setters, the collection setters also call SetOwner on the new
        /// collection after notifying, passing this entity and the property name. That name string
        /// is the same one given to NotifyPropertyChanged and to ExcludedProperties in the
        /// constructor.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDWaterAssocUser> WDWaterAssocUsers
        {
            get
            {
                return _WDWaterAssocUsers;
            }
            set
            {
                // object.Equals returns true for the same instance, so reassigning the current
                // collection skips both the notification and SetOwner.
                if (Equals(value, _WDWaterAssocUsers)) return;
                _WDWaterAssocUsers = value;

                ((ModelBase)this).NotifyPropertyChanged(
                    "WDWaterAssocUsers");

                // Assigning null stores null and still raises the notification but skips SetOwner.
                // The collection held before is simply replaced in this property.
                if (_WDWaterAssocUsers != null)
                {
                    _WDWaterAssocUsers.SetOwner(this, "WDWaterAssocUsers");
                }
            }
        }

        /// <summary>
        /// Same setter shape as WDWaterAssocUsers, with its own property name string in both calls.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDWaterAssocTechnician> WDWaterAssocTechnicians
        {
            get
            {
                return _WDWaterAssocTechnicians;
            }
            set
            {
                if (Equals(value, _WDWaterAssocTechnicians)) return;
                _WDWaterAssocTechnicians = value;

                ((ModelBase)this).NotifyPropertyChanged(
                    "WDWaterAssocTechnicians");

                if (_WDWaterAssocTechnicians != null)
                {
                    _WDWaterAssocTechnicians.SetOwner(this, "WDWaterAssocTechnicians");
                }
            }
        }

        /// <summary>
        /// Same setter shape; the name passed to SetOwner must stay identical to the notification
        /// name.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDWaterAssocWaterType> WDWaterAssocWaterTypes
        {
            get
            {
                return _WDWaterAssocWaterTypes;
            }
            set
            {
                if (Equals(value, _WDWaterAssocWaterTypes)) return;
                _WDWaterAssocWaterTypes = value;

                ((ModelBase)this).NotifyPropertyChanged(
                    "WDWaterAssocWaterTypes");

                if (_WDWaterAssocWaterTypes != null)
                {
                    _WDWaterAssocWaterTypes.SetOwner(this, "WDWaterAssocWaterTypes");
                }
            }
        }

        /// <summary>
        /// Holds WDWaterSource children. WaterSourcesCount and the related counters are separate
        /// stored values and do not change when items are added here.
        /// </summary>
        [DataMember]
        public ChangeTrackingCollection<WDWaterSource> WDWaterSources
        {
            get
            {
                return _WDWaterSources;
            }
            set
            {
                if (Equals(value, _WDWaterSources)) return;
                _WDWaterSources = value;

                ((ModelBase)this).NotifyPropertyChanged(
                    "WDWaterSources");

                if (_WDWaterSources != null)
                {
                    _WDWaterSources.SetOwner(this, "WDWaterSources");
                }
            }
        }

        /// <summary>
        /// Latitude, Longitude and Zoom are independent nullable values. Setting one neither
        /// requires nor changes the others.
        /// </summary>
        [DataMember]
        public Double? Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                if (Equals(value, _latitude)) return;
                _latitude = value;

                ((ModelBase)this).NotifyPropertyChanged("Latitude");
            }
        }

        [DataMember]
        public Double? Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                if (Equals(value, _longitude)) return;
                _longitude = value;

                ((ModelBase)this).NotifyPropertyChanged("Longitude");
            }
        }

        /// <summary>
        /// Nullable like Latitude; no range is enforced on the stored number.
        /// </summary>
        [DataMember]
        public Double? Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                if (Equals(value, _zoom)) return;
                _zoom = value;

                ((ModelBase)this).NotifyPropertyChanged("Zoom");
            }
        }

        /// <summary>
        /// Counters for three device groups, each with a total, a disabled count, a
        /// communication-failure count and a failure count. All are plain Int32 values changed only
        /// through their setters.
        /// </summary>
        [DataMember]
        public Int32 WaterSourcesCount
        {
            get
            {
                return _WaterSourcesCount;
            }
            set
            {
                if (Equals(value, _WaterSourcesCount)) return;
                _WaterSourcesCount = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterSourcesCount");
            }
        }

        /// <summary>
        /// Nothing here keeps this at or below WaterSourcesCount.
        /// </summary>
        [DataMember]
        public Int32 DisabledWaterSources
        {
            get
            {
                return _DisabledWaterSources;
            }
            set
            {
                if (Equals(value, _DisabledWaterSources)) return;
                _DisabledWaterSources = value;

                ((ModelBase)this).NotifyPropertyChanged("DisabledWaterSources");
            }
        }

        [DataMember]
        public Int32 WaterSourcesInCommFail
        {
            get
            {
                return _WaterSourcesInCommFail;
            }
            set
            {
                if (Equals(value, _WaterSourcesInCommFail)) return;
                _WaterSourcesInCommFail = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterSourcesInCommFail");
            }
        }

        [DataMember]
        public Int32 WaterSourcesInFailure
        {
            get
            {
                return _WaterSourcesInFailure;
            }
            set
            {
                if (Equals(value, _WaterSourcesInFailure)) return;
                _WaterSourcesInFailure = value;

                ((ModelBase)this).NotifyPropertyChanged("WaterSourcesInFailure");
            }
        }

        /// <summary>
        /// Distribution node counters follow the same shape as the water source counters above.
        /// </summary>
        [DataMember]
        public Int32 DistributionNodesCount
        {
            get
            {
                return _DistributionNodesCount;
            }
            set
            {
                if (Equals(value, _DistributionNodesCount)) return;
                _DistributionNodesCount = value;

                ((ModelBase)this).NotifyPropertyChanged("DistributionNodesCount");
            }
        }

        [DataMember]
        public Int32 DisabledDistributionNodes
        {
            get
            {
                return _DisabledDistributionNodes;
            }
            set
            {
                if (Equals(value, _DisabledDistributionNodes)) return;
                _DisabledDistributionNodes = value;

                ((ModelBase)this).NotifyPropertyChanged("DisabledDistributionNodes");
            }
        }

        [DataMember]
        public Int32 DistributionNodesInCommFail
        {
            get
            {
                return _DistributionNodesInCommFail;
            }
            set
            {
                if (Equals(value, _DistributionNodesInCommFail)) return;
                _DistributionNodesInCommFail = value;

                ((ModelBase)this).NotifyPropertyChanged("DistributionNodesInCommFail");
            }
        }

        [DataMember]
        public Int32 DistributionNodesInFailure
        {
            get
            {
                return _DistributionNodesInFailure;
            }
            set
            {
                if (Equals(value, _DistributionNodesInFailure)) return;
                _DistributionNodesInFailure = value;

                ((ModelBase)this).NotifyPropertyChanged("DistributionNodesInFailure");
            }
        }

        /// <summary>
        /// Consumer point counters, the third group with the same four-number shape.
        /// </summary>
        [DataMember]
        public Int32 ConsumerPointsCount
        {
            get
            {
                return _ConsumerPointsCount;
            }
            set
            {
                if (Equals(value, _ConsumerPointsCount)) return;
                _ConsumerPointsCount = value;

                ((ModelBase)this).NotifyPropertyChanged("ConsumerPointsCount");
            }
        }

        [DataMember]
        public Int32 DisabledConsumerPoints
        {
            get
            {
                return _DisabledConsumerPoints;
            }
            set
            {
                if (Equals(value, _DisabledConsumerPoints)) return;
                _DisabledConsumerPoints = value;

                ((ModelBase)this).NotifyPropertyChanged("DisabledConsumerPoints");
            }
        }

        [DataMember]
        public Int32 ConsumerPointsInCommFail
        {
            get
            {
                return _ConsumerPointsInCommFail;
            }
            set
            {
                if (Equals(value, _ConsumerPointsInCommFail)) return;
                _ConsumerPointsInCommFail = value;

                ((ModelBase)this).NotifyPropertyChanged("ConsumerPointsInCommFail");
            }
        }

        [DataMember]
        public Int32 ConsumerPointsInFailure
        {
            get
            {
                return _ConsumerPointsInFailure;
            }
            set
            {
                if (Equals(value, _ConsumerPointsInFailure)) return;
                _ConsumerPointsInFailure = value;

                ((ModelBase)this).NotifyPropertyChanged("ConsumerPointsInFailure");
            }
        }

        /// <summary>
        /// A single current flow figure. Like the period totals, it is stored here, not computed.
        /// </summary>
        [DataMember]
        public Double ActualFlow
        {
            get
            {
                return _ActualFlow;
            }
            set
            {
                if (Equals(value, _ActualFlow)) return;
                _ActualFlow = value;

                ((ModelBase)this).NotifyPropertyChanged("ActualFlow");
            }
        }

        /// <summary>
        /// The daily group holds quota, allocations and actual consumption, each followed by its
        /// price: six independent doubles.
        /// </summary>
        [DataMember]
        public Double DailyQuota
        {
            get
            {
                return _DailyQuota;
            }
            set
            {
                if (Equals(value, _DailyQuota)) return;
                _DailyQuota = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyQuota");
            }
        }

        [DataMember]
        public Double DailyQuotaPrice
        {
            get
            {
                return _DailyQuotaPrice;
            }
            set
            {
                if (Equals(value, _DailyQuotaPrice)) return;
                _DailyQuotaPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyQuotaPrice");
            }
        }

        [DataMember]
        public Double DailyAllocations
        {
            get
            {
                return _DailyAllocations;
            }
            set
            {
                if (Equals(value, _DailyAllocations)) return;
                _DailyAllocations = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyAllocations");
            }
        }

        [DataMember]
        public Double DailyAllocationsPrice
        {
            get
            {
                return _DailyAllocationsPrice;
            }
            set
            {
                if (Equals(value, _DailyAllocationsPrice)) return;
                _DailyAllocationsPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyAllocationsPrice");
            }
        }

        [DataMember]
        public Double DailyActualConsumption
        {
            get
            {
                return _DailyActualConsumption;
            }
            set
            {
                if (Equals(value, _DailyActualConsumption)) return;
                _DailyActualConsumption = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyActualConsumption");
            }
        }

        [DataMember]
        public Double DailyActualConsumptionPrice
        {
            get
            {
                return _DailyActualConsumptionPrice;
            }
            set
            {
                if (Equals(value, _DailyActualConsumptionPrice)) return;
                _DailyActualConsumptionPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("DailyActualConsumptionPrice");
            }
        }

        /// <summary>
        /// The weekly group has the same six-value shape as the daily one. No value is derived from
        /// the daily figures.
        /// </summary>
        [DataMember]
        public Double WeeklyQuota
        {
            get
            {
                return _WeeklyQuota;
            }
            set
            {
                if (Equals(value, _WeeklyQuota)) return;
                _WeeklyQuota = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyQuota");
            }
        }

        [DataMember]
        public Double WeeklyQuotaPrice
        {
            get
            {
                return _WeeklyQuotaPrice;
            }
            set
            {
                if (Equals(value, _WeeklyQuotaPrice)) return;
                _WeeklyQuotaPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyQuotaPrice");
            }
        }

        [DataMember]
        public Double WeeklyAllocations
        {
            get
            {
                return _WeeklyAllocations;
            }
            set
            {
                if (Equals(value, _WeeklyAllocations)) return;
                _WeeklyAllocations = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyAllocations");
            }
        }

        [DataMember]
        public Double WeeklyAllocationsPrice
        {
            get
            {
                return _WeeklyAllocationsPrice;
            }
            set
            {
                if (Equals(value, _WeeklyAllocationsPrice)) return;
                _WeeklyAllocationsPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyAllocationsPrice");
            }
        }

        [DataMember]
        public Double WeeklyActualConsumption
        {
            get
            {
                return _WeeklyActualConsumption;
            }
            set
            {
                if (Equals(value, _WeeklyActualConsumption)) return;
                _WeeklyActualConsumption = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyActualConsumption");
            }
        }

        [DataMember]
        public Double WeeklyActualConsumptionPrice
        {
            get
            {
                return _WeeklyActualConsumptionPrice;
            }
            set
            {
                if (Equals(value, _WeeklyActualConsumptionPrice)) return;
                _WeeklyActualConsumptionPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("WeeklyActualConsumptionPrice");
            }
        }

        /// <summary>
        /// The monthly group has the same six-value shape and is also stored rather than summed
        /// from shorter periods.
        /// </summary>
        [DataMember]
        public Double MonthlyQuota
        {
            get
            {
                return _MonthlyQuota;
            }
            set
            {
                if (Equals(value, _MonthlyQuota)) return;
                _MonthlyQuota = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyQuota");
            }
        }

        [DataMember]
        public Double MonthlyQuotaPrice
        {
            get
            {
                return _MonthlyQuotaPrice;
            }
            set
            {
                if (Equals(value, _MonthlyQuotaPrice)) return;
                _MonthlyQuotaPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyQuotaPrice");
            }
        }

        [DataMember]
        public Double MonthlyAllocations
        {
            get
            {
                return _MonthlyAllocations;
            }
            set
            {
                if (Equals(value, _MonthlyAllocations)) return;
                _MonthlyAllocations = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyAllocations");
            }
        }

        [DataMember]
        public Double MonthlyAllocationsPrice
        {
            get
            {
                return _MonthlyAllocationsPrice;
            }
            set
            {
                if (Equals(value, _MonthlyAllocationsPrice)) return;
                _MonthlyAllocationsPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyAllocationsPrice");
            }
        }

        [DataMember]
        public Double MonthlyActualConsumption
        {
            get
            {
                return _MonthlyActualConsumption;
            }
            set
            {
                if (Equals(value, _MonthlyActualConsumption)) return;
                _MonthlyActualConsumption = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyActualConsumption");
            }
        }

        [DataMember]
        public Double MonthlyActualConsumptionPrice
        {
            get
            {
                return _MonthlyActualConsumptionPrice;
            }
            set
            {
                if (Equals(value, _MonthlyActualConsumptionPrice)) return;
                _MonthlyActualConsumptionPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("MonthlyActualConsumptionPrice");
            }
        }

        /// <summary>
        /// The annual group has the same six-value shape.
        /// </summary>
        [DataMember]
        public Double AnnuallyQuota
        {
            get
            {
                return _AnnuallyQuota;
            }
            set
            {
                if (Equals(value, _AnnuallyQuota)) return;
                _AnnuallyQuota = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyQuota");
            }
        }

        [DataMember]
        public Double AnnuallyQuotaPrice
        {
            get
            {
                return _AnnuallyQuotaPrice;
            }
            set
            {
                if (Equals(value, _AnnuallyQuotaPrice)) return;
                _AnnuallyQuotaPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyQuotaPrice");
            }
        }

        [DataMember]
        public Double AnnuallyAllocations
        {
            get
            {
                return _AnnuallyAllocations;
            }
            set
            {
                if (Equals(value, _AnnuallyAllocations)) return;
                _AnnuallyAllocations = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyAllocations");
            }
        }

        [DataMember]
        public Double AnnuallyAllocationsPrice
        {
            get
            {
                return _AnnuallyAllocationsPrice;
            }
            set
            {
                if (Equals(value, _AnnuallyAllocationsPrice)) return;
                _AnnuallyAllocationsPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyAllocationsPrice");
            }
        }
        
        [DataMember]
        public Double AnnuallyActualConsumption
        {
            get
            {
                return _AnnuallyActualConsumption;
            }
            set
            {
                if (Equals(value, _AnnuallyActualConsumption)) return;
                _AnnuallyActualConsumption = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyActualConsumption");
            }
        }

        [DataMember]
        public Double AnnuallyActualConsumptionPrice
        {
            get
            {
                return _AnnuallyActualConsumptionPrice;
            }
            set
            {
                if (Equals(value, _AnnuallyActualConsumptionPrice)) return;
                _AnnuallyActualConsumptionPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("AnnuallyActualConsumptionPrice");
            }
        }

        /// <summary>
        /// Custom period figures. The class holds no start or end date for the custom period, only
        /// its totals.
        /// </summary>
        [DataMember]
        public Double CustomPeriodQuota
        {
            get
            {
                return _CustomPeriodQuota;
            }
            set
            {
                if (Equals(value, _CustomPeriodQuota)) return;
                _CustomPeriodQuota = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodQuota");
            }
        }

        [DataMember]
        public Double CustomPeriodQuotaPrice
        {
            get
            {
                return _CustomPeriodQuotaPrice;
            }
            set
            {
                if (Equals(value, _CustomPeriodQuotaPrice)) return;
                _CustomPeriodQuotaPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodQuotaPrice");
            }
        }

        [DataMember]
        public Double CustomPeriodAllocations
        {
            get
            {
                return _CustomPeriodAllocations;
            }
            set
            {
                if (Equals(value, _CustomPeriodAllocations)) return;
                _CustomPeriodAllocations = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodAllocations");
            }
        }

        [DataMember]
        public Double CustomPeriodAllocationsPrice
        {
            get
            {
                return _CustomPeriodAllocationsPrice;
            }
            set
            {
                if (Equals(value, _CustomPeriodAllocationsPrice)) return;
                _CustomPeriodAllocationsPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodAllocationsPrice");
            }
        }

        [DataMember]
        public Double CustomPeriodActualConsumption
        {
            get
            {
                return _CustomPeriodActualConsumption;
            }
            set
            {
                if (Equals(value, _CustomPeriodActualConsumption)) return;
                _CustomPeriodActualConsumption = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodActualConsumption");
            }
        }

        [DataMember]
        public Double CustomPeriodActualConsumptionPrice
        {
            get
            {
                return _CustomPeriodActualConsumptionPrice;
            }
            set
            {
                if (Equals(value, _CustomPeriodActualConsumptionPrice)) return;
                _CustomPeriodActualConsumptionPrice = value;

                ((ModelBase)this).NotifyPropertyChanged("CustomPeriodActualConsumptionPrice");
            }
        }

        /// <summary>
        /// A public static array, so one array is shared by all instances rather than held per
        /// entity. Its only entry is LastUpdate.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { "LastUpdate" };
        /// <summary>
        /// Based on byte and starting at 1, so the default 0 matches no member. GetRequestMaxDate
        /// casts members to int to compare them with MaxReqTimeType.
        /// </summary>
        public enum  PeriodTypes : byte
        {
            Days = 1,
            Weeks = 2,
            Months = 3
        }

        /// <summary>
        /// Values start at 1, so 0 is not a named option.
        /// </summary>
        public enum ResponseOptions : byte
        {
            Ignore = 1,
            SendNotification = 2,
            DisableAndSendNotification = 3
        }

        /// <summary>
        /// Values are explicit and not consecutive, so stored numbers must match them exactly. The
        /// uint base differs from the Int32 AreaUnit property.
        /// </summary>
        public enum UnitsOfArea : uint
        {
            Dunham = 152,
            Hectare = 154,
            Mu = 157
        }

        /// <summary>
        /// UnitsOfFlowRate and UnitsOfWaterVolume use the same names and numbers. A stored 42 or 43
        /// alone does not tell which enum it came from.
        /// </summary>
        public enum UnitsOfFlowRate : uint
        {
            CubicMeter = 42,
            Gallon = 43
        }

        public enum UnitsOfWaterVolume : uint
        {
            CubicMeter = 42,
            Gallon = 43
        }

        /// <summary>
        /// A private auto-property serialized by both Json.NET and DataContractSerializer. The
        /// identifier is therefore carried through serialization and is available to the equality
        /// check on deserialized copies.
        /// </summary>
        [JsonProperty]
    [DataMember]
private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is an explicit implementation, so it runs only through an
        /// IEquatable&lt;WDWaterAssoc&gt; reference, which is how
        /// EqualityComparer&lt;WDWaterAssoc&gt;.Default reaches it. An ordinary a.Equals(b) call
        /// never binds to this method.
        /// </summary>
        bool IEquatable<WDWaterAssoc>.Equals(WDWaterAssoc other)
    {
        // Only this instance's identifier picks the branch. When it is set, two entities with the
        // same Guid are equal even if every other property differs, and different Guids are
        // unequal even when all fields match.
        if (this.EntityIdentifier != default(Guid))
            return this.EntityIdentifier == other.EntityIdentifier;
        // When this side has no identifier, the decision passes to the base class's
        // Equals(object).
        return base.Equals((object)other);
    }
    }
}
