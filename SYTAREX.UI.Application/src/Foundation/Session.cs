using SYTAREX.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using TrackableEntities;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// The unit of work of a form: the entities its lists show, their changes and the entities
    /// deleted since the last save. An edit to an unchanged entity marks it Modified (with the
    /// property name); an item added to a registered list is marked Added and handed to
    /// InitializeNewEntity; a deleted one waits in the session until it is saved. IsDirty tells
    /// whether anything is to be saved, IsValid whether every changed entity passes its
    /// validation. While updates are suspended (a load, a save or a server push) changes are not
    /// tracked.
    /// </summary>
    public class Session
    {
        private readonly List<INotifyPropertyChanged> entities = new List<INotifyPropertyChanged>();
        private readonly List<ITrackable> deleted = new List<ITrackable>();
        private readonly List<ITrackable> restored = new List<ITrackable>();
        private readonly List<INotifyCollectionChanged> lists = new List<INotifyCollectionChanged>();
        private int suspended;
        private bool isDirty;

        public event EventHandler IsDirtyChanged;

        public event EventHandler<InitializeNewEntityEventArgs> InitializeNewEntity;

        public bool IsDirty
        {
            get { return isDirty; }
        }

        public bool IsValid
        {
            get
            {
                return entities.OfType<ITrackable>()
                    .Where(e => e.TrackingState != TrackingState.Unchanged)
                    .OfType<IValidatedModel>()
                    .All(e => e.Validation == null || e.Validation.IsValid);
            }
        }

        public void SuspendUpdates()
        {
            suspended++;
        }

        public void ResumeUpdates()
        {
            if (suspended > 0)
                suspended--;
            UpdateDirty();
        }

        public void RegisterEntity(INotifyPropertyChanged entity)
        {
            if (entity == null || entities.Contains(entity))
                return;
            entities.Add(entity);
            entity.PropertyChanged += Entity_PropertyChanged;
        }

        public void UnregisterEntity(INotifyPropertyChanged entity)
        {
            if (entity == null || !entities.Remove(entity))
                return;
            entity.PropertyChanged -= Entity_PropertyChanged;
            UpdateDirty();
        }

        /// <summary>
        /// Tracks the entities of a list and the items later added to or removed from it.
        /// </summary>
        public void RegisterEntities<TEntity>(IEnumerable<TEntity> list)
        {
            if (list == null)
                return;
            foreach (var entity in list.OfType<INotifyPropertyChanged>())
                RegisterEntity(entity);
            if (list is INotifyCollectionChanged observable && !lists.Contains(observable))
            {
                lists.Add(observable);
                observable.CollectionChanged += List_CollectionChanged;
            }
        }

        public void UnregisterEntities<TEntity>(IEnumerable<TEntity> list)
        {
            if (list == null)
                return;
            if (list is INotifyCollectionChanged observable && lists.Remove(observable))
                observable.CollectionChanged -= List_CollectionChanged;
            foreach (var entity in list.OfType<INotifyPropertyChanged>().ToList())
                UnregisterEntity(entity);
        }

        /// <summary>
        /// A new entity that was never saved is simply dropped; any other is kept as Deleted
        /// until the next save.
        /// </summary>
        public void Delete(ITrackable entity)
        {
            if (entity == null)
                return;
            if (entity is INotifyPropertyChanged notifying && entities.Remove(notifying))
                notifying.PropertyChanged -= Entity_PropertyChanged;
            if (entity.TrackingState != TrackingState.Added && !deleted.Contains(entity))
            {
                entity.TrackingState = TrackingState.Deleted;
                deleted.Add(entity);
            }
            UpdateDirty();
        }

        /// <summary>
        /// Makes the deleted entities of a type part of the modified ones, for a save.
        /// </summary>
        public void RestoreDeletedEntities<TEntity>()
        {
            foreach (var entity in deleted.OfType<TEntity>().Cast<ITrackable>())
                if (!restored.Contains(entity))
                    restored.Add(entity);
        }

        /// <summary>
        /// After the changes are collected: the deleted entities of a type are no longer part of
        /// the modified ones, but wait for the next save until AfterSave reports them saved.
        /// </summary>
        public void RemoveDeletedEntities<TEntity>()
        {
            restored.RemoveAll(e => e is TEntity);
            UpdateDirty();
        }

        /// <summary>
        /// The added and modified entities of a type, then the deleted ones made part of the save.
        /// </summary>
        public List<TEntity> GetModifiedEntities<TEntity>()
        {
            var modified = entities.OfType<TEntity>()
                .Where(e => ((ITrackable)e).TrackingState != TrackingState.Unchanged)
                .ToList();
            modified.AddRange(restored.OfType<TEntity>());
            return modified;
        }

        /// <summary>
        /// Puts each saved entity in the list in place of the modified one it answers (the same
        /// position in the two lists), marks them unchanged, forgets the saved deletions and
        /// returns what the current entity became.
        /// </summary>
        public object AfterSave<TEntity>(IList<TEntity> list, List<TEntity> modifiedEntities, List<TEntity> savedEntities, INotifyPropertyChanged current)
        {
            object result = current;
            SuspendUpdates();
            try
            {
                for (int i = 0; i < modifiedEntities.Count; i++)
                {
                    var old = modifiedEntities[i];
                    var saved = savedEntities != null && i < savedEntities.Count ? savedEntities[i] : default(TEntity);
                    if (((ITrackable)old).TrackingState == TrackingState.Deleted)
                    {
                        deleted.Remove((ITrackable)old);
                        continue;
                    }
                    if (saved == null)
                    {
                        ((ITrackable)old).TrackingState = TrackingState.Unchanged;
                        continue;
                    }
                    int index = list.IndexOf(old);
                    UnregisterEntity(old as INotifyPropertyChanged);
                    ((ITrackable)saved).TrackingState = TrackingState.Unchanged;
                    if (index >= 0)
                        list[index] = saved;
                    RegisterEntity(saved as INotifyPropertyChanged);
                    if (ReferenceEquals(old, current))
                        result = saved;
                }
            }
            finally
            {
                ResumeUpdates();
            }
            return result;
        }

        public void ClearSession()
        {
            foreach (var list in lists)
                list.CollectionChanged -= List_CollectionChanged;
            lists.Clear();
            foreach (var entity in entities)
                entity.PropertyChanged -= Entity_PropertyChanged;
            entities.Clear();
            deleted.Clear();
            restored.Clear();
            UpdateDirty();
        }

        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A validation result that changes is no edit of the entity.
            if (suspended > 0 || e.PropertyName == nameof(ITrackable.TrackingState) || e.PropertyName == nameof(ITrackable.ModifiedProperties)
                || e.PropertyName == nameof(IValidatedModel.Validation))
                return;
            if (sender is ITrackable trackable)
            {
                if (trackable.TrackingState == TrackingState.Unchanged)
                    trackable.TrackingState = TrackingState.Modified;
                if (trackable.TrackingState == TrackingState.Modified && !string.IsNullOrEmpty(e.PropertyName))
                {
                    if (trackable.ModifiedProperties == null)
                        trackable.ModifiedProperties = new List<string>();
                    if (!trackable.ModifiedProperties.Contains(e.PropertyName))
                        trackable.ModifiedProperties.Add(e.PropertyName);
                }
            }
            UpdateDirty();
        }

        private void List_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && e.Action == NotifyCollectionChangedAction.Remove && suspended == 0)
            {
                foreach (var item in e.OldItems.OfType<ITrackable>())
                    Delete(item);
            }
            if (e.NewItems == null)
                return;
            foreach (var item in e.NewItems.OfType<INotifyPropertyChanged>())
            {
                RegisterEntity(item);
                if (suspended > 0 || e.Action != NotifyCollectionChangedAction.Add)
                    continue;
                if (item is ITrackable trackable)
                    trackable.TrackingState = TrackingState.Added;
                var args = new InitializeNewEntityEventArgs(item);
                InitializeNewEntity?.Invoke(this, args);
                if (args.Cancel && sender is IList list)
                    list.Remove(item);
            }
            UpdateDirty();
        }

        private void UpdateDirty()
        {
            if (suspended > 0)
                return;
            bool dirty = deleted.Count > 0 || entities.OfType<ITrackable>().Any(e => e.TrackingState != TrackingState.Unchanged);
            if (dirty == isDirty)
                return;
            isDirty = dirty;
            IsDirtyChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
