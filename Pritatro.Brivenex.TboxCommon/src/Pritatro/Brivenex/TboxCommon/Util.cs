using System.Globalization;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Site number and number parsing helpers. A site ID is zone * 512 + site.
    /// </summary>
    public static class Util
    {
        private const int SitesPerZone = 512;

        /// <summary>
        /// Shows a site ID as "zone:site", or as the site number alone in zone 0.
        /// </summary>
        public static string SiteIDToString(int siteID)
        {
            int zone = siteID / SitesPerZone, site = siteID % SitesPerZone;
            return zone == 0 ? site.ToString(CultureInfo.InvariantCulture) : zone + ":" + site;
        }

        /// <summary>
        /// The MDLC address of a site is its number within its zone.
        /// </summary>
        public static int SiteIDToMdlcID(int siteID)
        {
            return siteID % SitesPerZone;
        }

        /// <summary>
        /// Parses a number typed in the user's culture, or failing that in invariant form.
        /// </summary>
        public static float ParseFloat(string text)
        {
            float value;
            if (float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                return value;
            return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
