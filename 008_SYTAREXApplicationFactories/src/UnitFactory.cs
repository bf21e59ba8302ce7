using SYTAREX.Application.Validation;
using SYTAREX.Common.Constants;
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
        private Dictionary<int, Unit> dicUnit;
        private List<Unit> units;
        #endregion

        #region public methods
        /// <summary>
        /// Ownership: the caller's list is kept and changed in place, and missing units are
        /// appended to it. Ids in the input must be unique, because Dictionary.Add throws on a
        /// duplicate. Existing units with ids from the table below get their name, class and
        /// factors overwritten.
        /// </summary>
        public void CreateUnits(List<Unit> units)
        {
            this.units = units;
            dicUnit = new Dictionary<int, Unit>();

            foreach (var unit in units)
            {
                dicUnit.Add(unit.Id, unit);
            }
            // A is the factor from the class's base unit, which is the entry with A = 1 (here
            // cubic meter). For example, 1 M³ × 1000 gives 1000 l. B is an offset added after
            // scaling.
            SetUnit((int)UnitType.Liter, "Liter", "l", (int)UnitClasificationType.Volume, 1000, 0);
            SetUnit((int)UnitType.CubicMeter, "Cubic Meter", "M³", (int)UnitClasificationType.Volume, 1, 0);
            SetUnit((int)UnitType.Gallon, "Gallon", "gal", (int)UnitClasificationType.Volume, 264.2, 0);
            SetUnit((int)UnitType.KiloGallon, "Kilo Gallon", "Kgal", (int)UnitClasificationType.Volume, 0.2642, 0);
            SetUnit((int)UnitType.mmDunam, "mm/Dunam", "mm/dn", (int)UnitClasificationType.Volume, 1, 0);
            SetUnit((int)UnitType.AcreFoot, "Acre-Foot", "ac-ft", (int)UnitClasificationType.Volume, 0.0008107144, 0);
            SetUnit(47, "accumulated mm", "mm", (int)UnitClasificationType.Volume, 1, 0);
            SetUnit(48, "accumulated \"", "\"", (int)UnitClasificationType.Volume, 0.03937, 0);
            SetUnit(49, "Acre-Inches", "ac-in", (int)UnitClasificationType.Volume, 0.0097285728183, 0);

            // These are per-pulse units with the cubic meter as base. A 0.1 l pulse gives 1 M³ /
            // 0.1 l = 10000 pulses, so A = 10000.
            SetUnit(4, "0.1 Liter", "0.1 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 10000, 0);
            SetUnit(5, "0.25 Liter", "0.25 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 4000, 0);
            SetUnit(1, "0.5 Liter", "0.5 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 2000, 0);
            SetUnit(6, "1 Liter", "1 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 1000, 0);
            SetUnit(7, "10 Liter", "10 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 100, 0);
            SetUnit(8, "100 Liter", "100 l", (int)UnitClasificationType.MilliliterAccumulationPulse, 10, 0);
            SetUnit(14, "1 Cubic Meter", "1 M³", (int)UnitClasificationType.MilliliterAccumulationPulse, 1, 0);
            SetUnit(15, "10 Cubic Meter", "10 M³", (int)UnitClasificationType.MilliliterAccumulationPulse, 0.1, 0);
            SetUnit(2, "0.1 Gallon", "0.1 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 2642, 0);
            SetUnit(3, "0.25 Gallon", "0.25 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 1056.8, 0);
            SetUnit(16, "0.5 Gallon", "0.5 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 528.4, 0);
            SetUnit(9, "1 Gallon", "1 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 264.2, 0);
            SetUnit(10, "10 Gallon", "10 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 26.42, 0);
            SetUnit(11, "100 Gallon", "100 gal", (int)UnitClasificationType.MilliliterAccumulationPulse, 2.642, 0);
            SetUnit(12, "1 Kilo Gallon", "1 Kgal", (int)UnitClasificationType.MilliliterAccumulationPulse, 0.2642, 0);
            SetUnit(13, "10 Kilo Gallon", "10 Kgal", (int)UnitClasificationType.MilliliterAccumulationPulse, 0.02642, 0);
            SetUnit(17, "0.2 mm", "0.2 mm", (int)UnitClasificationType.MilliliterAccumulationPulse, 5, 0);
            SetUnit(18, "0.01\"", "0.01\"", (int)UnitClasificationType.MilliliterAccumulationPulse, 3.937, 0);
            SetUnit(19, "0.1 mm", "0.1 mm", (int)UnitClasificationType.MilliliterAccumulationPulse, 10, 0);
            SetUnit(20, "0.25 mm", "0.25 mm", (int)UnitClasificationType.MilliliterAccumulationPulse, 4, 0);
            SetUnit(21, "100 Cubic Meter", "100 M³", (int)UnitClasificationType.MilliliterAccumulationPulse, 0.01, 0);

            // The base is M³/Min. L/H = 1000 l × 60 min, so A = 60 × 1000.
            SetUnit(50, "Liter/Hour", "L/H", (int)UnitClasificationType.FlowRate, 60 * 1000, 0);
            SetUnit(51, "Cubic Meter/Hour", "M³/H", (int)UnitClasificationType.FlowRate, 60, 0);
            SetUnit(52, "Liter/Minute", "L/Min", (int)UnitClasificationType.FlowRate, 1 * 1000, 0);
            SetUnit(53, "Cubic Meter/Minute", "M³/Min", (int)UnitClasificationType.FlowRate, 1, 0);
            SetUnit(54, "Gallon/Minute", "gal/Min", (int)UnitClasificationType.FlowRate, 264.2, 0);
            SetUnit(55, "Kilo Gallon/Minute", "Kgal/Min", (int)UnitClasificationType.FlowRate, 0.2642, 0);
            SetUnit(56, "Gallon/Hour", "gal/Hour", (int)UnitClasificationType.FlowRate, 60 * 264.2, 0);
            SetUnit(57, "Kilo Gallon/Hour", "Kgal/Hour", (int)UnitClasificationType.FlowRate, 60 * 0.2642, 0);
            // This is an approximation: 1000 / 60 = 16.666….
            SetUnit(58, "Liter/Second", "L/S", (int)UnitClasificationType.FlowRate, 16.666, 0);
            SetUnit(59, "Cubic Meter/Second", "M³/Sec", (int)UnitClasificationType.FlowRate, 0.01666, 0);
            SetUnit(60, "mm/Hour", "mm/h", (int)UnitClasificationType.FlowRate, 60, 0);
            SetUnit(61, "inch/Hour", "\"/h", (int)UnitClasificationType.FlowRate, 2.362, 0);

            // The base is m/Min. m/Sec = 1/60 ≈ 0.0166666, and KM/Hr = 60 / 1000 = 0.06.
            SetUnit(100, "Meter/Second", "m/Sec", (int)UnitClasificationType.Speed, 0.0166666, 0);
            SetUnit(101, "Meter/Minute", "m/Min", (int)UnitClasificationType.Speed, 1, 0);
            SetUnit(102, "Kilometer/Hour", "KM/Hr", (int)UnitClasificationType.Speed, 0.06, 0);
            SetUnit(103, "Mile/Hour", "Mile/Hr", (int)UnitClasificationType.Speed, 0.037, 0);
            SetUnit(104, "Feet/Min", "Ft/Min", (int)UnitClasificationType.Speed, 3.281, 0);
            SetUnit(105, "Feet/Sec", "Ft/Sec", (int)UnitClasificationType.Speed, 0.055, 0);
            SetUnit(106, "Yard/Sec", "Yd/Sec", (int)UnitClasificationType.Speed, 0.018227, 0);
            SetUnit(107, "Yard/Minute", "Yd/Min", (int)UnitClasificationType.Speed, 1.093613, 0);
            SetUnit(108, "Yard/Hour", "Yd/Hr", (int)UnitClasificationType.Speed, 65.616667, 0);
            SetUnit(109, "mm/Hour", "mm/Hr", (int)UnitClasificationType.Speed, 1, 0);
            SetUnit(110, "inch/Hour", "in/Hr", (int)UnitClasificationType.Speed, 1, 0);

            // The base is the square meter. A dunam is 1000 m², so A = 0.001.
            SetUnit(150, "Square Meter", "M²", (int)UnitClasificationType.Area, 1, 0);
            SetUnit(151, "Acre", "Acre", (int)UnitClasificationType.Area, 0.000247105, 0);
            SetUnit(152, "Dunham", "Dunam", (int)UnitClasificationType.Area, 0.001, 0);
            SetUnit(153, "Square Kilometer", "KM²", (int)UnitClasificationType.Area, 0.000001, 0);
            SetUnit(154, "Hectare", "Hc", (int)UnitClasificationType.Area, 0.0001, 0);
            SetUnit(155, "Square Feet", "Ft²", (int)UnitClasificationType.Area, 10.764, 0);
            SetUnit(156, "Square Yard", "Yd²", (int)UnitClasificationType.Area, 1.19599, 0);
            SetUnit(157, "mu 亩", "mu", (int)UnitClasificationType.Area, 0.0015, 0); // 1 mu (Chinese) = 1/15 Hectare

            // The base is the millimeter, so 1 mm gives 0.001 M.
            SetUnit(200, "Meter", "M", (int)UnitClasificationType.Length, 0.001, 0);
            SetUnit(201, "Inch", "\"", (int)UnitClasificationType.Length, 0.039372, 0);
            SetUnit(202, "Milimeter", "mm", (int)UnitClasificationType.Length, 1, 0);
            SetUnit(203, "Centimeter", "cm", (int)UnitClasificationType.Length, 0.1, 0);
            SetUnit(204, "Kilometer", "KM", (int)UnitClasificationType.Length, 0.000001, 0);
            SetUnit(205, "Feet", "Ft", (int)UnitClasificationType.Length, 0.003281, 0);
            SetUnit(206, "Yard", "Yd", (int)UnitClasificationType.Length, 0.001094, 0);
            SetUnit(207, "Liter/Dunam", "Ltr/Dnm", (int)UnitClasificationType.Length, 1000, 0);
            SetUnit(208, "Cubic Meter/Dunam", "M³/Dnm", (int)UnitClasificationType.Length, 1, 0);

            // The base is the atmosphere. For example, 1 Atm = 101.325 kPa = 101325 Pa.
            SetUnit(250, "Atmosphere", "Atm", (int)UnitClasificationType.Pressure, 1, 0);
            SetUnit(251, "Bars", "bar", (int)UnitClasificationType.Pressure, 1.01325, 0);
            SetUnit(252, "Inch of Water", "\"H2O", (int)UnitClasificationType.Pressure, 406.782462, 0);
            SetUnit(253, "Inch of Mercury", "\"Hg", (int)UnitClasificationType.Pressure, 29.921261, 0);
            SetUnit(254, "KiloPascals", "kPa", (int)UnitClasificationType.Pressure, 101.325, 0);
            SetUnit(255, "Millibars", "mBar", (int)UnitClasificationType.Pressure, 1013.25, 0);
            SetUnit(256, "Millimeters of mercury", "mmHg", (int)UnitClasificationType.Pressure, 760.0021, 0);
            SetUnit(257, "Millimeters of water", "mmH2O", (int)UnitClasificationType.Pressure, 10332.274528, 0);
            SetUnit(258, "Pound force / Sq. Inch", "PSI", (int)UnitClasificationType.Pressure, 14.695949, 0);
            SetUnit(259, "Pascal", "Pa", (int)UnitClasificationType.Pressure, 101325, 0);
            SetUnit(260, "Torr", "Tr", (int)UnitClasificationType.Pressure, 760.0021, 0);
            SetUnit(261, "centibars", "cBar", (int)UnitClasificationType.Pressure, 101.325, 0);


            // Celsius carries B = 32 and Fahrenheit carries B = 0, with A = 1.8. How A and B
            // combine for temperature is decided by the code that reads them, so change these as a
            // set.
            SetUnit(300, "Celsius", "°C", (int)UnitClasificationType.Temperature, 1, 32);
            SetUnit(301, "Fahrenheit", "°F", (int)UnitClasificationType.Temperature, 1.8, 0);
            SetUnit(302, "Kelvin", "°K", (int)UnitClasificationType.Temperature, 1, -273.15);

            SetUnit(350, "pH", "pH", (int)UnitClasificationType.pH, 1, 0);

            SetUnit(400, "Millisiemens/Centimeter", "mS/cm", (int)UnitClasificationType.EC, 1, 0);
            // The base is mS/cm. 1 S/cm = 1000 mS/cm.
            SetUnit(401, "Siemens/Centimeter", "S/cm", (int)UnitClasificationType.EC, 1000, 0);
            SetUnit(402, "MicroSiemens/Centimeter", "microS/cm", (int)UnitClasificationType.EC, 0.001, 0);
            SetUnit(403, "EC", "EC", (int)UnitClasificationType.EC, 0.001, 0);
            SetUnit(404, "CF", "CF", (int)UnitClasificationType.EC, 0.0001, 0);
            SetUnit(405, "MilliOhm/Centimeter", "mOhm/cm", (int)UnitClasificationType.EC, 1, 0);
            SetUnit(406, "MilliOhm/Meter", "mOhm/m", (int)UnitClasificationType.EC, 100, 0);
            // The factor is 0.001 × 0.001 × 1.56 = 0.00000156.
            SetUnit(407, "ppm TDS", "ppm TDS", (int)UnitClasificationType.EC, 0.001 * 0.001 * 1.56, 0); // conversion from CF

            SetUnit(450, "Nephelometric turbidity unit", "NTU", (int)UnitClasificationType.Turbidity, 1, 0);

            SetUnit(500, "Volt", "V", (int)UnitClasificationType.Voltage, 1, 0);
            SetUnit(501, "MilliVolt", "mV", (int)UnitClasificationType.Voltage, 0.001, 0);

            SetUnit(550, "Amper", "A", (int)UnitClasificationType.Ampere, 1, 0);
            SetUnit(551, "MilliAmper", "mA", (int)UnitClasificationType.Ampere, 0.001, 0);

            SetUnit(600, "Watt", "W", (int)UnitClasificationType.Power, 1, 0);
            SetUnit(601, "KiloWatt", "KW", (int)UnitClasificationType.Power, 1000, 0);

            SetUnit(650, "Watt/Hour", "W/H", (int)UnitClasificationType.PowerHour, 1, 0);
            SetUnit(651, "KiloWatt/Hour", "KW/H", (int)UnitClasificationType.PowerHour, 1000, 0);

            SetUnit(700, "Percent", "%", (int)UnitClasificationType.Dimentionless, 1, 0);
            // The base is Percent. 1‰ = 0.1%, and 10.0 forces floating-point division.
            SetUnit(701, "Permil", "‰", (int)UnitClasificationType.Dimentionless, 1 / 10.0, 0); // Per mil (in Hebrew: אלפית, Promile - ‰)[1][2] or per mille (from Latin: pro mille) is one part in 1000

            //tilt
            SetUnit(720, "Angle", "°", (int)UnitClasificationType.Angle, 1, 0);
            // 1/60 and 1/3600 are integer divisions and both evaluate to 0, so A is 0 for these
            // two entries.
            SetUnit(721, "Minute", "'", (int)UnitClasificationType.Angle, 1/60, 0);
            SetUnit(722, "Second", "\"", (int)UnitClasificationType.Angle, 1/3600, 0);
            SetUnit(723, "Degree", "°", (int)UnitClasificationType.Angle, 1, 0);
            SetUnit(724, "Radians", "rad", (int)UnitClasificationType.Angle, 1, 0);
            SetUnit(725, "Turns", "trn", (int)UnitClasificationType.Angle, 1, 0);
            SetUnit(726, "Grads", "grd", (int)UnitClasificationType.Angle, 1, 0);

            //solar radiation https://ec.europa.eu/jrc/en/pvgis/conversions/convert
            SetUnit(750, "Joules/m²", "J/m²", (int)UnitClasificationType.Radiation, 1, 0);
            // Entries in this group, and in several groups below, have A = 1 relative to each
            // other, so converting between them leaves the value unchanged.
            SetUnit(751, "Kilo Joules / m²", "KJ/m²", (int)UnitClasificationType.Radiation, 1, 0);
            SetUnit(752, "Mega Joulse / m²", "MJ/m²", (int)UnitClasificationType.Radiation, 1, 0);
            SetUnit(753, "Kilo Watt hour / m²", "KWh/m²", (int)UnitClasificationType.Radiation, 1, 0);
            SetUnit(754, "Kilo Watt / m²", "KW/m²", (int)UnitClasificationType.Radiation, 1, 0);
            SetUnit(755, "Watt / m²", "W/m²", (int)UnitClasificationType.Radiation, 1, 0);
            SetUnit(756, "µmol/m²/s", "µmol/m²/s", (int)UnitClasificationType.Radiation, 1, 0);//sunlight 1W/m^2=4.56 µmol/m^2/sec

            SetUnit(800, "Liter/Dunam", "L/Dunam", (int)UnitClasificationType.NutrientApplicationRate, 1, 0);
            SetUnit(801, "Cube/Dunam", "M³/Dunam", (int)UnitClasificationType.NutrientApplicationRate, 1, 0);
            SetUnit(802, "Galon/Acres", "g/acres", (int)UnitClasificationType.NutrientApplicationRate, 1, 0);
            
            SetUnit(850, "Kg", "Kg", (int)UnitClasificationType.Weight, 1, 0);
            SetUnit(851, "Pound", "pound", (int)UnitClasificationType.Weight, 1, 0);

            SetUnit(900, "Seconds", "sec", (int)UnitClasificationType.Time, 1, 0);

            // Units of unknown class all use A = 1 and B = 0.
            SetUnit(1000, "Unknown", "unknown", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1004, "CL", "cl", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1005, "Units", "units", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1006, "RSSI", "RSSI", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1007, "Hertz", "Hz", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1008, "PPM", "PPM", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1009, "Miligram/Liter", "mg/L", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1010, "Gram/Liter", "g/L", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1011, "Kilogram/Liter", "Kg/L", (int)UnitClasificationType.Unknown, 1, 0);
            SetUnit(1012, "Gram/cc", "g/cc", (int)UnitClasificationType.Unknown, 1, 0);

            // Ids here are out of numeric order. This does not matter, because each id is looked
            // up in the dictionary on its own.
            SetUnit(870, "Kg/Dunam", "Kg/Dm", (int)UnitClasificationType.NutrientQuantity, 1, 0);
            SetUnit(871, "Gram/M²", "gr/m²", (int)UnitClasificationType.NutrientQuantity, 1, 0);
            SetUnit(872, "Paund/Acres", "pnd/acr", (int)UnitClasificationType.NutrientQuantity, 0.112085116, 0);
            SetUnit(873, "Ounces/Acres", "oz/acr", (int)UnitClasificationType.NutrientQuantity, 305.151727, 0);
        }

        /// <summary>
        /// Creates a unit only when the id is missing. A new unit is marked Added, registered in
        /// the caller's list, and then filled. A unit that already exists keeps its tracking state
        /// and only has its fields overwritten. The new unit is not added to dicUnit, so calling
        /// this twice with a new id in one run would append it twice.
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
        /// Builds a blank, editable, user-defined unit with an identity factor (A = 1, B = 0). The
        /// Id is left unset.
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
        /// The Id comes from the validation list's NextId. The factors are reset to identity.
        /// </summary>
        public void SetDefault(Unit unit, ValidationUnits validationList)
        {
            SetDefault(unit);
            unit.Id = validationList.NextId;
        }

        public void SetDefault(Unit unit)
        {
            unit.A = 1;
            unit.B = 0;
        }

        #endregion
    }
}
