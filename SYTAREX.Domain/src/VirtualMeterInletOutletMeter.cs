/*
 * Client-side entity that links a VirtualMeter to a meter number, with an inlet flag and pulse
 * ratio, built for TrackableEntities change tracking and for serialization through both
 * DataContract and Json.NET. Each scalar setter stores a new value and raises a change
 * notification only when it differs from the old one. Assigning the VirtualMeter parent also
 * rebuilds a one-item tracking collection around it and copies its Id into VirtualMeterId; setting
 * VirtualMeterId alone leaves VirtualMeter untouched.
 */
namespace SYTAREX.Domain
{
	using System;
	using System.Runtime.Serialization;
	using TrackableEntities;
	using TrackableEntities.Client;

	/// <summary>
	/// IsReference on both serializers writes a shared object once and refers back to it, so the
	/// same VirtualMeter reached twice in one graph is not duplicated.
	/// </summary>
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	[Serializable()]
	[Newtonsoft.Json.JsonObject(IsReference = true)]
	public class VirtualMeterInletOutletMeter : ModelBase<VirtualMeterInletOutletMeter>, IEquatable<VirtualMeterInletOutletMeter>, ITrackable, IValidatedModel
	{
        private int _Id;
        private bool _IsInlet;
        private int _Meter;
        private int _VirtualMeterId;
        private int _InternalNum;
        private int _PulseRatio;
        private VirtualMeter _VirtualMeter;

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid _entityIdentity;

		public VirtualMeterInletOutletMeter()
		{
			// Registers the parent reference and its private tracker by name in the base class's
			// ParentProperties list.
			ParentProperties.Add("VirtualMeter");
			ParentProperties.Add("VirtualMeterChangeTracker");
		}

		public int GetId()
		{
			return Id;
		}			

		/// <summary>
		/// Id
		/// </summary>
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

		/// <summary>
		/// IsInlet
		/// </summary>
		[DataMember]
		public bool IsInlet
		{
			get => _IsInlet;
			set
			{
				if (Equals(value, _IsInlet)) return;
				_IsInlet = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Meter
		/// </summary>
		[DataMember]
		public int Meter
		{
			get => _Meter;
			set
			{
				if (Equals(value, _Meter)) return;
				_Meter = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// VirtualMeterId
		/// </summary>
		[DataMember]
		public int VirtualMeterId
		{
			get => _VirtualMeterId;
			set
			{
				if (Equals(value, _VirtualMeterId)) return;
				_VirtualMeterId = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// InternalNum
		/// </summary>
		[DataMember]
		public int InternalNum
		{
			get => _InternalNum;
			set
			{
				if (Equals(value, _InternalNum)) return;
				_InternalNum = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// PulseRatio
		/// </summary>
		[DataMember]
		public int PulseRatio
		{
			get => _PulseRatio;
			set
			{
				if (Equals(value, _PulseRatio)) return;
				_PulseRatio = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// VirtualMeter
		/// </summary>
		[DataMember]
		public VirtualMeter VirtualMeter
		{
			get => _VirtualMeter;
			set
			{
				if (Equals(value, _VirtualMeter)) return;
				_VirtualMeter = value;
				// The parent is wrapped in a fresh single-item ChangeTrackingCollection, replaced
				// on every new assignment and set to null when the parent is cleared.
				VirtualMeterChangeTracker = _VirtualMeter == null ? null : 
					new ChangeTrackingCollection<VirtualMeter> { _VirtualMeter };
				NotifyPropertyChanged();

				// Update id
				if (_VirtualMeter != null)
				{
					VirtualMeterId = _VirtualMeter.Id;
				}
                else
				{
					// Clearing the parent resets the key to 0; e.g. a meter with Id 7 first gives
					// VirtualMeterId 7, then assigning null gives 0.
					VirtualMeterId = default(int);
				}
			}
        }
		private ChangeTrackingCollection<VirtualMeter> VirtualMeterChangeTracker { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }
        bool IEquatable<VirtualMeterInletOutletMeter>.Equals(VirtualMeterInletOutletMeter other)
        {
            // Compares by EntityIdentifier when it differs from default(Guid), otherwise defers to
            // the inherited Equals.
            return EntityIdentifier != default(Guid) ?
                EntityIdentifier == other.EntityIdentifier : Equals(other);
        }
	}
}
