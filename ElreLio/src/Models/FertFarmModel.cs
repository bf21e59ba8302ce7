/*
 * Wraps a FertFarm for lists and links, copying its name and description when constructed. The
 * status icon key and status text are computed on each read from the farm's fertilize flag, its
 * pump-alarm count and the field unit's major-issue state. The edit permission is looked up once
 * for the User and FieldUnit, then cached. SetFertPumps and SetMainLines turn child entities into
 * link models, and the children copy this model's FieldUnit and User.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using System.Collections.Generic;
using System.Web;

namespace ElreLio.Models
{
    public class FertFarmModel : IEntity
    {
        /// <summary>
        /// Cached access level from the first CanEdit read; it stays null until then.
        /// </summary>
        private int? authority;
        private int utcOffset;

        /// <summary>
        /// Leaves FertFarm null, so StatusImage starts as "ff_c" and StatusText is empty.
        /// </summary>
        public FertFarmModel(int utcOffset)
        {
            this.utcOffset = utcOffset;
        }
        public FertFarmModel(FertFarm fertFarm, int utcOffset)
        {
            FertFarm = fertFarm;
            name = fertFarm.Name;
            desc = fertFarm.Description;
            this.utcOffset = utcOffset;
            id = fertFarm.Id;
        }

        int id = 0;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                this.id = value;
            }
        }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.FertFarm;
            }
        }

        string name;
        public string Name
        {
            get
            {
                return name;
            }
        }

        string desc;
        public string Desc
        {
            get
            {
                return desc;
            }
        }

        /// <summary>
        /// Built from "ff", then "_o" when fertilizing or "_c" otherwise, then "_p" when the field
        /// unit has a major issue. For example, a fertilizing farm with no pump alarms and a major
        /// issue gives "ff_o_p".
        /// </summary>
        public string StatusImage
        {
            get
            {
                string str = "ff";
                if (FertFarm == null)
                {
                    str += "_c";
                }
                else
                {
                    if (FertFarm.Fertilize)
                        str += "_o";
                    else
                        str += "_c";

                    // Returns at once with "_a", so "_p" is never appended to a farm that has pump
                    // alarms, such as "ff_c_a".
                    if (FertFarm.FertPumpsAlarms != 0)
                        return str += "_a";
                }
                if (FieldUnitBL.HasMajorIssue(FieldUnit))
                    str += "_p";
                return str;
            }
        }


        public string FailureStr
        {
            get
            {
                return AppLogic.ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }
        /// <summary>
        /// The fertilizing text takes priority. InUse is shown only when the farm is not
        /// fertilizing.
        /// </summary>
        public string StatusText
        {
            get
            {
                if (FertFarm == null)
                    return string.Empty;
                if (FertFarm.Fertilize)
                    return SYTAREX.Resources.IccDictionary.FertPump_PumpOpenned;
                else
                if (InUse)
                    return SYTAREX.Resources.IccDictionary.FertFarmView_FilterOption_InUse;
                return string.Empty;
            }
        }

        public FertFarm FertFarm
        {
            get;
            set;
        }
        public bool InUse
        {
            get;
            set;
        }
        public string BaseClass => "fertfarm";

        public bool CanSample => false;

        /// <summary>
        /// The first read asks the user's authority for this farm and stores it in authority. Later
        /// reads compare the cached level with EditAll and do not look it up again. User and
        /// FieldUnit must be set before the first read.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                if (authority != null)
                    return (int)authority >= (int)Role.AccessType.EditAll;

                Role.AccessType at = User.GetUserAuthority(Role.Authorities.FertFarmDefAccess, FieldUnit.Id, 0, IccEntityType.None, IccEntityType.FertFarm, Id);
                authority = (int)at;

                if (at >= Role.AccessType.EditAll)
                    return true;

                return false;
            }
        }

        public int AccessId
        {
            get;
            set;
        }

        public UserModel User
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

        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.FertFarm, Latitude, Longitude);
        }

        public FieldUnit FieldUnit
        {
            get;
            internal set;
        }
        public List<ElementLinkModel> FertPumps
        {
            get;
            set;
        }
        /// <summary>
        /// Always replaces FertPumps, leaving it empty for a null or empty input. Set FieldUnit and
        /// User first, because each child model copies them.
        /// </summary>
        public void SetFertPumps(List<FertPump> fertPumps)
        {
            FertPumps = new List<ElementLinkModel>();
            if (fertPumps == null || fertPumps.Count == 0)
                return;
            foreach (var fp in fertPumps)
            {
                var fpModel = new FertPumpModel(fp, FieldUnit, utcOffset);
                fpModel.User = User;
                FertPumps.Add(fpModel.GetEntityLink());
            }
        }
        public List<ElementLinkModel> MainLines
        {
            get;
            set;
        }
        /// <summary>
        /// Works like SetFertPumps: the list is replaced, and each main line model gets this
        /// FieldUnit, this User and the offset.
        /// </summary>
        public void SetMainLines(List<MainLine> mainLines)
        {
            MainLines = new List<ElementLinkModel>();
            if (mainLines == null || mainLines.Count == 0)
                return;
            foreach (var ml in mainLines)
            {
                var mlModel = new MainLineModel(ml, FieldUnit, utcOffset);
                mlModel.User = User;
                MainLines.Add(mlModel.GetEntityLink());
            }
        }

        public bool CanSetLocation => CanEdit;
    }
}
