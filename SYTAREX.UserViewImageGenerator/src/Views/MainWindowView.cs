using System.Windows;

namespace SYTAREX.UI.Presentation.Views
{
    /// <summary>
    /// The SYTAREX client's main window view. The generator names it to add this assembly, the
    /// presentation views, to its composition; the client that shows it is not among the parts.
    /// </summary>
    public class MainWindowView : Window
    {
    }
}
