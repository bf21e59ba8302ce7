/*
 * Combines a project's default map center, zoom and label zoom with a user's own settings, where
 * the user's values take precedence. It also renders them as culture-independent strings for a
 * page. The string properties are filled only when a user is given, so with a null user they stay
 * null.
 */
using SYTAREX.Domain;
using System;
using System.Web;

namespace ElreLio.Models
{
    public class GISModel
    {
        public GISModel() { }

        public GISModel(Project project, User user)
        {
            if (project != null)
            {
                lat = project.Latitude;
                lng = project.Longitude;
                zoom = project.Zoom;
                labelZoom = project.LabelZoom;
            }
            if (user != null)
            {
                #region Latitude && Longitude

                // Only one of the two has value or both have value
                double uLat = user.Latitude ?? lat;
                double uLong = user.Longitude ?? lng;
                // A user with only one coordinate keeps the project's value for the other. For
                // example, a null user latitude, a longitude of 35 and a project latitude of 32
                // give 32, 35. The override is skipped when both values come out zero.
                if (uLat != 0 || uLong != 0)
                {
                    lat = uLat;
                    lng = uLong;
                }
                #endregion
                // The fallback of 1 is never used, because zoom changes only when the user has a
                // value. The same applies to the label zoom below.
                double uZoom = user.Zoom ?? 1;
                if (user.Zoom != null)
                {
                    zoom = uZoom;
                }
                double uLabelZoom = user.LabelZoom ?? 1;
                if (user.LabelZoom != null)
                {
                    labelZoom = uLabelZoom;
                }
                // The en-US culture with no group separator and "." as decimal keeps output such
                // as "31.5" the same on any server culture.
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
                culture.NumberFormat.NumberGroupSeparator = string.Empty;
                culture.NumberFormat.NumberDecimalSeparator = ".";
                LatStr = lat.ToString(culture);
                LngStr = lng.ToString(culture);
                // Zoom levels are floored before output, so 12.8 is written as "12".
                ZoomStr = (Math.Floor(zoom)).ToString(culture);
                LabelZoomStr = (Math.Floor(labelZoom)).ToString(culture);
            }
        }

        public string LatStr { get; set; }
        public string LngStr { get; set; }
        public string ZoomStr { get; set; }
        public string LabelZoomStr { get; set; }

        private double lat;
        private double lng;
        private double zoom;
        private double labelZoom;

        /// <summary>
        /// Returns the stored latitude, or 0 when no project or user value was set.
        /// </summary>
        public double Lat
        {
            get
            {
                if (lat != default(double))
                    return lat;
                else
                    return 0;
            }
        }
        public double Lng
        {
            get
            {
                if (lng != default(double))
                    return lng;
                else
                    return 0;
            }
        }
        public double Zoom
        {
            get
            {
                return zoom;
            }
        }
        public double LabelZoom
        {
            get
            {
                return labelZoom;
            }
        }
    }
}
