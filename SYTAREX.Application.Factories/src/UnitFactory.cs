/*
 * Keeps a list of measurement units in step with a fixed built-in table and creates user-defined
 * units. CreateUnits keeps the caller's list, indexes it by Id, then calls SetUnit once per table
 * row. SetUnit overwrites name, abbreviation, class and the factors A and B on a matching entry,
 * or appends a new entry marked Added, so the caller's list ends up holding the whole table ready
 * to save. SetUnit relies on the two fields that CreateUnits sets and is called only from there.
 * CreateUnit and the SetDefault overloads build editable units with factors 1 and 0.
 */
using SYTAREX.Application.Validation;
using SYTAREX.Domain;
using TrackableEntities;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class UnitFactory
    {
        #region private fields 
        /// <summary>
        /// Index of the entries passed to CreateUnits, rebuilt on every call. Units that SetUnit
        /// appends are not added to it, so two SetUnit calls with the same id missing from the
        /// input would append two entries.
        /// </summary>
        private Dictionary<int, Unit> dicUnit;
        /// <summary>
        /// The caller's list itself, not a copy, so entries appended by SetUnit show up in the
        /// caller's list.
        /// </summary>
        private List<Unit> units;
        #endregion

        #region public methods
        public void CreateUnits(List<Unit> units)
        {
            this.units = units;
            dicUnit = new Dictionary<int, Unit>();

            foreach (var unit in units)
            {
                // Dictionary.Add throws on a repeated key, so the input list must not hold two
                // units with the same Id.
                dicUnit.Add(unit.Id, unit);
            }
            // In the volume rows the entry with A 1 (Cubic Meter) is the reference, and A is how
            // many of the unit make one of it: 1 M³ is 1000 l, 264.2 gal or about 0.00081 ac-ft.
            SetUnit((int)Unit.Units.Liter, "Liter", "l", (int)Common.UnitClassification.Volume, 1000, 0);
            SetUnit((int)Unit.Units.CubicMeter, "Cubic Meter", "M³", (int)Common.UnitClassification.Volume, 1, 0);
            SetUnit((int)Unit.Units.Gallon, "Gallon", "gal", (int)Common.UnitClassification.Volume, 264.2, 0);
            SetUnit((int)Unit.Units.KiloGallon, "Kilo Gallon", "Kgal", (int)Common.UnitClassification.Volume, 0.2642, 0);
            // 1 mm of water over a dunam of 1000 m² is 1 M³, which is why mm/Dunam and accumulated
            // mm share A 1 with Cubic Meter.
            SetUnit((int)Unit.Units.mmdunam, "mm/Dunam", "mm/dn", (int)Common.UnitClassification.Volume, 1, 0);
            SetUnit((int)Unit.Units.AcreFoot, "Acre-Foot", "ac-ft", (int)Common.UnitClassification.Volume, 0.0008107144, 0);
            // From here on the ids are literals next to the enum-based ones above. Each new row
            // needs an id not used elsewhere in the table, or it overwrites the earlier row.
            SetUnit(47, "accumulated mm", "mm", (int)Common.UnitClassification.Volume, 1, 0);
            SetUnit(48, "accumulated \"", "\"", (int)Common.UnitClassification.Volume, 0.03937, 0);
            SetUnit(49, "Acre-Inches", "ac-in", (int)Common.UnitClassification.Volume, 0.0097285728183, 0);

            // For these pulse sizes A is how many pulses make one cubic meter: 0.1 l gives 10000,
            // 0.5 l gives 2000 and 10 M³ gives 0.1. The 0.2 mm pulse gives 5 because 1 M³ counts
            // as 1 mm over a dunam.
            SetUnit(4, "0.1 Liter", "0.1 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 10000, 0);
            SetUnit(5, "0.25 Liter", "0.25 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 4000, 0);
            SetUnit(1, "0.5 Liter", "0.5 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 2000, 0);
            SetUnit(6, "1 Liter", "1 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 1000, 0);
            SetUnit(7, "10 Liter", "10 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 100, 0);
            SetUnit(8, "100 Liter", "100 l", (int)Common.UnitClassification.MilliliterAccumulationPulse, 10, 0);
            SetUnit(14, "1 Cubic Meter", "1 M³", (int)Common.UnitClassification.MilliliterAccumulationPulse, 1, 0);
            SetUnit(15, "10 Cubic Meter", "10 M³", (int)Common.UnitClassification.MilliliterAccumulationPulse, 0.1, 0);
            SetUnit(2, "0.1 Gallon", "0.1 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 2642, 0);
            SetUnit(3, "0.25 Gallon", "0.25 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 1056.8, 0);
            SetUnit(16, "0.5 Gallon", "0.5 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 528.4, 0);
            SetUnit(9, "1 Gallon", "1 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 264.2, 0);
            SetUnit(10, "10 Gallon", "10 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 26.42, 0);
            SetUnit(11, "100 Gallon", "100 gal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 2.642, 0);
            SetUnit(12, "1 Kilo Gallon", "1 Kgal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 0.2642, 0);
            SetUnit(13, "10 Kilo Gallon", "10 Kgal", (int)Common.UnitClassification.MilliliterAccumulationPulse, 0.02642, 0);
            SetUnit(17, "0.2 mm", "0.2 mm", (int)Common.UnitClassification.MilliliterAccumulationPulse, 5, 0);
            SetUnit(18, "0.01\"", "0.01\"", (int)Common.UnitClassification.MilliliterAccumulationPulse, 3.937, 0);
            SetUnit(19, "0.1 mm", "0.1 mm", (int)Common.UnitClassification.MilliliterAccumulationPulse, 10, 0);
            SetUnit(20, "0.25 mm", "0.25 mm", (int)Common.UnitClassification.MilliliterAccumulationPulse, 4, 0);
            SetUnit(21, "100 Cubic Meter", "100 M³", (int)Common.UnitClassification.MilliliterAccumulationPulse, 0.01, 0);

            // Flow rates use Cubic Meter/Minute as the A 1 entry. The products are constant
            // expressions: 60 * 1000 = 60000 litres per hour for one M³ per minute, and 60 * 264.2
            // = 15852 for Gallon/Hour.
            SetUnit(50, "Liter/Hour", "L/H", (int)Common.UnitClassification.FlowRate, 60 * 1000, 0);
            SetUnit(51, "Cubic Meter/Hour", "M³/H", (int)Common.UnitClassification.FlowRate, 60, 0);
            SetUnit(52, "Liter/Minute", "L/Min", (int)Common.UnitClassification.FlowRate, 1 * 1000, 0);
            SetUnit(53, "Cubic Meter/Minute", "M³/Min", (int)Common.UnitClassification.FlowRate, 1, 0);
            SetUnit(54, "Gallon/Minute", "gal/Min", (int)Common.UnitClassification.FlowRate, 264.2, 0);
            SetUnit(55, "Kilo Gallon/Minute", "Kgal/Min", (int)Common.UnitClassification.FlowRate, 0.2642, 0);
            SetUnit(56, "Gallon/Hour", "gal/Hour", (int)Common.UnitClassification.FlowRate, 60 * 264.2, 0);
            SetUnit(57, "Kilo Gallon/Hour", "Kgal/Hour", (int)Common.UnitClassification.FlowRate, 60 * 0.2642, 0);
            SetUnit(58, "Liter/Second", "L/S", (int)Common.UnitClassification.FlowRate, 16.666, 0);
            SetUnit(59, "Cubic Meter/Second", "M³/Sec", (int)Common.UnitClassification.FlowRate, 0.01666, 0);
            SetUnit(60, "mm/Hour", "mm/h", (int)Common.UnitClassification.FlowRate, 60, 0);
            SetUnit(61, "inch/Hour", "\"/h", (int)Common.UnitClassification.FlowRate, 2.362, 0);

            // Speeds use Meter/Minute as the A 1 entry: one m/min is 0.06 KM/Hr and about 0.0167
            // m/Sec.
            SetUnit(100, "Meter/Second", "m/Sec", (int)Common.UnitClassification.Speed, 0.0166666, 0);
            SetUnit(101, "Meter/Minute", "m/Min", (int)Common.UnitClassification.Speed, 1, 0);
            SetUnit(102, "Kilometer/Hour", "KM/Hr", (int)Common.UnitClassification.Speed, 0.06, 0);
            SetUnit(103, "Mile/Hour", "Mile/Hr", (int)Common.UnitClassification.Speed, 0.037, 0);
            SetUnit(104, "Feet/Min", "Ft/Min", (int)Common.UnitClassification.Speed, 3.281, 0);
            SetUnit(105, "Feet/Sec", "Ft/Sec", (int)Common.UnitClassification.Speed, 0.055, 0);
            SetUnit(106, "Yard/Sec", "Yd/Sec", (int)Common.UnitClassification.Speed, 0.018227, 0);
            SetUnit(107, "Yard/Minute", "Yd/Min", (int)Common.UnitClassification.Speed, 1.093613, 0);
            SetUnit(108, "Yard/Hour", "Yd/Hr", (int)Common.UnitClassification.Speed, 65.616667, 0);
            SetUnit(109, "mm/Hour", "mm/Hr", (int)Common.UnitClassification.Speed, 1, 0);
            SetUnit(110, "inch/Hour", "in/Hr", (int)Common.UnitClassification.Speed, 1, 0);

            // Area factors count units per square meter: 0.0001 Hectare, 0.001 Dunam and 10.764
            // square feet.
            SetUnit(150, "Square Meter", "M²", (int)Common.UnitClassification.Area, 1, 0);
            SetUnit(151, "Acre", "Acre", (int)Common.UnitClassification.Area, 0.000247105, 0);
            SetUnit(152, "Dunham", "Dunam", (int)Common.UnitClassification.Area, 0.001, 0);
            SetUnit(153, "Square Kilometer", "KM²", (int)Common.UnitClassification.Area, 0.000001, 0);
            SetUnit(154, "Hectare", "Hc", (int)Common.UnitClassification.Area, 0.0001, 0);
            SetUnit(155, "Square Feet", "Ft²", (int)Common.UnitClassification.Area, 10.764, 0);
            SetUnit(156, "Square Yard", "Yd²", (int)Common.UnitClassification.Area, 1.19599, 0);
            SetUnit(157, "mu 亩", "mu", (int)Common.UnitClassification.Area, 0.0015, 0); // 1 mu (Chinese) = 1/15 Hectare

            // Lengths count per millimeter. The two per-dunam rows reuse the volume equivalence: 1
            // mm over a dunam is 1 M³, or 1000 liters.
            SetUnit(200, "Meter", "M", (int)Common.UnitClassification.Length, 0.001, 0);
            SetUnit(201, "Inch", "\"", (int)Common.UnitClassification.Length, 0.039372, 0);
            SetUnit(202, "Milimeter", "mm", (int)Common.UnitClassification.Length, 1, 0);
            SetUnit(203, "Centimeter", "cm", (int)Common.UnitClassification.Length, 0.1, 0);
            SetUnit(204, "Kilometer", "KM", (int)Common.UnitClassification.Length, 0.000001, 0);
            SetUnit(205, "Feet", "Ft", (int)Common.UnitClassification.Length, 0.003281, 0);
            SetUnit(206, "Yard", "Yd", (int)Common.UnitClassification.Length, 0.001094, 0);
            SetUnit(207, "Liter/Dunam", "Ltr/Dnm", (int)Common.UnitClassification.Length, 1000, 0);
            SetUnit(208, "Cubic Meter/Dunam", "M³/Dnm", (int)Common.UnitClassification.Length, 1, 0);

            // Pressures count per atmosphere: 1 Atm is 1.01325 bar, 101.325 kPa or 14.695949 PSI.
            SetUnit(250, "Atmosphere", "Atm", (int)Common.UnitClassification.Pressure, 1, 0);
            SetUnit(251, "Bars", "bar", (int)Common.UnitClassification.Pressure, 1.01325, 0);
            SetUnit(252, "Inch of Water", "\"H2O", (int)Common.UnitClassification.Pressure, 406.782462, 0);
            SetUnit(253, "Inch of Mercury", "\"Hg", (int)Common.UnitClassification.Pressure, 29.921261, 0);
            SetUnit(254, "KiloPascals", "kPa", (int)Common.UnitClassification.Pressure, 101.325, 0);
            SetUnit(255, "Millibars", "mBar", (int)Common.UnitClassification.Pressure, 1013.25, 0);
            SetUnit(256, "Millimeters of mercury", "mmHg", (int)Common.UnitClassification.Pressure, 760.0021, 0);
            SetUnit(257, "Millimeters of water", "mmH2O", (int)Common.UnitClassification.Pressure, 10332.274528, 0);
            SetUnit(258, "Pound force / Sq. Inch", "PSI", (int)Common.UnitClassification.Pressure, 14.695949, 0);
            SetUnit(259, "Pascal", "Pa", (int)Common.UnitClassification.Pressure, 101325, 0);
            SetUnit(260, "Torr", "Tr", (int)Common.UnitClassification.Pressure, 760.0021, 0);
            SetUnit(261, "centibars", "cBar", (int)Common.UnitClassification.Pressure, 101.325, 0);


            // B is zero in every row of the table except this one (32) and Kelvin (-273.15).
            SetUnit(300, "Celsius", "°C", (int)Common.UnitClassification.Temperature, 1, 32);
            SetUnit(301, "Fahrenheit", "°F", (int)Common.UnitClassification.Temperature, 1.8, 0);
            SetUnit(302, "Kelvin", "°K", (int)Common.UnitClassification.Temperature, 1, -273.15);

            SetUnit(350, "pH", "pH", (int)Common.UnitClassification.pH, 1, 0);

            SetUnit(400, "Millisiemens/Centimeter", "mS/cm", (int)Common.UnitClassification.EC, 1, 0);
            SetUnit(401, "Siemens/Centimeter", "S/cm", (int)Common.UnitClassification.EC, 1000, 0);
            SetUnit(402, "MicroSiemens/Centimeter", "microS/cm", (int)Common.UnitClassification.EC, 0.001, 0);
            SetUnit(403, "EC", "EC", (int)Common.UnitClassification.EC, 0.001, 0);
            SetUnit(404, "CF", "CF", (int)Common.UnitClassification.EC, 0.0001, 0);
            SetUnit(405, "MilliOhm/Centimeter", "mOhm/cm", (int)Common.UnitClassification.EC, 1, 0);
            SetUnit(406, "MilliOhm/Meter", "mOhm/m", (int)Common.UnitClassification.EC, 100, 0);
            // The product evaluates to 0.00000156.
            SetUnit(407, "ppm TDS", "ppm TDS", (int)Common.UnitClassification.EC, 0.001 * 0.001 * 1.56, 0); // conversion from CF

            SetUnit(450, "Nephelometric turbidity unit", "NTU", (int)Common.UnitClassification.Turbidity, 1, 0);

            SetUnit(500, "Volt", "V", (int)Common.UnitClassification.Voltage, 1, 0);
            SetUnit(501, "MilliVolt", "mV", (int)Common.UnitClassification.Voltage, 0.001, 0);

            SetUnit(550, "Amper", "A", (int)Common.UnitClassification.Ampere, 1, 0);
            SetUnit(551, "MilliAmper", "mA", (int)Common.UnitClassification.Ampere, 0.001, 0);

            SetUnit(600, "Watt", "W", (int)Common.UnitClassification.Power, 1, 0);
            SetUnit(601, "KiloWatt", "KW", (int)Common.UnitClassification.Power, 1000, 0);

            SetUnit(650, "Watt/Hour", "W/H", (int)Common.UnitClassification.PowerHour, 1, 0);
            SetUnit(651, "KiloWatt/Hour", "KW/H", (int)Common.UnitClassification.PowerHour, 1000, 0);

            SetUnit(700, "Percent", "%", (int)Common.UnitClassification.Dimentionless, 1, 0);
            SetUnit(701, "Permil", "‰", (int)Common.UnitClassification.Dimentionless, 1 / 10.0, 0); // Per mil (in Hebrew: אלפית, Promile - ‰)[1][2] or per mille (from Latin: pro mille) is one part in 1000

            //tilt
            SetUnit(720, "Angle", "°", (int)Common.UnitClassification.Angle, 1, 0);
            SetUnit(721, "Minute", "'", (int)Common.UnitClassification.Angle, 1/60, 0);
            SetUnit(722, "Second", "\"", (int)Common.UnitClassification.Angle, 1/3600, 0);
            SetUnit(723, "Degree", "°", (int)Common.UnitClassification.Angle, 1, 0);
            SetUnit(724, "Radians", "rad", (int)Common.UnitClassification.Angle, 1, 0);
            SetUnit(725, "Turns", "trn", (int)Common.UnitClassification.Angle, 1, 0);
            SetUnit(726, "Grads", "grd", (int)Common.UnitClassification.Angle, 1, 0);

            //solar radiation https://ec.europa.eu/jrc/en/pvgis/conversions/convert
            SetUnit(750, "Joules/m²", "J/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(751, "Kilo Joules / m²", "KJ/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(752, "Mega Joulse / m²", "MJ/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(753, "Kilo Watt hour / m²", "KWh/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(754, "Kilo Watt / m²", "KW/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(755, "Watt / m²", "W/m²", (int)Common.UnitClassification.Radiation, 1, 0);
            SetUnit(756, "µmol/m²/s", "µmol/m²/s", (int)Common.UnitClassification.Radiation, 1, 0);//sunlight 1W/m^2=4.56 µmol/m^2/sec

            SetUnit(800, "Liter/Dunam", "L/Dunam", (int)Common.UnitClassification.NutrientApplicationRate, 1, 0);
            SetUnit(801, "Cube/Dunam", "M³/Dunam", (int)Common.UnitClassification.NutrientApplicationRate, 1, 0);
            SetUnit(802, "Galon/Acres", "g/acres", (int)Common.UnitClassification.NutrientApplicationRate, 1, 0);
            
            SetUnit(850, "Kg", "Kg", (int)Common.UnitClassification.Weight, 1, 0);
            SetUnit(851, "Pound", "pound", (int)Common.UnitClassification.Weight, 1, 0);

            SetUnit(900, "Seconds", "sec", (int)Common.UnitClassification.Time, 1, 0);

            // Every row of the Unknown class keeps A 1 and B 0.
            SetUnit(1000, "Unknown", "unknown", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1004, "CL", "cl", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1005, "Units", "units", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1006, "RSSI", "RSSI", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1007, "Hertz", "Hz", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1008, "PPM", "PPM", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1009, "Miligram/Liter", "mg/L", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1010, "Gram/Liter", "g/L", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1011, "Kilogram/Liter", "Kg/L", (int)Common.UnitClassification.Unknown, 1, 0);
            SetUnit(1012, "Gram/cc", "g/cc", (int)Common.UnitClassification.Unknown, 1, 0);

            // These rows come after ids 1000 to 1012 in call order. SetUnit does not depend on
            // order, only on the ids being distinct.
            SetUnit(870, "Kg/Dunam", "Kg/Dm", (int)Common.UnitClassification.NutrientQuantity, 1, 0);
            SetUnit(871, "Gram/M²", "gr/m²", (int)Common.UnitClassification.NutrientQuantity, 1, 0);
            SetUnit(872, "Paund/Acres", "pnd/acr", (int)Common.UnitClassification.NutrientQuantity, 0.112085116, 0);
            SetUnit(873, "Ounces/Acres", "oz/acr", (int)Common.UnitClassification.NutrientQuantity, 305.151727, 0);
        }

        /// <summary>
        /// If the id is already indexed, that entry is updated in place and its tracking state is
        /// not touched here. Otherwise a new Unit marked Added is appended to units. Either way all
        /// five values are overwritten, so the table's values replace stored ones on every
        /// CreateUnits run.
        /// </summary>
        private void SetUnit(int id, string name, string abbreviation, int classification, double A, double B)
        {
            Unit unit;
            if (!dicUnit.TryGetValue(id, out unit))
            {
                unit = new Unit();
                unit.TrackingState = TrackingState.Added;
                unit.Id = id;
                units.Add(unit);
            }
            unit.Name = name;
            unit.Abbreviation = abbreviation;
            unit.Class = classification;
            unit.A = A;
            unit.B = B;
        }

        /// <summary>
        /// unitType becomes the unit's Class. Id is left unset until the two-argument SetDefault
        /// takes NextId from the validation list. Editable is set true here, while SetUnit never
        /// sets Editable on table rows.
        /// </summary>
        public Unit CreateUnit(int unitType)
        {
            var unit = new Unit();
            unit.Class = unitType;
            SetDefault(unit);
            unit.Name = string.Empty;
            unit.Abbreviation = string.Empty;
            unit.A = 1;
            unit.B = 0;
            unit.Editable = true;
            return unit;
        }

        /// <summary>
        /// Combines the factor defaults with the next id reported by the validation list.
        /// </summary>
        public void SetDefault(Unit unit, ValidationUnits validationList)
        {
            SetDefault(unit);
            unit.Id = validationList.NextId;
        }

        /// <summary>
        /// A 1 and B 0 are the same pair the table gives reference rows such as Cubic Meter and
        /// Atmosphere.
        /// </summary>
        public void SetDefault(Unit unit)
        {
            unit.A = 1;
            unit.B = 0;
        }

        #endregion
    }
}
