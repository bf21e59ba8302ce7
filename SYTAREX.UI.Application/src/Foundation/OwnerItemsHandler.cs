/*
 * Keeps lookup items linked to the entities of one entity type that own them, including entities
 * not yet saved. Each new entity gets a negative temporary id, and each indexed lookup item names
 * its owner through OwnerId and OwnerType, so an item can point at an unsaved owner. Changes to
 * the Entities collection feed additions and removals in. SetCurrentEntity picks the owner that
 * AddOwnerItem links to. SetOwnerItemsList swaps in a fresh item list while keeping unsaved links
 * and reporting dropped ones to the IHandleOwnerItems callback, and RefreshOwners replaces
 * temporary ids with saved ones.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;


namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// TEntity must be trackable so GetChangeEntitiesId can read its TrackingState; an item whose
    /// OwnerId and OwnerType are both 0 has no owner.
    /// </summary>
    public class OwnerItemsHandler<TEntity>
        where TEntity : class, TrackableEntities.ITrackable, SYTAREX.Domain.IValidatedModel
    {
        Dictionary<TEntity, int> newEntitiesDic;    //<entity instance, temporal Id>, temporal Id is negative
        Dictionary<IccEntityType, Dictionary<int, ILookupData>> ownerItemsIndex; //<entity type <id <description>>
        /// <summary>
        /// Stamped as OwnerType on every item this handler links, and compared when unlinking, so
        /// items owned by other entity types are left alone.
        /// </summary>
        IccEntityType entityType;
        ObservableCollection<TEntity> entities;
        /// <summary>
        /// Owner id that AddOwnerItem writes into items: a saved id, a negative temporary id, or 0
        /// for none.
        /// </summary>
        int currentEntityId = 0;
        /// <summary>
        /// Receives the RemoveItemFromEntity and ItemDeleted calls made by SetOwnerItemsList.
        /// </summary>
        IHandleOwnerItems handler;

        public ObservableCollection<TEntity> Entities
        {
            get
            {
                return entities;
            }
            // Moves the CollectionChanged subscription to the new collection; assigning the same
            // instance returns early, so the handler is never subscribed twice. Items already in
            // the assigned collection get no temporary id from this setter; only later additions
            // do.
            set
            {
                if (entities == value)
                    return;

                if (entities != null)
                {
                    entities.CollectionChanged -= entities_CollectionChanged;
                }

                entities = value;

                if (entities != null)
                {
                    entities.CollectionChanged += entities_CollectionChanged;
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset notifications change nothing
        /// here, and items that are not TEntity are skipped.
        /// </summary>
        void entities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var ent = item as TEntity;
                        if (ent != null)
                            AddNewEntity(ent);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var ent = item as TEntity;
                        if (ent != null)
                            RemoveEntity(ent);
                    }
                    break;
            }
        }

        public int CurrentEntityId { get { return currentEntityId; } }


        /// <summary>
        /// Leaves newEntitiesDic and ownerItemsIndex null; ResetOwnerItems must run before
        /// AddNewEntity, RemoveEntity or AddOwnerItem, which read them without a null check.
        /// </summary>
        public OwnerItemsHandler(IHandleOwnerItems handler, IccEntityType entityType)
        {
            this.handler = handler;
            this.entityType = entityType;
        }

        /// <summary>
        /// Drops all temporary ids and indexed item lists and clears the current owner, so earlier
        /// links are forgotten rather than carried over.
        /// </summary>
        public void ResetOwnerItems(ObservableCollection<TEntity> entities)
        {
            newEntitiesDic = new Dictionary<TEntity, int>();
            ownerItemsIndex = new Dictionary<IccEntityType, Dictionary<int, ILookupData>>();
            currentEntityId = 0;
        }

        /// <summary>
        /// The next temporary id is one below the lowest in use, starting from -1: with none in use
        /// the entity gets -1, and with -1 and -3 in use it gets -4. Adding the same entity twice
        /// throws from Dictionary.Add.
        /// </summary>
        public void AddNewEntity(TEntity entity)
        {
            int i = 0;
            foreach (int tempId in newEntitiesDic.Values)
            {
                i = Math.Min(i, tempId);
            }
            newEntitiesDic.Add(entity, i - 1);
        }

        public void RemoveEntity(TEntity entity)
        {
            // Saved entities are matched by their own id; ids of 0 or below fall back to the
            // temporary id.
            int id = entity.GetId();
            if (id <= 0)
            {
                id = GetNewEntityId(entity); 
            }
            // Unlinks every indexed item of any type owned by this entity, leaving items owned by
            // other entity types with the same id untouched.
            foreach (Dictionary<int, ILookupData> items in ownerItemsIndex.Values)
            {
                foreach (KeyValuePair<int, ILookupData> pair in items)
                {
                    ILookupData item = pair.Value;
                    if (item != null && item.OwnerId == id && item.OwnerType == this.entityType)
                    {
                        item.OwnerId = 0;
                        item.OwnerType = 0;
                    }
                }
            }
            if (newEntitiesDic.ContainsKey(entity))
                newEntitiesDic.Remove(entity);
        }

        /// <summary>
        /// Null, or a new entity with no temporary id, sets the current id to 0, so later
        /// AddOwnerItem calls link to that value.
        /// </summary>
        internal void SetCurrentEntity(TEntity currEntity)
        {
            if (currEntity == null)
            {
                currentEntityId = 0;
                return;
            }
            int id = currEntity.GetId();
            // An id of 0 marks an unsaved entity, so its temporary id from newEntitiesDic is used
            // instead.
            if (id == 0)
            {

                if (newEntitiesDic.ContainsKey(currEntity))
                    currentEntityId = newEntitiesDic[currEntity];
                else
                    currentEntityId = 0;
            }
            else
                currentEntityId = id;
        }

        internal int GetCurrentEntityId()
        {
            return CurrentEntityId;
        }

        /// <summary>
        /// Returns the negative temporary id, or 0 when the entity was never registered through
        /// AddNewEntity.
        /// </summary>
        internal int GetNewEntityId(TEntity entity)
        {
            if (newEntitiesDic.ContainsKey(entity))
                return newEntitiesDic[entity];
            return 0; //not new
        }

        /// <summary>
        /// Links an already indexed item to the current owner; unknown types or ids are ignored, so
        /// the item list must first be set through SetOwnerItemsList.
        /// </summary>
        public void AddOwnerItem(IccEntityType type, int id)
        {
            if (ownerItemsIndex.Keys.Contains(type))
            {
                var typedData = ownerItemsIndex[type];
                if (typedData.ContainsKey(id))
                {
                    typedData[id].OwnerId = currentEntityId;
                    typedData[id].OwnerType = entityType;
                }
            }
        }

        /// <summary>
        /// Clears the owner of an indexed item; unknown types or ids are ignored.
        /// </summary>
        public void RemoveOwnerItem(IccEntityType type, int id)
        {
            if (ownerItemsIndex.Keys.Contains(type))
            {
                var typedData = ownerItemsIndex[type];
                if (typedData.ContainsKey(id))
                {
                    typedData[id].OwnerId = 0;
                    typedData[id].OwnerType = 0;
                }
            }
        }

        /// <summary>
        /// Collects the owner ids of entities with pending changes: Added entities contribute their
        /// temporary id (0 if unregistered), and other non-Unchanged states contribute their saved
        /// id. int.MinValue marks Unchanged entities so they are skipped.
        /// </summary>
        private List<int> GetChangeEntitiesId()
        {
            List<int> ids = new List<int>();
            if (entities == null)
                return ids;

            int entID;
            foreach (TEntity ent in entities)
            {
                entID = int.MinValue;
                if (ent.TrackingState == TrackableEntities.TrackingState.Added)
                    entID = GetNewEntityId(ent);
                else if (ent.TrackingState != TrackableEntities.TrackingState.Unchanged)
                    entID = ent.GetId();
                if (entID > int.MinValue)
                    ids.Add(entID);
            }
            return ids;
        }

        public void SetOwnerItemsList<T>(IccEntityType type, List<T> newList)
            where T: ILookupData
        {
            // Keys the list by item Id; two items with the same Id make Dictionary.Add throw.
            Dictionary<int, ILookupData> items = new Dictionary<int, ILookupData>();
            foreach (T item in newList)
            {
                items.Add(item.Id, item);
            }
            SetOwnerItemsList(type, items);
        }

        /// <summary>
        /// Finds an entity by saved id, or by temporary id for entities whose saved id is 0;
        /// returns null if none match.
        /// </summary>
        private TEntity GetEntity(int id)
        {
            if (entities == null)
                return null;
            foreach (TEntity e in entities)
            {
                int entID = e.GetId();
                if (entID == 0)
                    entID = GetNewEntityId(e);
                if (id == entID)
                    return e;
            }
            return null;
        }

        /// <summary>
        /// Replaces the item list for one type after reconciling owner links against the previous
        /// list; the passed dictionary itself becomes the index, not a copy. Does nothing before
        /// ResetOwnerItems.
        /// </summary>
        public void SetOwnerItemsList(IccEntityType type, Dictionary<int, ILookupData> newList)
        {
            if (ownerItemsIndex == null)
                return;

            if (ownerItemsIndex.ContainsKey(type))
            {
                var oldList = ownerItemsIndex[type];
                foreach (int id in oldList.Keys)
                {
                    // First pass: a positive id missing from the new list counts as deleted, so
                    // its owner is told to drop it and every entity is notified.
                    if (id > 0 && !newList.ContainsKey(id))
                    {
                        //delete the owner link
                        int ownerID = oldList[id].OwnerId;
                        if (ownerID != 0)
                        {
                            TEntity entity = GetEntity(ownerID);
                            if (entity != null)
                                handler.RemoveItemFromEntity(id, type, entity);
                        }
                        //Notify all the entities
                        if (entities != null)
                            foreach (TEntity entity in entities)
                            {
                                handler.ItemDeleted(id, type, entity);
                            }
                    }
                }
                foreach (int id in oldList.Keys)
                {
                    // Second pass: a surviving item whose new entry names a different non-zero
                    // OwnerType now belongs elsewhere, so it is removed from its old owner.
                    if (id > 0 && newList.ContainsKey(id))
                    {
                        int newOwnerID = oldList[id].OwnerId;
                        if (newOwnerID != 0)
                        {
                            TEntity entity = GetEntity(newOwnerID);
                            if (entity != null)
                                if (newList[id].OwnerType != 0 && newList[id].OwnerType != oldList[id].OwnerType)
                                {
                                    handler.RemoveItemFromEntity(id, type, entity);
                                }
                        }
                    }
                }

                // Third pass keeps links to entities with unsaved changes: if old item 5 was owned
                // by new entity -1 and the refreshed item 5 has OwnerType 0, OwnerType and OwnerId
                // -1 are copied back onto it.
                var changedEntitiesIDs = GetChangeEntitiesId();
                foreach (ILookupData item in oldList.Values)
                {
                    if (changedEntitiesIDs.Contains(item.OwnerId))
                    {
                        if (newList.ContainsKey(item.Id) && newList[item.Id].OwnerType == 0)
                        {
                            newList[item.Id].OwnerType = item.OwnerType;
                            newList[item.Id].OwnerId = item.OwnerId;
                        }
                    }
                }
            }

            // Remove then Add replaces an existing entry and also inserts a type that was not
            // indexed before.
            ownerItemsIndex.Remove(type);
            ownerItemsIndex.Add(type, newList);
        }

        /// <summary>
        /// Returns null when the type or id is not indexed.
        /// </summary>
        public ILookupData GetItem(IccEntityType type, int id)
        {
            if (ownerItemsIndex.ContainsKey(type) && ownerItemsIndex[type].ContainsKey(id))
            {
                return ownerItemsIndex[type][id];
            }
            return null;
        }

        //after save we neet to refresh the ownerId in the lookup items
        internal void RefreshOwners(List<TEntity> modifiedEntities, List<TEntity> savedEntities)
        {
            // Does nothing before ResetOwnerItems.
            if (ownerItemsIndex == null)
                return;

            // The lists are read in parallel: savedEntities[i] is the saved form of
            // modifiedEntities[i], so savedEntities needs at least as many entries.
            for (int i = 0; i < modifiedEntities.Count; i++)
            {
                int modId = 0;
                if (modifiedEntities[i] != null)
                {
                    modId = modifiedEntities[i].GetId(); //need just to filter the new entities
                    if (modId == 0)
                        modId = GetNewEntityId(modifiedEntities[i]);
                    // Entities that are both unsaved and unregistered give 0 and are skipped; a
                    // null entry keeps modId at 0 and so changes nothing.
                    if (modId == 0)
                        continue;
                }

                int savedId = 0;   //id after save
                if (savedEntities[i] != null)
                {
                    savedId = savedEntities[i].GetId();
                }
                // Only temporary ids need rewriting: if an entity with temporary id -2 was saved
                // as 17, every indexed item with OwnerId -2 gets 17. Positive ids are already
                // final.
                if (modId < 0)  
                {
                    //we need to refresh the ownerId in the lookup items
                    foreach (IccEntityType type in ownerItemsIndex.Keys)
                    {
                        Dictionary<int, ILookupData> items = ownerItemsIndex[type];
                        foreach (int id in items.Keys)
                        {
                            ILookupData item = items[id];
                            if (item.OwnerId == modId)
                                item.OwnerId = savedId;
                        }
                    }
                }
            }
            // All temporary ids are cleared after the save, so entities added afterwards start
            // again from -1.
            newEntitiesDic = new Dictionary<TEntity, int>();
        }
    }
}
