/*
 * SensorDI is a serializable, change-notifying sensor entity that also holds an IOSample complex
 * value and an optional SensorDataLogger reference. Flags in StatusBit feed two static masks and
 * GetStatusType, which passes a running StatusType through SetStatusType once per checked bit.
 * Scalar properties use a skip-if-equal setter that raises NotifyPropertyChanged. The IOSample and
 * DataLogger setters also register this object as owner of the new value; the DataLogger setter
 * additionally reports the replaced reference and rebuilds a one-item ChangeTrackingCollection.
 */
using static SYTAREX.Common.Utilities;
using SYTAREX.Domain.Database;
using SYTAREX.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Timers;
using TrackableEntities;
using TrackableEntities.Client;

namespace SYTAREX.Domain
{
    /// <summary>
    /// Both serializers preserve object references, so shared IOSample or DataLogger instances are
    /// written once.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Serializable]
    public class SensorDI : ModelBase<SensorDI>, IEquatable<SensorDI>, ITrackable, IValidatedModel, IIOElement, IElement, IGISElement
    {
        /// <summary>
        /// Single-bit flags; MeterHWFail is bit 24 (0x01000000) and MeterCommFail bit 30
        /// (0x40000000), both positive as int.
        /// </summary>
        public enum StatusBit : uint
        {
            StableStatus = 0x00000001,
            MomentaryStatus = 0x00000002,
            CommFail = 0x00000004,
            HWDefective = 0x00000008,
            RTUFailure = 0x00000010,
            MeterCommFail = 0x40000000,
            MeterHWFail = 0x01000000
        }

        /// <summary>
        /// Lazily filled cache; 0 means not computed, and the combined mask is never 0.
        /// </summary>
        private static int statusHardwareFailure;
        [NotMapped]
        public static int StatusHardwareFailure
        {
            get
            {
                if (statusHardwareFailure == 0)
                {
                    // 0x08 | 0x10 | 0x01000000 = 0x01000018; no communication flag is included.
                    statusHardwareFailure = (int)(
                        StatusBit.HWDefective |
                        StatusBit.RTUFailure |
                        StatusBit.MeterHWFail
                        );
                }
                return statusHardwareFailure;
            }
        }

        [NotMapped]
        public static int StatusAlarmBits
        {
            get
            {
                // Rebuilt on each read: 0x04 | 0x08 | 0x40000000 | 0x01000000 = 0x4100000C.
                // RTUFailure is in the hardware mask but not among the alarm bits.
                return (int)(
                    StatusBit.CommFail |
                    StatusBit.HWDefective |
                    StatusBit.MeterCommFail |
                    StatusBit.MeterHWFail
                    );
            }
        }

        /// <summary>
        /// StatusEvent is 1 and UpdateNow 2.
        /// </summary>
        public enum SensorDIEvent
        {
            StatusEvent = 1,
            UpdateNow
        }


        /// <summary>
        /// Starts at Ok and calls SetStatusType once per bit, passing the result so far as the
        /// current value. The candidates are Failure for the two communication bits, Alarm for the
        /// two hardware bits and Information for StableStatus, in that order. No call uses
        /// RTUFailure or MomentaryStatus as its mask.
        /// </summary>
        public static StatusType GetStatusType(int status)
        {
            StatusType st = StatusType.Ok;
            st = SetStatusType(status, (int)StatusBit.CommFail, st, StatusType.Failure);
            st = SetStatusType(status, (int)StatusBit.MeterCommFail, st, StatusType.Failure);
            st = SetStatusType(status, (int)StatusBit.MeterHWFail, st, StatusType.Alarm);
            st = SetStatusType(status, (int)StatusBit.HWDefective, st, StatusType.Alarm);
            st = SetStatusType(status, (int)StatusBit.StableStatus, st, StatusType.Information);
            return st;
        }

        private IOSample _ioSample;
        /// <summary>
        /// Set this to make the ioSample member exported
        /// </summary>
        [DataMember]
        public IOSample IOSample
        {
            get { return _ioSample; }
            set
            {
                // An Equals-equal replacement is ignored and the existing instance is kept,
                // without notification.
                if (Object.Equals(value, _ioSample))
                    return;

                _ioSample = value;
                NotifyPropertyChanged("IOSample");

                // A null IOSample is stored and announced but gets no owner; a non-null one is
                // told, after the notification, that this SensorDI owns it under the name
                // IOSample.
                if (_ioSample != null)
                    _ioSample.SetComplexOwner(this, "IOSample");
            }
        }

        public SensorDI()
            : base()
        {
            // The constructor lists IOSample in ExcludedProperties and then writes the field
            // directly, bypassing the setter, so the default IOSample raises no notification and
            // is not given an owner until the property is assigned.
            ExcludedProperties = new List<string>() { "IOSample" };
            _ioSample = new IOSample();
        }

        public int GetId()
        {
            return Id;
        }

        /// <summary>
        /// A boxed int sets Id directly; anything else, for example a long 5 or the string "5", is
        /// passed unchanged to the base implementation.
        /// </summary>
        public override void SetId(object id)
        {
            if(id is int)
            {
                Id = (int)id;
                return;
            }
            base.SetId(id);
        }

        #region Properties

        /// <summary>
        /// Scalar properties share one setter pattern: compare with object.Equals, return when
        /// unchanged, otherwise store and notify with the property name.
        /// </summary>
        private string _Name;
        [DataMember]
        public string Name { get { return _Name; } set { if (object.Equals(value, _Name)) return; _Name = value; NotifyPropertyChanged("Name"); } }

        private string _Description;
        [DataMember]
        public string Description { get { return _Description; } set { if (object.Equals(value, _Description)) return; _Description = value; NotifyPropertyChanged("Description"); } }

        private int _Id;
        [DataMember]
        public int Id { get { return _Id; } set { if (object.Equals(value, _Id)) return; _Id = value; NotifyPropertyChanged("Id"); } }

        private int _InternalNumber;
        [DataMember]
        public int InternalNumber { get { return _InternalNumber; } set { if (object.Equals(value, _InternalNumber)) return; _InternalNumber = value; NotifyPropertyChanged("InternalNumber"); } }

        private int _AccessId;
        [DataMember]
        public int AccessId { get { return _AccessId; } set { if (object.Equals(value, _AccessId)) return; _AccessId = value; NotifyPropertyChanged("AccessId"); } }

        private Nullable<byte> _PhysicalConnectionType;
        [DataMember]
        public Nullable<byte> PhysicalConnectionType { get { return _PhysicalConnectionType; } set { if (object.Equals(value, _PhysicalConnectionType)) return; _PhysicalConnectionType = value; NotifyPropertyChanged("PhysicalConnectionType"); } }

        private double _Accumulator;
        [DataMember]
        public double Accumulator { get { return _Accumulator; } set { if (object.Equals(value, _Accumulator)) return; _Accumulator = value; NotifyPropertyChanged("Accumulator"); } }

        /// <summary>
        /// For doubles, object.Equals treats NaN as equal to NaN and 0.0 as equal to -0.0, so
        /// reassigning either raises nothing.
        /// </summary>
        private double _Value;
        [DataMember]
        public double Value { get { return _Value; } set { if (object.Equals(value, _Value)) return; _Value = value; NotifyPropertyChanged("Value"); } }

        private int _FieldUnitId;
        [DataMember]
        public int FieldUnitId { get { return _FieldUnitId; } set { if (object.Equals(value, _FieldUnitId)) return; _FieldUnitId = value; NotifyPropertyChanged("FieldUnitId"); } }

        private int _MeterInternalNumber;
        [DataMember]
        public int MeterInternalNumber { get { return _MeterInternalNumber; } set { if (object.Equals(value, _MeterInternalNumber)) return; _MeterInternalNumber = value; NotifyPropertyChanged("MeterInternalNumber"); } }

        private Nullable<int> _Unit;
        [DataMember]
        public Nullable<int> Unit { get { return _Unit; } set { if (object.Equals(value, _Unit)) return; _Unit = value; NotifyPropertyChanged("Unit"); } }

        private int _SensorType;
        [DataMember]
        public int SensorType { get { return _SensorType; } set { if (object.Equals(value, _SensorType)) return; _SensorType = value; NotifyPropertyChanged("SensorType"); } }

        private Nullable<int> _StatusBits;
        [DataMember]
        public Nullable<int> StatusBits { get { return _StatusBits; } set { if (object.Equals(value, _StatusBits)) return; _StatusBits = value; NotifyPropertyChanged("StatusBits"); } }

        private Nullable<DateTime> _LastUpdate;
        [DataMember]
        public Nullable<DateTime> LastUpdate { get { return _LastUpdate; } set { if (object.Equals(value, _LastUpdate)) return; _LastUpdate = value; NotifyPropertyChanged("LastUpdate"); } }

        private Nullable<DateTime> _LastSample;
        [DataMember]
        public Nullable<DateTime> LastSample { get { return _LastSample; } set { if (object.Equals(value, _LastSample)) return; _LastSample = value; NotifyPropertyChanged("LastSample"); } }

        private int _PendingRequest;
        [DataMember]
        public int PendingRequest { get { return _PendingRequest; } set { if (object.Equals(value, _PendingRequest)) return; _PendingRequest = value; NotifyPropertyChanged("PendingRequest"); } }

        private int _HWStatus;
        [DataMember]
        public int HWStatus { get { return _HWStatus; } set { if (object.Equals(value, _HWStatus)) return; _HWStatus = value; NotifyPropertyChanged("HWStatus"); } }

        private int _TimeStamp;
        [DataMember]
        public int TimeStamp { get { return _TimeStamp; } set { if (object.Equals(value, _TimeStamp)) return; _TimeStamp = value; NotifyPropertyChanged("TimeStamp"); } }

        private int _IOModuleId;
        [DataMember]
        public int IOModuleId { get { return _IOModuleId; } set { if (object.Equals(value, _IOModuleId)) return; _IOModuleId = value; NotifyPropertyChanged("IOModuleId"); } }

        private int _IOModuleChannel;
        [DataMember]
        public int IOModuleChannel { get { return _IOModuleChannel; } set { if (object.Equals(value, _IOModuleChannel)) return; _IOModuleChannel = value; NotifyPropertyChanged("IOModuleChannel"); } }

        private SensorDataLogger dataLogger;
        [DataMember]
        public SensorDataLogger DataLogger
        {
            get { return dataLogger; }
            set
            {
                // RegisterReferenceChanged must receive the outgoing logger before the assignment,
                // since the old reference is lost after it.
                if (object.Equals(value, dataLogger))
                    return;
                RegisterReferenceChanged(dataLogger, "DataLogger");
                dataLogger = value;
                // A new single-item collection wraps the new logger, or the tracker becomes null
                // when the reference is cleared; the previous collection is replaced, not emptied.
                DataLoggerChangeTracker = dataLogger != null ? new ChangeTrackingCollection<SensorDataLogger> { dataLogger } : null;
                // ReferenceChanged is raised first, then DataLogger.
                NotifyPropertyChanged("ReferenceChanged");
                NotifyPropertyChanged("DataLogger");
                // Only a non-null logger is given this SensorDI as owner, and only after both
                // notifications.
                if (dataLogger != null)
                    dataLogger.SetReferenceOwner(this, "DataLogger");
            }
        }
        /// <summary>
        /// Private and without DataMember or JsonProperty, so the data contract and Json.NET
        /// serializers leave it out; only the DataLogger setter assigns it.
        /// </summary>
        private ChangeTrackingCollection<SensorDataLogger> DataLoggerChangeTracker { get; set; }
        private double? _latitude;
        [DataMember]
        public double? Latitude { get { return _latitude; } set { if (object.Equals(value, _latitude)) return; _latitude = value; NotifyPropertyChanged("Latitude"); } }

        private double? _longitude;
        [DataMember]
        public double? Longitude { get { return _longitude; } set { if (object.Equals(value, _longitude)) return; _longitude = value; NotifyPropertyChanged("Longitude"); } }

        private double? _zoom;
        [DataMember]
        public double? Zoom { get { return _zoom; } set { if (object.Equals(value, _zoom)) return; _zoom = value; NotifyPropertyChanged("Zoom"); } }

        private Nullable<int> _ReportTable;
        [DataMember]
        public Nullable<int> ReportTable { get { return _ReportTable; } set { if (object.Equals(value, _ReportTable)) return; _ReportTable = value; NotifyPropertyChanged("ReportTable"); } }

        private Nullable<int> _ReportTableRow;
        [DataMember]
        public Nullable<int> ReportTableRow { get { return _ReportTableRow; } set { if (object.Equals(value, _ReportTableRow)) return; _ReportTableRow = value; NotifyPropertyChanged("ReportTableRow"); } }
        
        /// <summary>
        /// Private, yet serialized by both Json.NET and the data contract serializer through its
        /// attributes.
        /// </summary>
        [JsonProperty]
        [DataMember]
        private Guid _entityIdentity = new Guid();

        [JsonProperty]
        [DataMember]
        private Guid EntityIdentifier { get; set; }

        #endregion

        #region IEquatable

        /// <summary>
        /// If this instance's identifier is a non-default Guid, the result depends only on matching
        /// identifiers, so a different identifier gives false even when Id matches; otherwise
        /// this.Equals(other) decides.
        /// </summary>
        bool IEquatable<SensorDI>.Equals(SensorDI other)
        {
            if (EntityIdentifier != new Guid())
                return EntityIdentifier == other.EntityIdentifier;
            else
                return this.Equals(other);
        }

        #endregion

        #region Change Tracking

        #endregion
    }

}
