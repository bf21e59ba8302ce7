/*
 * Builds a display model of a fertilizer tank from either a full FertTank or a tank lookup record.
 * Stored quantities are formatted in the project's fertilizer unit, and timestamps are shifted by
 * a UTC offset. The constructors fill the display fields, status image and status text.
 * PrepeareAllData must run afterwards, with User set, to fill CanEdit and CanOperate and to
 * refresh the status. The edit and operate checks look first at the tank's pumps and then at the
 * tank itself, and they share a cached access level in authority.
 */
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace ElreLio.Models
{
    public class FertTankModel : IEntity
    {
        private int utcOffset = 0;

        /// <summary>
        /// Leaves every property at its default, so CanEdit and CanOperate are false, the strings
        /// are null and FieldUnit is null.
        /// </summary>
        public FertTankModel() { }
        /// <summary>
        /// Keeps the raw stored quantities in the numeric properties and builds the display strings
        /// by converting them from liters into the project unit.
        /// </summary>
        public FertTankModel(FertTank fertTank, FieldUnit fu, Project proj, int utcOffset)
        {
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = fertTank.Name;
            Desc = fertTank.Description;
            Id = fertTank.Id;
            AccessId = fertTank.AccessId;
            // LastFillTime holds the sortable form from GetSortedDatetime and LastFillTimeStr
            // holds the display form; both use the same offset.
            LastFillTime = ElreLioUtils.GetSortedDatetime(fertTank.LastFillDate, this.utcOffset);
            LastFillTimeStr = Utilities.GetFormattedDateTime(fertTank.LastFillDate, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(fertTank.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(fertTank.LastUpdate, this.utcOffset);
            CurrentVolume = fertTank.CurrQuantity;
            TankAlertLevel = fertTank.MinQuantity;
            TankVolume = fertTank.TankSize;
            // The unit returned by Cache.GetUnit is used without a null check, so the project's
            // FertQuantityUnit must resolve to a cached unit.
            var unit = Cache.GetUnit(proj.FertQuantityUnit);
            VolumeUnitStr = unit.Abbreviation;

            // Converts a literal 0, so FillQuantityStr always shows a zero amount formatted like
            // the other volumes.
            FillQuantityStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, 0), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            CurrentVolumeStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, CurrentVolume), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            TankAlertLevelStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, TankAlertLevel), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            TankVolumeStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, TankVolume), proj.FertVolumeDecimalPlaces, unit.Abbreviation);

            Longitude = fertTank.Longitude;
            Latitude = fertTank.Latitude;
            // GetStatusImage compares TankAlertLevel with CurrentVolume, so it must run after both
            // are assigned above.
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fertTank);
        }
        /// <summary>
        /// Mirrors the full-tank constructor for a lookup record; the only difference is that
        /// AccessId is set to 0 instead of being read from the source.
        /// </summary>
        public FertTankModel(SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData fertTank, FieldUnit fu, Project proj, int utcOffset)
        {
            this.utcOffset = utcOffset;
            FieldUnit = fu;
            Name = fertTank.Name;
            Desc = fertTank.Description;
            Id = fertTank.Id;
            AccessId = 0;
            LastFillTime = ElreLioUtils.GetSortedDatetime(fertTank.LastFillDate, this.utcOffset);
            LastFillTimeStr = Utilities.GetFormattedDateTime(fertTank.LastFillDate, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(fertTank.LastUpdate, this.utcOffset);
            LastUpdateStr = Utilities.GetFormattedDateTime(fertTank.LastUpdate, this.utcOffset);
            CurrentVolume = fertTank.CurrQuantity;
            TankAlertLevel = fertTank.MinQuantity;
            TankVolume = fertTank.TankSize;
            var unit = Cache.GetUnit(proj.FertQuantityUnit);
            VolumeUnitStr = unit.Abbreviation;

            FillQuantityStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, 0), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            CurrentVolumeStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, CurrentVolume), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            TankAlertLevelStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, TankAlertLevel), proj.FertVolumeDecimalPlaces, unit.Abbreviation);
            TankVolumeStr = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.Liter, unit, TankVolume), proj.FertVolumeDecimalPlaces, unit.Abbreviation);

            Longitude = fertTank.Longitude;
            Latitude = fertTank.Latitude;
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fertTank);
        }

        /// <summary>
        /// User must be set before this call, because the permission checks query it. Edit is
        /// evaluated before operate: if the edit check caches a level of EditAll or higher, the
        /// operate check answers from that cache without querying again. A null tank clears both
        /// flags and leaves the status untouched.
        /// </summary>
        internal async Task PrepeareAllData(FertTank ft)
        {
            if (ft == null){
                CanOperate = false;
                CanEdit = false;
                return;
            }

            // Each pump fed by this tank can grant rights through its own access settings, so the
            // pumps are fetched by tank id.
            var pumps = await new FertPumpSAL().GetLookupByTankId(ft.Id);
            CanEdit = IsCanEdit(ft, pumps);
            CanOperate = IsCanOperate(ft, pumps);
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(ft);
        }

        /// <summary>
        /// The permission checks take a full FertTank, so this overload reloads the tank by id
        /// before checking rights and recomputing the status text.
        /// </summary>
        internal async Task PrepeareAllData(SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData ft)
        {
            if (ft == null)
            {
                CanOperate = false;
                CanEdit = false;
                return;
            }
            var fertTankFull = await new FertTank_SAL().Get(ft.Id, false);
            var pumps = await new FertPumpSAL().GetLookupByTankId(ft.Id);
            CanEdit = IsCanEdit(fertTankFull, pumps);
            CanOperate = IsCanOperate(fertTankFull, pumps);
            StatusImage = GetStatusImage();
            StatusText = GetStatusText(fertTankFull);
        }

        #region IEntity
        public int Id { get; set; }
        public int EntityType { get { return (int)IccEntityType.FertTank; } }
        public string Name { get; set; }
        public string Desc { get; set; }
        public int AccessId { get; set; }
        public string LastFillTime { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastFillTimeStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public string StatusImage { get; set; }

        public string FillQuantityStr { get; set; }
        public string CurrentVolumeStr { get; set; }
        public string TankAlertLevelStr { get; set; }
        public string TankVolumeStr { get; set; }
        public string VolumeUnitStr { get; set; }

        /// <summary>
        /// Returns "ft", or "ft_a" when the alert level exceeds the current volume. For example,
        /// alert 100 with current 80 gives "ft_a", and alert 0 with current 0 gives "ft".
        /// </summary>
        private string GetStatusImage()
        {

            string img = "ft";
            if (TankAlertLevel > CurrentVolume)
                img += "_a";

            return img;
        }

        /// <summary>
        /// These hold the quantities exactly as stored; only the matching *Str properties are
        /// unit-converted.
        /// </summary>
        public double TankVolume { get; set; }
        public double TankAlertLevel { get; set; }
        public double CurrentVolume { get; set; }
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }

        /// <summary>
        /// Recomputed on every read from the faults of FieldUnit.
        /// </summary>
        public string FailureStr
        {
            get
            {
                return ElreLioUtils.AddFaults(string.Empty, FieldUnitBL.GetFaults(FieldUnit));
            }
        }
        /// <summary>
        /// An alert level of 0 or below turns the check off. With alert 50, a current volume of
        /// 49.9 is low, but 50 is not.
        /// </summary>
        public bool IsLowLevel
        {
            get
            {
                if (TankAlertLevel > 0 && CurrentVolume < TankAlertLevel)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// The decision comes from FertTankBL on the source record, not from this model's volume
        /// properties.
        /// </summary>
        private string GetStatusText(FertTank ft)
        {
            if (FertTankBL.IsLowLevel(ft))
            {
                return IccDictionary.FertTankStatus_LowLevel;
            }

            return string.Empty;
        }

        private string GetStatusText(SYTAREX.Service.Interfaces.DataEntities.FertTankLookupData ft)
        {
            if (FertTankBL.IsLowLevel(ft))
            {
                return IccDictionary.FertTankStatus_LowLevel;
            }

            return string.Empty;
        }

        public int FertUnit { get; set; }
        public int FertFlowUnit { get; set; }

        /// <summary>
        /// Returns an empty string when ElreLioUtils.GetUnit finds no unit for FertUnit.
        /// </summary>
        private async Task<string> GetFertUnitStr()
        {
            var u = await ElreLioUtils.GetUnit(FertUnit);
            if (u == null)
                return string.Empty;

            return u.Abbreviation;
        }
        public UserModel User { get; set; }
        /// <summary>
        /// Starts as null and is set only when a check succeeds; IsCanEdit and IsCanOperate both
        /// read and write it.
        /// </summary>
        private int? authority { get; set; }

        public bool CanOperate { get; set; }
        /// <summary>
        /// When authority is cached, it is compared against Operate. Otherwise each pump is checked
        /// in list order, then the tank itself. The first level of Operate or higher is stored and
        /// returns true.
        /// </summary>
        private bool IsCanOperate(FertTank ft, List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData> fertPumps)
        {
            if (authority != null)
                return authority >= (int)Role.AccessType.Operate;

            if (ft == null)
                return false;

            Role.AccessType at;
            // fertPumps is enumerated directly, so it must be a list, though it may be empty.
            foreach (var p in fertPumps)
            {
                at = User.GetUserAuthority(Role.Authorities.FertPumpDefAccess, p.FieldUnitId, 0, IccEntityType.None, IccEntityType.FertPump, p.Id);
                if (at >= Role.AccessType.Operate)
                {
                    authority = (int)at;
                    return true;
                }
            }

            // The tank's own access is consulted only when no pump granted the level.
            at = User.GetUserAuthority(Role.Authorities.FertTankDefAccess, ft.FieldUnitID, 0, IccEntityType.None, IccEntityType.FertTank, ft.Id);
            if (at >= Role.AccessType.Operate)
            {
                authority = (int)at;
                return true;
            }

            return false;
        }

        public bool CanEdit { get; set; }
        /// <summary>
        /// Follows the same order as IsCanOperate but uses the EditAll threshold. A caller holding
        /// only Operate on a pump fails here, and authority stays null for the later operate check.
        /// </summary>
        private bool IsCanEdit(FertTank ft, List<SYTAREX.Service.Interfaces.DataEntities.FertPumpLookupData> fertPumps)
        {
            if (authority != null)
                return authority >= (int)Role.AccessType.EditAll;

            if (ft == null)
                return false;

            Role.AccessType at;
            foreach (var p in fertPumps)
            {
                at = User.GetUserAuthority(Role.Authorities.FertPumpDefAccess, p.FieldUnitId, 0, IccEntityType.None, IccEntityType.FertPump, p.Id);
                if (at >= Role.AccessType.EditAll)
                {
                    authority = (int)at;
                    return true;
                }
            }

            at = User.GetUserAuthority(Role.Authorities.FertTankDefAccess, ft.FieldUnitID, 0, IccEntityType.None, IccEntityType.FertTank, ft.Id);
            if (at >= Role.AccessType.EditAll)
            {
                authority = (int)at;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The link carries the current StatusText and StatusImage, so it reflects whatever
        /// PrepeareAllData last computed.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.FertTank, Latitude, Longitude);
        }

        public string BaseClass
        {
            get
            {
                return "ferttank";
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

        public FieldUnit FieldUnit { get; internal set; }

        /// <summary>
        /// Setting the location follows the edit permission.
        /// </summary>
        public bool CanSetLocation { get { return CanEdit; } }
        #endregion IEntity
    }
}
