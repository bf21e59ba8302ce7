/*
 * Builds the file-system locations the program reads and writes: the shared application data
 * folder with its Projects and Drivers subfolders, the server and client parameter files,
 * per-project parameter files and the server run log. Most getters compute their path on first use
 * and keep it in a private static field, so later calls return the cached string, and nothing
 * resets these fields. Server-side paths sit under the machine-wide common application data
 * folder, while the client parameter paths sit under the current user's application data folder.
 */
using System;
using System.IO;

namespace SYTAREX.Common
{
    public class CommonApplicationParameters
    {
        public const string rnServerAddress = "https://www.license-server.example/SytarexProLicenseAdmin/api/license/";

        public const string ApplicationName = "SYTAREX PRO";
        public const string SytarexServiceName = "SYTAREX PRO - Water Control System";
        public const string SytarexServiceDescription = "SYTAREX PRO - Water Control System Server";

        /// <summary>
        /// Creates a new DateTime on each read; the value is fixed and has no time-of-day part.
        /// </summary>
        public static System.DateTime SytarexProVersionBaseDate
        {
            get { return new System.DateTime(2021, 1, 1); }
        }

        /// <summary>
        /// Relative paths with Windows backslash separators, combined with a special folder at run
        /// time; the projects and drivers folders are nested inside the application data folder.
        /// </summary>
        private const string ApplicationDataFolder = @"SytarexWaterControl\ICCPRO";
        private const string ProjectsFolder = @"SytarexWaterControl\ICCPRO\Projects";
        private const string DriversFolder = @"SytarexWaterControl\ICCPRO\Drivers";

        public const string ParametersFileName = "ServerParameters.dat";
        public const string ProjectParametersFileName = "ProjectParameters.dat";
        public const string ClientParametersFileName = "ClientParameters.dat";
        /// <summary>
        /// Resolves to ServerRun.log inside a Loggers subfolder of GetApplicationDataFolder;
        /// neither the folder nor the file is created here.
        /// </summary>
        public static string GetServerRunningLogFileName()
        {
            // The null check makes this a lazy cache; two threads reading it for the first time
            // together may both compute it, but they produce the same string.
            if (logFile == null)
            {
                logFile = System.IO.Path.Combine(CommonApplicationParameters.GetApplicationDataFolder(), @"Loggers\ServerRun.log");
            }
            return logFile;
        }
        private static string logFile;

        public static string GetDriversFolder()
        {
            if (driverFolder == null)
            {
                driverFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), DriversFolder);
            }

            return driverFolder;
        }
        private static string driverFolder;

        public static string GetApplicationDataFolder()
        {
            if (appFolder == null)
            {
                appFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ApplicationDataFolder);
            }

            return appFolder;
        }
        private static string appFolder;

        public static string GetProjectsFolder()
        {
            if (projFolder == null)
            {
                projFolder = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ProjectsFolder);
            }
            return projFolder;
        }
        private static string projFolder;

        public static string ServerParameterFileFullPath
        {
            get
            {
                if (serverParameterFileFullPath == null)
                {
                    // Gives the same path that GetServerParametersFile returns, but builds it
                    // straight from the special folder instead of going through the cached
                    // application data folder.
                    serverParameterFileFullPath = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), ApplicationDataFolder), ParametersFileName);
                }
                return serverParameterFileFullPath;
            }
        }
        private static string serverParameterFileFullPath;

        /// <summary>
        /// Not cached, because the result depends on projectName: the project folder is the
        /// projects folder plus the project name, and the parameters file sits inside it.
        /// </summary>
        public static string GetProjectParametersFileFullPath(string projectName)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(GetProjectsFolder(), projectName), ProjectParametersFileName);
        }

        public static string GetProjectFullPath(string projectName)
        {
            return System.IO.Path.Combine(GetProjectsFolder(), projectName);
        }

        public static string GetServerParametersFile()
        {
            if (serverParametersFile == null)
            {
                serverParametersFile =System.IO.Path.Combine(GetApplicationDataFolder(), ParametersFileName);
            }

            return serverParametersFile;
        }
        private static string serverParametersFile;

        public static string ClientParametersPath
        {
            get
            {
                if (clientParametersPath == null)
                {
                    // Uses the per-user ApplicationData folder, unlike the server paths, so each
                    // Windows user gets a separate client parameters location.
                    clientParametersPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), ApplicationDataFolder);
                }
                return clientParametersPath;
            }
        }
        private static string clientParametersPath;

        public static string ClientParameterFileFullPath
        {
            get
            {
                if (clientParameterFileFullPath == null)
                {
                    clientParameterFileFullPath = System.IO.Path.Combine(ClientParametersPath, ClientParametersFileName);
                }
                return clientParameterFileFullPath;
            }
        }
        private static string clientParameterFileFullPath;
    }
}
