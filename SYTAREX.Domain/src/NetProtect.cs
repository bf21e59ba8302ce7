/*
 * Holds one leak-protection rule as a change-tracked model whose settings and runtime counters are
 * plain properties. Each setter stores a new value only when it differs from the backing field,
 * then raises NotifyPropertyChanged. The constructor gives the rule two empty owned collections,
 * one of items and one of users. Their setters attach each assigned collection to this rule with
 * SetOwner, and both collections are kept out of the rule's own property tracking. Equality
 * through IEquatable<NetProtect> uses the private EntityIdentifier when it is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Leak-protection rule: compares the inlet and outlet meters listed in NetProtectItems by
    /// flow and quantity, every CheckEvery seconds. Columns as NetProtectMap maps them; Status
    /// holds the alarm bits NetProtectBL reads.
    /// </summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class NetProtect : ModelBase<NetProtect>, IEquatable<NetProtect>, ITrackable, IValidatedModel, IElement
    {
        public NetProtect()
        {
            // Assigning through the properties rather than the fields runs their setters. As a
            // result, each collection gets SetOwner before the constructor returns, and a change
            // notification fires during construction.
            NetProtectItems = new ChangeTrackingCollection<NetProtectItem>();
            NetProtectUsers = new ChangeTrackingCollection<NetProtectUser>();
            // Changes inside the owned collections are tracked by the collections themselves.
            ExcludedProperties.Add("NetProtectItems");
            ExcludedProperties.Add("NetProtectUsers");
        }

        public int GetId()
        {
            return Id;
        }

        private int _Id;
        [DataMember]
        public int Id
        {
            get => _Id;
            set
            {
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged();
            }
        }

        private string _Name;
        [DataMember]
        public string Name
        {
            get => _Name;
            set
            {
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged();
            }
        }

        private string _Description;
        [DataMember]
        public string Description
        {
            get => _Description;
            set
            {
                if (Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged();
            }
        }

        private bool _PositiveQuantityCheck;
        [DataMember]
        public bool PositiveQuantityCheck
        {
            get => _PositiveQuantityCheck;
            set
            {
                if (Equals(value, _PositiveQuantityCheck)) return;
                _PositiveQuantityCheck = value;
                NotifyPropertyChanged();
            }
        }

        private double _PositiveQuantityDeviation;
        [DataMember]
        public double PositiveQuantityDeviation
        {
            get => _PositiveQuantityDeviation;
            set
            {
                // double.Equals counts NaN as equal to NaN and 0.0 as equal to -0.0. Setting NaN
                // over NaN, or -0.0 over 0.0, is therefore ignored and leaves the old value in
                // place.
                if (Equals(value, _PositiveQuantityDeviation)) return;
                _PositiveQuantityDeviation = value;
                NotifyPropertyChanged();
            }
        }

        private double _PositiveQuantityDeviationPercent;
        [DataMember]
        public double PositiveQuantityDeviationPercent
        {
            get => _PositiveQuantityDeviationPercent;
            set
            {
                // Stored independently of PositiveQuantityDeviation. Setting one never
                // recalculates the other, so a caller that keeps the two in step must set both.
                if (Equals(value, _PositiveQuantityDeviationPercent)) return;
                _PositiveQuantityDeviationPercent = value;
                NotifyPropertyChanged();
            }
        }

        private bool _PositiveFlowCheck;
        [DataMember]
        public bool PositiveFlowCheck
        {
            get => _PositiveFlowCheck;
            set
            {
                if (Equals(value, _PositiveFlowCheck)) return;
                _PositiveFlowCheck = value;
                NotifyPropertyChanged();
            }
        }

        private double _PositiveFlowDeviation;
        [DataMember]
        public double PositiveFlowDeviation
        {
            get => _PositiveFlowDeviation;
            set
            {
                if (Equals(value, _PositiveFlowDeviation)) return;
                _PositiveFlowDeviation = value;
                NotifyPropertyChanged();
            }
        }

        private double _PositiveFlowDeviationPercent;
        [DataMember]
        public double PositiveFlowDeviationPercent
        {
            get => _PositiveFlowDeviationPercent;
            set
            {
                if (Equals(value, _PositiveFlowDeviationPercent)) return;
                _PositiveFlowDeviationPercent = value;
                NotifyPropertyChanged();
            }
        }

        private int _AccessId;
        [DataMember]
        public int AccessId
        {
            get => _AccessId;
            set
            {
                if (Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged();
            }
        }

        private int _CheckEvery;
        [DataMember]
        public int CheckEvery
        {
            get => _CheckEvery;
            set
            {
                // Takes any int, zero and negative included; the setter checks nothing beyond
                // equality with the current value.
                if (Equals(value, _CheckEvery)) return;
                _CheckEvery = value;
                NotifyPropertyChanged();
            }
        }

        private int _NumberOfChecks;
        [DataMember]
        public int NumberOfChecks
        {
            get => _NumberOfChecks;
            set
            {
                if (Equals(value, _NumberOfChecks)) return;
                _NumberOfChecks = value;
                NotifyPropertyChanged();
            }
        }

        private DateTime? _LastCheckTime;
        [DataMember]
        public DateTime? LastCheckTime
        {
            get => _LastCheckTime;
            set
            {
                // Nullable equality: null over null is ignored, while null over a set time, or the
                // reverse, counts as a change and notifies.
                if (Equals(value, _LastCheckTime)) return;
                _LastCheckTime = value;
                NotifyPropertyChanged();
            }
        }

        private int _RemainNumberOfChecks;
        [DataMember]
        public int RemainNumberOfChecks
        {
            get => _RemainNumberOfChecks;
            set
            {
                // NumberOfChecks and RemainNumberOfChecks are separate fields. Setting
                // NumberOfChecks to 5 leaves RemainNumberOfChecks at its old value until it is set
                // on its own.
                if (Equals(value, _RemainNumberOfChecks)) return;
                _RemainNumberOfChecks = value;
                NotifyPropertyChanged();
            }
        }

        private int _Status;
        [DataMember]
        public int Status
        {
            get => _Status;
            set
            {
                // Status is replaced as a whole int. Changing one bit, for example from 1 to 3,
                // raises a single notification for Status; setting the same bits again raises
                // none.
                if (Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged();
            }
        }

        private bool _NegativeQuantityCheck;
        [DataMember]
        public bool NegativeQuantityCheck
        {
            get => _NegativeQuantityCheck;
            set
            {
                if (Equals(value, _NegativeQuantityCheck)) return;
                _NegativeQuantityCheck = value;
                NotifyPropertyChanged();
            }
        }

        private double _NegativeQuantityDeviation;
        [DataMember]
        public double NegativeQuantityDeviation
        {
            get => _NegativeQuantityDeviation;
            set
            {
                if (Equals(value, _NegativeQuantityDeviation)) return;
                _NegativeQuantityDeviation = value;
                NotifyPropertyChanged();
            }
        }

        private double _NegativeQuantityDeviationPercent;
        [DataMember]
        public double NegativeQuantityDeviationPercent
        {
            get => _NegativeQuantityDeviationPercent;
            set
            {
                if (Equals(value, _NegativeQuantityDeviationPercent)) return;
                _NegativeQuantityDeviationPercent = value;
                NotifyPropertyChanged();
            }
        }

        private bool _NegativeFlowCheck;
        [DataMember]
        public bool NegativeFlowCheck
        {
            get => _NegativeFlowCheck;
            set
            {
                if (Equals(value, _NegativeFlowCheck)) return;
                _NegativeFlowCheck = value;
                NotifyPropertyChanged();
            }
        }

        private double _NegativeFlowDeviation;
        [DataMember]
        public double NegativeFlowDeviation
        {
            get => _NegativeFlowDeviation;
            set
            {
                if (Equals(value, _NegativeFlowDeviation)) return;
                _NegativeFlowDeviation = value;
                NotifyPropertyChanged();
            }
        }

        private double _NegativeFlowDeviationPercent;
        [DataMember]
        public double NegativeFlowDeviationPercent
        {
            get => _NegativeFlowDeviationPercent;
            set
            {
                if (Equals(value, _NegativeFlowDeviationPercent)) return;
                _NegativeFlowDeviationPercent = value;
                NotifyPropertyChanged();
            }
        }

        private bool _Active;
        [DataMember]
        public bool Active
        {
            get => _Active;
            set
            {
                if (Equals(value, _Active)) return;
                _Active = value;
                NotifyPropertyChanged();
            }
        }

        private int _WaitForSampleTime;
        [DataMember]
        public int WaitForSampleTime
        {
            get => _WaitForSampleTime;
            set
            {
                if (Equals(value, _WaitForSampleTime)) return;
                _WaitForSampleTime = value;
                NotifyPropertyChanged();
            }
        }

        private int _TimeStamp;
        [DataMember]
        public int TimeStamp
        {
            get => _TimeStamp;
            set
            {
                if (Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged();
            }
        }

        private ChangeTrackingCollection<NetProtectItem> _NetProtectItems;
        [DataMember]
        public ChangeTrackingCollection<NetProtectItem> NetProtectItems
        {
            get => _NetProtectItems;
            set
            {
                // Assigning the collection already held returns here, so SetOwner is not repeated
                // for it.
                if (Equals(value, _NetProtectItems)) return;
                _NetProtectItems = value;
                // The notification comes before SetOwner, so a listener reacting to it sees the
                // new collection before its owner link is set.
                NotifyPropertyChanged();
                // Null is accepted: the property then holds null and no owner is set. Nothing here
                // detaches the collection being replaced from this rule.
                if (_NetProtectItems != null)
                    _NetProtectItems.SetOwner(this, "NetProtectItems");
            }
        }

        private ChangeTrackingCollection<NetProtectUser> _NetProtectUsers;
        [DataMember]
        public ChangeTrackingCollection<NetProtectUser> NetProtectUsers
        {
            get => _NetProtectUsers;
            set
            {
                if (Equals(value, _NetProtectUsers)) return;
                _NetProtectUsers = value;
                NotifyPropertyChanged();
                // Same order as NetProtectItems: store, notify, then SetOwner under the name
                // "NetProtectUsers", which matches the name the constructor puts in
                // ExcludedProperties.
                if (_NetProtectUsers != null)
                    _NetProtectUsers.SetOwner(this, "NetProtectUsers");
            }
        }

        /// <summary>
        /// Private but serialized by both Json.NET and the data-contract serializer, so a rule
        /// keeps its identifier across a round trip.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        bool IEquatable<NetProtect>.Equals(NetProtect other)
        {
            // With an identifier set, two rules are equal exactly when their identifiers match,
            // even if every setting differs; without one, the inherited Equals(object) decides.
            // Lookups through EqualityComparer<NetProtect>.Default, as in List.Contains, reach
            // this method.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            return Equals(other);
        }
    }
}
