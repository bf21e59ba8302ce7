/*
 * Wraps a flag record and its field unit as an IEntity view model. Name, location and status are
 * copied at construction, while the status image, fault text and permissions are computed when
 * read. Each timestamp is stored twice, both shifted by the given UTC offset: once through
 * ElreLioUtils.GetSortedDatetime for sorting and once through Utilities.GetFormattedDateTime for
 * display. CanOperate and CanEdit share one access level cached from User, so User must be set
 * before either is first read.
 */
using ElreLio.AppLogic;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application;
using SYTAREX.Common;

namespace ElreLio.Models
{
    public class InternalFlagModel : IEntity
    {
        private int fieldUnitId;
        /// <summary>
        /// On/off state, set once by a constructor and exposed read-only through IsOn.
        /// </summary>
        private bool isOn;
        private int utcOffset;

        public InternalFlagModel(DummyFlag flag, FieldUnit fu, int utcOffset)
        {
            this.FieldUnit = fu;
            this.Name = flag.Name;
            this.utcOffset = utcOffset;
            this.Desc = flag.Description;
            this.Id = flag.Id;
            this.AccessId = flag.AccessId;
            this.StatusText = string.Empty;
            this.Longitude = flag.Longitude;
            this.Latitude = flag.Latitude;
            this.Longitude = flag.Longitude;
            this.Latitude = flag.Latitude;
            this.fieldUnitId = flag.FieldUnitId;
            this.isOn = flag.Status;
            this.LastSample = ElreLioUtils.GetSortedDatetime(flag.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(flag.LastSample, this.utcOffset);
            this.LastUpdate = ElreLioUtils.GetSortedDatetime(flag.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(flag.LastUpdate, this.utcOffset);
        }

        /// <summary>
        /// Built from LookupData, this path treats any Status above zero as on (2 gives true, 0 or
        /// -1 gives false). It never assigns the four timestamp properties, so they stay null.
        /// </summary>
        public InternalFlagModel(LookupData flag, FieldUnit fu, int utcOffset)
        {
            this.FieldUnit = fu;
            this.Name = flag.Name;
            this.utcOffset = utcOffset;
            this.Desc = flag.Description;
            this.Id = flag.Id;
            this.AccessId = flag.AccessId;
            this.StatusText = string.Empty;
            this.Longitude = flag.Longitude;
            this.Latitude = flag.Latitude;
            this.Longitude = flag.Longitude;
            this.Latitude = flag.Latitude;
            this.isOn = flag.Status > 0;
            this.fieldUnitId = flag.FieldUnitId;
        }
        public bool IsOn { get { return this.isOn; } }
        public int Id { get; set; }

        public int EntityType
        {
            get { return (int)IccEntityType.DummyFlag; }
        }
        public string Name { get; set; }
        public string Desc { get; set; }
        public bool IsAlarm { get; set; }
        public int AccessId { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        /// <summary>
        /// Recomputed on every read from the field unit's current faults, so it describes the unit
        /// rather than the flag alone.
        /// </summary>
        public string FailureStr { get { return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit)); } }
        public string StatusImage
        {
            get
            {
                // The key is "int", then "_o" or "_c" for on or off, then "_p" when the field unit
                // has a major issue; an off flag on such a unit gives "int_c_p".
                string statusImage = "int";
                if (!this.IsOn)
                    statusImage += "_c";
                else
                    statusImage += "_o";
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                    statusImage += "_p";

                return statusImage;
            }
        }

        public UserModel User { get; set; }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.DummyFlag, Latitude, Longitude, null);
        }
        public string BaseClass { get { return "internalflag"; } }
        /// <summary>
        /// Raw access level shared by CanOperate and CanEdit. It stays null until the first of them
        /// queries User, after which neither queries again for this instance.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                // Once a level is cached, it is compared with the threshold directly, so a later
                // CanEdit read reuses the value fetched here.
                if (this.authority != null)
                    return this.authority >= (int)Role.AccessType.Operate;
                // The lookup runs on the first read, so User must already be assigned or this
                // dereference fails.
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, this.fieldUnitId, 0, IccEntityType.None, IccEntityType.DummyFlag, Id);
                this.authority = (int)access;
                if (access >= Role.AccessType.Operate)
                    return true;
                
                return false;
            } 
        }

        public bool CanEdit
        {
            get
            {
                if (this.authority != null)
                    return this.authority >= (int)Role.AccessType.EditAll;
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, this.fieldUnitId, 0, IccEntityType.None, IccEntityType.DummyFlag, Id);
                this.authority = (int)access;
                if (access >= Role.AccessType.EditAll)
                    return true;
                
                return false;
                
            }
        }

        /// <summary>
        /// Sampling requires the same Operate level as operating.
        /// </summary>
        public bool CanSample
        {
            get { return CanOperate; }
        }

        /// <summary>
        /// is sortable
        /// </summary>
        public string LastSample { get; private set; }
        /// <summary>
        /// is sortable
        /// </summary>
        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        /// <summary>
        /// The constructors assign it, and StatusImage and FailureStr read it at access time.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        public bool CanSetLocation { get { return this.CanEdit; } }
    }
}
