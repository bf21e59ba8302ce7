/*
 * Keeps lookup data for IO modules grouped by physical connection type and builds the key used to
 * detect two IO elements wired to the same module channel. SetHelperValidationList fills one
 * dictionary per connection type, keyed by module Id. GetModule and the type-specific getters then
 * read those dictionaries. Until SetHelperValidationList has run, every dictionary is null and
 * every lookup returns null. GetValidationValueFromModel turns an element's module and channel
 * into a single comparable string.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;

namespace SYTAREX.Application.Validation
{
    public class ValidationIOChannels
    {
        #region Class Members
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        protected int fieldUnitId;
        /// <summary>
        /// Each dictionary maps a module Id to its lookup data for one connection type. All of them
        /// stay null until SetHelperValidationList assigns them.
        /// </summary>
        private Dictionary<int, IOModuleLookupData> localModules;
        private Dictionary<int, IOModuleLookupData> scorpios;
        private Dictionary<int, IOModuleLookupData> impacts;
        private Dictionary<int, IOModuleLookupData> irrinetMSlaves;
        private Dictionary<int, IOModuleLookupData> piccolos;
		private Dictionary<int, IOModuleLookupData> userTables;
		private Dictionary<int, IOModuleLookupData> srcDecs;
        #endregion ClassMembers

        /// <summary>
        /// This overload takes no connection type and returns null for every input; a real lookup
        /// needs the overload with IOPhysicalConnectionType.
        /// </summary>
        public IOModuleLookupData GetModule(int? moduleId)
        {
            return null;
        }
        /// <summary>
        /// Picks the dictionary for the connection type and looks up the id. The result is null for
        /// a null id, a connection type with no case here, an unfilled dictionary or an id that is
        /// not present.
        /// </summary>
        public IOModuleLookupData GetModule(int? moduleId, IOPhysicalConnectionType pct)
        {
            if (!moduleId.HasValue) return null;

            var id = moduleId.Value;
            switch (pct)
            {
                case IOPhysicalConnectionType.IOPCT_LOCAL:
                    if (localModules != null && localModules.ContainsKey(id))
                    {
                        return localModules[id];
                    }
                    break;

                case IOPhysicalConnectionType.IOPCT_SCORPIO:
                    if (scorpios != null && scorpios.ContainsKey(id))
                    {
                        return scorpios[id];
                    }
                    break;
                case IOPhysicalConnectionType.IOPCT_IMPACT:
                    if (impacts != null && impacts.ContainsKey(id))
                    {
                        return impacts[id];
                    }
                    break;
                case IOPhysicalConnectionType.IOPCT_IRRINETM_SLAVE:
                    if (irrinetMSlaves != null && irrinetMSlaves.ContainsKey(id))
                    {
                        return irrinetMSlaves[id];
                    }
                    break;
                case IOPhysicalConnectionType.IOPCT_PICCOLO:
                    if (piccolos != null && piccolos.ContainsKey(id))
                    {
                        return piccolos[id];
                    }
                    break;
                case IOPhysicalConnectionType.IOPCT_SRCDEC:
                    if (srcDecs != null && srcDecs.ContainsKey(id))
                    {
                        return srcDecs[id];
                    }
                    break;
				// User tables have no dedicated getter below, so this case is how they are
				// reached.
				case IOPhysicalConnectionType.IOPCT_USER_TBL:
					if (userTables != null && userTables.ContainsKey(id))
					{
						return userTables[id];
					}
					break;
			}
            return null;
        }
        /// <summary>
        /// Each Get helper reads one dictionary directly, returning null while it is unset or lacks
        /// the id.
        /// </summary>
        public IOModuleLookupData GetLocalModule(int id)
        {
            if (localModules == null) return null;
            if (!localModules.ContainsKey(id)) return null;
            return localModules[id];
        }
        public IOModuleLookupData GetScorpio(int id)
        {
            if (scorpios == null) return null;
            if (!scorpios.ContainsKey(id)) return null;
            return scorpios[id];
        }
        public IOModuleLookupData GetImpact(int id)
        {
            if (impacts == null) return null;
            if (!impacts.ContainsKey(id)) return null;
            return impacts[id];
        }
        public IOModuleLookupData GetIRRInetM(int id)
        {
            if (irrinetMSlaves == null) return null;
            if (!irrinetMSlaves.ContainsKey(id)) return null;
            return irrinetMSlaves[id];
            
        }
        public IOModuleLookupData GetPiccolo(int id)
        {
            if (piccolos == null) return null;
            if (!piccolos.ContainsKey(id)) return null;
            return piccolos[id];
        }
        public IOModuleLookupData GetSrcDec(int id)
        {
            if (srcDecs == null) return null;
            if (!srcDecs.ContainsKey(id)) return null;
            return srcDecs[id];
        }

        #region Constructor
        /// <summary>
        /// Stores the field unit id; the module dictionaries remain null until
        /// SetHelperValidationList is called.
        /// </summary>
        public ValidationIOChannels(CompositionContainer container, int fieldUnitId, IList ioChannelList)
        {
            this.fieldUnitId = fieldUnitId;
        }
        #endregion Constructors

        /// <summary>
        /// Builds the PhysicalConnection value as moduleId_channel. For example, module 12 channel
        /// 3 gives "12_3", so two elements clash only when both numbers match. The model must
        /// implement IIOElement, and any other key throws.
        /// </summary>
        public object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listKey)
        {
            var physicalChannel = model as IIOElement;
            int channel = physicalChannel.IOModuleChannel;
            int moduleId = physicalChannel.IOModuleId;
            if (listKey == "PhysicalConnection")
            {
                return string.Format("{0}_{1}", moduleId, channel);
            }
            else
            {
                throw new ArgumentOutOfRangeException("listKey");
            }
        }

        /// <summary>
        /// Replaces every dictionary with fresh contents on each call. A null list is swapped for
        /// an empty one, so later lookups for that type find nothing instead of failing.
        /// </summary>
        public void SetHelperValidationList(List<IOModuleLookupData> localModules, List<IOModuleLookupData> scorpios, List<IOModuleLookupData> impacts,
            List<IOModuleLookupData> irrinetMSlaves, List<IOModuleLookupData> piccolos, List<IOModuleLookupData> userTable, List<IOModuleLookupData> srcDecs)
        {
            if (scorpios == null)
            {
                scorpios = new List<IOModuleLookupData>();
            }
            if (impacts == null)
            {
                impacts = new List<IOModuleLookupData>();
            }
            if (irrinetMSlaves == null)
            {
                irrinetMSlaves = new List<IOModuleLookupData>();
            }
            if (piccolos == null)
            {
                piccolos = new List<IOModuleLookupData>();
            }
            if (srcDecs == null)
            {
                srcDecs = new List<IOModuleLookupData>();
            }
			if (userTable == null)
			{
				userTable = new List<IOModuleLookupData>();
			}

			// localModules is null-checked in place instead of being replaced up front; either way
			// the result is an empty dictionary for a null list.
			this.localModules = new Dictionary<int, IOModuleLookupData>();
            if (localModules != null)
            {
                foreach (var item in localModules)
                {
                    // Add throws ArgumentException on a repeated Id. In that case, dictionaries
                    // assigned earlier in this method hold the new data and those after it keep
                    // their previous contents.
                    this.localModules.Add(item.Id, item);
                }
            }
            this.scorpios = new Dictionary<int, IOModuleLookupData>();
            foreach (var item in scorpios)
            {
                this.scorpios.Add(item.Id, item);
            }
            this.impacts = new Dictionary<int, IOModuleLookupData>();
            foreach (var item in impacts)
            {
                this.impacts.Add(item.Id, item);
            }
            this.irrinetMSlaves = new Dictionary<int, IOModuleLookupData>();
            foreach (var item in irrinetMSlaves)
            {
                this.irrinetMSlaves.Add(item.Id, item);
            }
            this.piccolos = new Dictionary<int, IOModuleLookupData>();
            foreach (var item in piccolos)
            {
                this.piccolos.Add(item.Id, item);
            }
            this.srcDecs = new Dictionary<int, IOModuleLookupData>();
            foreach (var item in srcDecs)
            {
                this.srcDecs.Add(item.Id, item);
            }
			// User tables are rebuilt last, after all the other connection types.
			userTables = new Dictionary<int, IOModuleLookupData>();
			foreach (var item in userTable)
			{
				this.userTables.Add(item.Id, item);
			}			
		}
    }
}
