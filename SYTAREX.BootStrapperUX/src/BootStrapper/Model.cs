/*
 * Wraps the WiX bootstrapper application and exposes its command and engine. It also builds HTTP
 * requests whose user agent carries this assembly's file version.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;

namespace SYTAREX.BootStrapper
{
    public class Model
    {
        private Version version;

        public Model(BootstrapperApplication bootstrapper)
        {
            this.Bootstrapper = bootstrapper;
        }

        public BootstrapperApplication Bootstrapper { get; private set; }

        public Command Command { get { return this.Bootstrapper.Command; } }

        public Engine Engine { get { return this.Bootstrapper.Engine; } }

        public Version Version
        {
            get
            {
                // The version is read from the executing assembly's file metadata on first access
                // and then cached in the field.
                if (null == this.version)
                {
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

                    this.version = new Version(versionInfo.FileVersion);
                }


                return this.version;
            }
        }

        public HttpWebRequest CreateWebRequest(string uri)
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(uri);
            request.UserAgent = "WixInstall" + this.Version.ToString();
            return request;
        }
    }
}
