/*
 * Builds a display model for a sensor from either a SensorDI record or a SensorLookupData row,
 * plus the field unit the sensor belongs to and a UTC offset. The constructors derive the alarm
 * flag from the status word, merge the sensor's and the field unit's fault text, and store the
 * sample and update times. PrepeareAllData must then be called with a record to fill
 * FormattedValue, which is read from that record rather than from the model. The status image is
 * recomputed on every read. CanOperate and CanEdit query the attached User once and cache the
 * level in a shared field.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System.Threading.Tasks;

namespace ElreLio.Models
{
    /// <summary>
    /// IEntity implementation for sensors; EntityType, BaseClass and GetEntityLink identify it as a
    /// SensorDI.
    /// </summary>
    public class SensorModel : IEntity
    {
        private uint status;

        private uint hwStatus;

        private int utcOffset;

        /// <summary>
        /// Fills the model from a full SensorDI record. FieldUnit is assigned first because the
        /// fault merge below reads it.
        /// </summary>
        public SensorModel(SensorDI sensor, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            // A missing status word counts as 0, so no alarm is raised.
            int statusBits = sensor.StatusBits.GetValueOrDefault();

            // Any of these five status bits sets IsAlarm; the meter model applies the same test.
            if ((statusBits & 0x00004) != 0 ||
                (statusBits & 0x00008) != 0 ||
                (statusBits & 0x40000000) != 0 ||
                (statusBits & 0x01000000) != 0 ||
                (statusBits & 0x00010) != 0)
            {
                IsAlarm = true;
            }

            Name = sensor.Name;
            Desc = sensor.Description;
            this.utcOffset = utcOffset;
            Id = sensor.Id;
            StatusText = string.Empty;
            Longitude = sensor.Longitude;
            Latitude = sensor.Latitude;
            AccessId = sensor.AccessId;
            FailureStr = this.GetFailureStr(sensor);
            // The sensor's own fault text comes first; AddFaults then merges in the field unit's
            // faults.
            FailureStr = ElreLioUtils.AddFaults(FailureStr, FieldUnitBL.GetFaults(FieldUnit));

            // A missing status word is stored as 0.
            status = (uint)sensor.StatusBits.GetValueOrDefault();
            hwStatus = (uint)sensor.HWStatus;

            // Each time is stored as a sortable string and as a display string, both shifted by
            // utcOffset.
            LastSample = ElreLioUtils.GetSortedDatetime(sensor.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(sensor.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(sensor.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(sensor.LastUpdate, this.utcOffset);
        }

        /// <summary>
        /// Works like the SensorDI constructor for a lookup row, whose status word is not nullable.
        /// </summary>
        public SensorModel(SensorLookupData sensor, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            if ((sensor.Status & 0x00004) != 0 ||
                (sensor.Status & 0x00008) != 0 ||
                (sensor.Status & 0x40000000) != 0 ||
                (sensor.Status & 0x01000000) != 0 ||
                (sensor.Status & 0x00010) != 0)
            {
                IsAlarm = true;
            }

            Name = sensor.Name;
            Desc = sensor.Description;
            this.utcOffset = utcOffset;
            Id = sensor.Id;
            StatusText = string.Empty;
            Longitude = sensor.Longitude;
            Latitude = sensor.Latitude;
            AccessId = sensor.AccessId;
            FailureStr = this.GetFailureStr(sensor);
            FailureStr = ElreLioUtils.AddFaults(FailureStr, FieldUnitBL.GetFaults(FieldUnit));

            status = (uint)sensor.Status;
            hwStatus = (uint)sensor.HWStatus;

            LastSample = ElreLioUtils.GetSortedDatetime(sensor.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(sensor.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(sensor.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(sensor.LastUpdate, this.utcOffset);
        }

        /// <summary>
        /// Fills FormattedValue from the passed record; nothing else is prepared.
        /// </summary>
        internal async Task PrepeareAllData(SensorDI sensor)
        {
            this.FormattedValue = await this.GetFormattedValue(sensor);
        }


        /// <summary>
        /// Formats the record's Value fixed-point with its IOSample's decimal places, then a space
        /// and the unit abbreviation. Example: Value 7.26 with 1 decimal place gives "7.3 "
        /// followed by the abbreviation. When no unit is found, the text ends in a space.
        /// </summary>
        public async Task<string> GetFormattedValue(SensorDI sensor)
        {
            string value = string.Format("{0:F" + sensor.IOSample.DecimalPlaces.ToString() + "}", sensor.Value);
            string unitText = await this.GetValueUnitString(sensor.Unit);

            return value + " " + unitText;
        }

        internal async Task PrepeareAllData(SensorLookupData sensor)
        {
            this.FormattedValue = await this.GetFormattedValue(sensor);
        }


        /// <summary>
        /// Same formatting for a lookup row, whose decimal places are stored on the row itself.
        /// </summary>
        public async Task<string> GetFormattedValue(SensorLookupData sensor)
        {
            string value = string.Format("{0:F" + sensor.DecimalPlaces.ToString() + "}", sensor.Value);
            string unitText = await this.GetValueUnitString(sensor.Unit);

            return value + " " + unitText;
        }


        /// <summary>
        /// Looks up the unit by id, passing 0 when the id is missing, and returns its abbreviation
        /// or an empty string when none is found.
        /// </summary>
        public async Task<string> GetValueUnitString(int? sensorUnit)
        {
            var unit = await ElreLioUtils.GetUnit(sensorUnit.GetValueOrDefault());

            if (unit != null)
            {
                return unit.Abbreviation;
            }

            return string.Empty;
        }

        public int Id
        {
            get;
            set;
        }

        public int EntityType
        {
            get { return (int)IccEntityType.SensorDI; }
        }

        public string Name
        {
            get;
            set;
        }

        public string Desc
        {
            get;
            set;
        }

        public int AccessId
        {
            get;
            set;
        }

        public bool IsAlarm
        {
            get;
            set;
        }

        public string StatusText
        {
            get;
            set;
        }

        public double? Longitude
        {
            get;
            set;
        }

        public double? Latitude
        {
            get;
            set;
        }

        public UserModel User { get; set; }

        /// <summary>
        /// Entity link for lists and maps. Its value text is StatusText, which the constructors set
        /// to empty.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText,
                                        this.StatusImage, IccEntityType.SensorDI, this.Latitude, this.Longitude);
        }

        /// <summary>
        /// Recomputed on every read: "s", then "_a" when in alarm, then "_p" when the field unit
        /// has a major issue. Example: an alarm together with a major issue gives "s_a_p".
        /// </summary>
        public string StatusImage
        {
            get
            {
                string img = "s";

                if (IsAlarm)
                {
                    img += "_a";
                }

                if (FieldUnitBL.HasMajorIssue(this.FieldUnit))
                {
                    img += "_p";
                }

                return img;
            }
        }

        /// <summary>
        /// True for remote, mesh or SBD telemetry connections; PhysicalConnection must be set
        /// before this is read.
        /// </summary>
        public bool IsRemoteUnit
        {
            get
            {
                IOPhysicalConnectionType et = (IOPhysicalConnectionType)this.PhysicalConnection.AddressType;
                return (et == IOPhysicalConnectionType.RemoteTelemetryUnit ||
                        et == IOPhysicalConnectionType.MeshTelemetryUnit || et == IOPhysicalConnectionType.SBD);
            }
        }

        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }

        public string FailureStr { get; set; }

        /// <summary>
        /// Builds the fault text from the status bits, hardware status and connection type, taking
        /// missing values as 0.
        /// </summary>
        private string GetFailureStr(SensorDI sensor)
        {
            return SensorBL.GetFaultsText(sensor.StatusBits.GetValueOrDefault(), sensor.HWStatus, sensor.PhysicalConnectionType.GetValueOrDefault());
        }

        private string GetFailureStr(SensorLookupData sensor)
        {
            return SensorBL.GetFaultsText(sensor.Status, sensor.HWStatus, (byte)sensor.PhysicalConnectionType);
        }

        public string FormattedValue
        {
            get;
            private set;
        }

        public string BaseClass
        {
            get
            {
                return "sensor";
            }
        }

        /// <summary>
        /// Cached access level shared by CanOperate and CanEdit, filled on the first read of either
        /// one.
        /// </summary>
        private int? authority { get; set; }

        /// <summary>
        /// Queries the user's IODefAccess level for this sensor with no owner context (id 0,
        /// IccEntityType.None) and requires at least Operate. User and PhysicalConnection must be
        /// set before the first read.
        /// </summary>
        public bool CanOperate
        {
            get
            {
                if (authority == null)
                {
                    var au = this.User.GetUserAuthority(Role.Authorities.IODefAccess,
                                                         this.PhysicalConnection.FieldUnitId,
                                                         0,
                                                         IccEntityType.None,
                                                         IccEntityType.SensorDI,
                                                         Id);

                    authority = (int)au;

                    if (au >= Role.AccessType.Operate)
                    {
                        return true;
                    }
                }
                else
                {
                    if (authority >= (int)Role.AccessType.Operate)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same query as CanOperate, compared against EditAll, and reuses the cached level
        /// when present.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                if (authority == null)
                {
                    var au = this.User.GetUserAuthority(Role.Authorities.IODefAccess,
                                                         this.PhysicalConnection.FieldUnitId,
                                                         0,
                                                         IccEntityType.None,
                                                         IccEntityType.SensorDI,
                                                         Id);

                    authority = (int)au;

                    if (au >= Role.AccessType.EditAll)
                    {
                        return true;
                    }
                }
                else
                {
                    if (authority >= (int)Role.AccessType.EditAll)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sampling follows the operate permission.
        /// </summary>
        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        /// <summary>
        /// Sortable time string shifted by utcOffset; LastSampleStr holds the display form.
        /// </summary>
        public string LastSample
        {
            get;
            private set;
        }

        public string LastUpdate
        {
            get;
            private set;
        }

        public string LastSampleStr
        {
            get;
            private set;
        }

        public string LastUpdateStr
        {
            get;
            private set;
        }

        /// <summary>
        /// Field unit whose faults and major-issue state feed FailureStr and the _p suffix of the
        /// status image.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// Setting the sensor's map location requires edit rights.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return CanEdit;
            }
        }
    }
}
