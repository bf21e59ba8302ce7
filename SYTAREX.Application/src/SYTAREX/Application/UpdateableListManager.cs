/*
 * Keeps an observable list of entities in step with change messages from a server, together with
 * an index from each entity's GetId() to the entity. Setting Entities rebuilds that index and
 * subscribes to the collection, so items removed from it by any code also leave the index and are
 * reported through ListChanged. UpdateFromServer reads one message of parallel property-name and
 * value lists and handles a delete marker, a new-entity marker carrying XML, and plain property
 * updates. Property updates are written by reflection, and properties the entity lists as locally
 * modified are skipped. BeforeUpdateEntity and AfterUpdateEntity bracket each message that has a
 * property list.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;

using TrackableEntities;
using SYTAREX.Application.Services;

namespace SYTAREX.Application
{
    public class UpdateableListManager<TEntity>
        where TEntity : class, IValidatedModel
    {
        #region Prop
        /// <summary>
        /// Lookup by GetId(); it must hold exactly the entities in the collection, which the
        /// setter, the Remove handler and UpdateFromServer maintain between them.
        /// </summary>
        private Dictionary<int, TEntity> entityIdIndex = new Dictionary<int, TEntity>();

        /// <summary>
        /// The initial empty collection is not subscribed to CollectionChanged; only collections
        /// assigned through the setter are.
        /// </summary>
        private ObservableCollection<TEntity> entities = new ObservableCollection<TEntity>();
        public ObservableCollection<TEntity> Entities
        {
            get { return entities; }
            // Detaches the handler from the old collection before swapping, so removals from a
            // replaced list no longer touch this index.
            set
            {
                if (entities != null)
                {
                    entities.CollectionChanged -= entities_CollectionChanged;
                }

                if (entityIdIndex != null)
                {
                    entityIdIndex.Clear();
                    entityIdIndex = null;
                }

                // Assign to entities
                entities = value;

                // Create entity id index
                entityIdIndex = new Dictionary<int, TEntity>();
                // A null value leaves an empty index and no subscription.
                if (value == null) return;
                foreach (var entity in value)
                {
                    // Dictionary.Add throws ArgumentException if two entities share an id, leaving
                    // the new collection assigned but unsubscribed.
                    entityIdIndex.Add(entity.GetId(), entity);
                }

                entities.CollectionChanged += entities_CollectionChanged;
            }
        }
        #endregion

        #region Delegate
        public event NotifyCollectionChangedEventHandler ListChanged;
        public event EventHandler BeforeUpdateEntity;
        public event EventHandler AfterUpdateEntity;
        #endregion

        /// <summary>
        /// Only removals are handled: items added to the collection by other code are not put into
        /// the index, which is why UpdateFromServer indexes new entities itself.
        /// </summary>
        void entities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove from index
                    foreach (TEntity entity in e.OldItems)
                    {
                        entityIdIndex.Remove(entity.GetId());
                        if (ListChanged != null)
                        {
                            var listChangeEventArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, entity);
                            ListChanged(this, listChangeEventArgs);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Apply the updates coming from server to the list of entities
        /// </summary>
        public void UpdateFromServer(int id, List<string> properties, List<object> values)
        {
            // A null property list returns before BeforeUpdateEntity, so no events are raised for
            // it.
            if (properties == null) return;

            TEntity entity = null;
            if (entityIdIndex.ContainsKey(id))
            {
                entity = entityIdIndex[id];
            }

            if (BeforeUpdateEntity != null) BeforeUpdateEntity(this, new EventArgs());
            if (properties.Contains("_DELETED_"))
            {
                //when an entity is deleted remove it from the updatable list and raise list change event.
                if (entity != null) entities.Remove(entity);
                // An id that was never indexed still raises a Remove notification, with a null
                // item.
                if (entity == null || entityIdIndex.Remove(id))
                {
                    if (ListChanged != null)
                    {
                        ListChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, entity));
                    }
                }
            }
            else
            {
                //check if this is a new entity
                if (properties.Contains("_NEW_") && values != null)
                {
                    // The XML sits in values at the same position as the marker; for properties
                    // ["_NEW_", "Name"] and values [xml, "X"], values[0] is deserialized.
                    int entityObjectIndex = properties.IndexOf("_NEW_");
                    if (entityObjectIndex < values.Count)
                    {
                        entity = XmlHelper.DeserializeFromXML<TEntity>(values[entityObjectIndex] as string);
                        if (entity != null)
                        {
                            // An entity already indexed under the same id is replaced, not
                            // duplicated, keeping ids unique for Dictionary.Add.
                            if (entityIdIndex.ContainsKey(entity.GetId()))
                            {
                                entities.Remove(entityIdIndex[entity.GetId()]);
                                entityIdIndex.Remove(entity.GetId());
                            }
                            // Indexed by hand before adding, because the collection handler
                            // ignores Add.
                            entityIdIndex.Add(entity.GetId(), entity);
                            //raise list change event.
                            entities.Add(entity);
                            if (ListChanged != null)
                            {
                                ListChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, entity));
                            }
                        }
                    }
                }

                // The rest of the message is applied to the entity found under the id argument,
                // which is the just-added entity only when its GetId() equals id.
                if (entityIdIndex.ContainsKey(id))
                {
                    entity = entityIdIndex[id];

                    // Entities that do not implement ITrackable receive no property updates at
                    // all.
                    var trackable = entity as ITrackable;
                    if (trackable != null)
                    {
                        for (int i = 0; i < properties.Count; i++)
                        {
                            var prop = properties[i];
                            // The marker entries and null names are not properties; a name with no
                            // value at the same position is skipped, so properties ["A", "B"] with
                            // values [1] update only A.
                            if (prop == null || prop == "_DELETED_" || prop == "_NEW_") continue;
                            if (values.Count - 1 < i) continue;
                            var v = values[i];

                            // Local edits win: a property listed in ModifiedProperties keeps its
                            // local value and the server value is dropped.
                            if (trackable.ModifiedProperties == null || !trackable.ModifiedProperties.Contains(prop))
                            {
                                ReplaceProperty(entity, prop, v);
                            }
                        }
                    }
                }
            }
            if (AfterUpdateEntity != null) AfterUpdateEntity(this, new EventArgs());
        }

        /// <summary>
        /// Matches the property name exactly and case-sensitively; an unknown name is ignored. The
        /// value is set as given without conversion, so a value of the wrong type makes
        /// PropertyInfo.SetValue throw.
        /// </summary>
        private void ReplaceProperty(TEntity entity, string p, object v)
        {
            var pi = EntityTypeService.GetProperties(entity).FirstOrDefault(x => x.Name == p);
            if(pi == null)
            {
                return;
            }
            pi.SetValue(entity, v, null);
        }
    }
}
