namespace sytaRex.Desktop;

/// <summary>
/// The start: App has no App.xaml, so this creates it and runs it on an STA thread.
/// </summary>
internal static class Program
{
    [STAThread]
    private static int Main() => new App().Run();
}
