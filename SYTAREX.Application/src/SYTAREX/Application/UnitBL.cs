/*
 * Converts numbers between units with a linear formula built from each unit's A and B
 * coefficients. The overloads that take unit codes look the units up in the cache and pass them to
 * the four-argument Convert, which does the arithmetic. TrimValue snaps a value to whole limit
 * units and returns it in database units. ToLimitUnits follows the same path but does no rounding.
 * GetUnitsList filters units by class and builds translated lookup entries.
 */
using static SYTAREX.Application.CacheData;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class UnitBL
    {
        public enum Columns
        {
            None = 0,
            Name = 1,
            Abbreviation = 2,
            A = 3,
            B = 4,
            Class=5
        }
        public static double Convert(Domain.Unit.Units sourceUnitCode, Domain.Unit targetUnit, double value)
        {
            return Convert(Cache.GetUnit((int)sourceUnitCode), targetUnit, value);
        }

        public static double Convert(Domain.Unit sourceUnit, Domain.Unit.Units targetUnitCode, double value)
        {
            var targetUnit = Cache.GetUnit((int)targetUnitCode);
            return Convert(sourceUnit, targetUnit, value);
        }
        public static double Convert(Domain.Unit.Units sourceUnitCode, Domain.Unit.Units targetUnitCode, double value)
        {
            var sourceUnit = Cache.GetUnit((int)sourceUnitCode);
            var targetUnit = Cache.GetUnit((int)targetUnitCode);
            return Convert(sourceUnit, targetUnit, value);
        }
        /// <summary>
        /// Computes (value - target.B) * target.A / source.A + source.B, rounded to 8 decimals; for
        /// example, value 10 with target A=2, B=1 and source A=4, B=3 gives 9*2/4+3 = 7.5. A null
        /// unit or a source A of zero returns the value unchanged, which also avoids dividing by
        /// zero.
        /// </summary>
        public static double Convert(Domain.Unit sourceUnit, Domain.Unit targetUnit, double value)
        {
            if (sourceUnit == null || targetUnit == null) {
                return value;
            }
            if (sourceUnit.A == 0)
            {
                return value;
            }
            return Math.Round((value - targetUnit.B) * targetUnit.A / sourceUnit.A + sourceUnit.B, 8);
        }

        /// <summary>
        /// Goes from view units to database units, rounds to a whole number in limit units, then
        /// converts back, so the result is in database units rather than view units; Math.Round
        /// rounds halves to even, so 2.5 becomes 2.
        /// </summary>
        public static double TrimValue(Domain.Unit viewUnit, Domain.Unit dbUnit, Domain.Unit limitUnit, double viewValue)
        {
            if ( viewUnit==null || dbUnit==null || limitUnit==null) {
                return viewValue;
            }
            var dbValue= Convert(viewUnit, dbUnit, viewValue);
            var limitValue= Math.Round(Convert(dbUnit,limitUnit,dbValue));
            return Convert(limitUnit, dbUnit, limitValue);
        }

        /// <summary>
        /// Same as the other TrimValue without the view step; if either code has no cached unit,
        /// dbValue comes back untouched.
        /// </summary>
        public static double TrimValue(Domain.Unit.Units dbUnitCode, Domain.Unit.Units limitUnitCode, double dbValue)
        {
            var dbUnit = Cache.GetUnit((int)dbUnitCode);
            var limitUnit = Cache.GetUnit((int)limitUnitCode);
            if (dbUnit == null || limitUnit == null) {
                return dbValue;
            }
            var limitValue = Math.Round(Convert(dbUnit, limitUnit, dbValue));
            return Convert(limitUnit, dbUnit, limitValue);
        }
        /// <summary>
        /// The result stays in limit units and is not rounded.
        /// </summary>
        public static double ToLimitUnits(Domain.Unit viewUnit, Domain.Unit dbUnit, Domain.Unit limitUnit, double viewValue)
        {
            if (viewUnit == null || dbUnit == null || limitUnit == null) {
                return viewValue;
            }
            var dbValue = Convert(viewUnit, dbUnit, viewValue);
            return Convert(dbUnit, limitUnit, dbValue);
        }
        public static List<LookupData> GetUnitsList(Domain.Unit.UnitTypes unitType, List<Domain.Unit> unitsList)
        {
            var units = new List<LookupData>();
            foreach (var unit in unitsList)
            {
                // Class is a byte, so the unit type is cast to compare with it.
                if (unit.Class == (byte)unitType)
                {
                    var abbr = unit.Abbreviation;
                    var name = unit.Name;
                    // Translate sets the abbreviation and name through out parameters, replacing
                    // the values read just above.
                    Domain.Unit.Translate(unit.Id, out abbr, out name);
                    units.Add(new LookupData(null, unit.Id, abbr, name));
                }
            }
            return units;
        }
    }
}
