/*
 * Wraps a logic flag and its field unit as an IEntity view model, keeping the source flag in Flag
 * alongside the copied name, location, status and timestamps. Each timestamp is converted with the
 * UTC offset into a sortable string and a display string. The status image and fault text are
 * derived from the field unit on every read. CanOperate and CanEdit share one access level cached
 * from User on first use, so User must be set before either is read.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic; 

namespace ElreLio.Models
{
    public class LogicalFlagModel : IEntity
    {
        private int fieldUnitId;
        private bool isOn;
        private int utcOffset;

        public LogicalFlagModel(LogicFlag flag, FieldUnit fu, int utcOffset)
        {  
            this.FieldUnit = fu;
            this.Flag = flag;
            this.utcOffset = utcOffset;
            this.Name = flag.Name;
            this.Desc = flag.Description;
            this.Id = flag.Id;
            this.AccessId = flag.AccessId;
            this.StatusText = string.Empty;
            this.Longitude = flag.Longitude;
            this.Latitude = flag.Latitude;
            // Status is already a bool on LogicFlag and is copied once, so later changes to Flag
            // do not alter IsOn.
            this.isOn = flag.Status;
            this.fieldUnitId = flag.FieldUnitId;
            this.LastSample = ElreLioUtils.GetSortedDatetime(flag.LastSample, this.utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(flag.LastSample, this.utcOffset);
            this.LastUpdate = ElreLioUtils.GetSortedDatetime(flag.LastUpdate, this.utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(flag.LastUpdate, this.utcOffset);
        }

        public bool IsOn { get { return this.isOn; } }
        public LogicFlag Flag { get; private set; }

        public int Id { get; set; }

        public int EntityType
        {
            get { return (int)IccEntityType.LogicFlag; }
        }
        public string Name { get; set; }
        public string Desc { get; set; }
        public bool IsAlarm { get; set; }
        public int AccessId { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }

        /// <summary>
        /// Faults come from the whole field unit and are evaluated again on each read.
        /// </summary>
        public string FailureStr { get { return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit)); } }
        public string StatusImage
        {
            get
            {
                // The key is "l", then "_o" or "_c" for on or off, then "_p" for a field unit with
                // a major issue, so an on flag on a healthy unit yields "l_o".
                string statusImage = "l";
                if (!this.IsOn)
                    statusImage += "_c";
                else
                    statusImage += "_o";
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                    statusImage += "_p";

                return statusImage;
            }
        }

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.LogicFlag, Latitude, Longitude, null);
        }

        public string BaseClass { get { return "logicflag"; } }
        /// <summary>
        /// Access level cached by whichever of CanOperate or CanEdit runs first; the other then
        /// compares this value instead of calling User again.
        /// </summary>
        private int? authority { get; set; }
        public bool CanOperate
        {
            get
            {
                if (this.authority != null)
                    return this.authority >= (int)Role.AccessType.Operate;
                // Queried for this logic flag's Id within its field unit under the IO definition
                // authority.
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, this.fieldUnitId, 0, IccEntityType.None, IccEntityType.LogicFlag, Id);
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
                Role.AccessType access = User.GetUserAuthority(Role.Authorities.IODefAccess, this.fieldUnitId, 0, IccEntityType.None, IccEntityType.LogicFlag, Id);
                this.authority = (int)access;
                if (access >= Role.AccessType.EditAll)
                    return true;

                return false;

            }
        }
        /// <summary>
        /// Uses the same check as CanOperate, including the shared cache.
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
        /// StatusImage and FailureStr read this when accessed, so reassigning it changes both.
        /// </summary>
        public FieldUnit FieldUnit { get; internal set; }

        public bool CanSetLocation { get { return this.CanEdit; } }
    }
}
