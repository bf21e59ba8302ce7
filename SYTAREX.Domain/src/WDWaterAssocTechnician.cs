/*
 * Links a user id to a WDWaterAssoc record and keeps LastUpdate, PendingRequest and TimeStamp
 * alongside. It holds both the WDWaterAssocId key and the WDWaterAssoc reference. Each setter
 * stores and notifies only on a real change. The WDWaterAssoc setter keeps the reference, the key
 * and a private one-item ChangeTrackingCollection in step, and the constructor lists the reference
 * and its tracker by name as parent properties. Equality through IEquatable follows
 * EntityIdentifier when it is set.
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
	public class WDWaterAssocTechnician : ModelBase<WDWaterAssocTechnician>, IEquatable<WDWaterAssocTechnician>, ITrackable, IValidatedModel
	{
		/// <summary>
		/// The names are plain strings, so they must be kept matching the WDWaterAssoc property and
		/// its private tracker by hand whenever either is renamed.
		/// </summary>
		public WDWaterAssocTechnician()
		{
			ParentProperties.Add("WDWaterAssoc");
			ParentProperties.Add("WDWaterAssocChangeTracker");
		}
		
		private int _UserId;
		private int _Id;
		private int _WDWaterAssocId;
		private WDWaterAssoc _WDWaterAssoc;
		private DateTime? _LastUpdate;
		private int _PendingRequest;
		private int _TimeStamp;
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
				// Reassigning the same instance returns here, so the key is not re-read even if
				// that instance's Id changed after it was first assigned.
				if (object.Equals(value, _WDWaterAssoc)) return;
				_WDWaterAssoc = value;
				// The tracker is rebuilt for every new reference as a collection holding only the
				// current parent, and it becomes null together with the reference.
				WDWaterAssocChangeTracker = _WDWaterAssoc == null ? null : 
					new ChangeTrackingCollection<WDWaterAssoc> { _WDWaterAssoc };
				NotifyPropertyChanged("WDWaterAssoc");
				// The key is synced after the reference's own notification. A parent with Id 7
				// sets WDWaterAssocId to 7, which adds a second notification only if the key
				// wasn't already 7. A null parent resets the key to 0.
				if (_WDWaterAssoc != null)
				{
					WDWaterAssocId = _WDWaterAssoc.Id;
					return;
				}
				WDWaterAssocId = default(int);
			}
		}
		/// <summary>
		/// It is private and has no serialization attribute, so neither serializer writes it; it is
		/// rebuilt only when the WDWaterAssoc setter runs.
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
		// Track entity identity
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		private Guid EntityIdentifier { get; set; }
		/// <summary>
		/// A set EntityIdentifier alone decides equality; with default(Guid) the call binds to the
		/// general Equals(object) overload.
		/// </summary>
		bool IEquatable<WDWaterAssocTechnician>.Equals(WDWaterAssocTechnician other)
		{
			if (EntityIdentifier != default(Guid))
				return EntityIdentifier == other.EntityIdentifier;
			return this.Equals(other);
		}
		#endregion
	}
}
