namespace SYTAREX.OPC.Helper {
    using System;
    using System.Configuration;
    using QuaveTo;
    using QuaveTo.Entities;
    using SYTAREX.Application;
    using SYTAREX.Common;
    using SYTAREX.Domain;
    using SYTAREX.Service.Helper;
    using SYTAREX.Service.Interfaces;
    using SYTAREX.Service.Interfaces.Behaviours;

    /// <summary>
    /// The plug-in's link to the SYTAREX server: sign-in, the OPC licence, the cached units and the
    /// FieldUnits tree (FieldUnits.unit.category.element.leaf) whose paths arrive here without their
    /// root segment.
    /// </summary>
    public static class Helper {
        private static readonly FieldUnitsOPC fieldUnits = new FieldUnitsOPC();
        private static readonly object updaterLock = new object();
        private static Updater dispatcherUpdater;
        private static CacheData cache;

        /// <summary>
        /// Set by the plug-in: where changed item values are handed to the OPC server.
        /// </summary>
        public static IOpcUpdate OpcUpdater { get; set; }

        /// <summary>
        /// The dispatcher subscription, opened on first use against the server address in force
        /// then.
        /// </summary>
        internal static Updater updater {
            get {
                lock (updaterLock) {
                    if (dispatcherUpdater == null)
                        dispatcherUpdater = new Updater();
                    return dispatcherUpdater;
                }
            }
        }

        /// <summary>
        /// The units, read from the server on first use.
        /// </summary>
        public static CacheData Cache {
            get {
                if (cache == null)
                    BuildCacheData(false);
                return cache;
            }
        }

        /// <summary>
        /// Reads the units once, or again when forced; the BL classes read the same cache. A failed
        /// read keeps what was there.
        /// </summary>
        public static void BuildCacheData(bool force) {
            if (cache != null && !force)
                return;
            UnitSAL unitSAL = new UnitSAL();
            var units = unitSAL.GetAllSync();
            if (units == null || unitSAL.ErrorCode != SytarexServerErrorCodes.NoError)
                return;
            CacheData data = new CacheData();
            data.BuildData(units);
            cache = data;
            CacheData.Cache = data;
        }

        /// <summary>
        /// Signs in as an OPC application; the user's id then goes with every call to the server.
        /// </summary>
        public static bool Login(string login, string password) {
            UserSAL userSAL = new UserSAL();
            User user = userSAL.LoginSync(login, password, null, LoginBy.OPC);
            if (user == null)
                return false;
            UserMessageInspector.UserId = user.Id;
            return true;
        }

        /// <summary>
        /// True when the server's licence includes OPC; a failed call counts as no licence.
        /// </summary>
        public static bool CheckLicense() {
            ProjectSAL projectSAL = new ProjectSAL();
            projectSAL.GetSync();
            return projectSAL.LicenseHasOPC;
        }

        /// <summary>
        /// The connection parameters saved as one OpcParameters setting, when there is one; false
        /// leaves the caller to read them one by one.
        /// </summary>
        public static bool GetOpcParameters(ref string serverAddress, ref int serverListeningPort, ref string userLogin, ref string userPassword) {
            string serialized;
            try {
                serialized = new AppSettingsReader().GetValue("OpcParameters", typeof(string)) as string;
            }
            catch (InvalidOperationException) {
                return false;
            }
            OpcParameters parameters = string.IsNullOrEmpty(serialized) ? null : OpcParameters.Get(serialized);
            if (parameters == null)
                return false;
            serverAddress = parameters.ServerAddress;
            serverListeningPort = parameters.ServerPort;
            userLogin = parameters.UserName;
            userPassword = parameters.UserPassword;
            return true;
        }

        /// <summary>
        /// Points the service calls at the given server; an empty address keeps the current one.
        /// </summary>
        public static void SetServerParameters(string serverAddress, int serverListeningPort) {
            if (string.IsNullOrEmpty(serverAddress))
                return;
            ServiceHelper.ServiceURI = string.Format("net.tcp://{0}:{1}/NewSytarex/", serverAddress, serverListeningPort);
        }

        public static string[] GetFieldUnitBrunches(string[] parts) {
            return fieldUnits.GetBranches(parts);
        }

        public static string[] GetFieldUnitLeaves(string[] parts) {
            return fieldUnits.GetLeaves(parts);
        }

        public static bool FieldUnitsIsValidBranch(string[] parts) {
            return fieldUnits.IsValidBranch(parts);
        }

        public static bool FieldUnitsIsValidLeaf(string[] parts) {
            return fieldUnits.IsValidLeaf(parts);
        }

        /// <summary>
        /// The item at a path, loaded from the server; none without the OPC licence.
        /// </summary>
        public static ItemData GetFieldUnitItem(string[] parts) {
            if (!CheckLicense())
                return null;
            return fieldUnits.GetItemData(parts);
        }

        /// <summary>
        /// Hands a client's write to the branch that owns the item.
        /// </summary>
        public static void UpdateFromClient(ItemData itemData, object value) {
            if (itemData.Owner != null)
                itemData.Owner.UpdateFromClient(itemData, value);
        }

        /// <summary>
        /// Milliseconds on a clock that never starts near zero, so a time never taken (0) is long
        /// past.
        /// </summary>
        public static long GetElapsedMilliseconds() {
            return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static long GetElapsedMilliseconds(long since) {
            return GetElapsedMilliseconds() - since;
        }

        /// <summary>
        /// Item timestamps are Windows file times (UTC), as OPC carries them.
        /// </summary>
        public static DateTime GetTime(long timeStamp) {
            return DateTime.FromFileTimeUtc(timeStamp);
        }

        public static long GetTimeStamp(DateTime time) {
            return time.ToFileTimeUtc();
        }
    }
}
