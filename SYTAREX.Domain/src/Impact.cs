/*
 * Impact is a change-notifying, serializable entity with a name, description, address, router and
 * bit-packed Status, linked to a field unit through FieldUnitId. It implements IIOModule alongside
 * IOModuleLocal but answers the module-type and last-sample members with fixed values. Its stored
 * properties use the same compare, store and notify setter, and equality goes by EntityIdentifier
 * when one is set.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
	/// <summary>
	/// The Impact: ICC.Domain.Impact
	/// </summary>
	[Serializable, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class Impact : ModelBase<Impact>, IEquatable<Impact>, IValidatedModel, IIOModule, IElement
    {
        #region Constructors
        public Impact() { }
		#endregion

		#region Backing Fields
		
		private string _Name;
		private string _Description;
		private int _Address;
		private int _FieldUnitId;
		private int _Router;
		private int _InternalNumber;
		private int? _Status;
		private DateTime? _LastUpdate;
		private int _TimeStamp;
		private int _Id;

		[JsonProperty, DataMember]
		private Guid _entityIdentity;

		#endregion

        public int GetId() => Id;

        public enum ImpactReject
        {
            Address=1

        }

        /// <summary>
        /// Unlike IOModuleLocal.StatusBits, these flags are int-based, but they share its element
        /// values (0x20000000, 0x10000000 and 0x40000000), so one Status word tests the same way in
        /// both types.
        /// </summary>
        public enum StatusBits
        {
            HasElementCommFailure = 0x20000000, //"Unit's element has communications failure"
            HasElementHardwareFailure = 0x10000000, //"Unit's element has hardware failure"
            HasDOOpen = 0x40000000,
        }

        #region Properties
        [DataMember]
		public string Name 
		{ 
			get { return _Name; }
			set
			{
				if (object.Equals(value, _Name)) return;
				_Name = value;
				this.NotifyPropertyChanged(m => m.Name);
			}
		}

		[DataMember]
		public string Description 
		{ 
			get { return _Description; }
			set
			{
				if (object.Equals(value, _Description)) return;
				_Description = value;
				this.NotifyPropertyChanged(m => m.Description);
			}
		}

		[DataMember]
		public int Address 
		{ 
			get { return _Address; }
			set
			{
				if (object.Equals(value, _Address)) return;
				_Address = value;
				this.NotifyPropertyChanged(m => m.Address);
			}
		}

		[DataMember]
		public int FieldUnitId 
		{ 
			get { return _FieldUnitId; }
			set
			{
				if (object.Equals(value, _FieldUnitId)) return;
				_FieldUnitId = value;
				this.NotifyPropertyChanged(m => m.FieldUnitId);
			}
		}

		[DataMember]
		public int Router 
		{ 
			get { return _Router; }
			set
			{
				if (object.Equals(value, _Router)) return;
				_Router = value;
				this.NotifyPropertyChanged(m => m.Router);
			}
		}

		[DataMember]
		public int InternalNumber 
		{ 
			get { return _InternalNumber; }
			set
			{
				if (object.Equals(value, _InternalNumber)) return;
				_InternalNumber = value;
				this.NotifyPropertyChanged(m => m.InternalNumber);
			}
		}

		/// <summary>
		/// The Status setter only stores the value and notifies; nothing in this class derives a
		/// status summary from it.
		/// </summary>
		[DataMember]
		public int? Status 
		{ 
			get { return _Status; }
			set
			{
				if (object.Equals(value, _Status)) return;
				_Status = value;
				this.NotifyPropertyChanged(m => m.Status);
			}
		}

		[DataMember]
		public DateTime? LastUpdate 
		{ 
			get { return _LastUpdate; }
			set
			{
				if (object.Equals(value, _LastUpdate)) return;
				_LastUpdate = value;
				this.NotifyPropertyChanged(m => m.LastUpdate);
			}
		}

		[DataMember]
		public int TimeStamp 
		{ 
			get { return _TimeStamp; }
			set
			{
				if (object.Equals(value, _TimeStamp)) return;
				_TimeStamp = value;
				this.NotifyPropertyChanged(m => m.TimeStamp);
			}
		}

		[DataMember]
		public int Id 
		{ 
			get { return _Id; }
			set
			{
				if (object.Equals(value, _Id)) return;
				_Id = value;
				this.NotifyPropertyChanged(m => m.Id);
			}
		}

		#endregion

        /// <summary>
        /// The constant IOModuleTypeId of 0 and LastSample of null satisfy IIOModule. Their setters
        /// discard the value, so an assignment followed by a read returns the constant again, and
        /// no notification is raised.
        /// </summary>
        public int IOModuleTypeId { get => 0; set { } }
        public DateTime? LastSample { get => null; set { } }

        #region EntityIdentity

        [JsonProperty, DataMember]
		Guid EntityIdentifier { get; set; }
		/// <summary>
		/// When EntityIdentifier is not the default Guid, equality is decided by identifier alone;
		/// otherwise the inherited Equals is used.
		/// </summary>
		bool IEquatable<Impact>.Equals(Impact other)
		{
		    if (EntityIdentifier != default(Guid))
		        return EntityIdentifier == other.EntityIdentifier;
		    return Equals(other);
		}
		#endregion

	}
}
