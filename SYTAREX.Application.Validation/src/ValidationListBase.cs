/*
 * Attaches a validation object of type T to every model in an observable list and keeps a set of
 * keyed ListValidation instances in step with that list. Subclasses register list validations in
 * GetListValidations and supply each model's monitored value in GetValidationValueFromModel. They
 * load the lists' data through SetListValidationData. Collection changes add models to or remove
 * them from the list validations, and property changes are forwarded to each list.
 * Duplicate-status events from the lists trigger CheckModelValidity on the models concerned.
 * Suspend and Resume pause model validation, and Resume rechecks all models.
 */
using SYTAREX.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;

namespace SYTAREX.Application.Validation
{
    #region ValidationListBase
    public abstract class ValidationListBase<T> : IValidationListBase where T : ValidationBase
    {
        private CompositionContainer container;
        public CompositionContainer Container
        {
            get { return container; }
            set { container = value; }
        }
        /// <summary>
        /// Initialize needs this to implement INotifyCollectionChanged. Each item must be an
        /// IValidatedModel that also implements INotifyPropertyChanged.
        /// </summary>
        protected IList modelList;
        /// <summary>
        /// Keyed by the name passed to AddListValidation. It stays null when the protected
        /// parameterless constructor is used.
        /// </summary>
        private Dictionary<string, IListValidation> dicListValidations;

        protected ValidationListBase()
            : base()
        {
        }

        /// <summary>
        /// GetListValidations is virtual and runs here, before any derived constructor body, so
        /// overrides must not depend on derived fields. Only lists registered during that call get
        /// the back-reference to this object, which ListValidation needs in order to request its
        /// data.
        /// </summary>
        public ValidationListBase(CompositionContainer container, IList models)
        {
            this.container = container;
            this.modelList = models;
            dicListValidations = new Dictionary<string, IListValidation>();

            GetListValidations();

            foreach (IListValidation list in dicListValidations.Values)
            {
                list.ValidationList = this;
            }
        }

        public ValidationListBase(IList models)
            : this(null, models)
        {
        }

        /// <summary>
        /// The models are copied into an array first, so the awaited per-model setup does not
        /// enumerate the live list. The collection handler is attached only afterwards. Existing
        /// models are not passed to the list validations here; the lists get their data through
        /// SetData.
        /// </summary>
        public async Task Initialize(bool withCheck = true)
        {
            object[] modelArray = new object[modelList.Count];
            for (int i = 0; i < modelList.Count; i++)
            {
                modelArray[i] = modelList[i];
            }

            var list = modelList as INotifyCollectionChanged;
            foreach (IValidatedModel model in modelArray)
            {
                await handleModel(model, withCheck);
            }

            list.CollectionChanged += new NotifyCollectionChangedEventHandler(modelList_CollectionChanged);
        }

        public bool IgnoreChanges { get; set; }

        #region GetListValidations
        /// <summary> extend this for listvalidation settings if list isAsync </summary>
        public virtual void GetListValidations()
        {
        }
        #endregion GetListValidations

        #region InitData
        /// <summary> extend this for listvalidation settings if list isAsync </summary>
        public virtual async Task SetListValidationData()
        {
        }

        /// <summary> this method is called when a list validation needs its data and it is not initiated yet </summary>
        public async Task InitData()
        {
            // An override is expected to call the protected SetListValidationData overload for
            // each key, which marks that list as initiated.
            await SetListValidationData();
        }
        #endregion InitData

        #region Handle model
        /// <summary>
        /// T needs a public parameterless constructor. The validation object is linked to this list
        /// and the container before SetModel, so both are available during setup.
        /// </summary>
        private async Task handleModel(IValidatedModel model, bool withCheck)
        {
            T val = Activator.CreateInstance<T>();
            val.ValidationList = this;
            val.Container = container;
            await val.SetModel(model, withCheck);

            val.SetPropertiesToMonitor();
            // The model is then subscribed so that its property changes reach every list
            // validation.
            model.Validation = val;
            ((INotifyPropertyChanged)model).PropertyChanged += model_PropertyChanged;
        }
        #endregion Handle model

        /// <summary>
        /// Every list validation receives every property change, each with its own extracted value.
        /// ListValidation ignores property names that are not in its PropertyNameList.
        /// </summary>
        private void model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var key in dicListValidations.Keys)
            {
                dicListValidations[key].OnPropertyChanged((IValidatedModel)sender, e.PropertyName, GetValidationValueFromModel((IValidatedModel)sender, dicListValidations[key], key));
            }
        }

        /// <summary>if unique extend to set or call SetListValidationData</summary>
        public virtual object GetValidationValueFromModel(IValidatedModel model, IListValidation listValidation, string listValidationKey)
        {
            // With this default, collection changes skip AddEntity.
            return null;
        }

        /// <summary>
        /// Throws for an unregistered key. SetData marks the list as initiated.
        /// </summary>
        protected void SetListValidationData(string listKey, Dictionary<int, object> list)
        {
            dicListValidations[listKey].SetData(list);
        }

        /// <summary>
        /// Does nothing while IgnoreChanges is set. Replace is handled as removal of the old items
        /// followed by addition of the new ones. Move and Reset are not acted on.
        /// </summary>
        private async void modelList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (IgnoreChanges) return;
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.OldItems)
                {
                    // Removed models are unsubscribed and deleted from every list, so they no
                    // longer affect duplicate checks.
                    IValidatedModel model = (IValidatedModel)item;
                    ((INotifyPropertyChanged)model).PropertyChanged -= model_PropertyChanged;
                    foreach (var list in dicListValidations.Values)
                    {
                        await list.DeleteEntity(model);
                    }
                }

                foreach (var item in e.NewItems)
                {
                    IValidatedModel model = (IValidatedModel)item;
                    // New models get a validation object first. Then each list validation receives
                    // the model's value, and null values are not added.
                    await handleModel(model, true);
                    foreach (var key in dicListValidations.Keys)
                    {
                        var val = GetValidationValueFromModel(model, dicListValidations[key], key);
                        if (val != null)
                        {
                            await dicListValidations[key].AddEntity(model, val);
                        }
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    IValidatedModel model = (IValidatedModel)item;
                    await handleModel(model, true);
                    foreach (var key in dicListValidations.Keys)
                    {
                        var val = GetValidationValueFromModel(model, dicListValidations[key], key);
                        if (val != null)
                        {
                            await dicListValidations[key].AddEntity(model, val);
                        }
                    }
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    IValidatedModel model = (IValidatedModel)item;
                    ((INotifyPropertyChanged)model).PropertyChanged -= model_PropertyChanged;
                    foreach (var list in dicListValidations.Values)
                    {
                        await list.DeleteEntity(model);
                    }
                }
            }
        }

        protected virtual void OnModelCollectionChanged()
        {
        }

        /// <summary>
        /// Dictionary.Add throws if the key is already registered. The events are wired here, but
        /// ValidationList is set only by the constructor, so lists should be added inside
        /// GetListValidations.
        /// </summary>
        protected IListValidation AddListValidation<TProp>(string key, params string[] properties)
        {
            var list = new List<string>();
            list.AddRange(properties);

            ListValidation<TProp> lv = new ListValidation<TProp>();
            lv.PropertyNameList = list;
            dicListValidations.Add(key, lv);
            lv.EntityIdValidChanged += new EntityIdValidHandle(list_EntityIdValidChanged);
            lv.EntityValidChanged += new EntityValidHandle(list_EntityValidChanged);
            return lv;
        }

        //this is when models connected whit new key is changed
        private async void list_EntityValidChanged(object entity)
        {
            // Used for entities with temporary ids, which GetId cannot locate, so the entity
            // itself is revalidated.
            await ((ValidationBase)(entity as IValidatedModel).Validation).CheckModelValidity();
        }

        /// <summary>
        /// Scans the whole list and revalidates every model with a matching id. Models without a
        /// ValidationBase are skipped.
        /// </summary>
        private async void list_EntityIdValidChanged(int id)
        {
            foreach (IValidatedModel model in modelList)
            {
                if (model.GetId() == id)
                {
                    var validation = model.Validation as ValidationBase ?? null;
                    if (validation != null)
                    {
                        await validation.CheckModelValidity();
                    }
                }
            }
        }

        public async Task<bool> IsUnique(IValidatedModel model, string key)
        {
            // The indexer throws for an unknown key. This check only covers a key that maps to
            // null.
            if (dicListValidations[key] == null)
            {
                return false;
            }
            return await dicListValidations[key].IsUnique(model);
        }

        public int GetEntityId<V>(IValidatedModel entity, string key)
        {
            if (dicListValidations[key] == null)
            {
                return 0;
            }
            // V must be the type argument the list was created with. Otherwise the cast yields
            // null and 0 is returned.
            var list = dicListValidations[key] as ListValidation<V>;
            if (list != null)
            {
                return list.GetEntityId(entity);
            }
            return 0;
        }

        public Dictionary<V, List<int>> GetMonitor<V>(string key)
        {
            if (dicListValidations[key] == null)
            {
                return null;
            }
            var list = dicListValidations[key] as ListValidation<V>;
            if (list != null)
            {
                return list.GetMonitor();
            }
            return null;
        }

        public async Task<string> GetNextEmptyValue(string listKey, string startWith)
        {
            return await dicListValidations[listKey].GetNextEmptyValue(startWith);
        }

        public async Task<int> GetNextNumber(string listKey)
        {
            return await dicListValidations[listKey].GetNextValue();
        }

        /// <summary>
        /// While this is set, CheckModules returns at once.
        /// </summary>
        private bool suspend;

        internal async Task CheckModules()
        {
            if (suspend)
            {
                return;
            }
            foreach (IValidatedModel model in modelList)
            {
                var val = model.Validation as ValidationBase;
                if (val != null)
                {
                    await val.CheckModelValidity();
                }
            }
        }

        public void Suspend()
        {
            if (suspend)
            {
                return;
            }
            // A second Suspend call returns early, so the models are suspended only once.
            suspend = true;
            if (modelList != null)
            {
                foreach (IValidatedModel model in modelList)
                {
                    var val = model.Validation as ValidationBase;
                    if (val != null)
                    {
                        val.Suspend();
                    }
                }
            }
        }

        public async Task Resume()
        {
            if (!suspend)
            {
                return;
            }
            suspend = false;
            if (modelList != null)
            {
                foreach (IValidatedModel model in modelList)
                {
                    var val = model.Validation as ValidationBase;
                    if (val != null)
                    {
                        val.Resume();
                    }
                }
            }
            // Runs after the flag is cleared, because CheckModules does nothing while suspended.
            // Every model is rechecked once.
            await CheckModules();
        }


    }
    #endregion ValidationListBase
}
