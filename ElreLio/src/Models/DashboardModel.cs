/*
 * Wraps a subsystem summary and its project for a dashboard view and answers the shared entity
 * interface with fixed values. The constructor stores the summary as Data and keeps the project;
 * every count property then subtracts from Data's totals and clamps at zero. Every total property
 * reads the project's water or fertilizer unit from the cache, converts the summary's cubic-meter
 * amount into it, and places the formatted number in a localized template. When Data is null,
 * counts read 0, totals read empty and Id is 0. Permissions and location are constants rather than
 * computed per user.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Resources;
using System;

namespace ElreLio.Models
{
    /// <summary>
    /// Dashboard ElreLio model to be displayed on an ElreLio view
    /// </summary>
    public class DashboardModel : IEntity
    {
        /// <summary>
        /// These owner fields are never assigned in this class.
        /// </summary>
        IccEntityType ownerType;
        int ownerId;
        int filedUnitID;
        /// <summary>
        /// The project whose quantity units and decimal places drive every total property; only the
        /// constructor sets it.
        /// </summary>
        Project project;

       
        #region construction

        /// <summary>
        /// The name and description are kept exactly as given and are not taken from db. Data may
        /// be null here, and every reader checks for that before using it. The project must be
        /// present once Data is set, because the totals read its units without checking for null.
        /// </summary>
        public DashboardModel(SubSystemSummary db, string name, string description, Project p)
        {
            Name = name;
            Desc = description;
            Data = db;
            project = p;
        }
        
        /// <summary>
        /// Lines not running, clamped at 0 so inconsistent counts never show a negative number.
        /// </summary>
        public int MainLineStop
        {
            get { 
                if(Data == null)
                    return 0;
                // For example, 8 lines in total with 5 running gives 3, while 5 in total with 8
                // running gives 0 rather than -3.
                return Math.Max(0, Data.MainLinesTotal - Data.MainLinesRun);
            }
        }

        public int ValvesClosed
        {
            get { 
                if(Data == null)
                    return 0;
                // Valves open by program and by hand are both subtracted; e.g. 10 total, 3
                // program, 2 manual gives 5 closed.
                return Math.Max(0, Data.ValvesTotal - Data.ValvesProgramOpen - Data.ValvesManualOpen);
            }
        }

        public int FertPumpsClosed
        {
            get { 
                if(Data == null)
                    return 0;
                // For example, 6 pumps in total with 4 in use gives 2 closed.
                return Math.Max(0, Data.FertPumpsTotal - Data.FertPumpsInUse);
            }
        }

        public int FilterProgramsClosed
        {
            get { 
                if(Data == null)
                    return 0;
                // Programs that are not flushing count as closed, for example 4 filters with 1
                // flushing gives 3. The result is clamped the same way as the other counts.
                return Math.Max(0, Data.FiltersTotal - Data.FiltersFlushing);
            }
        }

        /// <summary>
        /// Every total reads the project through this accessor, so the project stored by the
        /// constructor is the only one consulted.
        /// </summary>
        private Project GetProject()
        { 
            return this.project;
        }

        public string AccToday
        {
            get
            {
                if(Data == null)
                    return string.Empty;

                Project p = GetProject();
                // Totals are stored in cubic meters and converted to the project's water unit; if
                // that unit is not in the cache the text is empty rather than showing an
                // unconverted number.
                Unit unit = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                if(unit == null)
                    return string.Empty;
                // Decimal places come from the project, not the unit, so every water total on the
                // page uses the same precision.
                int decimalPlaces = p.WaterVolumeDecimalPlaces;
                // Data.AccDay is treated as a cubic-meter amount and converted into the project's
                // unit before it is formatted.
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccDay);
                // The formatted number carries the unit abbreviation. The wording around it comes
                // from the resource dictionary, so each period has its own template.
                return string.Format(SytarexDictionary.SubSystem_TodayAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        public string AccFertToday
        {
            get
            {
                if(Data == null)
                    return string.Empty;

                Project p = GetProject();
                // Fertilizer totals use their own project unit and decimal places, separate from
                // water.
                Unit unit = CacheData.Cache.GetUnit(p.FertQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.FertVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccFertDay);
                return string.Format(SytarexDictionary.SubSystem_TodayFertAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        /// <summary>
        /// Follows the same steps as AccToday over the week's total. The week, month and year
        /// properties differ only in the summary field and the template they read.
        /// </summary>
        public string AccWeek
        {
            get
            {
                if(Data == null)
                    return string.Empty;

                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.WaterVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccWeek);
                return string.Format(SytarexDictionary.SubSystem_WeekAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        /// <summary>
        /// This is the fertilizer counterpart of AccWeek and uses the fertilizer unit and decimal
        /// places.
        /// </summary>
        public string AccFertWeek
        {
            get
            {                if(Data == null)
                    return string.Empty;

                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.FertQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.FertVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccFertWeek);
                return string.Format(SytarexDictionary.SubSystem_WeekFertAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        /// <summary>
        /// Uses the water unit and precision, like AccToday, over the month's total.
        /// </summary>
        public string AccMonth
        {
            get
            {
                if(Data == null)
                    return string.Empty;
                            
                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.WaterVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccMonth);
                return string.Format(SytarexDictionary.SubSystem_MonthAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        public string AccFertMonth
        {
            get
            {
                if(Data == null)
                    return string.Empty;
                
                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.FertQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.FertVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccFertMonth);
                return string.Format(SytarexDictionary.SubSystem_MonthFertAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        /// <summary>
        /// Uses the water unit and precision, like AccToday, over the year's total.
        /// </summary>
        public string AccYear
        {
            get
            {
                if(Data == null)
                    return string.Empty;

                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.WaterQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.WaterVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccYear);
                return string.Format(SytarexDictionary.SubSystem_YearAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }
        
        /// <summary>
        /// This is the fertilizer counterpart of AccYear. Because the fertilizer and water variants
        /// use separate project settings, the two can show different units and precision.
        /// </summary>
        public string AccFertYear
        {
            get
            {                if(Data == null)
                    return string.Empty;
                
                Project p = GetProject();
                Unit unit = CacheData.Cache.GetUnit(p.FertQuantityUnit);
                if(unit == null)
                    return string.Empty;
                int decimalPlaces = p.FertVolumeDecimalPlaces;
                double value = UnitBL.Convert(Unit.Units.CubicMeter, unit, Data.AccFertYear);
                return string.Format(SytarexDictionary.SubSystem_YearFertAcc, Utilities.GetFormattedValue(value, decimalPlaces, unit.Abbreviation));
            }
        }

        #endregion construction

        #region properties

        /// <summary>
        /// The private setter means only the constructor assigns Data, so a model keeps the summary
        /// it was built with.
        /// </summary>
        public SubSystemSummary Data { get; private set; }

        /// <summary>
        /// Dashboard identity is the subsystem summary's id; 0 when no summary is attached.
        /// </summary>
        public int Id
        {
            get
            {
                if(Data == null)
                    return 0;
                return Data.Id;
            }
        }
        /// <summary>
        /// Reports the same subsystem-summary type that GetEntityLink passes, so both identify the
        /// dashboard the same way.
        /// </summary>
        public int EntityType { get { return (int)SYTAREX.Application.IccEntityType.SubSystemSummary; } }
        public string Name { get; set; }
        public string Desc { get; set; }
        #endregion properties
        #region interface
        public ElementLinkModel GetEntityLink()
        {
            // A dashboard has no status or position, so the link carries empty status strings and
            // 0,0 coordinates.
            return new ElementLinkModel(Id, Name, Desc, string.Empty, string.Empty, SYTAREX.Application.IccEntityType.SubSystemSummary, (double?)0, (double?)0);
        }
        #endregion interface
        #region interface
        /// <summary>
        /// Dashboard access is not checked per user; operate and edit are always granted.
        /// </summary>
        public bool CanOperate { get { return true; } }
        public bool CanEdit { get { return true; } }
        /// <summary>
        /// The permission properties here ignore the user, because they return constants.
        /// </summary>
        public UserModel User { get; set; }
        public string BaseClass { get { return "dashboard"; } }
        /// <summary>
        /// Sampling follows CanOperate and is therefore always true.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }
        /// <summary>
        /// This property and the three after it are never assigned in this class, so they stay
        /// null.
        /// </summary>
        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        /// <summary>
        /// Always 0, which matches the calculated-value model's access id.
        /// </summary>
        public int AccessId { get { return 0; } }
        /// <summary>
        /// A dashboard carries no status, so both the image and the text are empty, as in its
        /// entity link.
        /// </summary>
        public string StatusImage { get { return string.Empty; } }
        public string StatusText { get { return string.Empty; } }
        /// <summary>
        /// Location is fixed at 0 and setting it has no effect, which matches CanSetLocation being
        /// false.
        /// </summary>
        public double? Longitude { get { return (double?)0; } set { return; } }
        public double? Latitude { get { return (double?)0; } set { return; } }
        public bool CanSetLocation => false;
        
        #endregion interface
    }
}
