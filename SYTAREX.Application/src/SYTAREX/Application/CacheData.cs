/*
 * Keeps in-memory tables of field unit types, I/O module types, units and app modules, each filled
 * from a caller-supplied list by one of the BuildData overloads. Every build fills a plain list
 * and a dictionary keyed by id or Guid. Three of the categories also get a LookupData list for
 * display. The query methods read these collections, so a category must be built before it is
 * queried. Only GetUnit and GetAppModule check for an unbuilt dictionary and return null; the
 * other dictionary lookups and the LINQ queries dereference their collection directly and would
 * throw a NullReferenceException.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;



using System.ComponentModel.Composition;
using Newtonsoft.Json.Serialization;

using System.ComponentModel;
using System.Linq;


using SYTAREX.Resources;


namespace SYTAREX.Application
{
    /// <summary>
    /// MEF exports the class under the ICacheData contract; the static Cache property is not
    /// assigned anywhere in this class.
    /// </summary>
    [Export(typeof(ICacheData))]
    public class CacheData : ICacheData
    {
        /// <summary>
        /// Pairs a requested unit id with a Unit slot; the Id is fixed at construction and Unit
        /// stays null until someone sets it.
        /// </summary>
        public class GetUnitEventArgs : EventArgs
        {
            public GetUnitEventArgs(int id)
            {
                this.Id = id;
            }

            public int Id { get; set; }
            public Unit Unit { get; set; }            
        }

        /// <summary>
        /// Shared instance that AnalogInputBL.GetValueText uses to resolve unit abbreviations, so
        /// it must be set and have units built before values are formatted.
        /// </summary>
        public static CacheData Cache { get; set; }

        private List<FieldUnitType> fieldUnitTypes;

        /// <summary>
        /// Keyed by FieldUnitType.Id and read by GetFUTypeLookup and GetFieldUnitType.
        /// </summary>
        private Dictionary<int, FieldUnitType> fieldUnitTypeDictionary;

        /// <summary>
        /// Returns the cached list instance itself, not a copy, so it is null until BuildData runs
        /// for field unit types, and a caller who changes it changes the cache.
        /// </summary>
        public List<LookupData> FieldUnitTypesLookup
        {
            get
            {
                return this.fieldUnitTypesLookup;
            }
        }

        public List<LookupData> IOModuleTypesLookup
        {
            get
            {
                return this.ioTypesLookup;
            }
        }

        public List<LookupData> UnitLookup
        {
            get
            {
                return unitLookup;
            }
        }

        public List<FieldUnitType> FieldUnitTypes
        {
            get
            {
                return this.fieldUnitTypes;
            }
        }

        public List<IOModuleType> ModuleTypeList
        {
            get
            {
                return this.ioModuleTypes;
            }
        }

        public List<Unit> UnitList
        {
            get
            {
                return this.units;
            }
        }

        private List<IOModuleType> ioModuleTypes;
        /// <summary>
        /// Keyed by IOModuleType.Id and read by GetModuleTypeLookup(int) and GetModuleType.
        /// </summary>
        private Dictionary<int, IOModuleType> moduleTypeDictionary;

        private List<Unit> units;
        private Dictionary<int, Unit> unitDictionary;

        private List<AppModule> appModules;
        /// <summary>
        /// Keyed by AppModule.Guid, so lookups by GUID string go through Guid.TryParse first.
        /// </summary>
        private Dictionary<Guid, AppModule> appModulesDictionary;

        private List<LookupData> fieldUnitTypesLookup;
        private List<LookupData> ioTypesLookup;
        private List<LookupData> unitLookup;

        public CacheData()
        {
        }

        /// <summary>
        /// The overload is picked at compile time from the list's element type, and each overload
        /// rebuilds only its own category.
        /// </summary>
        public void BuildData(List<FieldUnitType> fieldUnitTypes)
        {
            this.BuildCachedFieldUnitTypes(fieldUnitTypes);
        }

        public void BuildData(List<IOModuleType> moduleTypes)
        {
            this.BuildCachedIOModuleTypes(moduleTypes);
        }

        public void BuildData(List<Unit> units)
        {
            this.BuildCachedUnits(units);
        }

        public void BuildData(List<AppModule> appModules)
        {
            this.BuildCachedAppModules(appModules);
        }

        /// <summary>
        /// I/O Mudule Types
        /// </summary>
        /// <param name="list"></param>
        private void BuildCachedIOModuleTypes(List<IOModuleType> list)
        {
            // Fresh collections are created before the loop, so a second call replaces the old
            // tables instead of appending to them.
            this.moduleTypeDictionary = new Dictionary<int, IOModuleType>();
            this.ioModuleTypes = new List<IOModuleType> ();
            this.ioTypesLookup = new List<LookupData>();

            foreach (IOModuleType ioModuleType in list)
            {
                // Dictionary.Add throws an ArgumentException on a duplicate Id. For example, two
                // module types with Id 5 stop the build at the second one, leaving this category
                // only partly filled.
                this.moduleTypeDictionary.Add(ioModuleType.Id,ioModuleType);
                this.ioModuleTypes.Add(ioModuleType);
                // These entries carry no image; GetModuleTypeLookup(int) builds a new entry that
                // includes Image and CatalogNum.
                this.ioTypesLookup.Add(new LookupData(null, ioModuleType.Id, ioModuleType.Name,string.Empty));
            }
        }

        private void BuildCachedUnits(List<Unit> list)
        {
            this.unitDictionary = new Dictionary<int, Unit>();
            this.units = new List<Unit>();
            this.unitLookup = new List<LookupData>();

            foreach (Unit unit in list)
            {
                this.unitDictionary.Add(unit.Id, unit);
                this.units.Add(unit);
                // In unit lookups, Name holds the abbreviation and Description holds the full
                // name, the same mapping that GetUnitsLookup uses.
                this.unitLookup.Add(new LookupData(null, unit.Id, unit.Abbreviation, unit.Name));
            }
        }

        private void BuildCachedAppModules(List<AppModule> list)
        {
            this.appModulesDictionary = new Dictionary<Guid, AppModule>();
            this.appModules = new List<AppModule>();

            foreach (AppModule module in list)
            {
                // As with the other builds, a repeated Guid throws, and entries after it are not
                // added.
                this.appModulesDictionary.Add(module.Guid, module);
                this.appModules.Add(module);
            }
        }

       
        private void BuildCachedFieldUnitTypes(List<FieldUnitType> list)
        {
            this.fieldUnitTypeDictionary = new Dictionary<int, FieldUnitType>();
            this.fieldUnitTypes = new List<FieldUnitType>();
            this.fieldUnitTypesLookup = new List<LookupData>();

            foreach (FieldUnitType fieldUnitType in list)
            {
                this.fieldUnitTypeDictionary.Add(fieldUnitType.Id, fieldUnitType);
                this.fieldUnitTypes.Add(fieldUnitType);
                this.fieldUnitTypesLookup.Add(new LookupData(null, fieldUnitType.Id, fieldUnitType.Name,fieldUnitType.Description));
            }
        }

        /// <summary>
        /// Builds a new LookupData on each call, with the image and an empty description. Returns
        /// null for an unknown id.
        /// </summary>
        public LookupData GetFUTypeLookup(int fieldUnitTypeId)
        {
            if (this.fieldUnitTypeDictionary.ContainsKey(fieldUnitTypeId))
            {
                FieldUnitType fieldUnitType = this.fieldUnitTypeDictionary[fieldUnitTypeId];
                return new LookupData(fieldUnitType.Image, fieldUnitType.Id, fieldUnitType.Name, string.Empty);
            }

            return null;
        }

        public LookupData GetModuleTypeLookup(int moduleTypeId)
        {
            if (this.moduleTypeDictionary.ContainsKey(moduleTypeId))
            {
                IOModuleType moduleType = this.moduleTypeDictionary[moduleTypeId];
                return new LookupData(moduleType.Image, moduleType.Id, moduleType.Name, moduleType.CatalogNum);
            }

            return null;
        }

        /// <summary>
        /// Compares each module type's integer SlotType with the enum's value and returns an empty
        /// list when none match.
        /// </summary>
        public List<LookupData> GetModuleTypeLookup(SYTAREX.Application.SlotType slotType)
        {
            return ModuleTypeList
                .Where(mt => mt.SlotType == (int)slotType)
                .Select(mt => new LookupData(null, mt.Id, mt.Name, mt.CatalogNum))
                .ToList();
        }

        public List<IOModuleType> GetModuleTypes(SlotType slotType)
        {
            var types = ModuleTypeList
                .Where(mt => mt.SlotType == (int)slotType)
                .ToList();

            return types;
        }

        /// <summary>
        /// The unit is looked up in the dictionary, so an unknown id or an unbuilt table both give
        /// null.
        /// </summary>
        public Unit GetUnit(int unitId)
        {
            if (this.unitDictionary != null && this.unitDictionary.ContainsKey(unitId))
            {
                var unit = this.unitDictionary[unitId];

                if (unit != null)
                {                    
                    // The cached Unit object itself is passed to Unit.Translate on every
                    // successful lookup, before it is returned.
                    Unit.Translate(unit);
                }

                return unit;
            }

            return null;
        }

        /// <summary>
        /// Check if a unit belongs to a classification or not.
        /// 
        /// For example, the unit "Pa" belongs to Pressure.
        /// 
        /// Used in the "DataMapping window"
        /// 
        /// </summary>
        /// <param name="classification">the "classification" property from "DP" or "AI" database object</param>
        /// <param name="unitId">the "Unit.Id" propert from "DP" or "AI" database object</param>
        /// <returns>True/false</returns>
        public bool IsUnitBelong(UnitClassification classification, int unitId)
        {
            // True only when a unit with this id exists and its Class equals the classification's
            // integer value; an unknown id gives false.
            var exists = units.Where(u => u.Class == (int)classification && u.Id == unitId)
                .Select(u => u)
                .Any();

            
            return exists;
        }

        /// <summary>
        /// get units which belong a "UnitClassification". 
        /// For example: Pressure = 2 => gets all units about Pressure: Pa, Bar... 
        /// Temprature = 3 => gets all temperature unit: C, F.
        /// </summary>
        /// <param name="classification"></param>
        /// <returns></returns>
        public List<LookupData> GetUnitsLookup(UnitClassification classification)
        {

            // Sorting by abbreviation happens before translation, so the order follows the
            // untranslated names.
            List<LookupData> lst = units.Where(u => u.Class == (int)classification)
                .Select(u => new LookupData { Id = u.Id, Name = u.Abbreviation, Description = u.Name })
                .OrderBy(u => u.Name)
                .ToList();

            TranslateUnits(lst);

            return lst;
        }

        private void TranslateUnits(List<LookupData> units)
        {
            foreach (LookupData lookup in units)
            {
                string name;
                string description;

                // Translate can yield null for either output, and a null output leaves the
                // original abbreviation or name in place.
                Unit.Translate(lookup.Id, out name, out description);

                if (name != null)
                {
                    lookup.Name = name;
                }

                if (description != null)
                {
                    lookup.Description = description;
                }
            }
        }

        
        /// <summary>
        /// get units which belong a "UnitClassification". 
        /// For example: Pressure = 2 => gets all units about Pressure: Pa, Bar... 
        /// Temprature = 3 => gets all temperature unit: C, F.
        /// </summary>
        /// <param name="classification"></param>
        /// <returns></returns>
        public List<LookupData> GetUnitsLookup(UnitClassification[] classification)
        {
            // Each unit's integer Class is cast to UnitClassification and checked against the
            // array; Enumerable.Contains throws ArgumentNullException if the array is null.
            List<LookupData> lst = this.units.Where(u => classification.Contains((UnitClassification)u.Class))
                                         .Select(u => new LookupData { Id = u.Id, Name = u.Abbreviation, Description = u.Name })
                                         .OrderBy(u => u.Name)
                                         .ToList();

            TranslateUnits(lst);

            return lst;
        }

        public IOModuleType GetModuleType(int moduleTypeId)
        {
            if (this.moduleTypeDictionary.ContainsKey(moduleTypeId))
            {
                return this.moduleTypeDictionary[moduleTypeId];
            }
            return null;
        }

        /// <summary>
        /// Takes a SlotType but looks up the field unit type table by that enum's integer value.
        /// </summary>
        public FieldUnitType GetFieldUnitType(SlotType fieldUnitType)
        {
            if (this.fieldUnitTypeDictionary.ContainsKey((int)fieldUnitType))
            {
                return this.fieldUnitTypeDictionary[(int)fieldUnitType];
            }

            return null;
        }

        /// <summary>
        /// Returns null for a string that is not a GUID, for an unbuilt table, or for an unknown
        /// Guid. Parsing comes first, so a malformed string never reaches the dictionary.
        /// </summary>
        public AppModule GetAppModule(string guid)
        {
            Guid appModuleGuid;

            if (Guid.TryParse(guid, out appModuleGuid) == false)
            {
                return null;
            }

            if (this.appModulesDictionary == null)
            {
                return null;
            }

            if (this.appModulesDictionary.ContainsKey(appModuleGuid))
            {
                return this.appModulesDictionary[appModuleGuid];
            }

            return null;
        }
    }
}
