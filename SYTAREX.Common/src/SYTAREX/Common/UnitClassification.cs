namespace SYTAREX.Common
{
    /// <summary>
    /// The class of a measuring unit, stored in Unit.Class. The numbering is the one that
    /// SYTAREX.Domain.Unit.UnitTypes gives the same classes (Volume 1 ... Time 17); the classes
    /// that enum lacks follow it.
    /// </summary>
    public enum UnitClassification
    {
        Unknown = 0,
        Volume = 1,
        MilliliterAccumulationPulse = 2,
        FlowRate = 3,
        Speed = 4,
        Area = 5,
        Length = 6,
        Pressure = 7,
        Temperature = 8,
        pH = 9,
        EC = 10,
        Turbidity = 11,
        Voltage = 12,
        Ampere = 13,
        Power = 14,
        PowerHour = 15,
        Dimentionless = 16,
        Time = 17,
        Angle = 18,
        Radiation = 19,
        Weight = 20,
        NutrientQuantity = 21,
        NutrientApplicationRate = 22
    }
}
