/*
 * Ties a WDWaterAssoc to a water type by key, and carries LastUpdate, PendingRequest and
 * TimeStamp. Each setter stores and calls NotifyPropertyChanged only on a real change. Only the
 * association side has a navigation reference: its setter keeps WDWaterAssoc, WDWaterAssocId and a
 * private one-item ChangeTrackingCollection in step. WDWaterTypeId is a bare int with no matching
 * reference. The constructor names the reference and its tracker as parent properties, and
 * equality through IEquatable follows EntityIdentifier when it is set.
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
	public class WDWaterAssocWaterType : ModelBase<WDWaterAssocWaterType>, IEquatable<WDWaterAssocWaterType>, ITrackable, IValidatedModel
	{
		/// <summary>
		/// The names are given as strings and must be updated by hand if the WDWaterAssoc property
		/// or its tracker is renamed.
		/// </summary>
		public WDWaterAssocWaterType()
		{
			ParentProperties.Add("WDWaterAssoc");
			ParentProperties.Add("WDWaterAssocChangeTracker");
		}
		
		private int _Id;
		private int _WDWaterAssocId;
		private WDWaterAssoc _WDWaterAssoc;
		private int _WDWaterTypeId;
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
				// The same instance returns here, so the key is only re-read from the parent when
				// a different reference is assigned.
				if (object.Equals(value, _WDWaterAssoc)) return;
				_WDWaterAssoc = value;
				// A one-item collection holding only the current parent replaces any earlier
				// tracker; a null parent leaves the tracker null.
				WDWaterAssocChangeTracker = _WDWaterAssoc == null ? null : 
					new ChangeTrackingCollection<WDWaterAssoc> { _WDWaterAssoc };
				NotifyPropertyChanged("WDWaterAssoc");
				// After the reference notifies, the key follows it: a parent with Id 3 sets
				// WDWaterAssocId to 3, while a null parent sets it to 0.
				if (_WDWaterAssoc != null)
				{
					WDWaterAssocId = _WDWaterAssoc.Id;
					return;
				}
				WDWaterAssocId = default(int);
			}
		}
		/// <summary>
		/// It is private and has no serialization attribute, so it is never serialized and is
		/// rebuilt only through the WDWaterAssoc setter.
		/// </summary>
		private ChangeTrackingCollection<WDWaterAssoc> WDWaterAssocChangeTracker { get; set; }
		[System.Runtime.Serialization.DataMember]
		public int WDWaterTypeId
		{
			get { return _WDWaterTypeId; }
			set
			{
				if (object.Equals(value, _WDWaterTypeId)) return;
				_WDWaterTypeId = value;
				NotifyPropertyChanged("WDWaterTypeId");
			}
		}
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
		/// A set EntityIdentifier alone decides equality; otherwise the call falls to the general
		/// Equals(object) overload, not to this method.
		/// </summary>
		bool IEquatable<WDWaterAssocWaterType>.Equals(WDWaterAssocWaterType other)
		{
			if (EntityIdentifier != default(Guid))
				return EntityIdentifier == other.EntityIdentifier;
			return this.Equals(other);
		}
		#endregion
	}
}
