/*
 * Resolves slash-free path segments, given as string arrays, through a tree of branches, matching
 * each segment without regard to case or surrounding spaces. A segment can name a registered
 * sub-type branch, an item from the lookup list that GetSytarexItems supplies, or a leaf holding
 * ItemData. Child and sub-type branches are built on first use through the abstract factories and
 * then cached, so each later call walks the same objects. The lookup list is cached and refetched
 * once it is more than 10 seconds old. Field changes flow from UpdateFromField through the
 * overridable UpdateValueFromField to the OPC updater.
 */
using SYTAREX.OPC.Helper;
using System;
using System.Collections.Generic;

namespace QuaveTo.Entities
{
    public abstract class BaseBranch
    {
        object entity = null;

        /// <summary>
        /// MinValue, together with the null mapIdlookup, makes the first PrepareLookup call fill
        /// the lookup.
        /// </summary>
        DateTime lookupTime = DateTime.MinValue;
        /// <summary>
        /// Child branches keyed by item Id, so they survive lookup refreshes and renames of the
        /// item.
        /// </summary>
        Dictionary<int, BaseBranch> childs = new Dictionary<int, BaseBranch>();

        /// <summary>
        /// Keys are lowercased and trimmed; the value stays null until GetSubItemBranch first
        /// builds the branch.
        /// </summary>
        Dictionary<string, BaseBranch> subItemTypes = new Dictionary<string, BaseBranch>();
        Dictionary<string, string> subItemTypesNames = new Dictionary<string, string>();

        Dictionary<string, ItemData> leaves = new Dictionary<string, ItemData>();

        /// <summary>
        /// Lookup snapshot filled by FillNames; all three are cleared and rebuilt together.
        /// </summary>
        Dictionary<int, SytarexItemData> mapIdlookup = null;
        string[] sortedNames = null;
        Dictionary<string, SytarexItemData> namesToLookup = null;

        /// <summary>
        /// Called by GetItemData when the requested leaf reports IsLoaded as false.
        /// </summary>
        protected abstract void LoadLeaves();

        /// <summary>
        /// A null result is not cached, so the factory is asked again on the next request for that
        /// item.
        /// </summary>
        protected abstract BaseBranch CreateChildBranch(SytarexItemData lookup);

        protected abstract BaseBranch CreateSubItemType(string branch);

        /// <summary>
        /// If there is  a sub-branch, the branch can be divided into sub-branches and each of this branches contains one type of elements.
        /// For example, the unit has Pumps which are the elements and this elements are divided into sub-branches: Large pumps and small pumps.
        /// These sub-branches are the subElements.
        /// In other words, on the unit the pumps are divided into large pumps and small pumps.
        /// </summary>
        /// <param name="subType"></param>
        protected void RegisterSubType(string subType)
        {
            // Null or empty names are ignored; " Large Pumps" and "large pumps" share one key, and
            // the first spelling registered is the one kept for display.
            if (string.IsNullOrEmpty(subType))
                return;

            var lSubType = subType.ToLower().Trim();

            if (subItemTypes.ContainsKey(lSubType))
                return;

            // The null placeholder lets path checks recognise the sub-type before its branch
            // exists.
            subItemTypes.Add(lSubType, null);
            subItemTypesNames.Add(lSubType, subType);
        }

        protected void RegisterLeaf(string leaf, ItemData itemData)
        {
            if (string.IsNullOrEmpty(leaf))
                return;

            if (itemData == null)
                return;

            var lLeaf = leaf.ToLower().Trim();

            if (leaves.ContainsKey(lLeaf))
                return;

            // The leaf's name is overwritten with the registered spelling, which GetLeaves later
            // returns; a duplicate is rejected before this, so its ItemData keeps its own name.
            itemData.name = leaf;
            leaves.Add(lLeaf, itemData);
        }

        protected string GetSubTypeName(string subType)
        {
            // subType must not be null, since ToLower is called on it.
            if (subItemTypesNames.ContainsKey(subType.ToLower().Trim()))
            {
                return subItemTypesNames[subType.ToLower().Trim()];
            }
            return null;
        }

        protected void PrepareLookup()
        {
            // Math.Abs makes a clock moved back by more than 10 seconds also force a refresh; a
            // fill 11 seconds ago gives 11 > 10 and refills, while one 9 seconds ago is reused.
            var deltaTime = Math.Abs((DateTime.UtcNow - lookupTime).TotalSeconds);
            // A failed earlier fill leaves mapIdlookup null, so the fetch is retried on every call
            // until it succeeds.
            if (mapIdlookup == null || deltaTime > 10)
            {
                FillNames();
            }
        }

        private void FillNames()
        {
            // Clearing first means a failed fetch leaves the lookup empty rather than stale.
            sortedNames = null;
            mapIdlookup = null;
            namesToLookup = null;

            var sytarexItems = GetSytarexItems();

            // A null result gets exactly one retry.
            if (sytarexItems == null)
                sytarexItems = GetSytarexItems();

            // lookupTime is not advanced on failure.
            if (sytarexItems == null)
                return;

            mapIdlookup = new Dictionary<int, SytarexItemData>();
            var names = new List<string>();
            namesToLookup = new Dictionary<string, SytarexItemData>();

            foreach (var item in sytarexItems)
            {
                // Dictionary.Add throws on a repeated Id or on two names equal after lowercasing
                // and trimming, and the exception reaches the caller of PrepareLookup.
                mapIdlookup.Add(item.Id, new SytarexItemData(item.Id, item.Name, item.Description));
                names.Add(item.Name);

                namesToLookup.Add(item.Name.ToLower().Trim(), item);
            }

            names.Sort();

            sortedNames = names.ToArray();
            lookupTime = DateTime.UtcNow;
        }

        /// <summary>
        /// The default supplies no items, so a branch without an override only resolves sub-types
        /// and leaves.
        /// </summary>
        protected virtual List<SytarexItemData> GetSytarexItems()
        {
            return null;
        }

        /// <summary>
        /// Sub-types are tried before lookup names, and leaves are never accepted as branches; for
        /// example ["Large Pumps", "P1"] asks the sub-type branch about ["P1"].
        /// </summary>
        public bool IsValidBranch(string[] parts)
        {
            if (parts == null)
            {
                return false;
            }

            if (parts.Length < 1)
                return false;

            var name = parts[0];

            if (subItemTypes.ContainsKey(name.ToLower().Trim()))
            {
                if (parts.Length == 1)
                {
                    return true;
                }
                else
                {
                    var subItemBranch = GetSubItemBranch(name);

                    // A factory that returns null makes any longer path through this sub-type
                    // invalid, although the single segment alone is still valid.
                    if (subItemBranch == null)
                        return false;
                    parts = Util.GetSubArray(parts, 1);
                    return subItemBranch.IsValidBranch(parts);
                }
            }

            PrepareLookup();
            if (namesToLookup == null)
                return false;
            if (!namesToLookup.ContainsKey(name.ToLower().Trim()))
                return false;

            // A single matching name is valid without building its child branch.
            if (parts.Length == 1)
            {
                return true;
            }
            var lookup = namesToLookup[name.ToLower().Trim()];

            parts = Util.GetSubArray(parts, 1);

            var childBranch = GetChildBranch(lookup);
            if (childBranch == null)
                return false;

            return childBranch.IsValidBranch(parts);
        }

        /// <summary>
        /// Like IsValidBranch, but a leaf name is checked between sub-types and lookup names, and
        /// it returns true even if further segments follow it; a single sub-type or lookup name
        /// also counts as valid.
        /// </summary>
        public bool IsValidLeaf(string[] parts)
        {
            if (parts == null)
                return false;

            if (parts.Length < 1)
                return false;

            var name = parts[0];

            if (subItemTypes.ContainsKey(name.ToLower().Trim()))
            {
                if (parts.Length == 1)
                {
                    return true;
                }
                else
                {
                    var subItemBranch = GetSubItemBranch(name);

                    if (subItemBranch == null)
                        return false;

                    parts = Util.GetSubArray(parts, 1);

                    return subItemBranch.IsValidLeaf(parts);
                }
            }

            //Search for a leaf
            if (leaves.ContainsKey(name.ToLower().Trim()))
                return true;

            PrepareLookup();

            if (namesToLookup == null)
                return false;

            if (!namesToLookup.ContainsKey(name.ToLower().Trim()))
                return false;//Name not found

            if (parts.Length == 1)
            {
                return true;
            }
            var lookup = namesToLookup[name.ToLower().Trim()];

            parts = Util.GetSubArray(parts, 1);

            var childBranch = GetChildBranch(lookup);
            if (childBranch == null)
                return false;

            return childBranch.IsValidLeaf(parts);
        }

        /// <summary>
        /// The sub branch contains sub elements of some type.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private BaseBranch GetSubItemBranch(string name)
        {
            // The caller's original spelling, not the normalised key, is passed to
            // CreateSubItemType.
            var originalName = name;

            name = name.ToLower().Trim();
            if (!subItemTypesNames.ContainsKey(name))
                return null;

            BaseBranch retval = subItemTypes[name];
            // Built lazily; a null result stays as the placeholder, so the factory runs again on
            // the next request.
            if (retval == null)
            {
                retval = CreateSubItemType(originalName);
                // The key is already present from RegisterSubType, so this replaces the
                // placeholder.
                if (!subItemTypes.ContainsKey(name))
                    subItemTypes.Add(name, retval);
                else
                    subItemTypes[name] = retval;
            }
            return retval;
        }

        private BaseBranch GetChildBranch(SytarexItemData lookup)
        {
            BaseBranch retval = null;

            // Cached by Id only, so a child keeps the lookup data it was created with.
            if (!childs.ContainsKey(lookup.Id))
            {
                retval = CreateChildBranch(lookup);
                if (retval != null)
                    childs.Add(lookup.Id, retval);
            }
            else
                retval = childs[lookup.Id];

            return retval;
        }

        public string[] GetBranches(string[] parts)
        {
            // An empty path lists all lookup item names plus the original spellings of the
            // sub-types, sorted together.
            if (parts == null || parts.Length == 0)
            {
                var retval = new List<string>();
                PrepareLookup();
                if (mapIdlookup != null)
                {
                    foreach (var key in mapIdlookup.Keys)
                    {
                        retval.Add(mapIdlookup[key].Name);
                    }
                }
                if (subItemTypesNames != null)
                {
                    foreach (var str in subItemTypesNames.Values)
                        retval.Add(str);
                }
                retval.Sort();
                return retval.ToArray();
            }

            var name = parts[0];
            var lname = parts[0].ToLower().Trim();
            parts = Util.GetSubArray(parts, 1);

            // No PrepareLookup here; names resolve only against a lookup filled by an earlier
            // call, otherwise the segment falls through to the sub-types.
            if (namesToLookup != null && namesToLookup.ContainsKey(lname))
            {
                var lookup = namesToLookup[lname];
                if (lookup != null)
                {
                    var childBranch = GetChildBranch(lookup);
                    if (childBranch != null)
                        return childBranch.GetBranches(parts);
                }
            }

            if (subItemTypes.ContainsKey(lname))
            {
                var subItemBranch = GetSubItemBranch(name);

                if (subItemBranch != null)
                    return subItemBranch.GetBranches(parts);
            }

            // Null means the segment matched nothing, which differs from an empty array returned
            // for a known branch with no children.
            return null;
        }

        /// <summary>
        /// An empty path lists only this branch's own leaves, sorted; deeper paths try lookup names
        /// before sub-types and, like GetBranches, rely on an earlier PrepareLookup.
        /// </summary>
        public string[] GetLeaves(string[] parts)
        {
            if (parts == null || parts.Length == 0)
            {
                // This local shadows the field, hence the explicit this.leaves.
                var leaves = new List<string>();
                if (this.leaves != null)
                    foreach (var itemData in this.leaves.Values)
                        leaves.Add(itemData.name);
                leaves.Sort();

                return leaves.ToArray();
            }

            var name = parts[0];
            var lname = parts[0].ToLower().Trim();
            parts = Util.GetSubArray(parts, 1);

            if (namesToLookup != null && namesToLookup.ContainsKey(lname))
            {
                var lookup = namesToLookup[lname];


                var childBranch = GetChildBranch(lookup);
                if (childBranch != null)
                    return childBranch.GetLeaves(parts);
            }

            if (subItemTypes != null && subItemTypes.ContainsKey(lname))
            {
                //This branch has subtypes
                var subItemBranch = GetSubItemBranch(name);

                if (subItemBranch != null)
                    return subItemBranch.GetLeaves(parts);
            }

            return null;
        }

        /// <summary>
        /// The last segment must be a leaf of the branch reached by the earlier segments, which
        /// resolve to sub-types first and then to lookup names.
        /// </summary>
        internal ItemData GetItemData(string[] parts)
        {
            if (parts == null || parts.Length == 0)
                return null;

            var name = parts[0];
            var lname = parts[0].ToLower().Trim();

            if (parts.Length == 1)
            {
                //We want to retrieve a leaf element
                if (leaves != null && leaves.ContainsKey(lname))
                {
                    var retval = leaves[lname];
                    // LoadLeaves is called to fill the data, and the same object is returned
                    // afterwards whatever it did.
                    if (!retval.IsLoaded)
                        LoadLeaves();

                    return retval;
                }
                return null;
            }

            if (subItemTypes != null && subItemTypes.ContainsKey(lname))
            {
                //This branch has subtypes
                var subItemBranch = GetSubItemBranch(name);

                if (subItemBranch != null)
                    return subItemBranch.GetItemData(Util.GetSubArray(parts, 1));
            }

            PrepareLookup();

            if (childs != null && namesToLookup != null)
            {
                SytarexItemData lookup = null;

                if (namesToLookup.ContainsKey(lname))
                {
                    lookup = namesToLookup[lname];
                }

                if (lookup != null)
                {
                    var childBranch = GetChildBranch(lookup);
                    if (childBranch != null)
                        return childBranch.GetItemData(Util.GetSubArray(parts, 1));
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a registered leaf by name without triggering LoadLeaves; leafName must not be
        /// null.
        /// </summary>
        protected ItemData GetItemData(string leafName)
        {
            leafName = leafName.ToLower().Trim();
            if (leaves.ContainsKey(leafName))
            {
                return leaves[leafName];
            }
            return null;
        }

        public object Entity
        {
            get { return entity; }
            set { entity = value; }
        }

        /// <summary>
        /// Items returned by UpdateValueFromField are pushed with the current UTC time rather than
        /// timeStamp.
        /// </summary>
        internal void UpdateFromField(string property, object value, long timeStamp)
        {
            try
            {
                var itemDatas = UpdateValueFromField(property, value, timeStamp);

                if (itemDatas != null)
                    foreach (var itemData in itemDatas)
                    {
                        SYTAREX.OPC.Helper.Helper.OpcUpdater.SetItemValue(itemData.handle, itemData.Value, itemData.Quality, DateTime.UtcNow);
                    }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Update items fromm field data entity.
        /// </summary>
        /// <param name="property"></param>
        /// <param name="value"></param>
        protected virtual List<ItemData> UpdateValueFromField(string property, object value, long timeStamp)
        {
            return null;
        }

        /// <summary>
        /// Writes from clients are ignored unless a derived branch overrides this.
        /// </summary>
        internal virtual void UpdateFromClient(ItemData itemData, object value)
        {

        }
    }
}
