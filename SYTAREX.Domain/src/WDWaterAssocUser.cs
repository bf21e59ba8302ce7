/*
 * Records one user's membership in a WDWaterAssoc: a user id, a membership number, a join date,
 * plus LastUpdate, PendingRequest and TimeStamp. Every setter stores the value and calls
 * NotifyPropertyChanged only when it differs from the backing field. The WDWaterAssoc setter keeps
 * the navigation reference, the WDWaterAssocId key and a private one-item ChangeTrackingCollection
 * agreeing with each other. The constructor names both the reference and its tracker as parent
 * properties. Equality through IEquatable uses EntityIdentifier when it is set.
 */
namespace SYTAREX.Domain
{
	using System;
	using Newtonsoft.Json;
	using TrackableEntities;
	using TrackableEntities.Client;
	
	[Serializable]
	[JsonObject(IsReference = true)]
	[System.Runtime.Serialization.DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class WDWaterAssocUser : ModelBase<WDWaterAssocUser>, IEquatable<WDWaterAssocUser>, ITrackable, IValidatedModel
	{
		/// <summary>
		/// These strings must match the WDWaterAssoc property and the WDWaterAssocChangeTracker
		/// property exactly, because nothing ties them to the members at compile time.
		/// </summary>
		public WDWaterAssocUser()
		{
			ParentProperties.Add("WDWaterAssoc");
			ParentProperties.Add("WDWaterAssocChangeTracker");
		}
		
		private int _UserId;
		private int _Id;
		private string _MembershipNum;
		private int _WDWaterAssocId;
		private WDWaterAssoc _WDWaterAssoc;
		private DateTime? _LastUpdate;
		private int _PendingRequest;
		private int _TimeStamp;
		private DateTime _JoinDate;
		#region ITrackable Members
		
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		private Guid _entityIdentity = default(Guid);
		public int GetId()
		{ return Id; }
		[System.Runtime.Serialization.DataMember]
		public int UserId
		{
			get { return _UserId; }
			set
			{
				if (object.Equals(value, _UserId)) return;
				_UserId = value;
				NotifyPropertyChanged("UserId");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public int Id
		{
			get { return _Id; }
			set
			{
				if (object.Equals(value, _Id)) return;
				_Id = value;
				NotifyPropertyChanged("Id");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public string MembershipNum
		{
			get { return _MembershipNum; }
			set
			{
				// String comparison is by value, so assigning an equal membership number held in a
				// different string instance raises no notification.
				if (object.Equals(value, _MembershipNum)) return;
				_MembershipNum = value;
				NotifyPropertyChanged("MembershipNum");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public int WDWaterAssocId
		{
			get { return _WDWaterAssocId; }
			set
			{
				if (object.Equals(value, _WDWaterAssocId)) return;
				_WDWaterAssocId = value;
				NotifyPropertyChanged("WDWaterAssocId");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public WDWaterAssoc WDWaterAssoc
		{
			get { return _WDWaterAssoc; }
			set
			{
				// The same instance returns early, so a parent whose Id changed after assignment
				// leaves WDWaterAssocId at the old value until a different reference is assigned.
				if (object.Equals(value, _WDWaterAssoc)) return;
				_WDWaterAssoc = value;
				// Each new parent gets a fresh collection containing just that parent, and the
				// collection is dropped when the parent is cleared.
				WDWaterAssocChangeTracker = _WDWaterAssoc == null ? null : 
					new ChangeTrackingCollection<WDWaterAssoc> { _WDWaterAssoc };
				NotifyPropertyChanged("WDWaterAssoc");
				// A parent with Id 12 sets WDWaterAssocId to 12 after the WDWaterAssoc
				// notification. Clearing the parent sets the key to 0, and that raises its own
				// notification only if the key was not already 0.
				if (_WDWaterAssoc != null)
				{
					WDWaterAssocId = _WDWaterAssoc.Id;
					return;
				}
				WDWaterAssocId = default(int);
			}
		}
		/// <summary>
		/// This tracker is private and carries no serializer attribute, so it is never written out
		/// and exists only after the WDWaterAssoc setter has run.
		/// </summary>
		private ChangeTrackingCollection<WDWaterAssoc> WDWaterAssocChangeTracker { get; set; }
		[System.Runtime.Serialization.DataMember]
		public DateTime? LastUpdate
		{
			get { return _LastUpdate; }
			set
			{
				if (object.Equals(value, _LastUpdate)) return;
				_LastUpdate = value;
				NotifyPropertyChanged("LastUpdate");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public int PendingRequest
		{
			get { return _PendingRequest; }
			set
			{
				if (object.Equals(value, _PendingRequest)) return;
				_PendingRequest = value;
				NotifyPropertyChanged("PendingRequest");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public int TimeStamp
		{
			get { return _TimeStamp; }
			set
			{
				if (object.Equals(value, _TimeStamp)) return;
				_TimeStamp = value;
				NotifyPropertyChanged("TimeStamp");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public DateTime JoinDate
		{
			get { return _JoinDate; }
			set
			{
				// JoinDate starts at DateTime.MinValue, so assigning DateTime.MinValue to a fresh
				// instance returns early without any notification.
				if (object.Equals(value, _JoinDate)) return;
				_JoinDate = value;
				NotifyPropertyChanged("JoinDate");
			}
		}
		// Track entity identity
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		private Guid EntityIdentifier { get; set; }
		/// <summary>
		/// Identical EntityIdentifier values make two instances equal regardless of their other
		/// fields; with default(Guid) the general Equals(object) overload decides.
		/// </summary>
		bool IEquatable<WDWaterAssocUser>.Equals(WDWaterAssocUser other)
		{
			if (EntityIdentifier != default(Guid))
				return EntityIdentifier == other.EntityIdentifier;
			return this.Equals(other);
		}
		#endregion
	}
}
