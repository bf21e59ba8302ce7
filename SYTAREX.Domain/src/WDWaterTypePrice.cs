/*
 * Holds one price entry for a WDWaterType: a base price, low, normal and high prices, and the
 * StartDateTime it applies from. It also carries LastUpdate, PendingRequest and TimeStamp. Each
 * setter stores the new value and calls NotifyPropertyChanged only when it differs from the
 * backing field. The WDWaterType setter keeps the navigation reference and a private one-item
 * ChangeTrackingCollection in step, and the constructor names both as parent properties. Equality
 * through IEquatable uses EntityIdentifier when it is set.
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
	public class WDWaterTypePrice : ModelBase<WDWaterTypePrice>, IEquatable<WDWaterTypePrice>, ITrackable, IValidatedModel
	{
		/// <summary>
		/// These strings must match the WDWaterType property and the WDWaterTypeChangeTracker
		/// property, since nothing checks the names at compile time.
		/// </summary>
		public WDWaterTypePrice()
		{
			ParentProperties.Add("WDWaterType");
			ParentProperties.Add("WDWaterTypeChangeTracker");
		}
		
		private int _Id;
		private int _WDWaterTypeId;
		private WDWaterType _WDWaterType;
		private DateTime? _LastUpdate;
		private int _PendingRequest;
		private int _TimeStamp;
		private double _Price;
		private double _PriceLow;
		private double _PriceNormal;
		private double _PriceHigh;
		private DateTime _StartDateTime;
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
		public WDWaterType WDWaterType
		{
			get { return _WDWaterType; }
			set
			{
				// Reassigning the same instance returns early, so neither the tracker nor any
				// notification is refreshed.
				if (object.Equals(value, _WDWaterType)) return;
				_WDWaterType = value;
				// The previous tracker is replaced by a fresh collection holding only the new
				// water type, or by null when the reference is cleared.
				WDWaterTypeChangeTracker = _WDWaterType == null ? null
					: new ChangeTrackingCollection<WDWaterType> { _WDWaterType };
				// Setting the water type here refreshes the tracker but leaves WDWaterTypeId as it was,
				// so the key has to be set on its own.
				NotifyPropertyChanged("WDWaterType");
			}
		}
		/// <summary>
		/// It is private and carries no serialization attribute, so it is never serialized; it
		/// exists only after the WDWaterType setter has run with a non-null value.
		/// </summary>
		private ChangeTrackingCollection<WDWaterType> WDWaterTypeChangeTracker { get; set; }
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
		public double Price
		{
			get { return _Price; }
			set
			{
				// The boxed comparison goes through Double.Equals, so writing NaN over NaN, or 0.0
				// over -0.0, counts as unchanged and raises no notification. The same holds for
				// the other price fields.
				if (object.Equals(value, _Price)) return;
				_Price = value;
				NotifyPropertyChanged("Price");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double PriceLow
		{
			get { return _PriceLow; }
			set
			{
				if (object.Equals(value, _PriceLow)) return;
				_PriceLow = value;
				NotifyPropertyChanged("PriceLow");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double PriceNormal
		{
			get { return _PriceNormal; }
			set
			{
				if (object.Equals(value, _PriceNormal)) return;
				_PriceNormal = value;
				NotifyPropertyChanged("PriceNormal");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double PriceHigh
		{
			get { return _PriceHigh; }
			set
			{
				if (object.Equals(value, _PriceHigh)) return;
				_PriceHigh = value;
				NotifyPropertyChanged("PriceHigh");
			}
		}
		/// <summary>
		/// StartDateTime is not nullable and starts at DateTime.MinValue, so assigning MinValue to
		/// a fresh instance returns early. Dates with equal ticks but a different Kind also count
		/// as unchanged.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public DateTime StartDateTime
		{
			get { return _StartDateTime; }
			set
			{
				if (object.Equals(value, _StartDateTime)) return;
				_StartDateTime = value;
				NotifyPropertyChanged("StartDateTime");
			}
		}
		// Track entity identity
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		private Guid EntityIdentifier { get; set; }
		/// <summary>
		/// Matching EntityIdentifier values make two instances equal even if their prices differ.
		/// With default(Guid), this.Equals(other) binds to the general Equals(object) overload,
		/// because the explicit interface method isn't reachable by name through this.
		/// </summary>
		bool IEquatable<WDWaterTypePrice>.Equals(WDWaterTypePrice other)
		{
			if (EntityIdentifier != default(Guid))
				return EntityIdentifier == other.EntityIdentifier;
			return this.Equals(other);
		}
		#endregion
	}
}
