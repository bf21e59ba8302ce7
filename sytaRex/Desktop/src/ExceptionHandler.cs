using System.Diagnostics;
using System.Windows;

namespace sytaRex.Desktop.Service;

internal static class ExceptionHandler
{
    /// <summary>
    /// A failed WebView2 command is traced and shown; the window stays open.
    /// </summary>
    internal static void ShowWebView2CommandException(Exception exception)
    {
        Trace.TraceError("WebView2 command failed: {0}", exception);
        MessageBox.Show(exception.Message, "iCC", MessageBoxButton.OK, MessageBoxImage.Warning);
    }
}
