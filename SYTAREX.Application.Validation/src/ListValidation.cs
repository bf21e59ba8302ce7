/*
 * Tracks one monitored value for each entity id and flags every id whose value is shared with
 * another id, so a list of models can be checked for uniqueness. Data is loaded lazily. The first
 * add, delete, change or query calls CheckDataInitiated, which asks the owning ValidationList to
 * supply data through SetData and throws if it still has none. Values are kept both ways: items
 * maps id to value and uniqueMonitor maps value to ids. invalidEntities holds the duplicated ids
 * and raises an event for each id when it changes. Entities whose stored id is 0 get negative
 * temporary ids so they can be tracked before saving.
 */
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition.Hosting;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace SYTAREX.Application.Validation
{
    #region ListValidation
    /// <summary>
    /// String values are upper-cased and trimmed before storage, so string uniqueness ignores case
    /// and surrounding spaces.
    /// </summary>
    public class ListValidation<T> : IListValidation
    {
        #region property
        private Dictionary<int, T> items;
        /// <summary>
        /// A list with more than one id means every id in it holds a duplicated value.
        /// </summary>
        private Dictionary<T, List<int>> uniqueMonitor;

        private ObservableCollection<int> invalidEntities;
        public List<int> InvalidEntities
        {
            // Returns a copy, so callers cannot change the set or trigger its notifications.
            get { return new List<int>(invalidEntities); }
        }
        public List<string> PropertyNameList;

        /// <summary>
        /// Maps temporary negative ids to the entity objects they were issued for. Every
        /// UpdateLists call clears it.
        /// </summary>
        private Dictionary<int, object> newItemsId;

        public event EntityIdValidHandle EntityIdValidChanged;
        public event EntityValidHandle EntityValidChanged;

        private bool initiated;

        public IValidationListBase ValidationList { get; set; }

        List<string> IListValidation.PropertyNameList { get => PropertyNameList; set => PropertyNameList = value; }
        #endregion property

        public ListValidation()
        {
        }

        /// <summary>
        /// Rebuilds all state from the given id-to-value map and discards earlier temporary ids.
        /// Example: {1:"ab ", 2:"AB", 3:null} gives items {1:"AB", 2:"AB"}, uniqueMonitor
        /// {"AB":[1,2]} and invalidEntities [1,2]. Id 3 is skipped.
        /// </summary>
        public void UpdateLists(Dictionary<int, object> entities)
        {
            items = new Dictionary<int, T>();
            uniqueMonitor = new Dictionary<T, List<int>>();
            invalidEntities = new ObservableCollection<int>();
            newItemsId = new Dictionary<int, object>();



            foreach (int id in entities.Keys)
            {
                if (entities[id] != null && (T)entities[id] != null)
                {
                    T val = (T)entities[id];
                    if (val is string)
                    {
                        val = (T)(object)(val as string).ToUpper().Trim();
                    }
                    items.Add(id, val);
                    if (uniqueMonitor.ContainsKey(val))
                    {
                        uniqueMonitor[val].Add(id);
                    }
                    else
                    {
                        uniqueMonitor.Add(val, new List<int> { id });
                    }
                }
            }

            foreach (var value in uniqueMonitor.Keys)
            {
                if (uniqueMonitor[value].Count > 1)
                {
                    foreach (var item in uniqueMonitor[value])
                    {
                        invalidEntities.Add(item);
                    }
                }
            } 

            // The handler is attached only after the initial fill, so duplicates found while
            // loading raise no events.
            invalidEntities.CollectionChanged += invalidEntities_CollectionChanged;
        }

        /// <summary>
        /// Only Add and Remove are forwarded, one id at a time. Nothing is done when no handler is
        /// attached.
        /// </summary>
        private void invalidEntities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (EntityValidChanged != null || EntityIdValidChanged != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (int id in e.NewItems)
                        {
                            entityIdValidChanged(id);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (int id in e.OldItems)
                        {
                            entityIdValidChanged(id);
                        }
                        break;
                }
            }
        }

        public async void OnPropertyChanged(IValidatedModel model, string propertyName, object value)
        {
            if (PropertyNameList.Contains(propertyName))
            {
                await EntityChanged(model, (T)value);
            }
        }

        /// <summary>
        /// Ids above 0 or below -1000000 are reported by number. Ids from 0 down to -1000000 count
        /// as temporary and are reported with their entity object from newItemsId, because such an
        /// entity cannot be found again by its id.
        /// </summary>
        private void entityIdValidChanged(int id)
        {
            if (id > 0 || id < -1000000)
            {
                EntityIdValidChanged?.Invoke(id);
            }
            else
            {
                EntityValidChanged?.Invoke(newItemsId[id]);
            }
        }

        #region Data handling
        /// <summary>
        /// InitData is expected to end up calling SetData. The second check throws when that did
        /// not happen or when there is no ValidationList.
        /// </summary>
        private async Task CheckDataInitiated()
        {
            if (!initiated)
            {
                if (ValidationList != null)
                {
                    await ValidationList.InitData();
                }
                if (!initiated)
                {
                    throw (new Exception("No data initiated!"));
                }
            }
        }

        public void SetData(Dictionary<int, object> entities)
        {
            initiated = true;
            UpdateLists(entities);
        }
        #endregion Data handling

        public int GetEntityId(IValidatedModel entity)
        {
            return checkId(entity);
        }

        /// <summary>
        /// A nonzero id is returned unchanged. For id 0, the entity gets the next temporary id:
        /// with two entries already registered it gets -3. Asking again for the same entity returns
        /// its existing number.
        /// </summary>
        private int checkId(IValidatedModel entity)
        {
            int id = entity.GetId();
            if (id == 0)
            {
                if (!(newItemsId.Values.Contains(entity)))
                {
                    id = -1 - newItemsId.Count;
                    newItemsId.Add(id, entity);
                }
                else
                {
                    foreach (int tempId in newItemsId.Keys)
                    {
                        if (newItemsId[tempId] == entity)
                        {
                            id = tempId;
                            break;
                        }
                    }
                }
            }
            return id;
        }

        /// <summary>
        /// An id already in items only has its value replaced, and the monitor is left untouched.
        /// This is why EntityChanged deletes before adding. A null value is stored but not
        /// monitored. If A holds "X" alone and B adds "X", both A and B are flagged. A third id C
        /// then flags only C.
        /// </summary>
        public async Task AddEntity(IValidatedModel entity, object value)
        {
            T val = (T)value;
            if (val is string)
            {
                val = (T)(object)(val as string).ToUpper().Trim();
            }
            await CheckDataInitiated();
            int id = checkId(entity);
            if (!items.ContainsKey(id))
            {
                items.Add(id, val);
            }
            else
            {
                items[id] = val;
                return;
            }
            if (val == null)
            {
                return;
            }
            if (uniqueMonitor.Keys.Contains(val))
            {
                if (uniqueMonitor[val].Count == 1)
                {
                    invalidEntities.Add(uniqueMonitor[val][0]);
                }
                uniqueMonitor[val].Add(id);
                invalidEntities.Add(id);
            }
            else
            {
                uniqueMonitor.Add(val, new List<int> { id });
            }
        }

        /// <summary>
        /// When exactly two ids share the value, both are cleared, because the one left behind
        /// becomes unique again. With three or more, only the removed id is cleared.
        /// </summary>
        public async Task DeleteEntity(IValidatedModel entity)
        {
            await CheckDataInitiated();
            int id = checkId(entity);
            if (items.Keys.Contains(id))
            {
                T oldKeyValue = items[id];
                items.Remove(id);
                if (oldKeyValue == null)
                {
                    return;
                }
                if (uniqueMonitor[oldKeyValue].Count == 2)
                {
                    invalidEntities.Remove(uniqueMonitor[oldKeyValue][0]);
                    invalidEntities.Remove(uniqueMonitor[oldKeyValue][1]);
                }
                else if (invalidEntities.Contains(id))
                {
                    invalidEntities.Remove(id);
                }
                uniqueMonitor[oldKeyValue].Remove(id);
                if (uniqueMonitor[oldKeyValue].Count == 0)
                {
                    uniqueMonitor.Remove(oldKeyValue);
                }
            }
        }

        /// <summary>
        /// The value is compared with the stored, normalised value, but newValue is not normalised
        /// here. So "abc" against a stored "ABC" still goes through delete and re-add. A null
        /// newValue removes the entity from tracking.
        /// </summary>
        public async Task EntityChanged(IValidatedModel entity, T newValue)
        {
            await CheckDataInitiated();
            int id = checkId(entity);
            if (newValue != null && items.Keys.Contains(id))
            {
                if (object.Equals(items[id], newValue))
                {
                    return;
                }
            }
            if (items.Keys.Contains(id))
            {
                await DeleteEntity(entity);
            }
            if (newValue != null)
            {
                await AddEntity(entity, newValue);
            }
        }

        /// <summary>
        /// checkId may register a temporary id for an entity as a side effect.
        /// </summary>
        public async Task<bool> IsUnique(IValidatedModel entity)
        {
            await CheckDataInitiated();
            if (invalidEntities == null)
            {
                return true;
            }
            return (!(invalidEntities.Contains(checkId(entity))));
        }

        /// <summary>
        /// Blank input is matched against "Name", but the result is prefixed with the original
        /// argument. Example with prefix "Name" and values NAME001, NAME002 and NAME004: the
        /// numbers are [1,2,4]. The last number, 4, differs from the count, 3, so the loop finds 4
        /// at index 2 and returns "Name003". With [1,2,3] the result is "Name004".
        /// </summary>
        public async Task<string> GetNextEmptyValue(string startWith)
        {
            string originalStartWith = startWith;
            if (string.IsNullOrWhiteSpace(startWith))
            {
                startWith = "Name";
            }
            await CheckDataInitiated();
            if (items == null || items.Count == 0)
            {
                return originalStartWith + "001";
            }
            List<int> intItems = new List<int>();
            foreach (T value in items.Values)
            {
                string strValue = value as string;
                if (strValue != null && strValue.Length > startWith.Length && strValue.Substring(0, startWith.Length).ToUpper() == startWith.ToUpper() && int.TryParse(strValue.Substring(startWith.Length), out int result))
                {
                    intItems.Add(result);
                }
            }
            intItems.Sort();
            // Sorting first keeps the distinct list ascending, which both the last-element test
            // and the gap loop rely on.
            intItems = intItems.Distinct().ToList();
            if (intItems.Count == 0)
            {
                return originalStartWith + "001";
            }
            if (intItems[intItems.Count - 1] == intItems.Count)
            {
                return originalStartWith + (intItems.Count + 1).ToString().PadLeft(3, '0');
            }
            for (int i = 0; i < intItems.Count; i++)
            {
                if (intItems[i] != i + 1)
                {
                    return originalStartWith + ((i + 1).ToString().PadLeft(3, '0'));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Values that are not ints count as 0, and the result is at least 1. For example, values 3
        /// and 7 give 8.
        /// </summary>
        public async Task<int> GetNextValue()
        {
            await CheckDataInitiated();
            if (items == null || items.Count == 0)
            {
                return 1;
            }
            int maxNumber = 1;
            foreach (T value in items.Values)
            {
                var intValue = value as int?;
                maxNumber = Math.Max(maxNumber, intValue.GetValueOrDefault() + 1);
            }
            return maxNumber;
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by a caller alter the duplicate
        /// bookkeeping.
        /// </summary>
        public Dictionary<T, List<int>> GetMonitor()
        {
            return uniqueMonitor;
        }
    }
    #endregion ListValidation

    #region NeedData
    public class NeedDataEventArgs<T> : EventArgs
    {
        public Dictionary<int, T> Entities { get; private set; }

        public NeedDataEventArgs(Dictionary<int, T> entities)
        {
            this.Entities = entities;
        }
    }
    #endregion NeedData
}
