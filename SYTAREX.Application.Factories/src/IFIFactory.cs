/*
 * Builds IFI entities with fixed defaults. CreateIFI makes a new entity marked Added and passes it
 * to FillDefault, which can also reset an existing one. FillDefault clears names and files, turns
 * off serial and IP communication, and loads DriverIniFile from an embedded resource.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using SYTAREX.Domain;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class IFIFactory
    {
        public IFI CreateIFI()
        {
            IFI ifi = new IFI() { TrackingState = TrackableEntities.TrackingState.Added };
            this.FillDefault(ifi);
            return ifi;
        }

        public void FillDefault(IFI ifi)
        {
            ifi.Active = true;
            ifi.CommPort = string.Empty;
            ifi.SerialCommActive = false;
            ifi.IPCommActive = false;
            ifi.Description = string.Empty;
            ifi.Name = string.Empty;
            ifi.Password = "IRRINET";
            ifi.Remark = string.Empty;
            ifi.ScorpioSystemAddress = 0;
            ifi.SystemAddress = 0;
            ifi.MiniSessionRetries = 2;
            ifi.MiniSessionTimeout = 70;
            ifi.NetConfigFileName = string.Empty;            
            ifi.NetConfigFile = new byte[] { };
            var _assembly = Assembly.GetExecutingAssembly();
            // If no resource is embedded under this exact name, the stream is null and the
            // StreamReader constructor throws ArgumentNullException.
            using (var stream = _assembly.GetManifestResourceStream("ICC.Application.Factory.MDLCDRV.INI"))
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    ifi.DriverIniFile = reader.ReadToEnd();
                }
            }
        }
    }
}
