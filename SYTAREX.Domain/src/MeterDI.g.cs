#region

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Common;
using static SYTAREX.Common.Utilities;
using System.Diagnostics.CodeAnalysis;
using SYTAREX.Resources;

#endregion

namespace SYTAREX.Domain
{
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContractAttribute(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class MeterDI : ModelBase<MeterDI>, IEquatable<MeterDI>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement
    {
        private IOSample _ioSample;
        private string _Name;
        private string _Description;
        private int _Id;
        private int _InternalNumber;
        private int _AccessId;
        private byte? _PhysicalConnectionType;
        private double _Accumulator;
        private double _AccYear;
        private double _AccMonth;
        private double _AccWeek;
        private double _AccYesterday;
        private double _AccDay;
        private double? _MinYearAlarmLevel;
        private double? _MaxYearAlarmLevel;
        private double? _MinMonthAlarmLevel;
        private double? _MaxMonthAlarmLevel;
        private double? _MinWeekAlarmLevel;
        private double? _MaxWeekAlarmLevel;
        private double? _MinDayAlarmLevel;
        private double? _MaxDayAlarmLevel;
        private bool _MaxYearAlarmLevelReported;
        private bool _MaxMonthAlarmLevelReported;
        private bool _MaxWeekAlarmLevelReported;
        private bool _MaxDayAlarmLevelReported;
        private bool _MinYearAlarmLevelReported;
        private bool _MinMonthAlarmLevelReported;
        private bool _MinWeekAlarmLevelReported;
        private bool _MinDayAlarmLevelReported;
        private double _Flow;
        private int _FieldUnitId;
        private int _MeterInternalNumber;
        private int? _FlowUnit;
        private int? _PulseUnit;
        private int? _StatusBits;
        private DateTime? _LastUpdate;
        private DateTime? _LastSample;
        private bool _VirtualMember;
        private byte _OwnerType;
        private int _OwnerID;
        private int _CurrIrrigationProgram;
        private int _ProgramStatus;
        private int _OwnerStatus;
        private int _ExtraData;
        private int _PendingRequest;
        private int _HWStatus;
        private int _VolumeUnit;
        private byte _VolumeDecimalPlaces;
        private int _TimeStamp;
        private int _IOModuleId;
        private int _IOModuleChannel;
        private MeterDataLogger dataLogger;
        private double? _latitude;
        private double? _longitude;
        private double? _zoom;
        private bool _IncludeInSum;
        private bool _analogInput;
        private double _FlowCutOff;
        private int _AIInternalNumber;
        private int? _ReportTable;
        private int? _ReportTableRow;



        [JsonProperty]
        [DataMemberAttribute]
        private Guid _entityIdentity;

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        [NotMapped]
        public static int StatusAlarmBits
        {
            get
            {
                return (int)(StatusBit.CommFail | StatusBit.HWDefective | StatusBit.MeterCommFail | StatusBit.HighFlow |
                       StatusBit.LowFlow | StatusBit.Uncontrol | StatusBit.Unopen);
            }
        }
        private static int statusHardwareFailure = 0;
        [NotMapped]
        public static int StatusHardwareFailure
        {
            get
            {
                if (statusHardwareFailure == 0)
                {
                    statusHardwareFailure = (int)(StatusBit.RTUFailure | StatusBit.HWDefective | StatusBit.MeterHWFail);
                }
                return statusHardwareFailure;
            }
        }

        public MeterDI()
        {
            ExcludedProperties = new List<string>();
            ExcludedProperties.Add("IOSample");

            _ioSample = new IOSample();
        }

        [DataMemberAttribute]
        public IOSample IOSample
        {
            get { return _ioSample; }
            set
            {
                if (Equals(value, _ioSample))
                {
                    return;
                }

                _ioSample = value;
                NotifyPropertyChanged("IOSample");

                if (_ioSample != null)
                {
                    _ioSample.SetComplexOwner(this, "IOSample");
                }
            }
        }

        public int GetId()
        {
            return Id;
        }

        [DataMemberAttribute]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (Equals(value, _Name))
                {
                    return;
                }
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [DataMemberAttribute]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (Equals(value, _Description))
                {
                    return;
                }
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [DataMemberAttribute]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                if (Equals(value, _Id))
                {
                    return;
                }
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }

        [DataMemberAttribute]
        public int InternalNumber
        {
            get
            {
                return _InternalNumber;
            }
            set
            {
                if (Equals(value, _InternalNumber))
                {
                    return;
                }
                _InternalNumber = value;
                NotifyPropertyChanged("InternalNumber");
            }
        }

        [DataMemberAttribute]
        public int AccessId
        {
            get
            {
                return _AccessId;
            }
            set
            {
                if (Equals(value, _AccessId))
                {
                    return;
                }
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }

        [DataMemberAttribute]
        public byte? PhysicalConnectionType
        {
            get
            {
                return _PhysicalConnectionType;
            }
            set
            {
                if (Equals(value, _PhysicalConnectionType))
                {
                    return;
                }
                _PhysicalConnectionType = value;
                NotifyPropertyChanged("PhysicalConnectionType");
            }
        }

        [DataMemberAttribute]
        public double Accumulator
        {
            get
            {
                return _Accumulator;
            }
            set
            {
                if (Equals(value, _Accumulator))
                {
                    return;
                }
                _Accumulator = value;
                NotifyPropertyChanged("Accumulator");
            }
        }

        [DataMemberAttribute]
        public double AccYear
        {
            get
            {
                return _AccYear;
            }
            set
            {
                if (Equals(value, _AccYear))
                {
                    return;
                }
                _AccYear = value;
                NotifyPropertyChanged("AccYear");
            }
        }

        [DataMemberAttribute]
        public double AccMonth
        {
            get
            {
                return _AccMonth;
            }
            set
            {
                if (Equals(value, _AccMonth))
                {
                    return;
                }
                _AccMonth = value;
                NotifyPropertyChanged("AccMonth");
            }
        }

        [DataMemberAttribute]
        public double AccWeek
        {
            get
            {
                return _AccWeek;
            }
            set
            {
                if (Equals(value, _AccWeek))
                {
                    return;
                }
                _AccWeek = value;
                NotifyPropertyChanged("AccWeek");
            }
        }

        [DataMemberAttribute]
        public double AccYesterday
        {
            get
            {
                return _AccYesterday;
            }
            set
            {
                if (Equals(value, _AccYesterday))
                {
                    return;
                }
                _AccYesterday = value;
                NotifyPropertyChanged("AccYesterday");
            }
        }

        [DataMemberAttribute]
        public double AccDay
        {
            get
            {
                return _AccDay;
            }
            set
            {
                if (Equals(value, _AccDay))
                {
                    return;
                }
                _AccDay = value;
                NotifyPropertyChanged("AccDay");
            }
        }

        [DataMemberAttribute]
        public double? MinYearAlarmLevel
        {
            get
            {
                return _MinYearAlarmLevel;
            }
            set
            {
                if (Equals(value, _MinYearAlarmLevel))
                {
                    return;
                }
                _MinYearAlarmLevel = value;
                NotifyPropertyChanged("MinYearAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MaxYearAlarmLevel
        {
            get
            {
                return _MaxYearAlarmLevel;
            }
            set
            {
                if (Equals(value, _MaxYearAlarmLevel))
                {
                    return;
                }
                _MaxYearAlarmLevel = value;
                NotifyPropertyChanged("MaxYearAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MinMonthAlarmLevel
        {
            get
            {
                return _MinMonthAlarmLevel;
            }
            set
            {
                if (Equals(value, _MinMonthAlarmLevel))
                {
                    return;
                }
                _MinMonthAlarmLevel = value;
                NotifyPropertyChanged("MinMonthAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MaxMonthAlarmLevel
        {
            get
            {
                return _MaxMonthAlarmLevel;
            }
            set
            {
                if (Equals(value, _MaxMonthAlarmLevel))
                {
                    return;
                }
                _MaxMonthAlarmLevel = value;
                NotifyPropertyChanged("MaxMonthAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MinWeekAlarmLevel
        {
            get
            {
                return _MinWeekAlarmLevel;
            }
            set
            {
                if (Equals(value, _MinWeekAlarmLevel))
                {
                    return;
                }
                _MinWeekAlarmLevel = value;
                NotifyPropertyChanged("MinWeekAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MaxWeekAlarmLevel
        {
            get
            {
                return _MaxWeekAlarmLevel;
            }
            set
            {
                if (Equals(value, _MaxWeekAlarmLevel))
                {
                    return;
                }
                _MaxWeekAlarmLevel = value;
                NotifyPropertyChanged("MaxWeekAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MinDayAlarmLevel
        {
            get
            {
                return _MinDayAlarmLevel;
            }
            set
            {
                if (Equals(value, _MinDayAlarmLevel))
                {
                    return;
                }
                _MinDayAlarmLevel = value;
                NotifyPropertyChanged("MinDayAlarmLevel");
            }
        }

        [DataMemberAttribute]
        public double? MaxDayAlarmLevel
        {
            get
            {
                return _MaxDayAlarmLevel;
            }
            set
            {
                if (Equals(value, _MaxDayAlarmLevel))
                {
                    return;
                }
                _MaxDayAlarmLevel = value;
                NotifyPropertyChanged("MaxDayAlarmLevel");
            }
        }
        
        [DataMemberAttribute]
        public bool MaxYearAlarmLevelReported
        {
            get
            {
                return _MaxYearAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MaxYearAlarmLevelReported))
                {
                    return;
                }
                _MaxYearAlarmLevelReported = value;
                NotifyPropertyChanged("MaxYearAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MaxMonthAlarmLevelReported
        {
            get
            {
                return _MaxMonthAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MaxMonthAlarmLevelReported))
                {
                    return;
                }
                _MaxMonthAlarmLevelReported = value;
                NotifyPropertyChanged("MaxMonthAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MaxWeekAlarmLevelReported
        {
            get
            {
                return _MaxWeekAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MaxWeekAlarmLevelReported))
                {
                    return;
                }
                _MaxWeekAlarmLevelReported = value;
                NotifyPropertyChanged("MaxWeekAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MaxDayAlarmLevelReported
        {
            get
            {
                return _MaxDayAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MaxDayAlarmLevelReported))
                {
                    return;
                }
                _MaxDayAlarmLevelReported = value;
                NotifyPropertyChanged("MaxDayAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MinYearAlarmLevelReported
        {
            get
            {
                return _MinYearAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MinYearAlarmLevelReported))
                {
                    return;
                }
                _MinYearAlarmLevelReported = value;
                NotifyPropertyChanged("MinYearAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MinMonthAlarmLevelReported
        {
            get
            {
                return _MinMonthAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MinMonthAlarmLevelReported))
                {
                    return;
                }
                _MinMonthAlarmLevelReported = value;
                NotifyPropertyChanged("MinMonthAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MinWeekAlarmLevelReported
        {
            get
            {
                return _MinWeekAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MinWeekAlarmLevelReported))
                {
                    return;
                }
                _MinWeekAlarmLevelReported = value;
                NotifyPropertyChanged("MinWeekAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public bool MinDayAlarmLevelReported
        {
            get
            {
                return _MinDayAlarmLevelReported;
            }
            set
            {
                if (Equals(value, _MinDayAlarmLevelReported))
                {
                    return;
                }
                _MinDayAlarmLevelReported = value;
                NotifyPropertyChanged("MinDayAlarmLevelReported");
            }
        }

        [DataMemberAttribute]
        public double Flow
        {
            get
            {
                return _Flow;
            }
            set
            {
                if (Equals(value, _Flow))
                {
                    return;
                }
                _Flow = value;
                NotifyPropertyChanged("Flow");
            }
        }

        [DataMemberAttribute]
        public int FieldUnitId
        {
            get
            {
                return _FieldUnitId;
            }
            set
            {
                if (Equals(value, _FieldUnitId))
                {
                    return;
                }
                _FieldUnitId = value;
                NotifyPropertyChanged("FieldUnitId");
            }
        }

        [DataMemberAttribute]
        public int MeterInternalNumber
        {
            get
            {
                return _MeterInternalNumber;
            }
            set
            {
                if (Equals(value, _MeterInternalNumber))
                {
                    return;
                }
                _MeterInternalNumber = value;
                NotifyPropertyChanged("MeterInternalNumber");
            }
        }

        [DataMemberAttribute]
        public int? FlowUnit
        {
            get
            {
                return _FlowUnit;
            }
            set
            {
                if (Equals(value, _FlowUnit))
                {
                    return;
                }
                _FlowUnit = value;
                NotifyPropertyChanged("FlowUnit");
            }
        }

        [DataMemberAttribute]
        public int? PulseUnit
        {
            get
            {
                return _PulseUnit;
            }
            set
            {
                if (Equals(value, _PulseUnit))
                {
                    return;
                }
                _PulseUnit = value;
                NotifyPropertyChanged("PulseUnit");
            }
        }

        [DataMemberAttribute]
        public int? StatusBits
        {
            get
            {
                return _StatusBits;
            }
            set
            {
                if (Equals(value, _StatusBits))
                {
                    return;
                }
                _StatusBits = value;
                NotifyPropertyChanged("StatusBits");
            }
        }

        [DataMemberAttribute]
        public DateTime? LastUpdate
        {
            get
            {
                return _LastUpdate;
            }
            set
            {
                if (Equals(value, _LastUpdate))
                {
                    return;
                }
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }

        [DataMemberAttribute]
        public DateTime? LastSample
        {
            get
            {
                return _LastSample;
            }
            set
            {
                if (Equals(value, _LastSample))
                {
                    return;
                }
                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }

        [DataMemberAttribute]
        public bool VirtualMember
        {
            get
            {
                return _VirtualMember;
            }
            set
            {
                if (Equals(value, _VirtualMember))
                {
                    return;
                }
                _VirtualMember = value;
                NotifyPropertyChanged("VirtualMember");
            }
        }

        [DataMemberAttribute]
        public byte OwnerType
        {
            get
            {
                return _OwnerType;
            }
            set
            {
                if (Equals(value, _OwnerType))
                {
                    return;
                }
                _OwnerType = value;
                NotifyPropertyChanged("OwnerType");
            }
        }

        [DataMemberAttribute]
        public int OwnerID
        {
            get
            {
                return _OwnerID;
            }
            set
            {
                if (Equals(value, _OwnerID))
                {
                    return;
                }
                _OwnerID = value;
                NotifyPropertyChanged("OwnerID");
            }
        }

        [DataMemberAttribute]
        public int CurrIrrigationProgram
        {
            get
            {
                return _CurrIrrigationProgram;
            }
            set
            {
                if (Equals(value, _CurrIrrigationProgram))
                {
                    return;
                }
                _CurrIrrigationProgram = value;
                NotifyPropertyChanged("CurrIrrigationProgram");
            }
        }

        [DataMemberAttribute]
        public int ProgramStatus
        {
            get
            {
                return _ProgramStatus;
            }
            set
            {
                if (Equals(value, _ProgramStatus))
                {
                    return;
                }
                _ProgramStatus = value;
                NotifyPropertyChanged("ProgramStatus");
            }
        }

        [DataMemberAttribute]
        public int OwnerStatus
        {
            get
            {
                return _OwnerStatus;
            }
            set
            {
                if (Equals(value, _OwnerStatus))
                {
                    return;
                }
                _OwnerStatus = value;
                NotifyPropertyChanged("OwnerStatus");
            }
        }

        [DataMemberAttribute]
        public int ExtraData
        {
            get
            {
                return _ExtraData;
            }
            set
            {
                if (Equals(value, _ExtraData))
                {
                    return;
                }
                _ExtraData = value;
                NotifyPropertyChanged("ExtraData");
            }
        }

        [DataMemberAttribute]
        public int PendingRequest
        {
            get
            {
                return _PendingRequest;
            }
            set
            {
                if (Equals(value, _PendingRequest))
                {
                    return;
                }
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }

        [DataMemberAttribute]
        public int HWStatus
        {
            get
            {
                return _HWStatus;
            }
            set
            {
                if (Equals(value, _HWStatus))
                {
                    return;
                }
                _HWStatus = value;
                NotifyPropertyChanged("HWStatus");
            }
        }

        [DataMemberAttribute]
        public int VolumeUnit
        {
            get
            {
                return _VolumeUnit;
            }
            set
            {
                if (Equals(value, _VolumeUnit))
                {
                    return;
                }
                _VolumeUnit = value;
                NotifyPropertyChanged("VolumeUnit");
            }
        }

        [DataMemberAttribute]
        public byte VolumeDecimalPlaces
        {
            get
            {
                return _VolumeDecimalPlaces;
            }
            set
            {
                if (Equals(value, _VolumeDecimalPlaces))
                {
                    return;
                }
                _VolumeDecimalPlaces = value;
                NotifyPropertyChanged("VolumeDecimalPlaces");
            }
        }

        [DataMemberAttribute]
        public int TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                if (Equals(value, _TimeStamp))
                {
                    return;
                }
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }

        [DataMemberAttribute]
        public int IOModuleId
        {
            get
            {
                return _IOModuleId;
            }
            set
            {
                if (Equals(value, _IOModuleId))
                {
                    return;
                }
                _IOModuleId = value;
                NotifyPropertyChanged("IOModuleId");
            }
        }

        [DataMemberAttribute]
        public int IOModuleChannel
        {
            get
            {
                return _IOModuleChannel;
            }
            set
            {
                if (Equals(value, _IOModuleChannel))
                {
                    return;
                }
                _IOModuleChannel = value;
                NotifyPropertyChanged("IOModuleChannel");
            }
        }

        [DataMemberAttribute]
        public MeterDataLogger DataLogger
        {
            get { return dataLogger; }
            set
            {
                if (Equals(value, dataLogger))
                {
                    return;
                }

                RegisterReferenceChanged(dataLogger, "DataLogger");

                dataLogger = value;
                DataLoggerChangeTracker = dataLogger != null
                    ? new ChangeTrackingCollection<MeterDataLogger> { dataLogger }
                    : null;

                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("DataLogger");

                if (dataLogger != null)
                {
                    dataLogger.SetReferenceOwner(this, "DataLogger");
                }
            }
        }

        private ChangeTrackingCollection<MeterDataLogger> DataLoggerChangeTracker { get; set; }

        [DataMemberAttribute]
        public double? Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                if (Equals(value, _latitude))
                {
                    return;
                }
                _latitude = value;
                NotifyPropertyChanged("Latitude");
            }
        }

        [DataMemberAttribute]
        public double? Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                if (Equals(value, _longitude))
                {
                    return;
                }
                _longitude = value;
                NotifyPropertyChanged("Longitude");
            }
        }

        [DataMemberAttribute]
        public double? Zoom
        {
            get
            {
                return _zoom;
            }
            set
            {
                if (Equals(value, _zoom))
                {
                    return;
                }
                _zoom = value;
                NotifyPropertyChanged("Zoom");
            }
        }

        [DataMemberAttribute]
        public bool IncludeInSum
        {
            get
            {
                return _IncludeInSum;
            }
            set
            {
                if (Equals(value, _IncludeInSum))
                {
                    return;
                }
                _IncludeInSum = value;
                NotifyPropertyChanged("IncludeInSum");
            }
        }

        [DataMemberAttribute]
        public bool AnalogInput
        {
            get
            {
                return _analogInput;
            }
            set
            {
                if (Equals(value, _analogInput))
                {
                    return;
                }
                _analogInput = value;
                NotifyPropertyChanged("AnalogInput");
            }
        }

        [DataMemberAttribute]
        public double FlowCutOff
        {
            get
            {
                return _FlowCutOff;
            }
            set
            {
                if (Equals(value, _FlowCutOff))
                {
                    return;
                }
                _FlowCutOff = value;
                NotifyPropertyChanged("FlowCutOff");
            }
        }

        [DataMemberAttribute]
        public int AIInternalNumber
        {
            get
            {
                return _AIInternalNumber;
            }
            set
            {
                if (Equals(value, _AIInternalNumber))
                {
                    return;
                }
                _AIInternalNumber = value;
                NotifyPropertyChanged("AIInternalNumber");
            }
        }

        [DataMemberAttribute]
        public int? ReportTable
        {
            get { return _ReportTable; }
            set
            {
                if (Equals(value, _ReportTable))
                {
                    return;
                }
                _ReportTable = value;
                NotifyPropertyChanged("ReportTable");
            }
        }

        [DataMemberAttribute]
        public int? ReportTableRow
        {
            get { return _ReportTableRow; }
            set
            {
                if (Equals(value, _ReportTableRow))
                {
                    return;
                }
                _ReportTableRow = value;
                NotifyPropertyChanged("ReportTableRow");
            }
        }

        bool IEquatable<MeterDI>.Equals(MeterDI other)
        {
            if (EntityIdentifier != default(Guid))
            {
                return (EntityIdentifier == other.EntityIdentifier);
            }

            return (this.Equals(other));
        }

        public enum StatusBit : uint
        {
            StableStatus = 1,
            MomentaryStatus = 2,
            CommFail = 4,
            HWDefective = 8,
            RTUFailure = 16,

            MeterCommFail = 0x40000000,
            HighFlow = 0x02000000,
            MeterHWFail = 0x01000000,
            LowFlow = 0x00800000,
            Uncontrol = 0x00400000,
            Unopen = 0x00200000
        }
        

        public enum MeterDIEvent
        {
            StatusEvent = 1,
            UpdateNow = 2,
            Sample = UpdateNow
        }

        public static StatusType GetStatusType(int status)
        {
            StatusType sType = StatusType.Enabled;

            sType = SetStatusType(status, (int)StatusBit.CommFail, sType, StatusType.CommunicationFailure);
            sType = SetStatusType(status, (int)StatusBit.MeterCommFail, sType, StatusType.CommunicationFailure);
            sType = SetStatusType(status, (int)StatusBit.MeterHWFail, sType, StatusType.HardwareFailure);
            sType = SetStatusType(status, (int)StatusBit.HWDefective, sType, StatusType.HardwareFailure);
            sType = SetStatusType(status, (int)StatusBit.Uncontrol, sType, StatusType.Alarm);
            sType = SetStatusType(status, (int)StatusBit.Unopen, sType, StatusType.Alarm);
            sType = SetStatusType(status, (int)StatusBit.StableStatus, sType, StatusType.Disabled);

            return sType;
        }
    }
}
