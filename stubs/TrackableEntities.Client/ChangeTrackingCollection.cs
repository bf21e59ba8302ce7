// Stand-in for ChangeTrackingCollection<T> and the non-generic ITrackingCollection of the
// TrackableEntities.Client package (not served here). This code base carries its own customised
// ITrackable, ModelBase and ITrackingCollection<T> (SYTAREX.Domain/src/TrackableEntities), which
// the package's collection would not fit, so this file is compiled into SYTAREX.Domain through a
// <Compile Include> link. Only what the callers use: the constructors, Tracking/SetTracking,
// SetOwner and GetChanges.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TrackableEntities.Client
{
    /// <summary>
    /// A change-tracking collection seen without its item type.
    /// </summary>
    public interface ITrackingCollection
    {
        /// <summary>
        /// Turns change tracking on or off for the items and the collections they hold.
        /// </summary>
        bool Tracking { get; set; }
    }

    internal interface ITrackingGraph
    {
        void SetTracking(bool enableTracking, HashSet<object> visited, bool markAdded);
    }

    /// <summary>
    /// Observable collection that records, while Tracking is on, which of its items were added
    /// (TrackingState Added), edited (Modified, with the property names in ModifiedProperties) or
    /// removed (Deleted, kept for GetChanges). Items given to a constructor or added while Tracking
    /// is off keep their state. Enabling tracking reaches the collections each item holds, except
    /// those named in its ParentProperties; changes to a property named in ExcludedProperties do
    /// not mark the item.
    /// </summary>
    [Serializable]
    public class ChangeTrackingCollection<TEntity> : ObservableCollection<TEntity>, ITrackingCollection<TEntity>, ITrackingCollection, ITrackingGraph
        where TEntity : class, ITrackable, INotifyPropertyChanged
    {
        private bool tracking;
        private readonly List<TEntity> deletedEntities = new List<TEntity>();
        private ITrackable owner;
        private string ownerProperty;

        /// <summary>
        /// An empty collection with tracking off, the form serializers and reference trackers use.
        /// </summary>
        public ChangeTrackingCollection()
        {
        }

        /// <summary>
        /// Wraps the entities with tracking on.
        /// </summary>
        public ChangeTrackingCollection(params TEntity[] entities) : this((IEnumerable<TEntity>)entities)
        {
        }

        /// <summary>
        /// Wraps the entities as they are, then turns tracking on unless disableChangeTracking.
        /// </summary>
        public ChangeTrackingCollection(IEnumerable<TEntity> entities, bool disableChangeTracking = false)
        {
            foreach (var entity in entities)
                Add(entity);
            if (!disableChangeTracking)
                Tracking = true;
        }

        public bool Tracking
        {
            get { return tracking; }
            set { SetTracking(value); }
        }

        public void SetTracking(bool enableTracking)
        {
            SetTracking(enableTracking, new HashSet<object>(), false);
        }

        void ITrackingGraph.SetTracking(bool enableTracking, HashSet<object> visited, bool markAdded)
        {
            SetTracking(enableTracking, visited, markAdded);
        }

        private void SetTracking(bool enableTracking, HashSet<object> visited, bool markAdded)
        {
            // A graph can reach a collection twice (back references); each is handled once.
            if (!visited.Add(this))
                return;
            tracking = enableTracking;
            foreach (var item in this)
                TrackItem(item, enableTracking, visited, markAdded);
        }

        /// <summary>
        /// Sets InTracking on the item and passes tracking on to the collections it holds: its
        /// public child collections and its private reference trackers, not its parents. Only child
        /// collections take the Added state of a new item, never the entities it refers to.
        /// </summary>
        private static void TrackItem(TEntity item, bool enableTracking, HashSet<object> visited, bool markAdded)
        {
            if (item == null)
                return;
            item.InTracking = enableTracking;
            if (markAdded && item.TrackingState == TrackingState.Unchanged)
                item.TrackingState = TrackingState.Added;
            foreach (var prop in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (!typeof(ITrackingCollection).IsAssignableFrom(prop.PropertyType) || prop.GetIndexParameters().Length > 0)
                    continue;
                if (item.ParentProperties != null && item.ParentProperties.Contains(prop.Name))
                    continue;
                var child = prop.GetValue(item) as ITrackingGraph;
                if (child != null)
                    child.SetTracking(enableTracking, visited, markAdded && prop.GetGetMethod() != null);
            }
        }

        /// <summary>
        /// Ties the collection to the entity that holds it: adding, removing or editing an item is
        /// reported to the owner as a change of ownerProperty.
        /// </summary>
        public void SetOwner(ITrackable owner, string ownerProperty)
        {
            this.owner = owner;
            this.ownerProperty = ownerProperty;
        }

        /// <summary>
        /// The added, modified and deleted entities, in a collection with tracking off.
        /// </summary>
        public ChangeTrackingCollection<TEntity> GetChanges()
        {
            var changes = this.Where(e => e != null && e.TrackingState != TrackingState.Unchanged)
                .Concat(deletedEntities.Where(e => e.TrackingState == TrackingState.Deleted));
            return new ChangeTrackingCollection<TEntity>(changes.ToList(), true);
        }

        protected override void InsertItem(int index, TEntity item)
        {
            base.InsertItem(index, item);
            if (item == null)
                return;
            item.PropertyChanged -= OnItemPropertyChanged;
            item.PropertyChanged += OnItemPropertyChanged;
            if (tracking)
            {
                // An item removed and added back returns to the state it had before removal.
                if (deletedEntities.Remove(item))
                    item.TrackingState = item.ModifiedProperties != null && item.ModifiedProperties.Count > 0
                        ? TrackingState.Modified : TrackingState.Unchanged;
                else
                    item.TrackingState = TrackingState.Added;
                TrackItem(item, true, new HashSet<object> { this }, item.TrackingState == TrackingState.Added);
            }
            NotifyOwner();
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item == null)
                return;
            if (!Contains(item))
                item.PropertyChanged -= OnItemPropertyChanged;
            if (tracking)
            {
                // An item that was never stored is simply dropped, and one already marked Deleted
                // leaves as accepted (AcceptChanges removes those); a stored one is to be deleted.
                if (item.TrackingState != TrackingState.Added && item.TrackingState != TrackingState.Deleted)
                {
                    item.TrackingState = TrackingState.Deleted;
                    if (!deletedEntities.Contains(item))
                        deletedEntities.Add(item);
                }
                item.InTracking = false;
            }
            NotifyOwner();
        }

        protected override void SetItem(int index, TEntity item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
            base.ClearItems();
        }

        /// <summary>
        /// An edit of a stored item makes it Modified and records the property; "ReferenceChanged"
        /// (an owned reference changed) marks it without naming a property. A dotted name from a
        /// complex property counts as that property.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as TEntity;
            if (tracking && item != null && !string.IsNullOrEmpty(e.PropertyName))
            {
                string property = e.PropertyName.Split('.')[0];
                bool excluded = item.ExcludedProperties != null && item.ExcludedProperties.Contains(property);
                if (!excluded && (item.TrackingState == TrackingState.Unchanged || item.TrackingState == TrackingState.Modified))
                {
                    item.TrackingState = TrackingState.Modified;
                    if (property != "ReferenceChanged")
                    {
                        if (item.ModifiedProperties == null)
                            item.ModifiedProperties = new List<string>();
                        if (!item.ModifiedProperties.Contains(property))
                            item.ModifiedProperties.Add(property);
                    }
                }
            }
            NotifyOwner();
        }

        private void NotifyOwner()
        {
            var model = owner as ModelBase;
            if (model != null)
                model.NotifyPropertyChanged(ownerProperty);
        }
    }
}
