/*
 * Contract for a map view that picks one element's location. It holds the element's position,
 * zoom, name and marker, the start position, whether zooming and dragging are allowed, a design
 * mode, a cancel flag and more items to show.
 */
using System.Collections.Generic;
using System.Waf.Applications;
using SYTAREX.UI.Application.Foundation;

namespace SYTAREX.UI.Application.Views.Map
{
    public interface IGISMapSelectLocation : IView
    {
        bool AllowUserSetZoom { get; set; }
        double? ElementLatitude { get; set; }
        double? ElementLongitude { get; set; }
        int ElementZoom { get; set; }
        string ElementName { get; set; }
        string MarkerImage { get; set; }
        double StartLatitude { get; set; }
        double StartLongitude { get; set; }
        int StartZoom { get; set; }
        bool IsDragable { get; set; }
        bool DesignMode { get; set; }
        bool Canceled { get; set; }
        List<BaseItemView.GISItem> MoreItems { get; set; }
    }
}
