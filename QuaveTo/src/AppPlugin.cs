/*
 * Presents a virtual OPC address space with a single FieldUnits root to a generic OPC server host,
 * and passes browse, validation, property and write requests to the helper library. Every item or
 * branch path is split on the configured delimiter. The first segment must match FieldUnits
 * without regard to case or surrounding spaces, and the remaining segments go to helper lookups.
 * Items accepted by ValidateItems are registered with the host and stored by handle in a static
 * map, which later write and property calls read from. The browsing methods, GetPropertyValue and
 * GetItemProperties first run a throttled check that rereads connection settings and logs in again
 * only when the credentials have changed.
 */
using System;
using SYTAREX.OPC.Helper;
using System.Collections.Generic;
using System.Threading;
using System.Configuration;

namespace QuaveTo
{
    #region Plugin implementation


    /// <summary>
    /// The host calls these members. State is split: the handle map, the updater, the delimiter and
    /// the cached credentials are static and shared by every instance, while createdInServer and
    /// the license timing fields belong to a single instance.
    /// </summary>
    public class AppPlugin : GenericServer
    {
        /// <summary>
        /// Created once in the static constructor and handed to the helper, so the helper and this
        /// class hold the same updater object.
        /// </summary>
        private static OpcUpdater Updater = null;
        /// <summary>
        /// Maps host item handles to item data. AddItemData fills it during validation, including
        /// each item's data fields. WriteItems, QueryProperties and GetPropertyValue read from it.
        /// Nothing in this class removes entries.
        /// </summary>
        private static Dictionary<int, ItemData> handleMap = new Dictionary<int, ItemData>();
        private static Dictionary<string, ItemData> analogOutputsByName = null;
        /// <summary>
        /// Full item IDs this instance has already added to the host, so a repeated ValidateItems
        /// call counts them without adding them again. Only the keys are consulted.
        /// </summary>
        private Dictionary<string, bool> createdInServer = new Dictionary<string, bool>();

        /// <summary>
        /// Set on the first IsValidItemId call with a non-empty ID. long.MinValue marks "not yet
        /// set".
        /// </summary>
        private long firstAccessTime = long.MinValue;
        /// <summary>
        /// Elapsed-millisecond mark of the last license check. IsValidItemId checks again once more
        /// than 60 000 ms have passed since this mark.
        /// </summary>
        private long lastLicenseCheck;


        /// <summary>
        /// This filed contains the rootBranches structure.
        /// </summary>
        private static class RootBrunches
        {
            /// <summary>
            /// Name of the only root branch. Every comparison against it lower-cases and trims both
            /// sides, so a client may send "fieldunits " and still match.
            /// </summary>
            public static string FieldUnits
            {
                get { return fieldUnits; }
            }

            public static string[] AllBranches
            {
                get
                {
                    // Built on first read and reused afterwards. BrowseItemIDs hands this same
                    // array to callers, so changing its contents would change later root listings.
                    if (allBranches == null)
                    {
                        allBranches = new string[] { FieldUnits };
                    }
                    return allBranches;
                }
            }

            private static string fieldUnits = @"FieldUnits";
            private static string[] allBranches = null;
        }

        /// <summary>
        /// Separator used to split and join every path. It defaults to '.', and GetServerParameters
        /// overwrites it from config. Because the field is static, that value applies to all
        /// instances.
        /// </summary>
        static private char branchDelemitter = '.';

        /// <summary>
        /// Event that ShutdownSignal waits on. It is non-null only while that wait is running.
        /// </summary>
        static ManualResetEvent StopThread = null;

        /// <summary>
        /// Reports the hosting parameters: a 100 ms update period, virtual browsing and the Always
        /// validate mode. The UpdatePeriod and BranchDelemitter app settings may then override the
        /// period and the delimiter. A missing or unconvertible setting throws inside its own try
        /// and is swallowed, so that value keeps its default. For example, a BranchDelemitter of
        /// '/' makes FieldUnits/Pump1 the form of every ID.
        /// </summary>
        public int GetServerParameters(out int updatePeriod, out int browseMode, out int validateMode, out char branchDelemitter)
        {
            updatePeriod = 100;
            browseMode = (int)(BROWSEMODE.VIRTUAL);
            validateMode = (int)(ValidateMode.Always);
            branchDelemitter = '.';

            AppSettingsReader reader = new AppSettingsReader();
            object readerValue = null;

            try
            {
                readerValue = null;
                readerValue = reader.GetValue("UpdatePeriod", typeof(int));
                if (readerValue != null) updatePeriod = Convert.ToInt32(readerValue);
            }
            catch { }
            try
            {
                readerValue = null;
                readerValue = reader.GetValue("BranchDelemitter", typeof(char));
                if (readerValue != null) branchDelemitter = Convert.ToChar(readerValue);
            }
            catch { }
            // Qualified with the class name because the out parameter shadows the static field.
            // Without this line, path parsing would never see the configured delimiter.
            AppPlugin.branchDelemitter = branchDelemitter;
            return Util.S_OK;
        }



        /// <summary>
        /// Creates nothing up front. Items reach the host on demand through ValidateItems.
        /// </summary>
        public int CreateServerItems(string cmdParams)
        {
            return Util.S_OK;
        }

        /// <summary>
        /// Called by the server to check if the items described in the parameters list should be 
        /// created. 
        /// </summary>
        /// <param name="instanceHandle"></param>
        /// <param name="fullItemId"></param>
        /// <param name="reason"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public int ValidateItems(int instanceHandle, string[] fullItemId, int reason, out int[] err)
        {
            ServerInstanceInfo[] info;
            GenericServer.GetServerInstanceInfo(instanceHandle, out info);

            // err gets one zero entry per ID and is not changed afterwards. The return value is
            // the count of IDs that are valid and created, not an HRESULT.
            err = new int[fullItemId.Length];
            int numItems = 0;
            for (int i = 0; i < fullItemId.Length; i++)
            {
                ItemData itemData = GetItemData(fullItemId[i]);
                // IDs the helper cannot resolve, and items not marked Public, are skipped and not
                // counted.
                if (itemData == null) continue;
                if (!itemData.Public) continue;

                // An ID this instance already added is counted without calling AddItem again,
                // which keeps repeated validation of one ID from registering it twice.
                if (createdInServer.ContainsKey(fullItemId[i]))
                {
                    numItems++;
                    continue;
                }
                // -1 is sent when the definition does not mark its scan rate as specified;
                // otherwise scanRate is narrowed to int.
                int scanRate = -1;
                if (itemData.itemDefs.scanRateSpecified) scanRate = (int)itemData.itemDefs.scanRate;
                // The handles go into handleMap before the host is asked. From then on WriteItems
                // and the property queries can find them, and only a successful AddItem marks the
                // item as created.
                AddItemData(itemData);
                int AnswHRESULT = GenericServer.AddItem(itemData.handle, fullItemId[i], (int)itemData.itemDefs.accRight, itemData.Value, itemData.Quality, SYTAREX.OPC.Helper.Helper.GetTime(itemData.Timestamp), scanRate);
                if (HRESULTS.Succeeded(AnswHRESULT))
                {
                    itemData.isCreatedInServer = true;
                    createdInServer.Add(fullItemId[i], true);
                    numItems++;
                }
            }
            // Example: for three IDs where one is unknown, one was added earlier and one is added
            // now, the result is 2.
            return (numItems);
        }



        /// <summary>
        /// Server shutdown method.  
        /// Waits up to five seconds before returning.
        /// </summary>
        public void ShutdownSignal()
        {
            // The event is created here, unsignaled. Only a Set on StopThread during this wait can
            // end it before the timeout.
            StopThread = new ManualResetEvent(false);
            StopThread.WaitOne(5000, true);
            // Closed and then nulled, so the static field never points at a disposed event.
            StopThread.Close();
            StopThread = null;
        }



        /// <summary>
        /// Called from the server in order to write to items in the plugin. 
        /// </summary>
        /// <param name="instanceHandle"></param>
        /// <param name="values">Array of items to write</param>
        /// <param name="errors">The error of each write attempt. Are set to 0 in plugin. Server will overwrite
        /// this if there are errors.</param> 
        /// <returns></returns>
        public int WriteItems(int instanceHandle, DeviceItemValue[] values, out int[] errors)
        {
            // Every entry starts at S_OK, and only unknown handles become E_INVALIDARG. The method
            // itself returns S_OK whatever happens, so callers must inspect errors to find
            // per-item failures.
            errors = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                errors[i] = Util.S_OK;
            }
            for (int i = 0; i < values.Length; i++)
            {
                int handle = values[i].Handle;
                if (!handleMap.ContainsKey(handle))
                {
                    errors[i] = Util.E_INVALIDARG;
                    continue;
                }
                ItemData itemData = handleMap[handle];
                // The value is always replaced. Quality and timestamp are replaced only when the
                // client flagged them as specified; otherwise the cached ones remain.
                itemData.Value = values[i].Value;

                if (values[i].QualitySpecified) itemData.Quality = values[i].Quality;
                if (values[i].TimestampSpecified) itemData.Timestamp = SYTAREX.OPC.Helper.Helper.GetTimeStamp(values[i].Timestamp);

                // The helper is told after the cached fields are updated and is given the written
                // value again.
                UpdateFromClient(itemData, values[i].Value);
            }
            return Util.S_OK;
        }

        private void UpdateFromClient(ItemData itemData, object value)
        {
            SYTAREX.OPC.Helper.Helper.UpdateFromClient(itemData, value);
        }

        /// <summary>
        /// Called from the server in order to write to items in the plugin. 
        /// </summary>
        /// <param name="values">Array of items to write</param>
        /// <param name="errors">The error of each write attempt. Are set to 0 in plugin. Server will overwrite
        /// this if there are errors.</param> 
        /// <returns></returns>
        public int WriteItems(DeviceItemValue[] values, out int[] errors)
        {
            // Forwards with instance handle 0. The three-argument overload never reads that
            // handle, so both overloads behave the same.
            return WriteItems(0, values, out errors);
        }


        /// <summary>
        /// Returns information about the properties that are available for the items in the plugin. 
        /// The return values of this method will be cached by the server and may be reused 
        /// at a later time to optimize the interface.
        /// </summary>
        /// <param name="ItemHandle">Server internal item id.</param>
        /// <param name="numProp">Nr of properties available.</param>
        /// <param name="IDs">Array of property ids.</param>
        /// <param name="Names">Array of property names.</param>
        /// <param name="Descriptions">Array of property descriptions.</param>
        /// <param name="Values">Array of property values.</param>
        /// <returns>The return value is 0 if the query returns properties, 1 if the query returns no properties, and a negative 
        /// error code in the event of any other error.</returns>
        public int QueryProperties(int ItemHandle,
                                out int numProp,
                                out int[] IDs,
                                out string[] Names,
                                out string[] Descriptions,
                                out object[] Values)
        {
            // Outputs are cleared first so that every return path leaves them defined.
            numProp = 0;
            IDs = null;
            Names = null;
            Descriptions = null;
            Values = null;

            // An unknown handle returns 1, the same code as an item without custom properties.
            if (!handleMap.ContainsKey(ItemHandle)) return 1;
            ItemData itemData = handleMap[ItemHandle];

            if (itemData.itemDefs == null || itemData.itemDefs.properties == null)
            {
                numProp = 0;
                IDs = null;
                Names = null;
                Descriptions = null;
                Values = null;
                return 1;
            }

            // Lists only the custom properties from the item definition, not the six standard ones
            // that GetItemProperties adds. For example, a definition with two properties yields
            // numProp 2.
            numProp = itemData.itemDefs.properties.Length;
            IDs = new int[numProp];
            Names = new string[numProp];
            Descriptions = new string[numProp];
            Values = new object[numProp];

            for (int i = 0; i < numProp; i++)
            {
                IDs[i] = itemData.itemDefs.properties[i].id;
                Names[i] = itemData.itemDefs.properties[i].name;
                Descriptions[i] = itemData.itemDefs.properties[i].descr;
                Values[i] = itemData.itemDefs.properties[i].val;
            }

            return Util.S_OK;
        }




        /// <summary>
        /// Obtain the current value of a specified item property
        /// This method should be used to access volatile information about a property, 
        /// like the maximum speed on a device or the current mode it is in. 
        /// This method will not cache information returned by the device using this method.
        /// </summary>
        /// <param name="ItemHandle">Server internal item id.</param>
        /// <param name="pID">The property id.</param>
        /// <param name="Value">The value of the property.</param>
        /// <returns>The return value is 0 if the call succeeds, and a negative error code in the event of an error.</returns>
        public int GetPropertyValue(int ItemHandle, int pID, out object Value)
        {
            // Throttled credential refresh, run before the lookup.
            ValidateUserFromConfigFile(false);

            Value = null;
            ItemData itemData = null;
            if (handleMap.ContainsKey(ItemHandle))
            {
                itemData = handleMap[ItemHandle];
            }
            // An unknown handle returns a fixed negative code that differs from the one for an
            // unmatched property ID.
            if (itemData == null) return -1073479679;

            if (itemData.itemDefs.properties == null) return 1;
            // Linear search by ID. If IDs repeat, the first match wins.
            for (int i = 0, len = itemData.itemDefs.properties.Length; i < len; i++)
            {
                if (pID == itemData.itemDefs.properties[i].id)
                {
                    Value = itemData.itemDefs.properties[i].val;
                    return Util.S_OK;
                }
            }
            return -1073479165;
        }


        /// <summary>
        /// An empty path yields an empty array, because the root holds only branches. Under
        /// FieldUnits the helper lists leaves for the segments after the root; for example,
        /// FieldUnits.A.B asks for [A, B], and the bare root passes null. Any other root returns
        /// null, which BrowseItemIDs turns into S_FALSE.
        /// </summary>
        private string[] GetChildLeaves(string branchFullPath)
        {
            if (string.IsNullOrEmpty(branchFullPath)) return new string[0];

            string[] subBranches = branchFullPath.Split(branchDelemitter);
            if (subBranches[0].ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
            {
                return SYTAREX.OPC.Helper.Helper.GetFieldUnitLeaves(GetSubArray<string>(subBranches, 1));
            }

            // If we are here we may have an invalid branchFullPath. In this case we should have stopped earlier.
            return null;
        }

        /// <summary>
        /// Resolves a full ID by dropping the FieldUnits segment; for example,
        /// FieldUnits.Tank.Level looks up [Tank, Level]. An empty ID or one with any other root
        /// gives null, which ValidateItems and GetItemProperties treat as unknown.
        /// </summary>
        private ItemData GetItemData(string itemId)
        {
            if (string.IsNullOrEmpty(itemId)) return null;

            string[] subBranches = itemId.Split(branchDelemitter);

            if (subBranches[0].ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
            {
                return SYTAREX.OPC.Helper.Helper.GetFieldUnitItem(GetSubArray<string>(subBranches, 1));
            }
            return null;
        }

        private string[] GetChildBranches(string branchFullPath)
        {
            // At the root this lists the root branches, unlike GetChildLeaves, which returns
            // nothing there.
            if (string.IsNullOrEmpty(branchFullPath)) return RootBrunches.AllBranches;

            string[] subBranches = branchFullPath.Split(branchDelemitter);
            if (subBranches[0].ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
            {
                return SYTAREX.OPC.Helper.Helper.GetFieldUnitBrunches(GetSubArray<string>(subBranches, 1));
            }

            // If we are here we may have an invalid branchFullPath. In this case we should have stopped earlier.
            return null;
        }

        /// <summary>
        /// Copies the tail from startIndex onward, and returns null rather than an empty array when
        /// nothing remains. For example, with startIndex 1, [FieldUnits] gives null and
        /// [FieldUnits, A] gives [A].
        /// </summary>
        private T[] GetSubArray<T>(T[] array, int startIndex)
        {
            if (array == null || array.Length <= startIndex) return null;
            int length = array.Length - startIndex;
            T[] retVal = new T[length];
            Array.Copy(array, startIndex, retVal, 0, length);
            return retVal;
        }

        /// <summary>
        /// Besides validating the path, runs a license check at most once a minute. A failed check
        /// makes that call return false.
        /// </summary>
        private bool IsValidItemId(string itemId)
        {
            if (string.IsNullOrEmpty(itemId)) return false;

            if (firstAccessTime == long.MinValue)
            {
                firstAccessTime = SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds();
            }

            if (SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds(lastLicenseCheck) > 60 * 1000)
            {
                // The mark moves before the check, so after a failure the rest of that minute
                // skips straight to path validation.
                lastLicenseCheck = SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds();
                if (!SYTAREX.OPC.Helper.Helper.CheckLicense()) return false;
            }


            string[] subBranches = itemId.Split(branchDelemitter);
            if (subBranches[0].ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
            {
                // The bare root is a branch, not an item, so it is rejected here while
                // IsValidBranch accepts it.
                if (subBranches.Length == 1) return false;

                return SYTAREX.OPC.Helper.Helper.FieldUnitsIsValidLeaf(Util.GetSubArray<string>(subBranches, 1));
            }
            return false;
        }

        private bool IsValidBranch(string branchFullPath)
        {
            // An empty path means the root and is valid, which lets OPC_BROWSE_TO with an empty
            // position return to the top.
            if (string.IsNullOrEmpty(branchFullPath)) return true;

            string[] subBranches = branchFullPath.Split(branchDelemitter);
            if (subBranches[0].ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
            {
                if (subBranches.Length == 1) return true;

                return SYTAREX.OPC.Helper.Helper.FieldUnitsIsValidBranch(Util.GetSubArray<string>(subBranches, 1));
            }
            // If we are here we may have an invalid brunch.
            return false;
        }

        private bool IsValidAnalogOutputItemId(string[] subArray)
        {
            if (subArray == null || subArray.Length == 0) return false;
            if (subArray.Length == 1) return true;
            if (!analogOutputsByName.ContainsKey(subArray[1].ToLower().Trim())) return false;
            return true;
        }

        private bool IsValidAnalogOutputBranch(string[] subArray)
        {
            if (subArray == null || subArray.Length == 0) return false;
            if (subArray.Length == 1) return true;
            if (!analogOutputsByName.ContainsKey(subArray[1].ToLower().Trim())) return false;
            return true;
        }

        /// <summary>
        /// Moves the caller-held current branch, passed by ref. currBranch changes only when S_OK
        /// is returned.
        /// </summary>
        public int BrowseChangePosition(int dwBrowseDirection,
                                        string position,
                                        ref string currBranch)
        {
            ValidateUserFromConfigFile(false);

            OPCBROWSEDIRECTION direction = (OPCBROWSEDIRECTION)dwBrowseDirection;
            string newBranch = string.Empty;
            switch (direction)
            {
                case OPCBROWSEDIRECTION.OPC_BROWSE_TO:

                    newBranch = position;
                    if (!IsValidBranch(newBranch)) return Util.E_INVALIDARG;
                    currBranch = newBranch;
                    return Util.S_OK;

                case OPCBROWSEDIRECTION.OPC_BROWSE_DOWN:

                    // Going down from the root uses the position alone, so no leading delimiter
                    // appears. For example, the root plus FieldUnits gives FieldUnits, and
                    // FieldUnits plus A gives FieldUnits.A.
                    if (string.IsNullOrEmpty(currBranch))
                        newBranch = position;
                    else
                        newBranch = currBranch + branchDelemitter + position;
                    if (!IsValidBranch(newBranch)) return Util.E_INVALIDARG;
                    currBranch = newBranch;
                    return Util.S_OK;

                case OPCBROWSEDIRECTION.OPC_BROWSE_UP://Move up one branch.
                    if (string.IsNullOrEmpty(currBranch)) return -2147467259;
                    // Cuts at the last delimiter, so a single-segment path such as FieldUnits
                    // returns to the root. Unlike the other directions, the result is not
                    // re-validated.
                    int last = currBranch.LastIndexOf(branchDelemitter);
                    if (last < 0) newBranch = string.Empty;
                    else newBranch = currBranch.Substring(0, last);
                    currBranch = newBranch;
                    return Util.S_OK;

                default:
                    return Util.E_INVALIDARG;
            }
        }

        public int BrowseItemIDs(int intBrowseType,
                                 string filterCriteria,
                                 Type dataTypeFilter,
                                 int accessRightsFilter,
                                 string currBranch,
                                 out int nrItems,
                                 out string[] itemIDs)
        {
            ValidateUserFromConfigFile(false);

            OPCBROWSETYPE browseType = (OPCBROWSETYPE)intBrowseType;
            itemIDs = null;
            nrItems = 0;
            switch (browseType)
            {
                case OPCBROWSETYPE.OPC_BRANCH:
                    // The root short-circuits to the root list. Below it, an unknown or childless
                    // branch gives S_FALSE with zero items.
                    if (string.IsNullOrEmpty(currBranch))
                    {
                        itemIDs = RootBrunches.AllBranches;
                        nrItems = itemIDs.Length;
                        return Util.S_OK;
                    }
                    itemIDs = GetChildBranches(currBranch);
                    if (itemIDs == null || itemIDs.Length == 0)
                    {
                        nrItems = 0;
                        return Util.S_FALSE;
                    }
                    nrItems = itemIDs.Length;
                    return Util.S_OK;

                case OPCBROWSETYPE.OPC_LEAF:
                    // The root has no leaves, so an empty root result returns S_OK, whereas an
                    // empty result below the root returns S_FALSE.
                    if (string.IsNullOrEmpty(currBranch))
                    {
                        itemIDs = new string[0];
                        nrItems = 0;
                        return Util.S_OK;
                    }
                    itemIDs = GetChildLeaves(currBranch);
                    if (itemIDs == null || itemIDs.Length == 0)
                    {
                        nrItems = 0;
                        return Util.S_FALSE;
                    }
                    nrItems = itemIDs.Length;
                    return Util.S_OK;

                case OPCBROWSETYPE.OPC_FLAT:

                    itemIDs = GetFlatItems(currBranch);

                    if (itemIDs == null || itemIDs.Length == 0)
                    {
                        nrItems = 0;
                        return Util.S_FALSE;
                    }
                    nrItems = itemIDs.Length;
                    return Util.S_OK;

                default:
                    return Util.E_INVALIDARG;
            }
        }

        private string[] GetFlatItems(string currBranch)
        {
            return null;
        }

        /// <summary>
        /// Joins a browse name onto the current branch. An empty name returns the branch itself. At
        /// the root only FieldUnits is accepted, and it comes back in its declared casing. Below
        /// the root, the joined ID must pass IsValidItemId; for example, FieldUnits.A plus B gives
        /// FieldUnits.A.B.
        /// </summary>
        public int BrowseGetFullItemID(string itemDataID,
                                       string currBranch,
                                       out string fullItemID)
        {
            ValidateUserFromConfigFile(false);
            // Asks the helper to build its cache data, with false, before any path is checked.
            SYTAREX.OPC.Helper.Helper.BuildCacheData(false);
            fullItemID = null;
            if (string.IsNullOrEmpty(itemDataID))
            {
                fullItemID = currBranch;
                return Util.S_OK;
            }
            if (string.IsNullOrEmpty(currBranch))
            {
                if (itemDataID.ToLower().Trim() == RootBrunches.FieldUnits.ToLower().Trim())
                {
                    fullItemID = RootBrunches.FieldUnits;
                    return Util.S_OK;
                }
                fullItemID = null;
                return Util.E_INVALIDARG;
            }
            if (IsValidItemId(currBranch + branchDelemitter + itemDataID))
            {
                fullItemID = currBranch + branchDelemitter + itemDataID;
                return Util.S_OK;
            }
            fullItemID = null;
            return Util.E_INVALIDARG;
        }



        /// <summary>
        /// Serves the newer browse call by running BrowseItemIDs once for branches and once for
        /// leaves, as browseType selects, and concatenating the results. Branches come first and
        /// carry the has-children flag; leaves follow and are flagged as items.
        /// </summary>
        public int Browse(string branch, int maxElements, int browseType, string nameFilter, string vendorFilter,
                                    ref string continuationPoint, out int numNodes, out BrowseNodeInfo[] nodes)
        {
            ValidateUserFromConfigFile(false);


            int nrBranches = 0;
            string[] branches = new string[0];
            // When a sub-call returns S_FALSE its count is zero, so that half adds no nodes even
            // though its array is null.
            if (browseType == (int)(OPCV3BrowseType.OPC_BROWSE_FILTER_ALL)
                || browseType == (int)(OPCV3BrowseType.OPC_BROWSE_FILTER_BRANCHES))
                BrowseItemIDs((int)OPCBROWSETYPE.OPC_BRANCH,
                                 nameFilter,
                                 typeof(void),
                                 0,
                                 branch,
                                 out nrBranches,
                                 out branches);

            int nrItems = 0;
            string[] items = new string[0];

            if (browseType == (int)(OPCV3BrowseType.OPC_BROWSE_FILTER_ALL)
                || browseType == (int)(OPCV3BrowseType.OPC_BROWSE_FILTER_ITEMS))
                BrowseItemIDs((int)OPCBROWSETYPE.OPC_LEAF,
                             nameFilter,
                             typeof(void),
                             0,
                             branch,
                             out nrItems,
                             out items);

            // Sized from both counts. For example, 1 branch and 3 leaves give 4 nodes: index 0
            // comes from branches and indexes 1 to 3 from items[0] to items[2].
            nodes = new BrowseNodeInfo[nrBranches + nrItems];
            numNodes = nodes.Length;

            for (int i = 0; i < numNodes; i++)
            {
                nodes[i] = new BrowseNodeInfo();
                if (i < nrBranches)
                {
                    nodes[i].Flags = (int)OPCV3NodeType.OPC_BROWSE_HASCHILDREN;
                    nodes[i].ItemID = branches[i];
                    // Name is set equal to ItemID, so each node carries the returned string in
                    // both fields.
                    nodes[i].Name = nodes[i].ItemID;
                }
                else
                {
                    nodes[i].Flags = (int)OPCV3NodeType.OPC_BROWSE_ISITEM;
                    nodes[i].ItemID = items[i - nrBranches];
                    nodes[i].Name = nodes[i].ItemID;
                }
            }
            // An empty result is S_FALSE rather than an error.
            if (numNodes > 0) return Util.S_OK;
            return Util.S_FALSE;

        }

        /// <summary>
        /// Returns standard and custom properties for an item ID. With returnAll, the caller's IDs
        /// are replaced by IDs 1 through 6 followed by the definition's custom IDs. Otherwise the
        /// caller's numProp and propertyIDs are used as given. An unresolved ID returns a fixed
        /// error code.
        /// </summary>
        public int GetItemProperties(string itemID, bool returnValues, bool returnAll,
            ref int numProp, ref int[] propertyIDs,
            out string[] propertyNames, out string[] propertyDescr, out object[] Value, out int[] error)
        {
            ValidateUserFromConfigFile(false);

            Value = null;
            error = null;

            ItemData itemData = null;
            propertyNames = null;
            propertyDescr = null;
            int res = Util.S_OK;
            // A lookup exception is swallowed and treated like an unknown ID.
            try
            {
                itemData = GetItemData(itemID);
            }
            catch (Exception)
            {
            }


            if (itemData == null) return -1073479673;

            if (returnAll)
            {
                if (itemData.itemDefs.properties == null)
                {
                    // Six standard IDs come first. For example, two custom properties give numProp
                    // 8, with the custom IDs at indexes 6 and 7.
                    numProp = 6;
                }
                else
                {
                    numProp = itemData.itemDefs.properties.Length + 6;
                }
                propertyIDs = new int[numProp];
                for (int i = 0; i < 6; i++) propertyIDs[i] = i + 1;
                for (int i = 6; i < numProp; i++)
                {
                    propertyIDs[i] = itemData.itemDefs.properties[i - 6].id;
                }
            }

            propertyDescr = new string[numProp];
            propertyNames = new string[numProp];
            Value = new object[numProp];
            error = new int[numProp];

            for (int i = 0; i < numProp; i++)
            {
                // Each entry starts at S_OK, and only an unmatched custom ID sets an error.
                error[i] = Util.S_OK;
                int AvailableProp = 0;
                switch (propertyIDs[i])
                {
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_DATATYPE:
                        // The item's canonical type as its VARTYPE code, from its value's type (e.g. 11 for bool).
                        Value[i] = (short)Microsoft.VisualBasic.Information.VarType(itemData.Value);
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_DATATYPE];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_DATATYPE];
                        break;
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_VALUE:
                        Value[i] = itemData.Value;
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_VALUE];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_VALUE];
                        break;
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_QUALITY:
                        Value[i] = itemData.Quality;
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_QUALITY];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_QUALITY];
                        break;
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_TIMESTAMP:

                        // Sent as a Windows file time (a long), converted through the helper's
                        // DateTime.
                        Value[i] = SYTAREX.OPC.Helper.Helper.GetTime(itemData.Timestamp).ToFileTime();
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_TIMESTAMP];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_TIMESTAMP];
                        break;
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_ACCESS_RIGHTS:
                        Value[i] = itemData.itemDefs.accRight;
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_ACCESS_RIGHTS];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_ACCESS_RIGHTS];
                        break;
                    case (int)OPC_PROPERTIES_ID.OPC_PROPERTY_SCAN_RATE:
                        Value[i] = (uint)itemData.itemDefs.scanRate;
                        propertyNames[i] = GenericServer.NameStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_SCAN_RATE];
                        propertyDescr[i] = GenericServer.DescrStandardProperties[(int)OPC_PROPERTIES_ID.OPC_PROPERTY_SCAN_RATE];
                        break;
                    default:
                        // Any other ID is looked up among the custom properties. A miss records a
                        // per-entry error and makes the overall result S_FALSE, while the
                        // remaining entries are still filled.
                        AvailableProp = -1;
                        for (int j = 0; j < itemData.itemDefs.properties.Length; j++)
                            if (itemData.itemDefs.properties[j].id == propertyIDs[i])
                            {
                                AvailableProp = j;
                                break;
                            }
                        if (AvailableProp < 0)
                        {
                            error[i] = -1073479165;
                            res = Util.S_FALSE;
                            break;
                        }
                        Value[i] = itemData.itemDefs.properties[AvailableProp].val;
                        propertyNames[i] = itemData.itemDefs.properties[AvailableProp].name;
                        propertyDescr[i] = itemData.itemDefs.properties[AvailableProp].descr;
                        break;
                }

            }
            return res;
        }

        #endregion

        /// <summary>
        /// Adds the item and each of its DataFields to handleMap by handle. A handle that is
        /// already present keeps its first entry, so repeated validation never adds a duplicate
        /// key.
        /// </summary>
        private static void AddItemData(ItemData itemData)
        {
            if (!handleMap.ContainsKey(itemData.handle))
            {
                handleMap.Add(itemData.handle, itemData);
            }
            if (itemData.DataFields != null)
            {
                foreach (string key in itemData.DataFields.Keys)
                {
                    ItemData dataField = itemData.DataFields[key];
                    if (!handleMap.ContainsKey(dataField.handle))
                    {
                        handleMap.Add(dataField.handle, dataField);
                    }
                }
            }
        }

        private bool IsValidLeaf(string leaf, string[] allLeaves)
        {
            leaf = leaf.ToLower().Trim();
            if (allLeaves == null) return false;
            foreach (string leaf2 in allLeaves)
            {
                if (leaf2.ToLower().Trim() == leaf) return true;
            }
            return false;
        }

        private ItemData GetLeafDataItem(string leaf, Dictionary<string, ItemData> leaveItemData)
        {
            if (leaveItemData == null) return null;
            leaf = leaf.ToLower().Trim();
            foreach (string key in leaveItemData.Keys)
            {
                if (leaf == key.ToLower().Trim()) return leaveItemData[key];
            }
            return null;
        }

        /// <summary>
        /// Elapsed-millisecond mark of the last credential check. ValidateUserFromConfigFile does
        /// nothing until 5000 ms have passed since it.
        /// </summary>
        private static long lastCheckUserInConfigFile = 0;
        /// <summary>
        /// These hold the credentials last accepted by the backend.
        /// </summary>
        private static string userLogin = "";
        private static string userPassword = "";

        /// <summary>
        /// Used to read connection parameters from the config file.
        /// </summary>
        /// <param name="login">The login.</param>
        /// <param name="password">The password.</param>
        /// <param name="serverAddress">The server address.</param>
        /// <param name="serverListeningPort">The server port.</param>
        /// <returns>Error code.</returns>
        private static int GetConnectionParameters(out string login, out string password, out string serverAddress, out int serverListeningPort)
        {
            // Forces appSettings to be reread, so config file edits take effect at the next check
            // without a restart.
            ConfigurationManager.RefreshSection("appSettings");
            // These defaults hold for any value that neither source supplies.
            login = "opcuser";
            password = string.Empty;
            serverAddress = string.Empty;
            serverListeningPort = 8090;
            // When the helper supplies parameters, its login and password are returned here.
            if (SYTAREX.OPC.Helper.Helper.GetOpcParameters(ref serverAddress, ref serverListeningPort, ref login, ref password))
            {
                return Util.S_OK;
            }
            // Reached only when the helper supplies nothing. Each setting is read in its own try,
            // so a missing key leaves just that one default.
            AppSettingsReader reader = new AppSettingsReader();
            object readerValue = null;

            try
            {
                readerValue = null;
                readerValue = reader.GetValue("UserLogin", typeof(string));
                if (readerValue != null) login = readerValue as string;
            }
            catch { };
            try
            {
                readerValue = null;
                readerValue = reader.GetValue("UserPassword", typeof(string));
                if (readerValue != null) password = readerValue as string;
            }
            catch { };
            try
            {
                readerValue = null;
                readerValue = reader.GetValue("ServerAddress", typeof(string));
                if (readerValue != null) serverAddress = readerValue as string;
            }
            catch { };
            try
            {
                readerValue = null;
                readerValue = reader.GetValue("ServerListeningPort", typeof(string));
                // The port is read as a string and parsed. A non-numeric value throws and keeps
                // the default port.
                if (readerValue != null) serverListeningPort = Int32.Parse(readerValue as string);
            }
            catch { };

            // Returns S_OK on both paths, so callers cannot tell which source was used.
            return Util.S_OK;
        }


        /// <summary>
        /// Used to validate the login from the config file, at most once every five seconds unless forced.
        /// </summary>
        /// <param name="force"></param>
        private static void ValidateUserFromConfigFile(bool force)
        {
            // Without force, calls within 5000 ms of the last check return at once. Otherwise the
            // mark moves to now first, so the next five seconds are skipped even if the login
            // below fails.
            if (!force && SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds(lastCheckUserInConfigFile) < 5000) return;
            else
                lastCheckUserInConfigFile = SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds();
            string login;
            string password;
            string serverAddress;
            int serverListeningPort;

            GetConnectionParameters(out login, out password, out serverAddress, out serverListeningPort);

            // Address and port go to the helper on every unthrottled check, even when the
            // credentials are unchanged.
            SYTAREX.OPC.Helper.Helper.SetServerParameters(serverAddress, serverListeningPort);

            // Unchanged credentials skip Login entirely. This comparison is why the stored pair is
            // kept.
            if (login == userLogin && password == userPassword)
            {
                lastCheckUserInConfigFile = SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds();
                return;
            }
            // Only a successful Login replaces the stored pair, so after a failure each
            // unthrottled check tries the same credentials again.
            if (SYTAREX.OPC.Helper.Helper.Login(login, password))
            {
                userPassword = password;
                userLogin = login;
            }
            lastCheckUserInConfigFile = SYTAREX.OPC.Helper.Helper.GetElapsedMilliseconds();
        }


        /// <summary>
        /// Runs once before the class is first used, and gives the helper the same OpcUpdater that
        /// Updater holds.
        /// </summary>
        static AppPlugin()
        {
            Updater = new OpcUpdater();
            SYTAREX.OPC.Helper.Helper.OpcUpdater = Updater;
        }

    }
}
