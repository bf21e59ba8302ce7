/*
 * Holds one crop type as a change-notifying, serializable entity. It has scalar settings such as
 * name, factor bounds, a fixed Kc switch and a group of OutsideDepth values, plus five child
 * collections: daily depths, Kc entries, users, user factors and WDQuota items. Every setter
 * follows one pattern: it compares the new value with the stored one, returns early if they are
 * equal, and otherwise stores the value and calls NotifyPropertyChanged with the property's name.
 * The constructor creates the collections through their setters, so each one receives this entity
 * through SetOwner. Child records point back to this entity through their own CropType property,
 * which forms reference cycles.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), JsonObject(IsReference = true)]
    public class CropType : ModelBase<CropType>, IEquatable<CropType>, ITrackable, IValidatedModel, IElement
    {
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Each collection is assigned through its public setter rather than its backing field. The
        /// setter then sees a non-null value that differs from the null field, stores it, announces
        /// it and calls SetOwner with this entity and the property name. Writing the fields
        /// directly would skip both the notification and the SetOwner call.
        /// </summary>
        public CropType() 
        {
            CropTypeDailyDepths = new ChangeTrackingCollection<CropTypeDailyDepth>();
            CropTypeKcs = new ChangeTrackingCollection<CropTypeKc>();
            CropTypeUsers = new ChangeTrackingCollection<CropTypeUser>();
            CropTypeUserFactors = new ChangeTrackingCollection<CropTypeUserFactor>();
            CropTypeQuotas = new ChangeTrackingCollection<WDQuota>();
            // These five strings must match the collection property names exactly. Nothing checks
            // them at compile time, so renaming a collection property means editing the string
            // here as well as the one its setter passes to NotifyPropertyChanged.
            ExcludedProperties.Add("CropTypeDailyDepths");
            ExcludedProperties.Add("CropTypeKcs");
            ExcludedProperties.Add("CropTypeUsers");
            ExcludedProperties.Add("CropTypeUserFactors");
            ExcludedProperties.Add("CropTypeQuotas");
        }

        private int _Id;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Equals compares the incoming value with the stored one, and a match returns
                // before NotifyPropertyChanged. For example, assigning 5 when Id already holds 5
                // raises nothing. Every setter in this class repeats this guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                // The string must be the property name exactly; a listener that filters by name
                // would ignore a misspelled one.
                NotifyPropertyChanged("Id");
            }
        }

        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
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
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Factor, MinimumFactor and MaximumFactor are set independently. No setter checks that
        /// Factor lies between the other two, so a minimum of 2 with a maximum of 1 is stored as
        /// given.
        /// </summary>
        private double _Factor;
        [DataMember]
        public double Factor
        {
            get { return _Factor; }
            set
            {
                // Doubles are compared exactly. Assigning 0.1 + 0.2 over a stored 0.3 counts as a
                // change and raises a notification, because the sum is 0.30000000000000004.
                if (Equals(value, _Factor)) return;
                _Factor = value;
                NotifyPropertyChanged("Factor");
            }
        }

        private double _MinimumFactor;
        [DataMember]
        public double MinimumFactor
        {
            get { return _MinimumFactor; }
            set
            {
                if (Equals(value, _MinimumFactor)) return;
                _MinimumFactor = value;
                NotifyPropertyChanged("MinimumFactor");
            }
        }

        private double _MaximumFactor;
        [DataMember]
        public double MaximumFactor
        {
            get { return _MaximumFactor; }
            set
            {
                if (Equals(value, _MaximumFactor)) return;
                _MaximumFactor = value;
                NotifyPropertyChanged("MaximumFactor");
            }
        }

        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                // For the nullable date, assigning null over null is treated as equal and raises
                // nothing, while assigning null over a stored date counts as a change and is
                // announced.
                if (Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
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
                NotifyPropertyChanged("AccessId");
            }
        }

        private string _UpdatedByUserName;
        [DataMember]
        public string UpdatedByUserName
        {
            get { return _UpdatedByUserName; }
            set
            {
                if (Equals(value, _UpdatedByUserName)) return;
                _UpdatedByUserName = value;
                NotifyPropertyChanged("UpdatedByUserName");
            }
        }

        private int? _UpdateByUserId;
        [DataMember]
        public int? UpdateByUserId
        {
            get { return _UpdateByUserId; }
            set
            {
                if (Equals(value, _UpdateByUserId)) return;
                _UpdateByUserId = value;
                NotifyPropertyChanged("UpdateByUserId");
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
                NotifyPropertyChanged("TimeStamp");
            }
        }

        /// <summary>
        /// Kc holds a single value alongside the dated entries in CropTypeKcs, and UseFixKc is a
        /// separate flag. Nothing in this class chooses between them or keeps them consistent.
        /// </summary>
        private double _Kc;
        [DataMember]
        public double Kc
        {
            get { return _Kc; }
            set
            {
                if (Equals(value, _Kc)) return;
                _Kc = value;
                NotifyPropertyChanged("Kc");
            }
        }

        private bool _UseFixKc;
        [DataMember]
        public bool UseFixKc
        {
            get { return _UseFixKc; }
            set
            {
                if (Equals(value, _UseFixKc)) return;
                _UseFixKc = value;
                NotifyPropertyChanged("UseFixKc");
            }
        }

        private ChangeTrackingCollection<CropTypeDailyDepth> _CropTypeDailyDepths;
        [DataMember]
        public ChangeTrackingCollection<CropTypeDailyDepth> CropTypeDailyDepths
        {
            get { return _CropTypeDailyDepths; }
            set
            {
                // Assigning the instance that is already stored returns here, so SetOwner is not
                // called a second time for it.
                if (Equals(value, _CropTypeDailyDepths)) return;
                _CropTypeDailyDepths = value;
                // The change is announced before SetOwner runs, so a listener reacting to this
                // notification sees a collection that has not yet been given its owner.
                NotifyPropertyChanged("CropTypeDailyDepths");
                // A null assignment is stored and announced but skips SetOwner. The property then
                // stays null until a new collection is assigned, so readers must handle null.
                if (_CropTypeDailyDepths != null)
                    _CropTypeDailyDepths.SetOwner(this, "CropTypeDailyDepths");
            }
        }

        private ChangeTrackingCollection<CropTypeKc> _CropTypeKcs;
        [DataMember]
        public ChangeTrackingCollection<CropTypeKc> CropTypeKcs
        {
            get { return _CropTypeKcs; }
            set
            {
                if (Equals(value, _CropTypeKcs)) return;
                _CropTypeKcs = value;
                NotifyPropertyChanged("CropTypeKcs");
                if (_CropTypeKcs != null)
                    _CropTypeKcs.SetOwner(this, "CropTypeKcs");
            }
        }

        private ChangeTrackingCollection<CropTypeUser> _CropTypeUsers;
        [DataMember]
        public ChangeTrackingCollection<CropTypeUser> CropTypeUsers
        {
            get { return _CropTypeUsers; }
            set
            {
                if (Equals(value, _CropTypeUsers)) return;
                _CropTypeUsers = value;
                NotifyPropertyChanged("CropTypeUsers");
                if (_CropTypeUsers != null)
                    _CropTypeUsers.SetOwner(this, "CropTypeUsers");
            }
        }

        private ChangeTrackingCollection<CropTypeUserFactor> _CropTypeUserFactors;
        [DataMember]
        public ChangeTrackingCollection<CropTypeUserFactor> CropTypeUserFactors
        {
            get { return _CropTypeUserFactors; }
            set
            {
                if (Equals(value, _CropTypeUserFactors)) return;
                _CropTypeUserFactors = value;
                NotifyPropertyChanged("CropTypeUserFactors");
                if (_CropTypeUserFactors != null)
                    _CropTypeUserFactors.SetOwner(this, "CropTypeUserFactors");
            }
        }

        /// <summary>
        /// This setter follows the same pattern as the other four collections, holding WDQuota
        /// items under the name CropTypeQuotas.
        /// </summary>
        private ChangeTrackingCollection<WDQuota> _CropTypeQuotas;
        [DataMember]
        public ChangeTrackingCollection<WDQuota> CropTypeQuotas
        {
            get { return _CropTypeQuotas; }
            set
            {
                if (Equals(value, _CropTypeQuotas)) return;
                _CropTypeQuotas = value;
                NotifyPropertyChanged("CropTypeQuotas");
                if (_CropTypeQuotas != null)
                    _CropTypeQuotas.SetOwner(this, "CropTypeQuotas");
            }
        }

        private int _ScheduledTasks;
        [DataMember]
        public int ScheduledTasks
        {
            get { return _ScheduledTasks; }
            set
            {
                if (Equals(value, _ScheduledTasks)) return;
                _ScheduledTasks = value;
                NotifyPropertyChanged("ScheduledTasks");
            }
        }

        /// <summary>
        /// OutsideDepthEnable leads a group of OutsideDepth settings that are each stored
        /// independently. Turning the flag off leaves all the other OutsideDepth values as they
        /// were.
        /// </summary>
        private bool _OutsideDepthEnable;
        [DataMember]
        public bool OutsideDepthEnable
        {
            get { return _OutsideDepthEnable; }
            set
            {
                if (Equals(value, _OutsideDepthEnable)) return;
                _OutsideDepthEnable = value;
                NotifyPropertyChanged("OutsideDepthEnable");
            }
        }

        private string _OutsideDepthName;
        [DataMember]
        public string OutsideDepthName
        {
            get { return _OutsideDepthName; }
            set
            {
                if (Equals(value, _OutsideDepthName)) return;
                _OutsideDepthName = value;
                NotifyPropertyChanged("OutsideDepthName");
            }
        }

        private string _OutsideDepthDescription;
        [DataMember]
        public string OutsideDepthDescription
        {
            get { return _OutsideDepthDescription; }
            set
            {
                if (Equals(value, _OutsideDepthDescription)) return;
                _OutsideDepthDescription = value;
                NotifyPropertyChanged("OutsideDepthDescription");
            }
        }

        private DateTime? _OutsideDepthLastUpdate;
        [DataMember]
        public DateTime? OutsideDepthLastUpdate
        {
            get { return _OutsideDepthLastUpdate; }
            set
            {
                if (Equals(value, _OutsideDepthLastUpdate)) return;
                _OutsideDepthLastUpdate = value;
                NotifyPropertyChanged("OutsideDepthLastUpdate");
            }
        }

        private int _OutsideDepthHoursToDefault;
        [DataMember]
        public int OutsideDepthHoursToDefault
        {
            get { return _OutsideDepthHoursToDefault; }
            set
            {
                if (Equals(value, _OutsideDepthHoursToDefault)) return;
                _OutsideDepthHoursToDefault = value;
                NotifyPropertyChanged("OutsideDepthHoursToDefault");
            }
        }

        /// <summary>
        /// The byte type limits OutsideDepthHoursToDefaultType, OutsideDepthDefaultDayInterval and
        /// OutsideDepthNumberOfCycles to 0 through 255. A larger int must be cast before
        /// assignment, and an unchecked cast keeps only the low 8 bits, so 300 becomes 44.
        /// </summary>
        private byte _OutsideDepthHoursToDefaultType;
        [DataMember]
        public byte OutsideDepthHoursToDefaultType
        {
            get { return _OutsideDepthHoursToDefaultType; }
            set
            {
                if (Equals(value, _OutsideDepthHoursToDefaultType)) return;
                _OutsideDepthHoursToDefaultType = value;
                NotifyPropertyChanged("OutsideDepthHoursToDefaultType");
            }
        }

        private double _OutsideDepthDefaultDepth;
        [DataMember]
        public double OutsideDepthDefaultDepth
        {
            get { return _OutsideDepthDefaultDepth; }
            set
            {
                if (Equals(value, _OutsideDepthDefaultDepth)) return;
                _OutsideDepthDefaultDepth = value;
                NotifyPropertyChanged("OutsideDepthDefaultDepth");
            }
        }

        private byte _OutsideDepthDefaultDayInterval;
        [DataMember]
        public byte OutsideDepthDefaultDayInterval
        {
            get { return _OutsideDepthDefaultDayInterval; }
            set
            {
                if (Equals(value, _OutsideDepthDefaultDayInterval)) return;
                _OutsideDepthDefaultDayInterval = value;
                NotifyPropertyChanged("OutsideDepthDefaultDayInterval");
            }
        }

        private byte _OutsideDepthNumberOfCycles;
        [DataMember]
        public byte OutsideDepthNumberOfCycles
        {
            get { return _OutsideDepthNumberOfCycles; }
            set
            {
                if (Equals(value, _OutsideDepthNumberOfCycles)) return;
                _OutsideDepthNumberOfCycles = value;
                NotifyPropertyChanged("OutsideDepthNumberOfCycles");
            }
        }

        /// <summary>
        /// This interval is an int, unlike the byte-typed day interval and cycle count, so it is
        /// not limited to 0 through 255.
        /// </summary>
        private int _OutsideDepthIntervalBetweenCycles;
        [DataMember]
        public int OutsideDepthIntervalBetweenCycles
        {
            get { return _OutsideDepthIntervalBetweenCycles; }
            set
            {
                if (Equals(value, _OutsideDepthIntervalBetweenCycles)) return;
                _OutsideDepthIntervalBetweenCycles = value;
                NotifyPropertyChanged("OutsideDepthIntervalBetweenCycles");
            }
        }

        private bool _OutsideDepthInDefault;
        [DataMember]
        public bool OutsideDepthInDefault
        {
            get { return _OutsideDepthInDefault; }
            set
            {
                if (Equals(value, _OutsideDepthInDefault)) return;
                _OutsideDepthInDefault = value;
                NotifyPropertyChanged("OutsideDepthInDefault");
            }
        }

        private double _OutsideDepthLastDepth;
        [DataMember]
        public double OutsideDepthLastDepth
        {
            get { return _OutsideDepthLastDepth; }
            set
            {
                if (Equals(value, _OutsideDepthLastDepth)) return;
                _OutsideDepthLastDepth = value;
                NotifyPropertyChanged("OutsideDepthLastDepth");
            }
        }

        /// <summary>
        /// The field is private, but DataMember and JsonProperty make both serializers include it,
        /// so it travels with the object although no public member exposes it.
        /// </summary>
        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }
        /// <summary>
        /// This is an explicit interface implementation, so it runs only through
        /// IEquatable&lt;CropType&gt;, for example when EqualityComparer&lt;CropType&gt;.Default is
        /// used in list lookups. When EntityIdentifier is not the default Guid, two objects match
        /// exactly when their identifiers match, whatever their other values.
        /// </summary>
        bool IEquatable<CropType>.Equals(CropType other)
        {
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // Here this.Equals(other) resolves to the object-level overload rather than back to
            // this method, so there is no recursion.
            return this.Equals(other);
        }

    }
}
