/*
 * Provides static helpers that let the user pick a map position for an item, plus an IItemViewBase
 * implementation whose instance members do nothing. GetLocationFromMap first takes a starting
 * centre from GetDefaultLocation, where the current user's values override the project's. When the
 * remembered last position is non-zero, that position is used as the centre instead. It then gets
 * a map-selection view model and a modal window from the MEF container, configures them and shows
 * them. After Show returns, it reads the chosen coordinates and zoom back from the view model and
 * releases both exports.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.UI.Application.Services;
using SYTAREX.UI.Application.Views;
using SYTAREX.UI.Application.Views.Map;
using System.ComponentModel.Composition.Hosting;

namespace SYTAREX.UI.Application.Foundation
{
    public class BaseItemView : IItemViewBase
    {
        /// <summary>
        /// Carries an item's name, optional coordinates, zoom and marker image into the map picker;
        /// a null name is stored as an empty string.
        /// </summary>
        public class GISItem
        {
            public GISItem(string name, double? lat, double? lng, int zoom, string image)
            {
                Latitude = lat;
                Longitude = lng;
                Zoom = zoom;
                Name = name ?? string.Empty;
                Image = image;
            }

            public double? Latitude { get; set; }

            public double? Longitude { get; set; }

            public int Zoom { get; set; }

            public String Name { get; set; }
            public String Image { get; set; }
        }

        private static double? lastLatitude;
        private static double? lastLongitude;

        /// <summary>
        /// Returns true, with lat, lng and setZoom filled, when the user confirmed a position. A
        /// cancel, a missing coordinate or a pick of exactly 0,0 returns false with all outputs
        /// zero. Example: for an item without coordinates and a default of 45,12, the map opens
        /// centred on 45,12.
        /// </summary>
        public static bool GetLocationFromMap(CompositionContainer container, GISItem item, object view,
            List<GISItem> moreItems, out double lat, out double lng, out int setZoom, bool allowUserSetZoom = false)
        {
            lat = 0;
            lng = 0;
            setZoom = 0;
            int zoom = 0;
            if (item == null) return false;
            BaseItemView.GetDefaultLocation(out lat, out lng, out zoom);
            // The remembered position replaces the defaults only when at least one of its
            // coordinates is non-zero.
            if (lastLongitude.GetValueOrDefault() != 0 || lastLatitude.GetValueOrDefault() != 0)
            {
                lat = lastLatitude.GetValueOrDefault();
                lng = lastLongitude.GetValueOrDefault();
            }
            var modalWindow = container.GetExport<IShowModalWindowService>();
            var viewModel = container.GetExport<IGISMapSelectLocation>();
            viewModel.Value.StartZoom = item.Zoom;
            viewModel.Value.StartLatitude = item.Latitude ?? lat;
            viewModel.Value.StartLongitude = item.Longitude ?? lng;
            viewModel.Value.AllowUserSetZoom = allowUserSetZoom;
            viewModel.Value.ElementZoom = item.Zoom;
            viewModel.Value.ElementLatitude = item.Latitude ?? lat;
            viewModel.Value.ElementLongitude = item.Longitude ?? lng;
            viewModel.Value.MarkerImage = item.Image;
            viewModel.Value.IsDragable = true;
            viewModel.Value.DesignMode = true;
            viewModel.Value.MoreItems = moreItems;
            viewModel.Value.ElementName = item.Name;
            modalWindow.Value.SmallWindow = false;
            modalWindow.Value.Title = string.Format(SytarexDictionary.GIS_GetElementLocation, item.Name);
            modalWindow.Value.Show(view, viewModel.Value);
            // The outputs are reset here so that a cancelled dialog does not return the starting
            // centre as a result.
            lat = 0;
            lng = 0;
            setZoom = 0;
            if (!viewModel.Value.Canceled && viewModel.Value.ElementLatitude.HasValue && viewModel.Value.ElementLongitude.HasValue)
            {
                lat = viewModel.Value.ElementLatitude.GetValueOrDefault();
                lng = viewModel.Value.ElementLongitude.GetValueOrDefault();
                // A negative zoom from the picker leaves setZoom at 0.
                if (viewModel.Value.ElementZoom >= 0)
                {
                    setZoom = viewModel.Value.ElementZoom;
                }
            }
            container.ReleaseExport<IGISMapSelectLocation>(viewModel);
            container.ReleaseExport<IShowModalWindowService>(modalWindow);
            if (lat == 0 && lng == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Project values come first, and each user latitude, longitude or zoom that has a value
        /// replaces its project counterpart on its own. Example: project 45,12 at zoom 8 plus a
        /// user latitude of 50 gives 50,12 at zoom 8. With no project and no user values, every
        /// output is 0.
        /// </summary>
        public static void GetDefaultLocation(out double lat, out double lng, out int zoom)
        {
            Project prj = ProjectBL.GetProject();
            lat = prj?.Latitude ?? 0;
            lng = prj?.Longitude ?? 0;
            zoom = (int)(prj?.Zoom ?? 0);
            User user = UserBL.CurrUser;
            if (user != null)
            {
                if (user.Latitude.HasValue)
                    lat = user.Latitude.GetValueOrDefault();
                if (user.Longitude.HasValue)
                    lng = user.Longitude.GetValueOrDefault();
                if (user.Zoom.HasValue)
                    zoom = (int)user.Zoom.GetValueOrDefault();
            }
        }

        public void FocusFirstControl()
        {

        }

        public void ClearCacheData()
        {

        }

        public object DataContext { get { return null; } set { } }
    }
}
