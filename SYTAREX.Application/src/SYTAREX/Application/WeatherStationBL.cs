/*
 * Holds the weather station column numbers and property name lists, and finds driver plug-ins at
 * run time. GetDriver scans the files beside the running assembly that match the weather station
 * driver pattern and returns the IDriverData instance whose Guid matches. GetDriverAction reuses
 * that lookup, then builds the IDriverActions type from the same assembly. Both read types through
 * GetLoadableTypes, so one type that fails to load does not hide the rest.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SYTAREX.Application
{
    public class WeatherStationBL
    {
        /// <summary>
        /// Enumerator of all columns.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,
            AccessId = 3,
            OperationMode = 10,
            Active = 11,
            Driver = 12,
            DriverParameters = 13,
            ConnectionTime = 14,
            BaseET = 15,
            ETFinalizeTime = 16,
            ETFinalizeDay = 17,
            ETMaxUpDev = 18,
            ETMaxDownDev = 19,
            ETCalendar = 20,
            MaxMisETDays = 21,
            ETrFactor = 22,

            WeatherStationUsersList = 31,
            WeatherStationETList = 32,

            SelectedDepthUnit = 80
        }

        /// <summary>
        /// Enumerator of weather station property preview values.
        /// </summary>
        public enum Properties
        {
            Flow = 0,
            Accumulation = 1
        }

        public enum UserAuthority
        {
            View = 0,
            Operate = 1
        }

        /// <summary>
        /// Only Operate gives the operate text; every other value, defined or not, gives view-only.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            switch (authority)
            {
                case UserAuthority.Operate:
                    return SytarexDictionary.Operate;
                case UserAuthority.View:
                default:
                    return SytarexDictionary.ViewOnly;
            }
        }

        /// <summary>
        /// Returns null when the assembly location cannot be read or no driver matches. Each
        /// IDriverData type met before the match is instantiated once just to read its Guid.
        /// </summary>
        public static IDriverData GetDriver(Guid driverId)
        {
            string path = string.Empty;
            try
            {
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception)
            {
                return null;
            }

            IDriverData iDriverData = null;

            foreach (string filename in Directory.GetFiles(path, Driver.GetFilePattern(Driver.DriverType.WeatherStation)))
            {
                // LoadFrom may throw on a bad file; nothing here catches that.
                Assembly asm = Assembly.LoadFrom(filename);

                foreach (Type t in GetLoadableTypes(asm))
                {
                    // GetInterface matches by name, so the as cast below can still give null. A
                    // match leaves the type loop with the instance still set.
                    if (t.GetInterface("IDriverData") != null)
                    {
                        iDriverData = Activator.CreateInstance(t) as IDriverData;

                        if (iDriverData == null)
                        {
                            iDriverData = null;
                            continue;
                        }

                        if (iDriverData.DriverInfo.Guid == driverId)
                            break;
                    }

                    // Reached for every type that did not break out, so a non-matching instance is
                    // dropped and the outer check sees null unless a match was found.
                    iDriverData = null;
                }

                if (iDriverData != null)
                    break;
            }

            return iDriverData;
        }

        /// <summary>
        /// Looks the driver up again by Guid, then returns an instance of the first type in that
        /// driver's assembly implementing IDriverActions, or null if either is missing.
        /// </summary>
        public static IDriverActions GetDriverAction(Guid driverId)
        {
            IDriverData driverData = GetDriver(driverId);
            if (driverData == null)
                return null;

            Assembly asm = driverData.GetType().Assembly;
            Type[] types = GetLoadableTypes(asm);

            foreach (var type in types)
            {
                if (type.GetInterface("IDriverActions") == null) continue;

                // Found IDriverActions type
                return asm.CreateInstance(type.FullName) as IDriverActions;
            }

            return null;
        }

        /// <summary>
        /// The plug-in's types; where some cannot load (a settings view whose UI framework the
        /// runtime lacks), the ones that did.
        /// </summary>
        private static Type[] GetLoadableTypes(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Types that failed to load appear as null entries in e.Types; filtering them
                // leaves the usable ones. Any other exception still propagates.
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        /// <summary>
        /// The three collections overlap but differ: LastSample appears only here, LastUpdate only
        /// in the other two, and DriverDetails is absent from OnlineInformProperties.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "Factor", "LastSample", "Status", "RefreshAll", "DriverDetails" };
        public static List<string> OnlineInformProperties = new List<string> { "Factor", "LastUpdate", "RefreshAll", "Status" };
        public static string[] RuntimeProperties = new string[] { "Factor", "LastUpdate", "RefreshAll", "Status", "DriverDetails" };
    }
}
