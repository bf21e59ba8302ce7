/*
 * Holds one record of a name, a description and a set of numeric values: N, P, K, two
 * micro-element values, specific gravity and liters per unit. It also carries Id, AccessId,
 * LastUpdate and TimeStamp. Each public property uses the same setter pattern: compare the new
 * value with the backing field, then store it and call NotifyPropertyChanged with the property's
 * name only on a real change. It has no parent reference, so unlike the association entities it
 * registers nothing in a constructor. Equality through IEquatable prefers the serialized
 * EntityIdentifier when one is set.
 */
namespace SYTAREX.Domain
{
	using System;
	using Newtonsoft.Json;
	using TrackableEntities;
	using TrackableEntities.Client;
	
	/// <summary>
	/// IsReference on both the JSON and the data-contract attribute makes each serializer write a
	/// shared instance once and refer to it afterwards, so one object reached twice comes back as
	/// one object.
	/// </summary>
	[Serializable]
	[JsonObject(IsReference = true)]
	[System.Runtime.Serialization.DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class FertType : ModelBase<FertType>, IEquatable<FertType>, ITrackable, IValidatedModel, IElement
	{
		private string _Name;
		private string _Description;
		private int _Id;
		private int _AccessId;
		private double _N;
		private double _P;
		private double _K;
		private double _MicroElement1;
		private double _MicroElement2;
		private double _SpecificGravity;
		private double _LiterInUnit;
		private DateTime? _LastUpdate;
		private int _TimeStamp;
		#region ITrackable Members
		
		[JsonProperty]
		[System.Runtime.Serialization.DataMember]
		private Guid _entityIdentity = default(Guid);
		public int GetId()
		{ return Id; }
		[System.Runtime.Serialization.DataMember]
		public string Name
		{
			get { return _Name; }
			set
			{
				// object.Equals compares strings by value and treats two nulls as equal, so
				// writing null over null, or "a" over "a", returns early with no notification.
				if (object.Equals(value, _Name)) return;
				_Name = value;
				NotifyPropertyChanged("Name");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public string Description
		{
			get { return _Description; }
			set
			{
				if (object.Equals(value, _Description)) return;
				_Description = value;
				NotifyPropertyChanged("Description");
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
		public int AccessId
		{
			get { return _AccessId; }
			set
			{
				if (object.Equals(value, _AccessId)) return;
				_AccessId = value;
				NotifyPropertyChanged("AccessId");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double N
		{
			get { return _N; }
			set
			{
				// The boxed comparison uses Double.Equals, so NaN over NaN counts as unchanged,
				// and so does 0.0 over -0.0; either way no notification is raised.
				if (object.Equals(value, _N)) return;
				_N = value;
				NotifyPropertyChanged("N");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double P
		{
			get { return _P; }
			set
			{
				if (object.Equals(value, _P)) return;
				_P = value;
				NotifyPropertyChanged("P");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double K
		{
			get { return _K; }
			set
			{
				if (object.Equals(value, _K)) return;
				_K = value;
				NotifyPropertyChanged("K");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double MicroElement1
		{
			get { return _MicroElement1; }
			set
			{
				if (object.Equals(value, _MicroElement1)) return;
				_MicroElement1 = value;
				NotifyPropertyChanged("MicroElement1");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double MicroElement2
		{
			get { return _MicroElement2; }
			set
			{
				if (object.Equals(value, _MicroElement2)) return;
				_MicroElement2 = value;
				NotifyPropertyChanged("MicroElement2");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double SpecificGravity
		{
			get { return _SpecificGravity; }
			set
			{
				if (object.Equals(value, _SpecificGravity)) return;
				_SpecificGravity = value;
				NotifyPropertyChanged("SpecificGravity");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public double LiterInUnit
		{
			get { return _LiterInUnit; }
			set
			{
				if (object.Equals(value, _LiterInUnit)) return;
				_LiterInUnit = value;
				NotifyPropertyChanged("LiterInUnit");
			}
		}
		[System.Runtime.Serialization.DataMember]
		public DateTime? LastUpdate
		{
			get { return _LastUpdate; }
			set
			{
				// A null DateTime? boxes to null, so null over null returns early; two dates with
				// the same ticks but a different Kind also count as equal here.
				if (object.Equals(value, _LastUpdate)) return;
				_LastUpdate = value;
				NotifyPropertyChanged("LastUpdate");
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
		/// When EntityIdentifier differs from default(Guid), two instances are equal exactly when
		/// their identifiers match, whatever their other values hold. Otherwise this.Equals(other)
		/// binds to the general Equals(object) overload, because an explicit interface method can't
		/// be called by name through this.
		/// </summary>
		bool IEquatable<FertType>.Equals(FertType other)
		{
			if (EntityIdentifier != default(Guid))
				return EntityIdentifier == other.EntityIdentifier;
			return this.Equals(other);
		}
		#endregion
	}
}
