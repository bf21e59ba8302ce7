namespace SYTAREX.Application
{
    /// <summary>
    /// Durations in seconds, the unit of the irrigation times and limits.
    /// </summary>
    public static class SecondsConstants
    {
        public const int ONE_MINUTE = 60;
        public const int FOUR_HOURS = 4 * 60 * 60;
        public const int ONE_DAY = 24 * 60 * 60;
    }
}
