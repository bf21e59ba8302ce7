using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace sytaRex.Desktop.Control;

/// <summary>
/// The WebView2 control raises the failures of its own commands (navigation, posted messages, a
/// call that lands after the core was closed) on the dispatcher, where they would end the process.
/// The handler registered at start receives them instead; every other exception is left alone.
/// </summary>
internal static class WebView2Extensions
{
    private static Action<Exception>? _commandExceptionHandler;

    /// <summary>
    /// Only the first registration hooks the dispatcher; a later one replaces the handler.
    /// </summary>
    internal static void RegisterCommandExceptionHandler(Action<Exception> handler)
    {
        if (Interlocked.Exchange(ref _commandExceptionHandler, handler) is not null) return;
        System.Windows.Application.Current.DispatcherUnhandledException += OnDispatcherUnhandledException;
    }

    private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        if (!IsWebView2CommandFailure(e.Exception) || _commandExceptionHandler is not { } handler) return;
        e.Handled = true;
        handler(e.Exception);
    }

    internal static bool IsWebView2CommandFailure(Exception exception)
        => exception is COMException or InvalidOperationException or ObjectDisposedException
           && exception.TargetSite?.DeclaringType?.Namespace?.StartsWith("Microsoft.Web.WebView2", StringComparison.Ordinal) == true;
}
