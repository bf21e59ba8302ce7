/*
 * Turns a weather station's data into display values: identity and a status text and icon come
 * from the constructor, and three lists of date-and-value strings are rebuilt whenever ActualETs,
 * ForcedETs or UsedETs is assigned. Each of those setters reads Project at the moment of
 * assignment to choose the depth unit, its abbreviation and the decimal places, so Project has to
 * be set before the lists for the strings to use project units. Assigning UsedETs also fills
 * LastUsedET. Edit rights combine a stored flag with the user's supervisor flag, and location
 * setting follows edit rights.
 */
using SYTAREX.Application;
using static SYTAREX.Application.CacheData;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;

namespace ElreLio.Models
{
    /// <summary>
    /// View model for a weather station with its actual, forced and used ET history turned into
    /// display strings.
    /// </summary>
    public class WeatherStationModel : IEntity
    {
        /// <summary>
        /// Filled by the second constructor; the parameterless constructor leaves them at 0 and
        /// null.
        /// </summary>
        private int id;
        private string name;
        private string desc;
        private int utcOffset;

        /// <summary>
        /// Start empty so the string properties are never null; each setter replaces the list with
        /// a new one instead of clearing it, so a list a caller already holds keeps its old
        /// contents.
        /// </summary>
        private List<string> actualETsStr = new List<string>();
        private List<string> compelETsStr = new List<string>();
        private List<string> usedETsStr = new List<string>();
        int? authority;
        /// <summary>
        /// Stored edit flag; CanEdit combines it with the user's supervisor flag.
        /// </summary>
        bool canEdit;


        double? longitude;
        double? latitude;
        List<WeatherStationET> actualETs;
        List<WeatherStationForceET> forcedETs;
        List<WeatherStationUsedET> usedETs;

        public List<string> ActualETsStr { get { return actualETsStr; } }

        /// <summary>
        /// Setting this rebuilds ActualETsStr. Values are stored in millimetres and converted to
        /// the project depth unit. Project must be set first, or millimetres with two decimals are
        /// used.
        /// </summary>
        public List<WeatherStationET> ActualETs
        {
            get
            {
                return actualETs;
            }
            internal set
            {
                actualETs = value;

                // These defaults survive when Project is null; if Project is set but the cache has
                // no unit for its DepthUnit, values stay in millimetres with "mm" while the
                // decimal places still come from the project.
                Unit.Units etUnit = Unit.Units.Milimeter;
                string etUnitAbbr = "mm";
                int decimalPlaces = 2;

                if (Project != null)
                {
                    Unit u = Cache.GetUnit(Project.DepthUnit);
                    if (u != null)
                    {
                        etUnitAbbr = u.Abbreviation;
                        // The unit id is cast straight to the Unit.Units enum that UnitBL.Convert
                        // takes as its target.
                        etUnit = (Unit.Units)u.Id;
                    }

                    decimalPlaces = Project.DepthDecimalPlaces;
                }

                // A new list is built even when value is null, so assigning null leaves
                // ActualETsStr empty.
                actualETsStr = new List<string>();
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        // Null entries are skipped, so the string list can be shorter than the
                        // source list.
                        if (item == null)
                            continue;

                        var val = Utilities.GetFormattedValueWithOptionalDecimalPlaces(UnitBL.Convert(Unit.Units.Milimeter, etUnit, item.ET), decimalPlaces, etUnitAbbr);
                        // Only the date part is shown, in the current culture's short date format,
                        // followed by a colon and the formatted value.
                        var txt = string.Format("{0}: {1}", item.Date.Date.ToShortDateString(), val);
                        actualETsStr.Add(txt);
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilt only when ForcedETs is assigned.
        /// </summary>
        public List<string> CompelETsStr { get { return compelETsStr; } }

        /// <summary>
        /// Same formatting as ActualETs, applied to forced ET values.
        /// </summary>
        public List<WeatherStationForceET> ForcedETs
        {
            get
            {
                return forcedETs;
            }
            internal set
            {
                forcedETs = value;

                Unit.Units etUnit = Unit.Units.Milimeter;
                string etUnitAbbr = "mm";
                int decimalPlaces = 2;

                if (Project != null)
                {
                    Unit u = Cache.GetUnit(Project.DepthUnit);
                    if (u != null)
                    {
                        etUnitAbbr = u.Abbreviation;
                        etUnit = (Unit.Units)u.Id;
                    }

                    decimalPlaces = Project.DepthDecimalPlaces;
                }

                compelETsStr = new List<string>();
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        if (item == null)
                            continue;

                        // Forced entries carry their amount in Value rather than ET, but it is
                        // converted from millimetres in the same way.
                        var val = Utilities.GetFormattedValueWithOptionalDecimalPlaces(UnitBL.Convert(Unit.Units.Milimeter, etUnit, item.Value), decimalPlaces, etUnitAbbr);
                        var txt = string.Format("{0}: {1}", item.Date.Date.ToShortDateString(), val);
                        compelETsStr.Add(txt);
                    }
                }
            }
        }

        public List<string> UsedETsStr { get { return usedETsStr; } }

        /// <summary>
        /// Besides the strings, also records the entry with the latest date as LastUsedET; on equal
        /// dates the first one is kept. With no entries, LastUsedET is empty.
        /// </summary>
        public List<WeatherStationUsedET> UsedETs
        {
            get
            {
                return usedETs;
            }
            internal set
            {
                usedETs = value;

                Unit.Units etUnit = Unit.Units.Milimeter;
                string etUnitAbbr = "mm";
                int decimalPlaces = 2;

                if (Project != null)
                {
                    var u = Cache.GetUnit(Project.DepthUnit);
                    if (u != null)
                    {
                        etUnitAbbr = u.Abbreviation;
                        etUnit = (Unit.Units)u.Id;
                    }

                    decimalPlaces = Project.DepthDecimalPlaces;
                }

                // Tracks the entry with the greatest Date while the strings are built, so no
                // second pass is needed.
                WeatherStationUsedET lastSample = null;
                usedETsStr = new List<string>();
                if (value != null)
                {
                    foreach (var item in value)
                    {
                        if (item == null)
                            continue;

                        var val = Utilities.GetFormattedValueWithOptionalDecimalPlaces(UnitBL.Convert(Unit.Units.Milimeter, etUnit, item.Value), decimalPlaces, etUnitAbbr);
                        var txt = string.Format("{0}: {1}", item.Date.Date.ToShortDateString(), val);
                        usedETsStr.Add(txt);

                        if (lastSample == null)
                            lastSample = item;

                        // The comparison uses the full Date including time, while the strings show
                        // only the date part. Example: two entries on day 5, one at 06:00 and one
                        // at 18:00, both display as day 5, but the 18:00 one becomes LastUsedET.
                        if (item.Date > lastSample.Date)
                            lastSample = item;
                    }
                }

                if (lastSample != null)
                {
                    // Formatted the same way as each UsedETsStr entry, so LastUsedET matches one
                    // of those strings.
                    var val = Utilities.GetFormattedValueWithOptionalDecimalPlaces(UnitBL.Convert(Unit.Units.Milimeter, etUnit, lastSample.Value), decimalPlaces, etUnitAbbr);
                    LastUsedET = string.Format("{0}: {1}", lastSample.Date.Date.ToShortDateString(), val);
                }
                else
                    LastUsedET = string.Empty;
            }
        }

        /// <summary>
        /// Leaves id, name, status text and status image unset; StatusText and StatusImage stay
        /// null until assigned.
        /// </summary>
        public WeatherStationModel()
        {

        }

        /// <summary>
        /// ws must be non-null, since its Id, Name and Description are read directly.
        /// </summary>
        public WeatherStationModel(WeatherStation ws, int utcOffset)
        {
            id = ws.Id;
            name = ws.Name;
            desc = ws.Description;

            this.utcOffset = utcOffset;

            // The sortable string serves ordering and the formatted string is what is shown; both
            // use the same offset.
            LastSample = ElreLioUtils.GetSortedDatetime(ws.LastSample, this.utcOffset);
            LastSampleStr = Utilities.GetFormattedDateTime(ws.LastSample, this.utcOffset);

            // Status is a bit mask; any entry with the communication-failure bit set shows as
            // failed, and a null status counts as OK.
            if ((ws.Status.GetValueOrDefault() & (int)WeatherStation.StatusBits.CommFail) != 0)
            {
                StatusText = IccDictionary.CommFail;
                // The icon key ends in "_cf" for a communication failure and in "_ok" otherwise.
                StatusImage = "ws_cf";
            }
            else
            {
                StatusText = SytarexDictionary.StatusOK;
                StatusImage = "ws_ok";
            }
        }

        #region IEntity
        public int Id { get { return id; } }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.WeatherStation;
            }
        }
        public string Name { get { return name; } }
        public string Desc { get { return desc; } }

        public string StatusImage { get; set; }

        public UserModel User { get; set; }


        /// <summary>
        /// Stored and returned as is; CanEdit does not read it.
        /// </summary>
        public int? Authority { get { return authority; } set { authority = value; } }

        /// <summary>
        /// Reads User.User whenever canEdit is false, so User must be set before this or
        /// CanSetLocation is read.
        /// </summary>
        public bool CanEdit { get { return canEdit || User.User.Supervisor; } set { canEdit = value; } }

        /// <summary>
        /// Read by the ET setters only when they are assigned; changing Project afterwards does not
        /// reformat strings already built.
        /// </summary>
        public Project Project { get; set; }

        public string StatusText { get; set; }

        public string BaseClass
        {
            get
            {
                return "weatherstation";
            }
        }

        /// <summary>
        /// Always 0 for a weather station.
        /// </summary>
        public int AccessId
        {
            get
            {
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// Plain stored values, null until assigned, unlike the constructor-filled properties.
        /// </summary>
        public double? Longitude
        {
            get
            {
                return longitude;
            }
            set
            {
                longitude = value;
            }
        }

        public double? Latitude
        {
            get
            {
                return latitude;
            }
            set
            {
                latitude = value;
            }
        }
        public ElementLinkModel GetEntityLink()
        {
            throw new NotImplementedException();
        }

        public bool CanSample
        {
            get
            {
                return false;
            }
        }

        public string LastSample { get; private set; }

        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        /// <summary>
        /// Written only by the UsedETs setter, so it stays null until UsedETs is assigned.
        /// </summary>
        public string LastUsedET { get; private set; }

        #region esri
        /// <summary>
        /// A supervisor, or any user on a station whose edit flag is set, may place the station on
        /// the map.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return CanEdit;
            }
        }
        #endregion

    }
}
