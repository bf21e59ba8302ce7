/*
 * Defines two change-notifying, serializable entities: IOModuleLocal, which holds rack and slot
 * indexes, a field unit id and a bit-packed Status word, and IOModuleType, a lookup record holding
 * I/O counts, voltage limits, a catalog number and an image. Every stored property uses the same
 * setter: it compares the new value with object.Equals, returns early when nothing changed, and
 * otherwise stores the value and raises a change notification through ModelBase. IOModuleLocal
 * rebuilds ModuleStatus from Status on every read, turning set StatusBits into failure and
 * disconnect flags plus a newline-joined tooltip. StatusChanged relays Status notifications so
 * that bindings on ModuleStatus refresh. Both classes use the same identity-based IEquatable
 * implementation.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using TrackableEntities.Client;
using SYTAREX.Resources;
using SYTAREX.Domain.DataClass;

namespace SYTAREX.Domain
{
	/// <summary>
	/// The IOModuleLocal : ICC.Domain.IOModuleLocal
	/// </summary>
	[Serializable, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class IOModuleLocal : ModelBase<IOModuleLocal>, IEquatable<IOModuleLocal>, IIOModule
    {
         #region Constructors
        public IOModuleLocal() { }
        #endregion

        #region Backing Fields

        private bool _InUse;
        /// <summary>
        /// NotMapped keeps InUse out of the database mapping, while DataMember still carries it
        /// through data-contract serialization, so the value lives only in memory and on the wire.
        /// </summary>
        [NotMapped]
        [DataMember]
        public bool InUse
        {
            get { return _InUse; }
            set
            {
                // The guard means assigning the current value again raises no notification. This
                // setter names the property by string, unlike the lambda form used elsewhere, so a
                // rename must update the literal too.
                if (object.Equals(value, _InUse)) return;
                _InUse = value;
                this.NotifyPropertyChanged("InUse");
            }
        }
		/// <summary>
		/// In the shown code these private fields are written only through their property setters,
		/// which keeps the stored value and the change notifications in step.
		/// </summary>
		private int _ConcurrentlyOutputs;
		private byte _SlotIndex;
		private byte _RackIndex;
		private int _FieldUnitId;
		private int _TimeStamp;
		private int _InternalNumber;
		private int? _Status;
		private DateTime? _LastSample;
		private DateTime? _LastUpdate;
		private int _IOModuleTypeId;
		private int _Id;

		/// <summary>
		/// This field is private, yet its JsonProperty and DataMember attributes make both Json.NET
		/// and the data-contract serializer include it.
		/// </summary>
		[JsonProperty, DataMember]
		private Guid _entityIdentity;

        /// <summary>
        /// ModuleStatus is computed, has no DataMember and is NotMapped, so it is never stored or
        /// serialized. Each read allocates a new LocalModuleStatusData built from the current
        /// Status.
        /// </summary>
        [NotMapped]
        public LocalModuleStatusData ModuleStatus
        {
            get
            {
                var ret = new LocalModuleStatusData();

                // A null Status counts as no bits set, which leaves both flags false and the
                // tooltip empty.
                var status = Status ?? 0;
                var toolTip = string.Empty;
                // Each bit is tested on its own, so several checks can fire together. For example,
                // Status = 0x5 sets DIFail and NoAck, which makes ShowFailure and ShowDisconnected
                // true and gives the DI-failure text, a newline, then the no-ack text.
                if ((status & (int)StatusBits.DIFail) != 0)
                {
                    ret.ShowFailure = true;
                    // A newline is added only when the tooltip already holds visible text, so the
                    // first message starts the string and each later one goes on its own line.
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_DIFailure;
                }
                // StatusBits is uint and is cast to int here so it can be combined with the int
                // Status. Every mask tested in this getter lies below 0x80000000, so the cast
                // stays positive and > 0 detects a set bit.
                if ((status & (int)StatusBits.AIFail) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_AIFailure;
                }
                // NoAck is the only bit in this getter that sets ShowDisconnected; every other
                // matched bit sets ShowFailure.
                if ((status & (int)StatusBits.NoAck) > 0)
                {
                    ret.ShowDisconnected = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_NoAck;
                }
                // Messages follow the order of these checks, not bit order: the DOFail text (0x10)
                // comes after the FailInModule-free NoAck text (0x4) and before the FailInModule
                // text (0x8).
                if ((status & (int)StatusBits.DOFail) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_DOFailure;
                }
                if ((status & (int)StatusBits.FailInModule) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_Failure;
                }
                if ((status & (int)StatusBits.SC_40V_Fail) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_SC_40V_Fail;
                }
                if ((status & (int)StatusBits.SC_LineSenseFail) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.LocalModuleDef_Failure_SC_LineSenseFail;
                }

                // The two element bits sit high in the word, at 0x20000000 and 0x10000000, and use
                // the field-unit resource texts rather than the local-module ones.
                if ((status & (int)StatusBits.HasElementCommFailure) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.FieldUnitStatus_HasCommFailElement;
                }
                if ((status & (int)StatusBits.HasElementHardwareFailure) > 0)
                {
                    ret.ShowFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += IccDictionary.FieldUnitStatus_HasHardwareFailElement;
                }
                // When no tested bit is set, the tooltip stays an empty string rather than null.
                ret.ToolTip = toolTip;
                return ret;
            }
        }

        /// <summary>
        /// ModuleStatus has neither a field nor a setter, so nothing raises its change event on its
        /// own. Passing a changed property name here re-announces ModuleStatus only when that name
        /// equals "Status", so ModuleStatus bindings refresh only if Status notifications are
        /// routed to this method.
        /// </summary>
        public void StatusChanged(string property)
        {
            if (property == nameof(Status))
            {
                this.NotifyPropertyChanged(nameof(ModuleStatus));

            }
        }

        #endregion
      
        public int GetId() => Id;
        public enum LocalModuleEvent
        {
            ChangeModuleStatus=1,
            Overflow = 2,
        }

        #region Properties
        /// <summary>
        /// These are the bit masks for the Status word. Because they are declared uint, they need a
        /// cast before being combined with the int Status, as ModuleStatus does.
        /// </summary>
        public enum StatusBits : uint
        {
            DIFail = 0x00000001,
            AIFail = 0x00000002,
            NoAck = 0x00000004,
            FailInModule = 0x0000008,
            DOFail = 0x00000010,
            SC_40V_Fail = 0x00001000,
            SC_LineSenseFail = 0x00002000,
            HasElementCommFailure = 0x20000000,//"Unit's element has communications failure"
            HasElementHardwareFailure = 0x10000000,// "Unit's element has hardware failure"
            HasDOOpen = 0x40000000,
        }

        /// <summary>
        /// Every stored property below repeats this setter. object.Equals boxes both sides, so
        /// nullable properties compare equal when both are null, and an unchanged value returns
        /// before the store and before the lambda-based NotifyPropertyChanged call.
        /// </summary>
        [DataMember]
		public int ConcurrentlyOutputs 
		{ 
			get { return _ConcurrentlyOutputs; }
			set
			{
				if (object.Equals(value, _ConcurrentlyOutputs)) return;
				_ConcurrentlyOutputs = value;
				this.NotifyPropertyChanged(m => m.ConcurrentlyOutputs);
			}
		}
		
		[DataMember]
		public byte SlotIndex 
		{ 
			get { return _SlotIndex; }
			set
			{
				if (object.Equals(value, _SlotIndex)) return;
				_SlotIndex = value;
				this.NotifyPropertyChanged(m => m.SlotIndex);
			}
		}
		
		[DataMember]
		public byte RackIndex 
		{ 
			get { return _RackIndex; }
			set
			{
				if (object.Equals(value, _RackIndex)) return;
				_RackIndex = value;
				this.NotifyPropertyChanged(m => m.RackIndex);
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
		/// Setting Status raises a notification for Status only. ModuleStatus follows only when
		/// StatusChanged is called with this property's name.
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
		public DateTime? LastSample 
		{ 
			get { return _LastSample; }
			set
			{
				if (object.Equals(value, _LastSample)) return;
				_LastSample = value;
				this.NotifyPropertyChanged(m => m.LastSample);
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
		public int IOModuleTypeId 
		{ 
			get { return _IOModuleTypeId; }
			set
			{
				if (object.Equals(value, _IOModuleTypeId)) return;
				_IOModuleTypeId = value;
				this.NotifyPropertyChanged(m => m.IOModuleTypeId);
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


        #region EntityIdentity

        /// <summary>
        /// EntityIdentifier has no access modifier, so it is private, yet its attributes make it
        /// serialized. It is a separate member from the _entityIdentity field.
        /// </summary>
        [JsonProperty, DataMember]
		Guid EntityIdentifier { get; set; }
		/// <summary>
		/// This is an explicit interface implementation, so only callers that hold the object as
		/// IEquatable&lt;IOModuleLocal&gt; reach it. When EntityIdentifier is not the default Guid,
		/// two instances are equal exactly when their identifiers match; otherwise the call falls
		/// back to the inherited Equals overload.
		/// </summary>
		bool IEquatable<IOModuleLocal>.Equals(IOModuleLocal other)
		{
		    if (EntityIdentifier != default(Guid))
		        return EntityIdentifier == other.EntityIdentifier;
		    return Equals(other);
		}
		#endregion

	}




	/// <summary>
	/// The IOModuleType : ICC.Domain.IOModuleType
	/// </summary>
	[Serializable, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class IOModuleType : ModelBase<IOModuleType>, SYTAREX.Common.ILookupData, IEquatable<IOModuleType>
    {
        #region Constructors
        public IOModuleType() { }
		#endregion

		#region Backing Fields
		
		/// <summary>
		/// The DI, DO, AI and AO counts are plain ints, while the Base_ counterparts are nullable,
		/// so a type may leave its base values unset.
		/// </summary>
		private int _Id;
		private string _CatalogNum;
		private string _Name;
		private int _DI;
		private int _DO;
		private int _AI;
		private int _AO;
		private byte[] _Image;
		private int _SlotType;
		private int _MinVoltage;
		private int _MaxVoltage;
		private bool _LimitConcurentOutputs;
		private int? _Base_DI;
		private int? _Base_DO;
		private int? _Base_AI;
		private int? _Base_AO;

        [JsonProperty, DataMember]
        Guid _entityIdentity;

        #endregion

        /// <summary>
        /// The NotMapped members below satisfy ILookupData. They are not stored, and because they
        /// lack DataMember the data-contract serializer skips them.
        /// </summary>
        [NotMapped]
        public int ItemFilter { get; set; }

        [NotMapped]
        public int AccessId { get; set; }

        [NotMapped]
        public int ItemType { get; set; }
        /// <summary>
        /// Description always reads as an empty string and silently ignores writes.
        /// </summary>
        [NotMapped]
        public string Description { get => string.Empty; set { } }
        /// <summary>
        /// MatchFilter returns true when either Name or CatalogNum matches, passing the same case
        /// and whole-word options to FieldMatch for both. The short-circuit || checks CatalogNum
        /// only if Name fails to match.
        /// </summary>
        public bool MatchFilter(string str, bool caseSensitive, bool wholeWord)
        {
            return SYTAREX.Common.SearchUtility.FieldMatch(this.Name, str, caseSensitive, wholeWord) ||
                SYTAREX.Common.SearchUtility.FieldMatch(this.CatalogNum, str, caseSensitive, wholeWord);
        }
        [NotMapped]
        public int OwnerId { get; set; }
        [NotMapped]
        public SYTAREX.Application.IccEntityType OwnerType { get; set; }
        [NotMapped]
        public bool NotErasable { get; set; }

        [NotMapped]
        public double? Latitude { get; set; }
        [NotMapped]
        public double? Longitude { get; set; }
        [NotMapped]
        public double? Zoom { get; set; }

        public int GetId() => Id;

        /// <summary>
        /// Values up to 124 are plain numbers. The ranged entries put one value in the high byte
        /// and another in the low byte as (high &lt;&lt; 8) | low; for example, DI16Fast24VIEC2 =
        /// (0x8 &lt;&lt; 8) | 3 = 0x803 = 2051, and AI8_5V = 0x2000 | 0x11 = 0x2011 = 8209. The
        /// last blocks are plain decimal values again.
        /// </summary>
        public enum ModuleTypes
        {
            // First range
            UnknownModuleType = 0,
            AC16DO_4DI = 26,
            DC16DO_4DI = 24,
            SingleCable = 32,
            DI16_XM = 8,
            SolidoutputAC = 117,
            SolidoutputDC = 118,
            Singlecable_RTU = 119,
            Brivenex_L6AI = 104,
            DO16Relay = 16,
            DO16Mag_Relay = 17,
            AI8 = 33,
            AO4_XM = 48,
            MixedI_O8DI2AI3DO1DOM = 56,
            MixedI_O8DI2AI4DO = 60,
            ACDI16 = 9,
            DCDI32_20_56V = 2,
            DC32DI10_28V = 10,
            AC32DI10_28V = 13,
            DI60DryContact = 14,
            DO32Transistors = 20,
            DI32SpecialVoltag = 3,
            DO8Relays = 18,
            MixedI_O2DO_DI8_2E = 120,
            MixedI_O2DO_DI8_2M = 124,
            DI16_XL = 112,
            DI16_110V = 115,
            DO8EE = 113,
            DO8ML = 114,
            AO4_XL = 65,
            Counters12 = 116,
            DI24_DO8 =66,

            // Second range
            DI16Fast24VIEC2 = (0x8 << 8) | 3,
            DI32Fast24VIEC2 = (0x8 << 8) | 4,
            DI16Fast24V = (0x8 << 8) | 7,
            DI32Fast24V = (0x8 << 8) | 8,
            DO16EERelay2A = (0x10 << 8) | 2,
            DO16MLRelay2A = (0x10 << 8) | 3,
            DO8EERelay2A = (0x10 << 8) | 6,
            DO8MLRelay2A = (0x10 << 8) | 7,

            // Third range
            DO16FET = (0x18 << 8) | 1,
            DO32FET = (0x18 << 8) | 2,
            DI24_8DOFET = (0x1C << 8) | 1,
            DI16_16DOFET = (0x1C << 8) | 2,
            DI8_24DOFET = (0x1C << 8) | 3,
            DI32FET = (0x1C << 8) | 4,
            DI8_8DOFET = (0x1C << 8) | 5,
            DI16FET = (0x1C << 8) | 6,
            AI8_20mA = (0x20 << 8) | 1,
            AI16_20mA = (0x20 << 8) | 2,
            AI8_5V = (0x20 << 8) | 0x11,
            AI16_5V = (0x20 << 8) | 0x12,
            AO4_0_10V8AI_20mA = (0x28 << 8) | 1,
            AO4_0_10V8AI_5V = (0x28 << 8) | 5,
            AO4_0_10V = (0x28 << 8) | 9,
            DI16_4DOEE_4AI20mA = (0x30 << 8) | 3,
            DI16_4DOML_4AI20mA = (0x30 << 8) | 4,

            // Pxx1
            DI7_12DO4AI1AODC = (0x1F << 8) | 1,
            /// <summary>
            /// A low byte of 0xFF gives DI4_12DODC = 0x1F00 | 0xFF = 0x1FFF = 8191.
            /// </summary>
            DI4_12DODC = (0x1F << 8) | 0xFF,
            DI4_12DOAC = (0x2F << 8) | 0xFF,
            DI8_24DODC = (0x1F << 8) | 0x1F,
            DI8_24DOAC = (0x2F << 8) | 0x2F,
            DI7_DO12_AI4_AO1AC = (0x2F << 8) | 0x1,

            // Scorpio
            ScorpioDO8_DI2 = 1001,
            ScorpioDO16_DI4 = 1002,
            ScorpioDO8_DI16 = 1003,

            // IRRIcom and IRRInet
            IRRIcomDO12_DI4 = 1004,
            IRRIcomDO24_DI8 = 1005,
            IRRIcomDO12_DI24 = 1006,
            IRRInetMDO12_DI4 = 1007,
            IRRInetMDO24_DI8 = 1008,
            // Vitruvio
            DO1 = 4001,
            DO1_DI1 = 2001,
            DO2_DI2 = 2002,
            DO4_DI4 = 2003,
            DO1_DI7 = 2004,
            Ii_8 = 2005,
            DI250_1 = 3001,
            DI250_2 = 3002,
            DO250_1 = 3003,
            DO250_2 = 3004,
            AI250_1 = 3005,
            AI250_2 = 3006,
            AO250_1 = 3007,
            AO250_2 = 3008,
            DI4_DO12_DC = 1501,
            DI4_DO12_AC = 1502,
            DI8_DO24_DC = 1503,
            DI8_DO24_AC = 1504,
        };

        #region Properties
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
		
		[DataMember]
		public string CatalogNum 
		{ 
			get { return _CatalogNum; }
			set
			{
				if (object.Equals(value, _CatalogNum)) return;
				_CatalogNum = value;
				this.NotifyPropertyChanged(m => m.CatalogNum);
			}
		}
		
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
		public int DI 
		{ 
			get { return _DI; }
			set
			{
				if (object.Equals(value, _DI)) return;
				_DI = value;
				this.NotifyPropertyChanged(m => m.DI);
			}
		}
		
		[DataMember]
		public int DO 
		{ 
			get { return _DO; }
			set
			{
				if (object.Equals(value, _DO)) return;
				_DO = value;
				this.NotifyPropertyChanged(m => m.DO);
			}
		}
		
		[DataMember]
		public int AI 
		{ 
			get { return _AI; }
			set
			{
				if (object.Equals(value, _AI)) return;
				_AI = value;
				this.NotifyPropertyChanged(m => m.AI);
			}
		}
		
		[DataMember]
		public int AO 
		{ 
			get { return _AO; }
			set
			{
				if (object.Equals(value, _AO)) return;
				_AO = value;
				this.NotifyPropertyChanged(m => m.AO);
			}
		}
		
		[DataMember]
		public byte[] Image 
		{ 
			get { return _Image; }
			set
			{
				// For the byte array, object.Equals compares references, so assigning a different
				// array with identical contents still stores it and raises a notification.
				if (object.Equals(value, _Image)) return;
				_Image = value;
				this.NotifyPropertyChanged(m => m.Image);
			}
		}
		
		[DataMember]
		public int SlotType 
		{ 
			get { return _SlotType; }
			set
			{
				if (object.Equals(value, _SlotType)) return;
				_SlotType = value;
				this.NotifyPropertyChanged(m => m.SlotType);
			}
		}
		
		[DataMember]
		public int MinVoltage 
		{ 
			get { return _MinVoltage; }
			set
			{
				if (object.Equals(value, _MinVoltage)) return;
				_MinVoltage = value;
				this.NotifyPropertyChanged(m => m.MinVoltage);
			}
		}
		
		[DataMember]
		public int MaxVoltage 
		{ 
			get { return _MaxVoltage; }
			set
			{
				if (object.Equals(value, _MaxVoltage)) return;
				_MaxVoltage = value;
				this.NotifyPropertyChanged(m => m.MaxVoltage);
			}
		}
		
		[DataMember]
		public bool LimitConcurentOutputs 
		{ 
			get { return _LimitConcurentOutputs; }
			set
			{
				if (object.Equals(value, _LimitConcurentOutputs)) return;
				_LimitConcurentOutputs = value;
				this.NotifyPropertyChanged(m => m.LimitConcurentOutputs);
			}
		}
		
		[DataMember]
		public int? Base_DI 
		{ 
			get { return _Base_DI; }
			set
			{
				if (object.Equals(value, _Base_DI)) return;
				_Base_DI = value;
				this.NotifyPropertyChanged(m => m.Base_DI);
			}
		}
		
		[DataMember]
		public int? Base_DO 
		{ 
			get { return _Base_DO; }
			set
			{
				if (object.Equals(value, _Base_DO)) return;
				_Base_DO = value;
				this.NotifyPropertyChanged(m => m.Base_DO);
			}
		}
		
		[DataMember]
		public int? Base_AI 
		{ 
			get { return _Base_AI; }
			set
			{
				if (object.Equals(value, _Base_AI)) return;
				_Base_AI = value;
				this.NotifyPropertyChanged(m => m.Base_AI);
			}
		}
		
		[DataMember]
		public int? Base_AO 
		{ 
			get { return _Base_AO; }
			set
			{
				if (object.Equals(value, _Base_AO)) return;
				_Base_AO = value;
				this.NotifyPropertyChanged(m => m.Base_AO);
			}
		}

		#endregion

        #region EntityIdentity

        [JsonProperty, DataMember]
		Guid EntityIdentifier { get; set; }
		/// <summary>
		/// This uses the same rule as IOModuleLocal: a non-default EntityIdentifier decides
		/// equality alone, and otherwise the inherited Equals is used.
		/// </summary>
		bool IEquatable<IOModuleType>.Equals(IOModuleType other)
		{
		    if (EntityIdentifier != default(Guid))
		        return EntityIdentifier == other.EntityIdentifier;
		    return Equals(other);
		}
		#endregion
	}
}
