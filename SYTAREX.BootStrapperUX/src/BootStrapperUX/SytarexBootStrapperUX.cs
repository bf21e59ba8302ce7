using System;
using System.Diagnostics;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using SYTAREX.BootStrapper;
using SYTAREX.BootStrapperUX;

[assembly: BootstrapperApplication(typeof(Microsoft.Tools.WindowsInstallerXml.UX.SytarexBootStrapperUX))]

namespace Microsoft.Tools.WindowsInstallerXml.UX
{
    /// <summary>
    /// The bootstrapper application the Burn engine runs (BootstrapperCore.config names this
    /// assembly, the attribute above this class). Run, on the UI thread the engine's host starts,
    /// creates the wizard's view model and main window and runs the window until it closes. The
    /// static members give the view model the engine, the window and the bundle variables.
    /// </summary>
    public class SytarexBootStrapperUX : BootstrapperApplication
    {
        public static Model Model { get; private set; }

        public static MainWindow View { get; private set; }

        protected override void Run()
        {
            Model = new Model(this);
            InstallViewModel viewModel = new InstallViewModel();
            // The view model has asked the engine to quit already when the system does not
            // qualify (operating system, pending reboot).
            if (viewModel.Canceled)
            {
                return;
            }

            // Any display other than Full (quiet, passive, embedded) steps through the wizard by
            // itself.
            viewModel.SilentInstall = Command.Display != Display.Full;
            View = new MainWindow(viewModel);
            View.Run();
            Engine.Quit(0);
        }

        /// <summary>
        /// A variable the bundle does not define reads as 0, as in the bundle's own conditions.
        /// </summary>
        public static long GetNumericVariable(string name)
        {
            return Model.Engine.NumericVariables.Contains(name) ? Model.Engine.NumericVariables[name] : 0;
        }

        public static void SetNumericVariable(string name, long value)
        {
            Model.Engine.NumericVariables[name] = value;
        }

        public static string GetStringVariable(string name)
        {
            return Model.Engine.StringVariables.Contains(name) ? Model.Engine.StringVariables[name] : null;
        }

        public static void SetStringVariable(string name, string value)
        {
            Model.Engine.StringVariables[name] = value;
        }

        /// <summary>
        /// Throws when the bundle does not define the variable.
        /// </summary>
        public static Version GetVersionVariable(string name)
        {
            return Model.Engine.VersionVariables[name];
        }

        /// <summary>
        /// Asks Windows to restart now; the callers then quit the engine.
        /// </summary>
        public static void Reboot()
        {
            Process.Start(new ProcessStartInfo("shutdown.exe", "/r /t 0") { UseShellExecute = false, CreateNoWindow = true });
        }
    }
}
