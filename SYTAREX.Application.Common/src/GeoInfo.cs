/*
 * Wraps kernel32 geographic-location functions to get the user's nation id and text for a geo id.
 * Each lookup reads the user's default locale id and asks GetGeoInfo for one kind of data. The
 * answer goes into a 50-character buffer, which is returned as a string.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace SYTAREX.Application
{
    public class GeoInfo
    {
        #region Declarations
        // Geographical location types

        private const int GEOCLASS_NATION = 16;

        // Nation - applies to GetGeoInfo
        private const int GEO_NATION = 0x0001;
        private const int GEO_LATITUDE = 0x0002;
        private const int GEO_LONGITUDE = 0x0003;
        private const int GEO_ISO2 = 0x0004;
        private const int GEO_ISO3 = 0x0005;
        private const int GEO_RFC1766 = 0x0006;
        private const int GEO_LCID = 0x0007;
        private const int GEO_FRIENDLYNAME = 0x0008;
        private const int GEO_OFFICIALNAME = 0x0009;
        private const int GEO_TIMEZONES = 0x000A;
        private const int GEO_OFFICIALLANGUAGES = 0x000B;

        [DllImport("kernel32.dll")]
        private static extern int GetUserGeoID(int geoId);
        [DllImport("kernel32.dll")]
        private static extern int GetGeoInfo(int geoid, int GeoType, StringBuilder lpGeoData, int cchData, int langid);
        [DllImport("kernel32.dll")]
        private static extern int GetUserDefaultLCID();
        #endregion


        /// <summary>
        /// Follows the same call pattern as GetLocationName but requests GEO_FRIENDLYNAME, which
        /// gives a display name in the user's default locale.
        /// </summary>
        private static string GetGeoFriendlyName(int geoId)
        {
            int lcId = GetUserDefaultLCID();

            StringBuilder data = new StringBuilder(50);
            GetGeoInfo(geoId, GEO_FRIENDLYNAME, data, data.Capacity, lcId);

            return data.ToString();
        }

        /// <summary>
        /// Passes the nation class, so the result is the user's configured country or region geo
        /// id, which can be handed to GetLocationName.
        /// </summary>
        public static int GetCurrentLocationGeoId()
        {
            return GetUserGeoID(GEOCLASS_NATION);
        }

        /// <summary>
        /// Requests GEO_ISO2, so the result is the two-letter ISO country code rather than a
        /// display name.
        /// </summary>
        public static string GetLocationName(int geoId)
        {
            int lcId = GetUserDefaultLCID();

            StringBuilder data = new StringBuilder(50);
            GetGeoInfo(geoId, GEO_ISO2, data, data.Capacity, lcId);

            return data.ToString();
        }
    }
}
