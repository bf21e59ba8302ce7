/*
 * Holds one role as a change-tracked, serializable entity: an Id and name, an AccessId, one byte
 * access level per definition area, a ClearAlarm flag and a TimeStamp, each setter raising a
 * change notification only when its value changes. The nested enums name numeric levels and areas,
 * but nothing in the class ties a byte field to a particular enum or converts between them.
 * Equality uses the client-side EntityIdentifier when set and object equality otherwise.
 */
namespace SYTAREX.Domain
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using TrackableEntities;
    using TrackableEntities.Client;
    using Newtonsoft.Json;

    /// <summary>
    /// IsReference on both attributes lets a role shared by several objects serialize once and be
    /// referenced afterwards; the contract namespace must match on both ends for data-contract
    /// deserialization.
    /// </summary>
    [JsonObject(IsReference = true), DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models"), Serializable]
    public class Role : ModelBase<Role>, IEquatable<Role>, ITrackable, IValidatedModel, IElement
    {
        /// <summary>
        /// Returns the database Id, not EntityIdentifier, so every client copy of the same stored
        /// role yields the same number.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Values 1 to 9, one per byte property of the same name; declaration order differs from
        /// property order (IrrProgramDefAccess is 8, FertTankDefAccess 9), so match by name or
        /// value, not position. They are sequential, not powers of two, so they cannot be combined
        /// as flags: 1 | 2 gives 3, which is IODefAccess.
        /// </summary>
        public enum Authorities : uint
        {
            FieldUnitDefAccess = 1,
            HWDefAccess = 2,
            IODefAccess = 3,
            MainLineDefAccess = 4,
            FilterDefAccess = 5,
            FertPumpDefAccess = 6,
            FertFarmDefAccess = 7,
            IrrProgramDefAccess = 8,
            FertTankDefAccess = 9
        }

        /// <summary>
        /// Values ascend None 0, ViewOnly 1, Operate 5, ReadWriteRemote 8, EditAll 10, so a numeric
        /// comparison such as level &gt;= AccessType.Operate follows that order.
        /// </summary>
        public enum AccessType : uint
        {
            None = 0,
            ViewOnly = 1,
            Operate = 5,
            // Editing from the remote sites only; the level ValveAccessType keeps between Operate and
            // EditAll.
            ReadWriteRemote = 8,
            EditAll = 10
        };
        /// <summary>
        /// Shares 0, 1, 5 and 10 with AccessType; its 8 is EditNoAccumulation, so casting a stored
        /// 8 to AccessType gives ReadWriteRemote and the reverse gives EditNoAccumulation.
        /// </summary>
        public enum ValveAccessType : uint
        {
            None = 0,
            ViewOnly = 1,
            Operate = 5,
            EditNoAccumulation = 8,
            EditAll = 10
        };
        /// <summary>
        /// Runs past the other two enums: 10 is EditExists here but EditAll in them, and 15 and 20
        /// have no name in AccessType or ValveAccessType, so 15 cast to AccessType is an unnamed
        /// value.
        /// </summary>
        public enum IrrigationProgramAccessType : uint
        {
            None = 0,
            ViewOnly = 1,
            Operate = 5,
            EditExists = 10,
            AddToExistsGroup = 15,
            AddNewGroup = 20
        };

        #region Primitive Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                // An equal assignment returns before notifying, so listeners see no event when
                // nothing changed; every setter below repeats this guard.
                if (Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string _Name;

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
        private string _Description;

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
        private int _AccessId;

        /// <summary>
        /// The byte range 0 to 255 covers every value of the three level enums (largest 20);
        /// conversion needs an explicit cast each way, for example (byte)AccessType.EditAll stores
        /// 10.
        /// </summary>
        [DataMember]
        public byte FieldUnitDefAccess
        {
            get { return _FieldUnitDefAccess; }
            set
            {
                if (Equals(value, _FieldUnitDefAccess)) return;
                _FieldUnitDefAccess = value;
                NotifyPropertyChanged("FieldUnitDefAccess");
            }
        }
        private byte _FieldUnitDefAccess;

        [DataMember]
        public byte HWDefAccess
        {
            get { return _HWDefAccess; }
            set
            {
                if (Equals(value, _HWDefAccess)) return;
                _HWDefAccess = value;
                NotifyPropertyChanged("HWDefAccess");
            }
        }
        private byte _HWDefAccess;

        [DataMember]
        public byte IODefAccess
        {
            get { return _IODefAccess; }
            set
            {
                if (Equals(value, _IODefAccess)) return;
                _IODefAccess = value;
                NotifyPropertyChanged("IODefAccess");
            }
        }
        private byte _IODefAccess;

        [DataMember]
        public byte MainLineDefAccess
        {
            get { return _MainLineDefAccess; }
            set
            {
                if (Equals(value, _MainLineDefAccess)) return;
                _MainLineDefAccess = value;
                NotifyPropertyChanged("MainLineDefAccess");
            }
        }
        private byte _MainLineDefAccess;

        [DataMember]
        public byte FilterDefAccess
        {
            get { return _FilterDefAccess; }
            set
            {
                if (Equals(value, _FilterDefAccess)) return;
                _FilterDefAccess = value;
                NotifyPropertyChanged("FilterDefAccess");
            }
        }
        private byte _FilterDefAccess;

        [DataMember]
        public byte FertPumpDefAccess
        {
            get { return _FertPumpDefAccess; }
            set
            {
                if (Equals(value, _FertPumpDefAccess)) return;
                _FertPumpDefAccess = value;
                NotifyPropertyChanged("FertPumpDefAccess");
            }
        }
        private byte _FertPumpDefAccess;

        [DataMember]
        public byte FertFarmDefAccess
        {
            get { return _FertFarmDefAccess; }
            set
            {
                if (Equals(value, _FertFarmDefAccess)) return;
                _FertFarmDefAccess = value;
                NotifyPropertyChanged("FertFarmDefAccess");
            }
        }
        private byte _FertFarmDefAccess;

        [DataMember]
        public byte FertTankDefAccess
        {
            get { return _FertTankDefAccess; }
            set
            {
                if (Equals(value, _FertTankDefAccess)) return;
                _FertTankDefAccess = value;
                NotifyPropertyChanged("FertTankDefAccess");
            }
        }
        private byte _FertTankDefAccess;

        [DataMember]
        public byte IrrProgramDefAccess
        {
            get { return _IrrProgramDefAccess; }
            set
            {
                if (Equals(value, _IrrProgramDefAccess)) return;
                _IrrProgramDefAccess = value;
                NotifyPropertyChanged("IrrProgramDefAccess");
            }
        }
        private byte _IrrProgramDefAccess;

        /// <summary>
        /// A plain bool apart from the byte levels, so it has no graded values and cannot be
        /// compared against the access enums.
        /// </summary>
        [DataMember]
        public bool ClearAlarm
        {
            get { return _ClearAlarm; }
            set
            {
                if (Equals(value, _ClearAlarm)) return;
                _ClearAlarm = value;
                NotifyPropertyChanged("ClearAlarm");
            }
        }
        private bool _ClearAlarm;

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
        private int _TimeStamp;

        #endregion

        #region Entity Identity

        /// <summary>
        /// Primary key in the client.
        /// </summary>
        /// <remarks>
        /// This is used instead of EF primary key because
        /// on the client side multiple entities of same type with
        /// same primary key can exist.
        /// </remarks>
        [DataMember, JsonProperty]
        private Guid EntityIdentifier { get; set; }

        [DataMember, JsonProperty]
        private Guid _entityIdentity;

        #endregion

        /// <summary>
        /// A set EntityIdentifier decides equality alone, even if Ids differ; with the default Guid
        /// it falls back to Equals(object). On the identifier path other must be non-null, because
        /// its identifier is read directly.
        /// </summary>
        bool IEquatable<Role>.Equals(Role other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return EntityIdentifier == other.EntityIdentifier;
            }
            else
            {
                return this.Equals((object)other);
            }
        }

    }
}
