using System;
using System.Linq;

namespace SYTAREX.UserViewImageGenerator
{
    /// <summary>
    /// The start: a WPF application running the generator's window, which does the work once
    /// loaded (the requests of the UserViews folder, ProcessRequests). "/debug" keeps the window
    /// on screen.
    /// </summary>
    public static class App
    {
        [STAThread]
        public static void Main(string[] args)
        {
            MainWindow.Debug = args.Contains("/debug");
            new System.Windows.Application().Run(new MainWindow());
        }
    }
}
