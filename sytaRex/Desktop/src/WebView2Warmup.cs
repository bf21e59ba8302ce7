using Microsoft.Web.WebView2.Core;

namespace sytaRex.Desktop.Service;

/// <summary>
/// Loads the WebView2 loader and finds the installed runtime on a pool thread while the window is
/// built, so the window's own environment starts sooner. A missing runtime gives null here and is
/// reported where the window creates its environment.
/// </summary>
internal static class WebView2Warmup
{
    internal static Task<string?> StartAsync() => Task.Run(() =>
    {
        try { return CoreWebView2Environment.GetAvailableBrowserVersionString(); }
        catch (WebView2RuntimeNotFoundException) { return null; }
    });
}
