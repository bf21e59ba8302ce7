/*
 * Holds the stored and serialized state of a fertilizer pump and turns its packed Status integer
 * into display data. Each public property keeps a private backing field and calls
 * NotifyPropertyChanged only when the new value differs from the stored one. The Status bits,
 * defined by FertPumpStatuses, are decoded on every read in three places: by FertPumpStatus into
 * open, closed and in-use flags with a tooltip, by FertPumpAlarm into alarm and
 * communication-failure flags with their tooltips, and by the static GetStatusType for any raw
 * status value. Both the DataContract and the Newtonsoft attributes keep object references, so
 * shared or cyclic references survive serialization. Equality through IEquatable goes by the
 * private EntityIdentifier Guid when it is set.
 */
using SYTAREX.Common;
using static SYTAREX.Common.Utilities;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable, JsonObject(IsReference = true)]
    public partial class FertPump : ModelBase<FertPump>, IEntityLookupDataProvider, IEquatable<FertPump>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        /// <summary>
        /// Codes for a request waiting on the pump. The single member is numbered from 1, so 0 is
        /// not a member of this enum.
        /// </summary>
        public enum FertPumpPendingRequest
        {
            ClearFertPumpAlarm = 1,
        }

        /// <summary>
        /// Single-bit flags packed into Status. Each member is a distinct power of two, so several
        /// can be set at once and each is tested with a bitwise AND. NoAlarm is 0 and so cannot be
        /// detected with a mask. No member uses 2048 or 4096.
        /// </summary>
        public enum FertPumpStatuses
        {
            NoAlarm = 0,
            InUse = 1,
            NotifyOpenDone = 2,
            NotidyCloseDone = 4,
            UnopenPump = 8,
            MeterCommFail = 16,
            OutputCommFail = 32,
            MeterHWDefective = 64,
            OutputHWDefective = 128,
            UncontrolPump = 256,
            ACOverCurrent = 512,
            ACFailed = 1024,
            ValveManualOpen = 8192,
            ValveProgramOpen = 16384
        }

        /// <summary>
        /// Mask of the alarm-type bits: 8+16+32+64+128+256+512+1024 = 2040. It also covers the
        /// communication and AC bits, so it is wider than the InAlarm mask in FertPumpAlarm. It
        /// leaves out InUse, both notify bits and both valve bits.
        /// </summary>
        public static int StatusAlarmBits => (int)(FertPumpStatuses.UnopenPump | FertPumpStatuses.MeterCommFail | FertPumpStatuses.OutputCommFail | FertPumpStatuses.MeterHWDefective | FertPumpStatuses.OutputHWDefective | FertPumpStatuses.ACOverCurrent | FertPumpStatuses.ACFailed | FertPumpStatuses.UncontrolPump);

        /// <summary>
        /// NotMapped keeps this computed value out of the Entity Framework mapping. It is rebuilt
        /// from Status on every read and holds no state of its own.
        /// </summary>
        [NotMapped]
        public FertPumpStatusData FertPumpStatus
        {
            get
            {
                var retStatus = new FertPumpStatusData();
                // Status is read once into a local so that all three tests use the same value.
                var status = Status;

                string s = string.Empty;

                // Each flag is a single-bit test, so any combination can occur. Example: Status 5
                // (4 + 1) gives Open false, Close true and InUse true.
                retStatus.Open = (status & (int)FertPumpStatuses.NotifyOpenDone) > 0;
                retStatus.Close = (status & (int)FertPumpStatuses.NotidyCloseDone) > 0;
                retStatus.InUse = ((status & (int)FertPumpStatuses.InUse) > 0);

                if (retStatus.Open)
                {
                    s += IccDictionary.FertPump_PumpOpenned;
                }
                if (retStatus.Close)
                {
                    // A newline is added only when earlier text exists, so the tooltip never
                    // starts with a blank line. With Status 5 it holds the closed text, a newline,
                    // then the in-use text, always in the order open, closed, in use.
                    s += !string.IsNullOrWhiteSpace(s) ? "\n" : string.Empty;
                    s += IccDictionary.FertPump_PumpClosed;
                }
                if (retStatus.InUse)
                {
                    s += !string.IsNullOrWhiteSpace(s) ? "\n" : string.Empty;
                    s += IccDictionary.FertPump_PumpInUse;
                }


                // Stays empty when none of the three bits is set.
                retStatus.ToolTip = s;
                return retStatus;

            }
        }

        /// <summary>
        /// Static, so a raw status can be classified without an entity. The result starts at
        /// Normal, and the running value passes through Utilities.SetStatusType once for each
        /// checked bit. How a later severity combines with an earlier one is decided there, so the
        /// order of these calls matters. ACOverCurrent, the notify bits and the valve bits are not
        /// passed in.
        /// </summary>
        public static StatusType GetStatusType(int status)
        {
            var statusType = StatusType.Normal;
            statusType = SetStatusType(status, (int)FertPumpStatuses.ACFailed, statusType, StatusType.Warning);
            statusType = SetStatusType(status, (int)FertPumpStatuses.UnopenPump, statusType, StatusType.Notify);
            statusType = SetStatusType(status, (int)FertPumpStatuses.MeterCommFail, statusType, StatusType.Failed);
            statusType = SetStatusType(status, (int)FertPumpStatuses.OutputCommFail, statusType, StatusType.Failed);
            statusType = SetStatusType(status, (int)FertPumpStatuses.MeterHWDefective, statusType, StatusType.Warning);
            statusType = SetStatusType(status, (int)FertPumpStatuses.OutputHWDefective, statusType, StatusType.Warning);
            statusType = SetStatusType(status, (int)FertPumpStatuses.UncontrolPump, statusType, StatusType.Notify);
            statusType = SetStatusType(status, (int)FertPumpStatuses.ACFailed, statusType, StatusType.Warning);
            // InUse is applied last. Whether Indication overrides an alarm severity set above is
            // decided by Utilities.SetStatusType, so check that before reordering
            // this step.
            statusType = SetStatusType(status, (int)FertPumpStatuses.InUse, statusType, StatusType.Indication);

            return statusType;
        }

        /// <summary>
        /// Built fresh from Status on each read, like FertPumpStatus, and likewise kept out of the
        /// Entity Framework mapping.
        /// </summary>
        [NotMapped]
        public FertPumpAlarmData FertPumpAlarm
        {
            get
            {
                var retAlarm = new FertPumpAlarmData();
                var status = Status;

                string s = string.Empty;
                string sd = string.Empty;

                // Mask 256+8+64+128 = 456: an uncontrolled pump, an unopened pump or either
                // hardware defect counts as an alarm. Neither AC bit sets InAlarm or CommFail.
                retAlarm.InAlarm = (status & ((int)FertPumpStatuses.UncontrolPump |
                                              (int)FertPumpStatuses.UnopenPump |
                                              (int)FertPumpStatuses.MeterHWDefective |
                                              (int)FertPumpStatuses.OutputHWDefective)) > 0;

                // Mask 16+32 = 48. Example: Status 272 (256 + 16) sets both InAlarm and CommFail.
                // InAlarmToolTip then holds the uncontrolled text and CommFailToolTip the meter
                // communication text.
                retAlarm.CommFail = (status &
                                  ((int)FertPumpStatuses.MeterCommFail |
                                   (int)FertPumpStatuses.OutputCommFail)) > 0;

                // Alarm texts build s and communication texts build sd, so each tooltip lists only
                // its own group. Texts are joined by newlines in the fixed order of these checks.
                if ((status & (int)FertPumpStatuses.UncontrolPump) > 0)
                {
                    s += IccDictionary.FertPump_UncontrolPump;
                }
                if ((status & (int)FertPumpStatuses.UnopenPump) > 0)
                {
                    s += !string.IsNullOrWhiteSpace(s) ? "\n" : string.Empty;
                    s += IccDictionary.FertPump_UnOpenPump;
                }
                if ((status & (int)FertPumpStatuses.MeterHWDefective) > 0)
                {
                    s += !string.IsNullOrWhiteSpace(s) ? "\n" : string.Empty;
                    s += IccDictionary.FertPump_MeterHWFail;
                }
                if ((status & (int)FertPumpStatuses.OutputHWDefective) > 0)
                {
                    s += !string.IsNullOrWhiteSpace(s) ? "\n" : string.Empty;
                    s += IccDictionary.FertPump_PumpHWFail;
                }

                if ((status & (int)FertPumpStatuses.MeterCommFail) > 0)
                {
                    sd += IccDictionary.FertPump_MeterCommFail;
                }
                if ((status & (int)FertPumpStatuses.OutputCommFail) > 0)
                {
                    sd += !string.IsNullOrWhiteSpace(sd) ? "\n" : string.Empty;
                    sd += IccDictionary.FertPump_PumpCommFail;
                }

                // Each tooltip is empty when none of the bits in its group is set.
                retAlarm.InAlarmToolTip = s;
                retAlarm.CommFailToolTip = sd;
                return retAlarm;

            }
        }

        /// <summary>
        /// NotMapped keeps it out of the database, and without DataMember the data-contract
        /// serializer does not write it. It therefore does not survive a round trip through either.
        /// </summary>
        [NotMapped]
        public ILookupDataProvider DataProvider { get; set; }

        /// <summary>
        /// Returns the same value as the Id property; there is no separate storage.
        /// </summary>
        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// Every property below follows the same setter pattern. object.Equals compares the boxed
        /// old and new values, and an unchanged value returns before NotifyPropertyChanged, so
        /// assigning the current value raises no notification.
        /// </summary>
        private int _Id;
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (object.Equals(value, _Id))
                {
                    return;
                }
                _Id = value;
                NotifyPropertyChanged(m => m.Id);
            }
        }

        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // object.Equals compares string contents, so null and an empty string count as
                // different values and switching between them notifies.
                if (object.Equals(value, _Name))
                {
                    return;
                }
                _Name = value;
                NotifyPropertyChanged(m => m.Name);
            }
        }

        private string _Description;
        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (object.Equals(value, _Description))
                {
                    return;
                }
                _Description = value;
                NotifyPropertyChanged(m => m.Description);
            }
        }

        private int _InternalNumber;
        [DataMember]
        public int InternalNumber
        {
            get { return _InternalNumber; }
            set
            {
                if (object.Equals(value, _InternalNumber))
                {
                    return;
                }
                _InternalNumber = value;
                NotifyPropertyChanged(m => m.InternalNumber);
            }
        }

        private int _MeterID;
        [DataMember]
        public int MeterID
        {
            get { return _MeterID; }
            set
            {
                if (object.Equals(value, _MeterID))
                {
                    return;
                }
                _MeterID = value;
                NotifyPropertyChanged(m => m.MeterID);
            }
        }

        private int _OutputID;
        [DataMember]
        public int OutputID
        {
            get { return _OutputID; }
            set
            {
                if (object.Equals(value, _OutputID))
                {
                    return;
                }
                _OutputID = value;
                NotifyPropertyChanged(m => m.OutputID);
            }
        }

        private int _FertFarmID;
        [DataMember]
        public int FertFarmID
        {
            get { return _FertFarmID; }
            set
            {
                if (object.Equals(value, _FertFarmID))
                {
                    return;
                }
                _FertFarmID = value;
                NotifyPropertyChanged(m => m.FertFarmID);
            }
        }

        private bool _IsBurst;
        [DataMember]
        public bool IsBurst
        {
            get { return _IsBurst; }
            set
            {
                if (object.Equals(value, _IsBurst))
                {
                    return;
                }
                _IsBurst = value;
                NotifyPropertyChanged(m => m.IsBurst);
            }
        }

        private bool _CloseWhenFiltering;
        [DataMember]
        public bool CloseWhenFiltering
        {
            get { return _CloseWhenFiltering; }
            set
            {
                if (object.Equals(value, _CloseWhenFiltering))
                {
                    return;
                }
                _CloseWhenFiltering = value;
                NotifyPropertyChanged(m => m.CloseWhenFiltering);
            }
        }

        /// <summary>
        /// Packed FertPumpStatuses bits. FertPumpStatus, FertPumpAlarm and the alarm mask tests all
        /// read this value, so a new status shows on their next read without extra bookkeeping.
        /// </summary>
        private int _Status;
        [DataMember]
        public int Status
        {
            get { return _Status; }
            set
            {
                if (object.Equals(value, _Status))
                {
                    return;
                }
                // Only Status is named in this notification; the two computed properties that
                // derive from it are not named here.
                _Status = value;
                NotifyPropertyChanged(m => m.Status);
            }
        }

        private int _MinimumPulsesPerInterval;
        [DataMember]
        public int MinimumPulsesPerInterval
        {
            get { return _MinimumPulsesPerInterval; }
            set
            {
                if (object.Equals(value, _MinimumPulsesPerInterval))
                {
                    return;
                }
                _MinimumPulsesPerInterval = value;
                NotifyPropertyChanged(m => m.MinimumPulsesPerInterval);
            }
        }

        private int _AnalogOutputId;
        [DataMember]
        public int AnalogOutputId
        {
            get { return _AnalogOutputId; }
            set
            {
                if (object.Equals(value, _AnalogOutputId))
                {
                    return;
                }
                _AnalogOutputId = value;
                NotifyPropertyChanged(m => m.AnalogOutputId);
            }
        }

        private int _MinimumTimePerInterval;
        [DataMember]
        public int MinimumTimePerInterval
        {
            get { return _MinimumTimePerInterval; }
            set
            {
                if (object.Equals(value, _MinimumTimePerInterval))
                {
                    return;
                }
                _MinimumTimePerInterval = value;
                NotifyPropertyChanged(m => m.MinimumTimePerInterval);
            }
        }

        private double _RemainingPrefert;
        [DataMember]
        public double RemainingPrefert
        {
            get { return _RemainingPrefert; }
            set
            {
                // For doubles object.Equals is exact, so even a tiny difference notifies. A NaN
                // replacing a NaN counts as equal and does not notify.
                if (object.Equals(value, _RemainingPrefert))
                {
                    return;
                }
                _RemainingPrefert = value;
                NotifyPropertyChanged(m => m.RemainingPrefert);
            }
        }

        private double _RemainingFert;
        [DataMember]
        public double RemainingFert
        {
            get { return _RemainingFert; }
            set
            {
                if (object.Equals(value, _RemainingFert))
                {
                    return;
                }
                _RemainingFert = value;
                NotifyPropertyChanged(m => m.RemainingFert);
            }
        }

        private double _FertFlow;
        [DataMember]
        public double FertFlow
        {
            get { return _FertFlow; }
            set
            {
                if (object.Equals(value, _FertFlow))
                {
                    return;
                }
                _FertFlow = value;
                NotifyPropertyChanged(m => m.FertFlow);
            }
        }

        private int _AccessId;
        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (object.Equals(value, _AccessId))
                {
                    return;
                }
                _AccessId = value;
                NotifyPropertyChanged(m => m.AccessId);
            }
        }

        private int _LeakControl;
        [DataMember]
        public int LeakControl
        {
            get { return _LeakControl; }
            set
            {
                if (object.Equals(value, _LeakControl))
                {
                    return;
                }
                _LeakControl = value;
                NotifyPropertyChanged(m => m.LeakControl);
            }
        }

        private int _UnopenTimeout;
        [DataMember]
        public int UnopenTimeout
        {
            get { return _UnopenTimeout; }
            set
            {
                if (object.Equals(value, _UnopenTimeout))
                {
                    return;
                }
                _UnopenTimeout = value;
                NotifyPropertyChanged(m => m.UnopenTimeout);
            }
        }

        private int _FieldUnitID;
        [DataMember]
        public int FieldUnitID
        {
            get { return _FieldUnitID; }
            set
            {
                if (object.Equals(value, _FieldUnitID))
                {
                    return;
                }
                _FieldUnitID = value;
                NotifyPropertyChanged(m => m.FieldUnitID);
            }
        }

        private int _FertTankID;
        [DataMember]
        public int FertTankID
        {
            get { return _FertTankID; }
            set
            {
                if (object.Equals(value, _FertTankID))
                {
                    return;
                }
                _FertTankID = value;
                NotifyPropertyChanged(m => m.FertTankID);
            }
        }


        /// <summary>
        /// Boxed DateTime equality compares ticks only, so a value that differs just in
        /// DateTimeKind is treated as unchanged. Two nulls are equal as well.
        /// </summary>
        private DateTime? _LastUpdate;
        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (object.Equals(value, _LastUpdate))
                {
                    return;
                }
                _LastUpdate = value;
                NotifyPropertyChanged(m => m.LastUpdate);
            }
        }

        private DateTime? _LastSample;
        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                if (object.Equals(value, _LastSample))
                {
                    return;
                }
                _LastSample = value;
                NotifyPropertyChanged(m => m.LastSample);
            }
        }

        /// <summary>
        /// Held as a byte, so only values 0 to 255 fit.
        /// </summary>
        private byte _MeterType;

        [DataMember]
        public byte MeterType
        {
            get { return _MeterType; }
            set
            {
                if (object.Equals(value, _MeterType))
                {
                    return;
                }
                _MeterType = value;
                NotifyPropertyChanged(m => m.MeterType);
            }
        }

        private int _RemoteScanTime;

        [DataMember]
        public int RemoteScanTime
        {
            get { return _RemoteScanTime; }
            set
            {
                if (object.Equals(value, _RemoteScanTime))
                {
                    return;
                }
                _RemoteScanTime = value;
                NotifyPropertyChanged(m => m.RemoteScanTime);
            }
        }

        /// <summary>
        /// Held as a plain int, so this setter accepts any value without a range check.
        /// </summary>
        private int _PendingRequest;
        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest))
                {
                    return;
                }
                _PendingRequest = value;
                NotifyPropertyChanged(m => m.PendingRequest);
            }
        }

        /// <summary>
        /// Private, but marked for both the data-contract and the Newtonsoft serializers, so it is
        /// written and read with the entity even though no public member exposes it.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid _entityIdentity;

        /// <summary>
        /// The identity used by IEquatable&lt;FertPump&gt;.Equals. It is private but carries the
        /// serialization attributes, so the Guid travels with serialized copies and lets a copy
        /// compare equal to the instance it came from.
        /// </summary>
        [DataMember]
        [JsonProperty]
        private Guid EntityIdentifier { get; set; }

        private int _TimeStamp;
        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp))
                {
                    return;
                }
                _TimeStamp = value;
                NotifyPropertyChanged(m => m.TimeStamp);
            }
        }

        private bool _Fertilize;

        [DataMember]
        public bool Fertilize
        {
            get { return _Fertilize; }
            set
            {
                if (object.Equals(value, _Fertilize))
                {
                    return;
                }
                _Fertilize = value;
                NotifyPropertyChanged(m => m.Fertilize);
            }
        }

        /// <summary>
        /// object.Equals on two nulls is true, so assigning null to an unset coordinate raises no
        /// notification. The same holds for Longitude and Zoom.
        /// </summary>
        private double? _latitude;

        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set
            {
                if (object.Equals(value, _latitude))
                {
                    return;
                }
                _latitude = value;
                NotifyPropertyChanged(m => m.Latitude);
            }
        }

        private double? _longitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set
            {
                if (object.Equals(value, _longitude))
                {
                    return;
                }
                _longitude = value;
                NotifyPropertyChanged(m => m.Longitude);
            }
        }

        private double? _zoom;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set
            {
                if (object.Equals(value, _zoom))
                {
                    return;
                }
                _zoom = value;
                NotifyPropertyChanged(m => m.Zoom);
            }
        }

        private double _MaxFertWaterRatio;
        [DataMember]
        public double MaxFertWaterRatio
        {
            get { return _MaxFertWaterRatio; }
            set
            {
                if (object.Equals(value, _MaxFertWaterRatio))
                {
                    return;
                }
                _MaxFertWaterRatio = value;
                NotifyPropertyChanged(m => m.MaxFertWaterRatio);
            }
        }



        private double _MaxLiterPerDunam;
        [DataMember]
        public double MaxLiterPerDunam
        {
            get { return _MaxLiterPerDunam; }
            set
            {
                if (object.Equals(value, _MaxLiterPerDunam))
                {
                    return;
                }
                _MaxLiterPerDunam = value;
                NotifyPropertyChanged(m => m.MaxLiterPerDunam);
            }
        }

        /// <summary>
        /// Sequential codes starting at 1, unlike the bit flags in FertPumpStatuses. Each value
        /// names a single case, and values are not meant to be OR-ed together.
        /// </summary>
        public enum FertPumpCommand
        {
            ClearAlarm = 1
        }

        /// <summary>
        /// Numbered codes 1 to 3. Their names match the MeterID, OutputID and FertFarmID links held
        /// by this entity.
        /// </summary>
        public enum FertPumpReject
        {
            Meter = 1,
            Output = 2,
            FertFarm = 3,

        }

        /// <summary>
        /// Numbered codes 1 to 4. StillUnControl has its own value, separate from UnControlled.
        /// </summary>
        public enum FertPumpEvent
        {
            Status = 1,
            UnControlled = 2,
            UnOpen = 3,
            StillUnControl = 4,
        }

        private int _PauseStatus;
        [DataMember]
        public int PauseStatus
        {
            get { return _PauseStatus; }
            set
            {
                if (object.Equals(value, _PauseStatus))
                {
                    return;
                }
                _PauseStatus = value;
                NotifyPropertyChanged(m => m.PauseStatus);
            }
        }

        /// <summary>
        /// Nullable, so null is a valid stored state. Replacing null with null raises no
        /// notification.
        /// </summary>
        private DateTime? _ResumeTime;
        [DataMember]
        public DateTime? ResumeTime
        {
            get { return _ResumeTime; }
            set
            {
                if (object.Equals(value, _ResumeTime))
                {
                    return;
                }
                _ResumeTime = value;
                NotifyPropertyChanged(m => m.ResumeTime);
            }
        }



        /// <summary>
        /// An explicit interface implementation, so it runs only through an
        /// IEquatable&lt;FertPump&gt; reference, such as EqualityComparer&lt;FertPump&gt;.Default
        /// used by generic collections. A direct call to Equals on a FertPump resolves to
        /// Equals(object). When this entity's EntityIdentifier is set, the Guids alone decide, so
        /// two copies with the same Guid are equal even if other fields differ. With an empty Guid
        /// it falls back to Equals(object).
        /// </summary>
        bool IEquatable<FertPump>.Equals(FertPump other)
        {
            return EntityIdentifier != default(Guid) ? EntityIdentifier == other.EntityIdentifier : Equals((object)other);
        }

    }
}
