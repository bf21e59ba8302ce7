namespace SYTAREX.Common
{
    /// <summary>
    /// Ids of units in the project's unit table (the same ids as SYTAREX.Domain.Unit.Units, e.g.
    /// CubicMeter 42, Milimeter 202) that reports use as defaults. Ids the Unit.Units enum does not
    /// list take the next free id of their unit group.
    /// </summary>
    public static class WellKnownUnits
    {
        public enum Volume
        {
            CubicMeter = 42,
        }

        public enum Depth
        {
            Millimeter = 202,
            NanoMeter = 209,
        }

        public enum Mass
        {
            Kilogram = 750,
        }

        public enum FertilizationDensity
        {
            KgPerSquareMeter = 874,
        }
    }
}
