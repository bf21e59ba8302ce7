/*
 * Names the two depth units that weather station history records carry.
 */
namespace SYTAREX.External.WeatherStation
{
    public enum DepthUnit
    {
        /// <summary>
        /// Numbering starts at 1, so default(DepthUnit) is 0, which matches neither member.
        /// </summary>
        mm = 1, inch = 2
    }
}
