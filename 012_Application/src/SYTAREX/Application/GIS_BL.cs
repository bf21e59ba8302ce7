namespace SYTAREX.Application
{
    /// <summary>
    /// Map (GIS) defaults of the elements.
    /// </summary>
    public static class GIS_BL
    {
        /// <summary>
        /// No map provider key ships with the program: a project without its own key
        /// (Project.GISWebProviderKey) gets an empty one.
        /// </summary>
        public const string DefaultGoogleMapsKey = "";
        public const string DefaultBaiduMapsKey = "";

        /// <summary>
        /// Street-level zoom (on the providers' 0 to 21 scale) at which an element type is shown
        /// when neither the element nor the user's parameters give one.
        /// </summary>
        public static double GetDefaultZoom(IccEntityType type)
        {
            return 15;
        }
    }
}
