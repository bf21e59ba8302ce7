/*
 * Contract that exposes an element's map position, zoom, status image and text, tooltip, status
 * menu and GIS item; only StatusImage is settable.
 */
using SYTAREX.Application;
using SYTAREX.UI.Application.ViewModels.Tab;
using System.Collections.Generic;


namespace SYTAREX.UI.Application.ViewModels.GIS
{
    public interface IGISDataViewModel
    {
        double? Latitude { get; }
        double? Longitude { get; }
        int Zoom { get; }
        string StatusImage { get;  set; }
        string GISStatusText { get; }
        TabToolTipData ToolTip { get; }
        List<HirarchicalData> StatusMenu { get;  }
        SYTAREX.UI.Application.Foundation.BaseItemView.GISItem GISElement { get; }
    }
}
