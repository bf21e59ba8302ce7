/*
 * Contract for a window with settable monitor bounds and a Center action.
 */
using System.Windows;
using System.Windows.Controls;

namespace SYTAREX.UI.Controls
{
    public interface ICenterWindow
    {
        Rect MonitorBounds { get; set; }

        void Center();
    }
}
