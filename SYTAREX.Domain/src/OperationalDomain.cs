/*
 * Models a node in a tree of operational domains. Each node holds text, integer and flag settings,
 * a status with an optional resume time, a parent reference and a collection of children. It also
 * holds a collection of OperationalDomainUser links. Scalar setters return early on unchanged
 * values and otherwise call NotifyPropertyChanged. The constructor starts both collections empty
 * and owned by the node. The Parent setter copies the parent's Id into the nullable
 * OperationalDomainId and refreshes a private tracking collection. Equality prefers a serialized
 * Guid over the general Equals.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using TrackableEntities.Client;
using TrackableEntities;
using SYTAREX.Domain;
using System.Xml.Serialization;
using Newtonsoft.Json;
#pragma warning disable 108

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models", IsReference = true)]
    public class OperationalDomain : ModelBase<OperationalDomain>, IEquatable<OperationalDomain>, ITrackable, IValidatedModel, IElement
    {
        public int GetId()
        {
            return Id;
        }

        public OperationalDomain()
        {   
            // Assigning through the property setters rather than the fields runs SetOwner and
            // NotifyPropertyChanged for each collection. As a result, even a freshly built node
            // has non-null collections registered to it.
            OperationalDomainUsers = new ChangeTrackingCollection<OperationalDomainUser>();
            OperationalDomainChildren = new ChangeTrackingCollection<OperationalDomain>();
            // The names are string literals added to the inherited ExcludedProperties list, so
            // renaming either collection property requires changing these strings too.
            ExcludedProperties.Add("OperationalDomainUsers");
            ExcludedProperties.Add("OperationalDomainChildren");
        }

        #region Scalar Properties

        #region Id
        private int _Id;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Static Equals compares the boxed ints by value, so setting the current Id again
                // is a no-op. Children attached earlier keep the old number in
                // OperationalDomainId, because the Parent setter copies the Id only when it is
                // assigned.
                if (Equals(value, _Id)) return;
                _Id = value;
				NotifyPropertyChanged("Id");
            }
        }
        #endregion

        #region Name
        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // For strings, static Equals compares content and treats two nulls as equal, so
                // assigning null to an unset Name raises no notification.
                if (Equals(value, _Name)) return;
                _Name = value;
				NotifyPropertyChanged("Name");
            }
        }
        #endregion

        #region Description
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
        #endregion

        #region WSImpact
        private bool _WSImpact;
        [DataMember]
        public bool WSImpact
        {
            get { return _WSImpact; }
            set
            {
                if (Equals(value, _WSImpact)) return;
                _WSImpact = value;
				NotifyPropertyChanged("WSImpact");
            }
        }
        #endregion

        #region WSType
        private int _WSType;
        [DataMember]
        public int WSType
        {
            get { return _WSType; }
            set
            {
                if (Equals(value, _WSType)) return;
                _WSType = value;
				NotifyPropertyChanged("WSType");
            }
        }
        #endregion

        #region WS
        private int _WS;
        [DataMember]
        public int WS
        {
            get { return _WS; }
            set
            {
                if (Equals(value, _WS)) return;
                _WS = value;
				NotifyPropertyChanged("WS");
            }
        }
        #endregion

        #region FactorImpact
        private bool _FactorImpact;
        [DataMember]
        public bool FactorImpact
        {
            get { return _FactorImpact; }
            set
            {
                if (Equals(value, _FactorImpact)) return;
                _FactorImpact = value;
				NotifyPropertyChanged("FactorImpact");
            }
        }
        #endregion

        #region FactorType
        private int _FactorType;
        [DataMember]
        public int FactorType
        {
            get { return _FactorType; }
            set
            {
                if (Equals(value, _FactorType)) return;
                _FactorType = value;
				NotifyPropertyChanged("FactorType");
            }
        }
        #endregion

        #region FactorMin
        private int _FactorMin;
        [DataMember]
        public int FactorMin
        {
            get { return _FactorMin; }
            set
            {
                if (Equals(value, _FactorMin)) return;
                // FactorMin, FactorMax and Factor are stored as given; none of these setters
                // compares one against another.
                _FactorMin = value;
				NotifyPropertyChanged("FactorMin");
            }
        }
        #endregion

        #region FactorMax
        private int _FactorMax;
        [DataMember]
        public int FactorMax
        {
            get { return _FactorMax; }
            set
            {
                if (Equals(value, _FactorMax)) return;
                _FactorMax = value;
				NotifyPropertyChanged("FactorMax");
            }
        }
        #endregion

        #region AccessId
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
        #endregion

        #region Factor
        private int _Factor;
        [DataMember]
        public int Factor
        {
            get { return _Factor; }
            set
            {
                if (Equals(value, _Factor)) return;
                _Factor = value;
				NotifyPropertyChanged("Factor");
            }
        }
        #endregion

        #region Index
        private int _Index;
        [DataMember]
        public int Index
        {
            get { return _Index; }
            set
            {
                if (Equals(value, _Index)) return;
                _Index = value;
				NotifyPropertyChanged("Index");
            }
        }
        #endregion

        #region OperationalDomainId
        /// <summary>
        /// Nullable, unlike the int keys in the link classes, so a node without a parent can hold
        /// null instead of 0; Equals treats two nulls as equal.
        /// </summary>
        private int? _OperationalDomainId;
        [DataMember]
        public int? OperationalDomainId
        {
            get { return _OperationalDomainId; }
            set
            {
                if (Equals(value, _OperationalDomainId)) return;
                _OperationalDomainId = value;
				NotifyPropertyChanged("OperationalDomainId");
            }
        }
        #endregion

        #region Status
        private int _Status;
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set
            {
                if (Equals(value, _Status)) return;
                _Status = value;
				NotifyPropertyChanged("Status");
            }
        }
        #endregion

        #region ResumeTime
        private DateTime? _ResumeTime;
        [DataMember]
        public DateTime? ResumeTime
        {
            get { return _ResumeTime; }
            set
            {
                // Boxed nullable DateTime values compare by value, so assigning null over null, or
                // the same instant again, is a no-op.
                if (Equals(value, _ResumeTime)) return;
                _ResumeTime = value;
				NotifyPropertyChanged("ResumeTime");
            }
        }
        #endregion

        #region TimeStamp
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
        #endregion

        #endregion

        #region Navigation Properties

        #region OperationalDomainUsers
        private ChangeTrackingCollection<OperationalDomainUser> _OperationalDomainUsers;
        [DataMember]
        public ChangeTrackingCollection<OperationalDomainUser> OperationalDomainUsers
        {
            get { return _OperationalDomainUsers; }
            set
            {
                if (Equals(value, _OperationalDomainUsers)) return;
                // Replacing the collection registers only the new instance with SetOwner; the old
                // collection is left untouched, and a null value is stored without registration.
                _OperationalDomainUsers = value;
				NotifyPropertyChanged("OperationalDomainUsers");
                if (_OperationalDomainUsers != null)
                {
                    _OperationalDomainUsers.SetOwner(this, "OperationalDomainUsers");
                }
            }
        }
        #endregion

        #region OperationalDomainChildren
        private ChangeTrackingCollection<OperationalDomain> _children;
        [DataMember]
        public ChangeTrackingCollection<OperationalDomain> OperationalDomainChildren
        {
            get { return _children; }
            set
            {
                if (Equals(value, _children)) return;
                // The backing field is named _children, but the notification and owner
                // registration use the property name string, which is what must stay in sync.
                _children = value;
				NotifyPropertyChanged("OperationalDomainChildren");
                if (_children != null)
                {
                    _children.SetOwner(this, "OperationalDomainChildren");
                }
            }
        }
        #endregion

        #region Parent
        private OperationalDomain _parent;
        [DataMember]
        public OperationalDomain Parent
        {
            get { return _parent; }
            set
            {
                if (Equals(value, _parent)) return;
                _parent = value;
                // Every new parent gets a fresh one-item ChangeTrackingCollection, and clearing
                // the parent sets the tracker to null; the tracker is private and not marked
                // DataMember.
                OperationalDomainChangeTracker = _parent == null ? null :
                    new ChangeTrackingCollection<OperationalDomain> { _parent };
				NotifyPropertyChanged("Parent");
                // A parent with Id 12 sets OperationalDomainId to 12. An unsaved parent with Id 0
                // sets it to 0, not null, so 0 and null mean different states. This setter touches
                // only the key and the tracker, not the parent's OperationalDomainChildren.
                if (_parent != null) 
                {
                    OperationalDomainId = _parent.Id;
                    
                }
                else
                {
                    // Clearing Parent stores null in OperationalDomainId, so a root area detached
                    // this way is told apart by null.
                    OperationalDomainId = null;
                }
                    
            }
        }

        private ChangeTrackingCollection<OperationalDomain> OperationalDomainChangeTracker { get; set; }
        #endregion
        #endregion

        #region Tracking Properties
        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        #endregion

        #region IEquatable<OperationalDomain> Members

        /// <summary>
        /// When this node's EntityIdentifier is set, matching Guids alone make two nodes equal;
        /// with a default Guid, comparison goes to the general Equals.
        /// </summary>
        bool IEquatable<OperationalDomain>.Equals(OperationalDomain other)
        {
            if (this.EntityIdentifier != default(Guid))
            {
                return this.EntityIdentifier == other.EntityIdentifier;
            }
            return this.Equals(other);
        }

        #endregion

        #region Default Properties

	#region _entityIdentity
	/// <summary>
	/// The attributes keep this private field in both JSON and DataContract output; it is distinct
	/// from the EntityIdentifier property that the equality check reads.
	/// </summary>
	[JsonProperty]
	[DataMember]
	private Guid _entityIdentity;
	#endregion


        #region ScheduledTasks
        private int _ScheduledTasks;
        [DataMember]
        public int ScheduledTasks
        {
            get { return _ScheduledTasks; }
            set
            {
                if (Equals(value, _ScheduledTasks)) return;
                // Uses the same same-value guard and notification as the scalar properties above,
                // though it sits in the default-properties region.
                _ScheduledTasks = value;
                NotifyPropertyChanged("ScheduledTasks");
            }
        }
        #endregion

        #endregion

    }
}
