/*
 * Wraps a domain external flag for display. The constructor copies the flag's fields, and the icon
 * key, fault text and permission flags are worked out when they are read. Timestamps are converted
 * once, at construction, with the given UTC offset, and the pending-request bitmask is split into
 * two booleans. Permission checks go through the assigned User and cache the authority level it
 * returns, so User must be set before CanOperate, CanEdit, CanSample or CanSetLocation is first
 * read.
 */
using SYTAREX.Domain;
using SYTAREX.Application;
using ElreLio.AppLogic;

namespace ElreLio.Models
{
    public class ExternalFlagModel : IEntity
    {
        public ExternalFlagModel(SYTAREX.Domain.ExternalFlag flag, SYTAREX.Domain.FieldUnit fu, int utcOffset)
        {
            // FieldUnit is kept for FailureStr and StatusImage, which query it again on every
            // read.
            FieldUnit = fu;
            Name = flag.Name;
            this.utcOffset = utcOffset;

            Desc = flag.Description;
            Id = flag.Id;
            AccessId = flag.AccessId;
            StatusText = string.Empty;
            Longitude = flag.Longitude;
            Latitude = flag.Latitude;
            FieldUnitId = flag.FieldUnitId;

            // Status is read only once, so IsOn does not follow later changes to the flag object.
            isOn = flag.Status;
            // Each timestamp is rendered twice with the same utcOffset: GetSortedDatetime fills
            // LastSample and LastUpdate, and GetFormattedDateTime fills the matching Str
            // properties.
            LastSample = ElreLioUtils.GetSortedDatetime(flag.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(flag.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(flag.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(flag.LastUpdate, this.utcOffset);
            // Bit 0x1 of PendingRequest marks a pending open and bit 0x2 a pending close. A value
            // of 3 sets both flags, 0 sets neither, and higher bits are ignored.
            PendingOpenFlag = (flag.PendingRequest & 0x1) != 0;
            PendingCloseFlag = (flag.PendingRequest & 0x2) != 0;
        }

        private bool isOn;
        public bool IsOn
        {
            get
            {
                return isOn;
            }
        }

        private int utcOffset;
        #region IEntitiy members

        public int Id
        {
            get;
            set;
        }

        public int EntityType
        {
            get
            {
                return (int)IccEntityType.ExternalFlag;
            }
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
        public bool IsAlarm
        {
            get;
            set;
        }
        public int AccessId
        {
            get;
            set;
        }
        public int FieldUnitId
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

        public bool PendingOpenFlag
        {
            get;
            set;
        }

        public bool PendingCloseFlag
        {
            get;
            set;
        }

        public string FailureStr
        {
            get
            {
                // Rebuilt on every read from the field unit's current faults, appended to an empty
                // string.
                return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }

        public string StatusImage
        {
            get
            {
                // The key starts with "e", then adds "_o" when on or "_c" when off, then "_p" if
                // the field unit has a major issue. For example, an on flag on a unit with a major
                // issue gives "e_o_p"; pending requests do not affect it.
                string str = "e";
                if (isOn)
                {
                    str += "_o";
                }
                else
                {
                    str += "_c";
                }
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                    str += "_p";
                return str;
            }
        }

        /// <summary>
        /// Null until the first permission check. After that, CanOperate and CanEdit both reuse the
        /// stored level, and it is never refreshed, even if User changes.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                if (authority.HasValue)
                    return authority.Value >= (int)Role.AccessType.Operate;

                // Authority is requested for this flag's own Id under its field unit; User must be
                // non-null here.
                var aut = User.GetUserAuthority(Role.Authorities.IODefAccess, this.FieldUnitId, 0, 0, IccEntityType.ExternalFlag, this.Id);
                authority = (int)aut;
                if (aut >= Role.AccessType.Operate)
                    return true;
                else
                    return false;
            }
        }
        public bool CanEdit
        {
            get
            {
                // Uses the same cached level and the same Operate threshold as CanOperate, so
                // whichever of the two is read first does the lookup for both.
                if (authority.HasValue)
                    return authority.Value >= (int)Role.AccessType.Operate;

                var aut = User.GetUserAuthority(Role.Authorities.IODefAccess, this.FieldUnitId, 0, 0, IccEntityType.ExternalFlag, this.Id);
                authority = (int)aut;
                if (aut >= Role.AccessType.Operate)
                    return true;
                else
                    return false;
            }
        }

        public UserModel User
        {
            get;
            set;
        }

        public ElementLinkModel GetEntityLink()
        {
            // StatusImage is computed at this call, so the link holds the icon for the flag and
            // field unit state at that moment.
            var link = new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.ExternalFlag,
                Latitude, Longitude);
            return link;
        }

        public string BaseClass
        {
            get
            {
                return "externalflag";
            }
        }

        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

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

        public SYTAREX.Domain.FieldUnit FieldUnit { get; internal set; }
        #endregion

        public bool CanSetLocation
        {
            get
            {
                return CanEdit;
            }
        }
    }
}
