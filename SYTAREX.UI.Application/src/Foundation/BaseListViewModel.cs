/*
 * Keeps a WPF list of item view models in step with an observable collection of tracked entities,
 * shows them through a filtered CollectionViewSource, and tracks the selected row as both
 * CurrentItem and CurrentEntity. Setting Entities rebuilds one item view model per entity, fills
 * the id and instance index maps, registers the collection with the controller and selects the
 * first row. After that, collection-change handlers on both collections mirror adds, removes and
 * replaces, and reentrancy flags stop each side from echoing the other. Bulk loads are bracketed
 * by BeginCollectionChange and EndCollectionChange so new entities only gain view models. Per-item
 * edit and operate rights come from the current user's role domains, and add and delete are also
 * blocked while the selected field unit is marked as uploading or downloading. The class also
 * provides cyclic text search, typed value comparison with cached reflection for custom sorting,
 * and timer-deferred list refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Waf.Applications;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.UI.Application.ViewModels.GIS;
using SYTAREX.UI.Application.Views;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// TEntity must be a tracked, validated entity that raises PropertyChanged. TItemViewModel
    /// wraps exactly one entity and is always built through Activator with the detail view as its
    /// single constructor argument, so it needs a public constructor taking that view.
    /// </summary>
    public class BaseListViewModel<TItemViewModel, TEntity> : ViewModel<IListViewBase>, IEditableObject, IListViewModel
        where TItemViewModel : BaseItemViewModel<TEntity>
        where TEntity : class, TrackableEntities.ITrackable, IValidatedModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Created lazily by EnableCustomSort and null until then, which is why DisableCustomSort
        /// returns early before the first enable.
        /// </summary>
        private DelegateCommand customSortCommand;
        private bool canPerformCustomSort;
        /// <summary>
        /// Null until InitOwnerItemsHandler runs. AddOwnerItem, RemoveOwnerItem, SetOwnerItemsList
        /// and GetEntityId (for added entities) call it without a null check, so a derived list
        /// must initialize it before using those; the other callers test for null first.
        /// </summary>
        private OwnerItemsHandler<TEntity> ownerItemsHandler;

        private bool isSubView;
        private IItemViewBase detailView;

        /// <summary>
        /// Parallel to entities: the Entities setter builds it in the same order, and the two
        /// collection-change handlers keep it aligned. It is null whenever entities is null.
        /// </summary>
        private ObservableCollection<TItemViewModel> itemViewModels;
        private CollectionViewSource collectionView;
        private ObservableCollection<TEntity> entities;

        private BaseController controller;
        /// <summary>
        /// Maps a persisted entity's positive id to its position in entities. Entities whose id is
        /// zero or negative appear only in entityToIndex, which is keyed by instance.
        /// </summary>
        private Dictionary<int, int> idToIndex;
        private Dictionary<TEntity, int> entityToIndex;
        private bool singleRecord;

        private object toolBarView;
        private object filterView;

        private string infoText;
        private object gridView;
        private bool selectionEnabled = true;

        /// <summary>
        /// Reentrancy guard set while entities_CollectionChanged dispatches and by the replace,
        /// move and set helpers, so entity-collection changes they cause are not mirrored back into
        /// itemViewModels.
        /// </summary>
        private bool inEntityCollectionChanged;
        /// <summary>
        /// True between BeginCollectionChange and EndCollectionChange. In that window an entity
        /// change only creates view models; no id or instance map entries are added for the new
        /// entities.
        /// </summary>
        private bool inAddingEntitiesFromServerToList;
        private bool insertAsFirst;

        /// <summary>
        /// Guard set while ItemViewModels_CollectionChanged runs, so item collection changes it
        /// triggers indirectly are not processed a second time.
        /// </summary>
        private bool inItemCollectionChanged;

        /// <summary>
        /// CurrentItem and CurrentEntity set each other; each setter has its own guard so the pair
        /// settles after one round trip instead of recursing.
        /// </summary>
        private bool inCurrentItemChange;
        private BaseItemViewModel<TEntity> currentItem;

        private bool inCurrentEntityChange;
        private TEntity currentEntity;

        private bool detailViewVisible = true;
        private bool toolBarViewVisible = true;
        private bool filterViewVisible = true;
        private bool gridViewVisible = true;
        private bool isDirty;

        private ICommand addNewCommand;
        private ICommand deleteCommand;
        private ICommand saveCommand;
        private ICommand revertCommand;

        private string[] navigationPath;

        //Search Members
        private bool _searchVisible = true; // Visibility of search bar area
        private string _searchString = string.Empty; // State of search text
        private Brush _searchBackColor = Brushes.Transparent; // Search text box background color
        private bool searchCaseSensitive;
        private bool searchWholeWord;
        private DelegateCommand _searchNextCommand;
        private DelegateCommand _searchPreviousCommand;
        /// <summary>
        /// Cursor shared by SearchNext and SearchPrevious; both reset it from the current entity's
        /// position before walking, so its old value is never relied on.
        /// </summary>
        private int entityIndex;
        /// <summary>
        /// Access level per entity id of this list's type, rebuilt by HandleAuthorization. A higher
        /// byte means more access, and when several roles grant the same id the largest byte is
        /// kept.
        /// </summary>
        private Dictionary<int, byte> editableEntities;
        private Dictionary<int, byte> editableFieldUnits;
        /// <summary>
        /// Access levels per owner entity type and owner id, read by SetItemAuthority through
        /// GetOwnerType and GetOwnerId.
        /// </summary>
        private Dictionary<IccEntityType, Dictionary<int, byte>> editableOwners;
        /// <summary>
        /// Set while HandleAddItem appends entities for view models created from the grid, so
        /// HandleAddEntity records the entity in the maps but does not build a second view model
        /// for it.
        /// </summary>
        private bool inAddingViewModel;

        private bool canEdit;
        private bool canOperate;
        /// <summary>
        /// Reflection cache for GetPropertyInfo: owner type, then property name, to PropertyInfo.
        /// Names that do not exist are cached as null too.
        /// </summary>
        private Dictionary<Type, Dictionary<string, PropertyInfo>> viewModelPropertiesInfoMap = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        private bool canAdd = true;

        private bool canDelete = true;

        /// <summary>
        /// Field unit id to its upload-or-download flag, rebuilt whenever _FieldUnits is assigned a
        /// different list. A true entry for the current _FieldUnitId makes CanAdd and CanDelete
        /// return false.
        /// </summary>
        private Dictionary<int, bool> fieldUnitsMap;

        /// <summary>
        /// Pending one-shot timers from NotifyPropertyChangedInAllEntities, each paired with the
        /// property name to refresh. Access is locked because Elapsed runs on a thread-pool thread.
        /// </summary>
        private Dictionary<System.Timers.Timer, string> mapTimerProperty = new Dictionary<System.Timers.Timer, string>();

        private List<IntBoolData> fieldUnits;
        private int fieldUnitId;
        private string listTitle = string.Empty;
        private string listSelectionTitle = string.Empty;

        public bool SelectionEnabled
        {
            get
            {
                return this.selectionEnabled;
            }
            set
            {
                this.selectionEnabled = value;
                RaisePropertyChanged("SelectionEnabled");
            }
        }

        public DelegateCommand CustomSortCommand
        {
            get
            {
                return this.customSortCommand;
            }
            set
            {
                this.customSortCommand = value;
            }
        }

        /// <summary>
        /// Creates the command on first use and raises PropertyChanged so bindings pick up the new
        /// instance; later calls only set the flag and make the grid re-query CanExecute.
        /// </summary>
        protected void EnableCustomSort()
        {
            this.canPerformCustomSort = true;
            if (this.customSortCommand == null)
            {
                this.customSortCommand = new DelegateCommand(PerformCustomSort, CanPerformCustomSort);
                RaisePropertyChanged("CustomSortCommand");
            }
            this.customSortCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears the flag and re-queries CanExecute; the command object is kept, so a later
        /// EnableCustomSort reuses it.
        /// </summary>
        protected void DisableCustomSort()
        {
            if (this.customSortCommand == null)
            {
                return;
            }

            this.canPerformCustomSort = false;
            this.customSortCommand.RaiseCanExecuteChanged();
        }

        public bool DisableAutoSort { get; set; }

        /// <summary>
        /// param is expected to be a List&lt;SortDescription&gt;; any other type is passed on as
        /// null. Any exception from the controller's sort is logged and swallowed so the grid
        /// command does not throw.
        /// </summary>
        public void PerformCustomSort(object param)
        {
            try
            {
                if (DisableAutoSort)
                {
                    return;
                }

                var sortDescriptions = param as List<SortDescription>;
                if (this.controller != null)
                {
                    this.controller.Sort(sortDescriptions);
                }
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogErrorMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Unsaved changes on the controller or on this list take priority over the enable flag.
        /// Example: sort enabled but IsDirty true returns false until IsDirty is cleared.
        /// </summary>
        public bool CanPerformCustomSort(object param)
        {
            if (this.controller != null && this.controller.IsDirty)
            {
                return false;
            }

            if (this.IsDirty)
            {
                return false;
            }

            return this.canPerformCustomSort;
        }

        /// <summary>
        /// Derived lists override this to name their entity type. With None, HandleAuthorization
        /// matches no domain item for editableEntities and the owner handler is created with None.
        /// </summary>
        protected virtual IccEntityType GetSytarexEntityType()
        {
            return IccEntityType.None;
        }

        /// <summary>
        /// When true, HandleAuthorization also collects field unit levels and SetItemAuthority adds
        /// the level found for GetFieldUnitId.
        /// </summary>
        protected bool IsInFieldUnit { get; set; }

        protected void InitOwnerItemsHandler(IHandleOwnerItems handleOwnerItems)
        {
            // The handler takes the current entity type at creation time, so an override of the
            // entity-type method must not depend on state set later.
            this.ownerItemsHandler = new OwnerItemsHandler<TEntity>(handleOwnerItems, GetSytarexEntityType());
        }

        public void ResetOwnerItems()
        {
            this.ResetOwnerItems(this.entities);
        }

        /// <summary>
        /// Passing null is forwarded unchanged; nothing happens when no owner handler was
        /// initialized.
        /// </summary>
        public void ResetOwnerItems(ObservableCollection<TEntity> entities)
        {
            if (this.ownerItemsHandler != null)
            {
                this.ownerItemsHandler.ResetOwnerItems(entities);
            }
        }

        public void AddOwnerItem(IccEntityType type, int id)
        {
            this.ownerItemsHandler.AddOwnerItem(type, id);
        }

        public void RemoveOwnerItem(IccEntityType type, int id)
        {
            this.ownerItemsHandler.RemoveOwnerItem(type, id);
        }

        public void SetOwnerItemsList(IccEntityType type, List<LookupData> list)
        {
            this.ownerItemsHandler.SetOwnerItemsList(type, list);
        }

        public void SetOwnerItemsList<T>(IccEntityType type, List<T> list) where T : ILookupData
        {
            this.ownerItemsHandler.SetOwnerItemsList(type, list);
        }

        /// <summary>
        /// Persisted entities report their own id. Entities in the Added state have no id yet, so
        /// the owner handler supplies the id it assigned to them; a null entity gives 0.
        /// </summary>
        public int GetEntityId(TEntity entity)
        {
            if (entity == null)
            {
                return 0;
            }

            if (entity.TrackingState != TrackableEntities.TrackingState.Added)
            {
                return entity.GetId();
            }
            return this.ownerItemsHandler.GetNewEntityId(entity);
        }

        /// <summary>
        /// Same rule as GetEntityId for the current entity, but returns 0 instead of calling into a
        /// missing owner handler when the current entity is new.
        /// </summary>
        public int GetCurrentEntityId(bool ignoreNoOwnerItemsHandler = false)
        {
            TrackableEntities.ITrackable currEntity = this.currentEntity;
            if (currEntity == null)
            {
                return 0;
            }

            if (currEntity.TrackingState != TrackableEntities.TrackingState.Added)
            {
                return this.currentEntity.GetId();
            }

            if (this.ownerItemsHandler == null)
            {
                return 0;
            }

            return this.ownerItemsHandler.GetNewEntityId(this.currentEntity);
        }

        /// <summary>
        /// Removes only the first element with the matching id and stops; later elements with the
        /// same id stay in the list.
        /// </summary>
        public void RemoveFromLookup<T>(IList<T> list, int id) where T : ILookupData
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Id == id)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null rather than throwing when no owner handler exists, so callers can use it
        /// before InitOwnerItemsHandler.
        /// </summary>
        public ILookupData GetItem(IccEntityType type, int id)
        {
            if (this.ownerItemsHandler == null)
            {
                return null;
            }
            return this.ownerItemsHandler.GetItem(type, id);
        }

        public bool IsSubView
        {
            get
            {
                return this.isSubView;
            }
            set
            {
                // ToolBarMultiListView is derived from isSubView, so both toolbar properties are
                // re-announced whenever it changes.
                this.isSubView = value;
                RaisePropertyChanged("ToolBarView");
                RaisePropertyChanged("ToolBarMultiListView");
            }
        }

        /// <summary>
        /// Exposes the same CollectionViewSource the grid binds to, letting derived classes reach
        /// its View for refreshes or sorting.
        /// </summary>
        protected CollectionViewSource CurrentCollectionView => this.collectionView;

        public IItemViewBase DetailView
        {
            get
            {
                return this.detailView;
            }
            set
            {
                // Only a different view raises PropertyChanged; note that view models already
                // built keep the view they were constructed with until HandleAddItem or a rebuild
                // reassigns it.
                if (value != this.detailView)
                {
                    this.detailView = value;
                    RaisePropertyChanged("DetailView");
                }
            }
        }

        public bool SingleRecord
        {
            get
            {
                return this.singleRecord;
            }
            set
            {
                this.singleRecord = value;
            }
        }
        public bool DetailViewVisible
        {
            get
            {
                return this.detailViewVisible;
            }
            set
            {
                if (value != this.detailViewVisible)
                {
                    this.detailViewVisible = value;
                    RaisePropertyChanged("DetailViewVisible");
                }
            }
        }

        public object ToolBarView
        {
            get
            {
                return this.toolBarView;
            }
            set
            {
                if (value != this.toolBarView)
                {
                    this.toolBarView = value;
                    RaisePropertyChanged("ToolBarView");
                    RaisePropertyChanged("ToolBarMultiListView");
                }
            }
        }

        /// <summary>
        /// The toolbar appears in the multi-list slot only in sub-view mode; otherwise null keeps
        /// that slot empty while ToolBarView still carries the toolbar.
        /// </summary>
        public object ToolBarMultiListView => this.isSubView ? this.toolBarView : null;

        public bool ToolBarViewVisible
        {
            get
            {
                return this.toolBarViewVisible;
            }
            set
            {
                this.toolBarViewVisible = value;
                RaisePropertyChanged("ToolBarViewVisible");
            }
        }

        public object FilterView
        {
            get
            {
                return this.filterView;
            }
            set
            {
                if (value != this.filterView)
                {
                    this.filterView = value;
                    RaisePropertyChanged("FilterView");
                }
            }
        }
        public bool FilterViewVisible
        {
            get
            {
                return this.filterViewVisible;
            }
            set
            {
                this.filterViewVisible = value;
                RaisePropertyChanged("FilterViewVisible");
            }
        }

        public string InfoText
        {
            get
            {
                return this.infoText;
            }
            set
            {
                if (this.infoText != value)
                {
                    this.infoText = value;
                    RaisePropertyChanged("InfoText");
                }
            }
        }

        public object GridView
        {
            get
            {
                return this.gridView;
            }
            set
            {
                if (value != this.gridView)
                {
                    this.gridView = value;
                    RaisePropertyChanged("GridView");
                }
            }
        }
        public bool GridViewVisible
        {
            get
            {
                return this.gridViewVisible;
            }
            set
            {
                this.gridViewVisible = value;
                RaisePropertyChanged("GridViewVisible");
            }
        }
        public virtual bool IsEnabled
        {
            get
            {
                // False when either the current entity or the current item is missing; otherwise
                // the selected item decides.
                return this.currentEntity == null || this.currentItem == null ? false : this.currentItem.IsEnabled;
            }
        }

        /// <summary>
        /// Null until a source is set; the grid binds here, and Refresh or MoveCurrentToFirst act
        /// on this view.
        /// </summary>
        public ICollectionView ListView => this.collectionView == null ? null : this.collectionView.View;

        /// <summary>
        /// Commits a pending row edit and then a pending new row in the grid's ListCollectionView,
        /// so values typed into the grid reach the entities before saving. Other view types are
        /// left as they are.
        /// </summary>
        public void BeforeSave()
        {
            if (this.collectionView == null)
            {
                return;
            }

            if (this.collectionView.View == null)
            {
                return;
            }

            var listView = this.collectionView.View as ListCollectionView;
            if (listView != null)
            {
                if (listView.IsEditingItem)
                {
                    listView.CommitEdit();
                }
                if (listView.IsAddingNew)
                {
                    listView.CommitNew();
                }
            }

        }

        public ObservableCollection<TItemViewModel> ItemViewModels => this.itemViewModels;

        /// <summary>
        /// Gathers GIS elements from every other item that implements IGISDataViewModel, skipping
        /// vm itself and items whose element is null. Returns an empty list when no items exist.
        /// </summary>
        public List<BaseItemView.GISItem> GetGISItems(TItemViewModel vm)
        {
            List<BaseItemView.GISItem> list = new List<BaseItemView.GISItem>();
            if (this.itemViewModels == null)
            {
                return list;
            }
            foreach (var itemViewModel in this.itemViewModels)
            {
                if (itemViewModel != vm)
                {
                    var gis = itemViewModel as IGISDataViewModel;
                    if (gis != null)
                    {
                        var element = gis.GISElement;
                        if (element != null)
                        {
                            list.Add(element);
                        }
                    }
                }
            }

            return list;

        }

        public ObservableCollection<TEntity> Entities
        {
            get
            {
                return this.entities;
            }
            set
            {
                // Assigning the same instance does nothing: no rebuild, no events, no reselection.
                if (this.entities != value)
                {
                    // Detach from the old collection first so its later changes no longer reach
                    // this list, unregister it from the controller, and clear both maps because
                    // their positions refer to the old collection. This path needs a non-null
                    // controller.
                    if (this.entities != null)
                    {
                        this.entities.CollectionChanged -= entities_CollectionChanged;
                        this.controller.UnregisterEntities(this.entities);
                        this.idToIndex.Clear();
                        this.entityToIndex.Clear();
                    }

                    if (this.itemViewModels != null)
                    {
                        this.itemViewModels.CollectionChanged -= ItemViewModels_CollectionChanged;

                        // View models that implement IDisposable are disposed before the
                        // collection is dropped; the handler is removed first so clearing does not
                        // run HandleRemoveItem and strip entities from the old collection.
                        foreach (TItemViewModel itemViewModel in this.itemViewModels)
                        {
                            var disposable = itemViewModel as IDisposable;
                            if (disposable != null)
                            {
                                disposable.Dispose();
                            }
                        }

                        this.itemViewModels.Clear();
                        this.itemViewModels = null;
                    }

                    this.entities = value;

                    // The owner handler follows the new collection, including null.
                    if (this.ownerItemsHandler != null)
                    {
                        this.ownerItemsHandler.Entities = this.entities;
                    }

                    if (this.entities != null)
                    {
                        this.itemViewModels = new ObservableCollection<TItemViewModel>();

                        for (int i = 0; i < this.entities.Count; i++)
                        {
                            TEntity entity = this.entities[i];

                            // One view model per entity, in the same order, so index i in entities
                            // and in itemViewModels refers to the same record after the rebuild.
                            TItemViewModel itemViewModel = Activator.CreateInstance(typeof(TItemViewModel), this.detailView) as TItemViewModel;
                            itemViewModel.ListViewModel = this;
                            itemViewModel.Entity = entity;
                            this.itemViewModels.Add(itemViewModel);
                        }
                    }

                    // Assigning Source, even null, replaces the grid's view; the filter handler
                    // attached in the constructor stays on the CollectionViewSource and applies to
                    // the new view.
                    this.collectionView.Source = this.itemViewModels;

                    RaisePropertyChanged("Entities");

                    // ApplyAuthorities is an empty hook here; HandleAuthorization then computes
                    // per-item rights, but only when items exist.
                    ApplyAuthorities();

                    if (this.itemViewModels != null)
                    {
                        HandleAuthorization();
                    }

                    // Handlers are attached only after the items and maps are built, so the
                    // initial fill does not re-enter the change handlers.
                    if (this.entities != null)
                    {
                        this.itemViewModels.CollectionChanged += ItemViewModels_CollectionChanged;
                        this.entities.CollectionChanged += entities_CollectionChanged;
                        // FillDictionaries uses Add, so a collection holding the same instance
                        // twice or two entities with the same positive id throws here.
                        FillDictionaries();

                        this.controller.RegisterEntities(this.entities);
                        // Selects the first row in the grid view and copies its entity into
                        // CurrentEntity, which in turn syncs CurrentItem and detail view.
                        if (this.entities.Count > 0)
                        {
                            this.ListView.MoveCurrentToFirst();
                            if (this.ListView.CurrentItem is TItemViewModel viewModel)
                            {
                                this.CurrentEntity = viewModel.Entity;
                            }
                        }
                        else
                        {
                            this.CurrentEntity = null;
                        }
                    }
                    else
                    {
                        // With no collection the field is cleared directly, bypassing the
                        // CurrentEntity setter, so no unsubscription, owner-handler update or
                        // OnCurrentEntityChanged call happens.
                        this.currentEntity = null;
                    }

                    RaisePropertyChanged("ItemViewModels");
                    RaisePropertyChanged("ListView");
                    RaisePropertyChanged("IsEnabled");
                    // Add and delete availability depends on the new items and current entity, so
                    // both commands re-query CanExecute.
                    RefreshAddDelCommands();
                    if (this.ListView != null)
                    {
                        // Moves the grid view to the first row again after all notifications, so
                        // the view's current position agrees with the selection set above.
                        this.ListView.MoveCurrentToFirst();
                    }
                    RaisePropertyChanged("CurrentEntity");
                }
            }
        }

        private void RefreshAddDelCommands()
        {
            // Only DelegateCommand instances can be asked to re-query; other ICommand types are
            // skipped.
            DelegateCommand command = this.addNewCommand as DelegateCommand;
            if (command != null)
            {
                command.RaiseCanExecuteChanged();
            }

            command = this.deleteCommand as DelegateCommand;
            if (command != null)
            {
                command.RaiseCanExecuteChanged();
            }
        }

        virtual protected void ApplyAuthorities()
        {
        }

        // Call this method before adding new collections to entity
        public void BeginCollectionChange(bool insertAsFirst = false)
        {
            // With insertAsFirst each new entity's view model goes to index 0, so a batch of
            // several ends up reversed. Example: adding A then B in one event gives itemViewModels
            // [B, A, ...].
            this.inAddingEntitiesFromServerToList = true;
            this.insertAsFirst = insertAsFirst;
        }

        // Call this method after adding new collections to collections
        public void EndCollectionChange()
        {
            // Until this is called every entity change keeps taking the bulk-load path and skips
            // map upkeep, so the call must follow every BeginCollectionChange.
            this.inAddingEntitiesFromServerToList = false;
        }

        private void entities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Inside the bracket every notification is treated as an addition of e.NewItems,
            // whatever its action.
            if (this.inAddingEntitiesFromServerToList)
            {
                if (this.entities != null)
                {
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        TEntity item = e.NewItems[i] as TEntity;
                        TItemViewModel itemViewModel = Activator.CreateInstance(typeof(TItemViewModel), this.detailView) as TItemViewModel;
                        itemViewModel.ListViewModel = this;
                        itemViewModel.Entity = item;
                        if (this.insertAsFirst)
                        {
                            this.itemViewModels.Insert(0, itemViewModel);
                        }
                        else
                        {
                            this.itemViewModels.Add(itemViewModel);
                        }
                    }
                    // Inserting at the front shifts every existing row, so the mapped positions
                    // are rewritten from the order in entities; only keys already present are
                    // updated.
                    if (this.insertAsFirst)
                    {
                        RefreshIndexes();
                    }
                }
                return;
            }

            // Set by this method itself and by the replace, move and set helpers; a change raised
            // while it is set is not mirrored into itemViewModels.
            if (this.inEntityCollectionChanged)
            {
                return;
            }

            this.inEntityCollectionChanged = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    HandleAddEntity(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    HandleRemoveEntity(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    HandleReplaceEntity(e.OldItems, e.NewItems);
                    break;
                // Move and Reset are not mirrored; view models and maps keep their previous state
                // for those actions.
                default:
                    break;
            }

            this.inEntityCollectionChanged = false;
        }

        /// <summary>
        /// Pairs old and new items by position and swaps the entity inside the matching view model,
        /// so the row and its view model stay in place. Null lists or differing counts leave
        /// everything untouched.
        /// </summary>
        private void HandleReplaceEntity(IList oldItems, IList newItems)
        {
            if (oldItems == null)
            {
                return;
            }

            if (newItems == null)
            {
                return;
            }

            if (oldItems.Count != newItems.Count)
            {
                return;
            }

            for (int i = 0; i < oldItems.Count; i++)
            {
                var oldEntity = oldItems[i] as TEntity;
                var newEntity = newItems[i] as TEntity;

                if (oldEntity != null)
                {
                    int id = oldEntity.GetId();
                    int itemViewModelIndex = GetItemIndexFromEntity(oldEntity);
                    if (itemViewModelIndex >= 0)
                    {
                        this.itemViewModels[itemViewModelIndex].Entity = newItems[i] as TEntity;

                        // The id is read from the old entity before the swap; its id and instance
                        // keys are removed and the new entity's keys are added at the same row
                        // index. Add throws if the new id or instance is already mapped.
                        if (id > 0 && this.idToIndex.ContainsKey(id))
                        {
                            this.idToIndex.Remove(id);
                        }

                        if (this.entityToIndex.ContainsKey(oldEntity))
                        {
                            this.entityToIndex.Remove(oldEntity);
                        }

                        if (newEntity != null)
                        {
                            id = newEntity.GetId();
                            if (id > 0)
                            {
                                this.idToIndex.Add(id, itemViewModelIndex);
                            }


                            this.entityToIndex.Add(newEntity, itemViewModelIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by reference first, then by a positive id, so another instance of the same
        /// persisted record still finds its row; entities with id 0 match only by reference. Linear
        /// scan, -1 when not found.
        /// </summary>
        private int GetItemIndexFromEntity(TEntity entity)
        {
            if (this.itemViewModels == null)
            {
                return -1;
            }

            if (entity == null)
            {
                return -1;
            }

            int id = entity.GetId();
            for (int i = 0; i < this.itemViewModels.Count; i++)
            {
                if (this.itemViewModels[i].Entity != null)
                {
                    if (this.itemViewModels[i].Entity == entity)
                    {
                        return i;
                    }
                    if (id > 0 && this.itemViewModels[i].Entity.GetId() == id)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The view model's Entity is cleared before its removal; ItemViewModels_CollectionChanged
        /// then reaches HandleRemoveItem with a null entity and leaves entities untouched.
        /// </summary>
        private void HandleRemoveEntity(IList list)
        {
            foreach (object item in list)
            {
                var entity = item as TEntity;
                if (entity != null)
                {
                    var id = entity.GetId();
                    var itemViewModelIndex = GetItemIndexFromEntity(entity);

                    if (itemViewModelIndex >= 0)
                    {
                        this.itemViewModels[itemViewModelIndex].Entity = null;
                        this.itemViewModels.RemoveAt(itemViewModelIndex);

                        if (id > 0 && this.idToIndex.ContainsKey(id))
                        {
                            this.idToIndex.Remove(id);
                        }

                        if (this.entityToIndex.ContainsKey(entity))
                        {
                            this.entityToIndex.Remove(entity);
                        }
                    }
                }
            }

            // Removals shift later entities down, so every remaining map entry is rewritten to its
            // current position. Example: removing B from [A, B, C] moves C from 2 to 1.
            RefreshIndexes();
        }

        /// <summary>
        /// Records each entity's actual position from entities.IndexOf rather than the event's
        /// index; existing keys are kept, not overwritten, and entities not found in the collection
        /// are ignored.
        /// </summary>
        private void HandleAddEntity(IList list)
        {
            foreach (object item in list)
            {
                var entity = item as TEntity;
                if (entity != null)
                {
                    var id = entity.GetId();
                    var index = this.entities.IndexOf(entity);

                    if (index >= 0)
                    {
                        if (id > 0)
                        {
                            if (!this.idToIndex.ContainsKey(id))
                            {
                                this.idToIndex.Add(id, index);
                            }
                        }

                        if (!this.entityToIndex.ContainsKey(entity))
                        {
                            this.entityToIndex.Add(entity, index);
                        }

                        // Skipped when the add came from HandleAddItem, where the view model
                        // already exists.
                        if (!this.inAddingViewModel)
                        {
                            TItemViewModel itemViewModel = Activator.CreateInstance(typeof(TItemViewModel), this.detailView) as TItemViewModel;
                            itemViewModel.ListViewModel = this;
                            itemViewModel.Entity = entity;
                            // The new view model is appended at the end even when the entity was
                            // inserted in the middle of entities.
                            this.itemViewModels.Add(itemViewModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets derived classes refresh any command's CanExecute; non-DelegateCommand instances are
        /// ignored.
        /// </summary>
        protected void NotifyCommand(ICommand command)
        {
            DelegateCommand dc = command as DelegateCommand;
            if (dc != null)
            {
                dc.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Expects both maps empty; uses Add, so duplicate positive ids or a repeated instance
        /// throw ArgumentException. Null entries are skipped.
        /// </summary>
        private void FillDictionaries()
        {
            for (int i = 0; i < this.entities.Count; i++)
            {
                if (this.entities[i] != null)
                {
                    var id = this.entities[i].GetId();
                    if (id > 0)
                    {
                        this.idToIndex.Add(id, i);
                    }
                    this.entityToIndex.Add(this.entities[i], i);
                }
            }
        }

        /// <summary>
        /// Updates only keys already present and never adds missing entities. Null entries are
        /// skipped and keep their previous mapping.
        /// </summary>
        private void RefreshIndexes()
        {
            for (int i = 0; i < this.entities.Count; i++)
            {
                TEntity entity = this.entities[i];
                if (entity == null)
                {
                    continue;
                }
                int id = entity.GetId();
                if (id > 0 && this.idToIndex.ContainsKey(id))
                {
                    this.idToIndex[id] = i;
                }
                if (this.entityToIndex.ContainsKey(entity))
                {
                    this.entityToIndex[entity] = i;
                }
            }
        }

        private void ItemViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.inItemCollectionChanged)
            {
                return;
            }
            this.inItemCollectionChanged = true;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.HandleAddItem(e.NewItems);
                    // установка прав, т.к. currEntityChanged здесь делать уже поздно
                    foreach (var newItem in e.NewItems)
                    {
                        var itemView = newItem as TItemViewModel;
                        if (itemView != null)
                        {
                            this.HandleNewItemAuthority(itemView);
                        }
                    }
                    break;
                // A removed row from the grid takes its entity out of entities as well.
                case NotifyCollectionChangedAction.Remove:
                    this.HandleRemoveItem(e.OldItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as removal of the old view models followed by addition of
                    // the new ones; rights go straight through SetItemAuthority here rather than
                    // HandleNewItemAuthority.
                    this.HandleRemoveItem(e.OldItems);
                    this.HandleAddItem(e.NewItems);

                    // установка прав, т.к. currEntityChanged здесь делать уже поздно
                    foreach (var newItem in e.NewItems)
                    {
                        var itemView = newItem as TItemViewModel;
                        if (itemView != null)
                        {
                            this.SetItemAuthority(itemView);
                        }
                    }

                    break;
                default:
                    break;
            }

            this.inItemCollectionChanged = false;
        }

        /// <summary>
        /// Removes each view model's entity from entities; that removal raises
        /// entities_CollectionChanged, which runs HandleRemoveEntity unless
        /// inEntityCollectionChanged is already set.
        /// </summary>
        private void HandleRemoveItem(IList list)
        {
            bool doRefresh = false; // If deleted entity is in database we shoud refrest list indexes.
            foreach (object item in list)
            {
                var vm = item as TItemViewModel;
                if (vm != null)
                {
                    TEntity entity = vm.Entity;
                    if (entity != null)
                    {
                        this.entities.Remove(entity);
                        int id = entity.GetId();
                        int index = -1;
                        // The id map is preferred; otherwise the view model's position stands in.
                        // The index is only tested for being non-negative to decide whether map
                        // entries are removed.
                        if (id > 0 && this.idToIndex.ContainsKey(id))
                        {
                            index = this.idToIndex[id];
                        }
                        else
                        {
                            index = this.itemViewModels.IndexOf(vm);
                        }

                        if (index >= 0)
                        {
                            if (id > 0 && this.idToIndex.ContainsKey(id))
                            {
                                this.idToIndex.Remove(id);
                                doRefresh = true;
                            }

                            if (this.entityToIndex.ContainsKey(entity))
                            {
                                this.entityToIndex.Remove(entity);
                                doRefresh = true;
                            }
                        }
                    }
                }
            }

            // Set only when some map entry was actually removed; positions of the remaining
            // entities are then rewritten in order.
            if (doRefresh)
            {
                // Refresh List HashTables Values
                for (int i = 0; i < this.entities.Count; i++)
                {
                    TEntity entity = this.entities[i];
                    int id = entity.GetId();
                    if (this.idToIndex.ContainsKey(id))
                    {
                        this.idToIndex[id] = i;
                    }
                    if (this.entityToIndex.ContainsKey(entity))
                    {
                        this.entityToIndex[entity] = i;
                    }
                }
            }
        }

        /// <summary>
        /// View models created from the grid, such as a new row, arrive without an entity: one is
        /// built with TEntity's parameterless constructor and appended to entities, and
        /// inAddingViewModel keeps HandleAddEntity from building a second view model for it.
        /// </summary>
        private void HandleAddItem(IList list)
        {
            if (list == null)
            {
                return;
            }

            this.inAddingViewModel = true;

            foreach (object item in list)
            {
                var vm = item as TItemViewModel;
                if (vm != null)
                {
                    // Back-references are set on every added view model so it can reach this list
                    // and the current detail view, whoever created it.
                    vm.ListViewModel = this;
                    vm.View = this.detailView;
                    TEntity entity = vm.Entity;
                    if (entity == null)
                    {
                        vm.Entity = Activator.CreateInstance<TEntity>();

                        entity = vm.Entity;

                        this.entities.Add(entity);
                    }

                    int id = entity.GetId();
                    // The stored index is the view model's position, which equals the entity's
                    // position only while both collections stay aligned.
                    int index = this.itemViewModels.IndexOf(vm);

                    if (index >= 0)
                    {
                        if (id > 0)
                        {
                            if (!this.idToIndex.ContainsKey(id))
                            {
                                this.idToIndex.Add(id, index);
                            }
                        }

                        if (!this.entityToIndex.ContainsKey(entity))
                        {
                            this.entityToIndex.Add(entity, index);
                        }
                    }
                }
            }

            this.inAddingViewModel = false;
        }

        public BaseItemViewModel<TEntity> CurrentItem
        {
            get
            {
                return this.currentItem;
            }
            set
            {
                // Both a changed value and a clear guard are required, so a CurrentEntity call
                // from inside this setter cannot loop back.
                if (this.currentItem != value && !this.inCurrentItemChange)
                {
                    this.inCurrentItemChange = true;
                    this.currentItem = value;
                    if (this.currentItem != null)
                    {
                        this.CurrentEntity = this.currentItem.Entity;
                    }
                    else
                    {
                        this.CurrentEntity = null;
                    }
                    // detailView is used without a null check, so it must be assigned before the
                    // selection changes.
                    this.detailView.DataContext = this.currentItem;
                    if (this.View is IListViewBase)
                    {
                        (this.View as IListViewBase).FocusRow(value);
                    }

                    RaisePropertyChanged("CurrentItem");
                    RaisePropertyChanged("IsEnabled");

                    this.inCurrentItemChange = false;
                }
            }
        }

        public TEntity CurrentEntity
        {
            get
            {
                return this.currentEntity;
            }
            set
            {
                if (this.currentEntity != value && !this.inCurrentEntityChange)
                {
                    this.inCurrentEntityChange = true;
                    // The previous entity is unhooked before switching, so only the selected
                    // entity's property changes reach OnCurrentEntityPropertyChanged.
                    if (this.currentEntity != null)
                    {
                        var notify = (INotifyPropertyChanged)this.currentEntity;
                        if (notify != null)
                        {
                            notify.PropertyChanged -= e_PropertyChanged;
                        }
                    }

                    this.currentEntity = value;

                    if (this.currentEntity != null)
                    {
                        // Finds the view model by reference; if the entity has none, CurrentItem
                        // keeps its previous value.
                        if (this.itemViewModels != null)
                        {
                            foreach (TItemViewModel itemViewModel in this.itemViewModels)
                            {
                                if (itemViewModel.Entity == this.currentEntity)
                                {
                                    CurrentItem = itemViewModel;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            CurrentItem = null;
                        }
                    }
                    else
                    {
                        CurrentItem = null;
                    }

                    if (this.ownerItemsHandler != null)
                    {
                        // The owner handler follows the selection, including null.
                        this.ownerItemsHandler.SetCurrentEntity(this.currentEntity);
                    }

                    RaisePropertyChanged("CurrentEntity");

                    if (this.currentEntity != null)
                    {
                        var notify = (INotifyPropertyChanged)this.currentEntity;
                        if (notify != null)
                        {
                            notify.PropertyChanged += e_PropertyChanged;
                        }
                    }
                    var command = this.deleteCommand as DelegateCommand;
                    if (command != null)
                    {
                        command.RaiseCanExecuteChanged();
                    }

                    // Runs while the guard is still set, so setting CurrentEntity from inside the
                    // override has no effect.
                    OnCurrentEntityChanged();

                    // The constructor creates both search commands, so they are never null here.
                    this.SearchNextCommand.RaiseCanExecuteChanged();
                    this.SearchPreviousCommand.RaiseCanExecuteChanged();
                    RaisePropertyChanged("IsEnabled");

                    this.inCurrentEntityChange = false;
                }
            }
        }

        private void e_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCurrentEntityPropertyChanged(e.PropertyName);
        }

        protected virtual void OnCurrentEntityPropertyChanged(string propertyName)
        {
        }

        protected virtual void OnCurrentEntityChanged()
        {
            // Without a controller the base hook does not re-announce CanDelete.
            if (this.controller == null)
            {
                return;
            }

            RaisePropertyChanged("CanDelete");
        }

        [ImportingConstructor]
        public BaseListViewModel(IListViewBase view, BaseController controller)
            : base(view)
        {
            // Maps and the CollectionViewSource are created before anything reads them, and the
            // search commands are built here so SearchText and CurrentEntity can re-query them
            // without null checks. Initialize then subscribes to the view's events.
            this.idToIndex = new Dictionary<int, int>();
            this.entityToIndex = new Dictionary<TEntity, int>();
            this.collectionView = new CollectionViewSource();
            this.collectionView.Filter += this.collectionView_Filter;
            this.controller = controller;

            this.SearchNextCommand = new DelegateCommand(SearchNext, CanSearch);
            this.SearchPreviousCommand = new DelegateCommand(SearchPrevious, CanSearch);

            Initialize();
        }

        private void collectionView_Filter(object sender, FilterEventArgs e)
        {
            // Items that are not TItemViewModel reach Filter as null.
            var accept = this.Filter(e.Item as TItemViewModel);
            e.Accepted = accept;
        }

        /// <summary>
        /// Base accepts every item; overrides run for each item whenever the view is built or
        /// refreshed.
        /// </summary>
        virtual protected bool Filter(TItemViewModel tItemViewModel)
        {
            return true;
        }

        public void Focus(bool onlyList = false)
        {
            // Focuses the list first; the detail view is focused after it unless onlyList is set,
            // so the detail view ends with focus.
            this.ViewCore.FocusFirstControl();
            if (!onlyList && this.detailView != null)
            {
                this.detailView.FocusFirstControl();
            }
        }

        public void Focus(TEntity entity, bool onlyList = false)
        {
            // CurrentItem is set explicitly after CurrentEntity because the entity setter keeps
            // the old item when no view model matches by reference.
            this.CurrentEntity = entity;

            this.CurrentItem = GetItemViewModel(entity);
            this.Focus(onlyList);

            this.ViewCore.FocusRow(this.currentItem);
        }

        /// <summary>
        /// Each non-null item re-announces its available lists; nothing happens before Entities is
        /// set.
        /// </summary>
        public void UpdateItemAvailableLists()
        {
            if (this.itemViewModels == null)
            {
                return;
            }
            foreach (var itemViewModel in this.ItemViewModels)
            {
                if (itemViewModel == null)
                {
                    continue;
                }
                itemViewModel.RaiseAvailableListChanged();
            }
        }

        public void AddEntity(TEntity entity, bool setFocus = true)
        {
            // Outside a BeginCollectionChange bracket the addition runs through
            // entities_CollectionChanged, which maps the entity and builds its view model, so
            // CurrentEntity can then find the matching item.
            this.entities.Add(entity);
            this.CurrentEntity = entity;
            if (this.CurrentItem != null)
            {
                this.CurrentItem.SetItemAuthority();
            }
            if (setFocus)
            {
                this.Focus();
            }
        }

        public void DeleteCurrent()
        {
            // The derived check runs before the null test and can veto deletion.
            if (!CheckCanDeleteEntity())
            {
                return;
            }

            if (this.currentEntity == null)
            {
                return;
            }

            Delete(this.currentEntity);
        }

        /// <summary>
        /// Removes the entity from the list without telling the controller, unlike Delete.
        /// </summary>
        public void RemoveEntity(TEntity entity)
        {
            if (this.entities == null)
            {
                return;
            }
            var index = this.entities.IndexOf(entity);

            if (index < 0)
            {
                return;
            }
            // Removing the view model first runs HandleRemoveItem, which already takes the entity
            // out of entities, so the following Remove usually finds nothing.
            DeleteItem(entity);
            entities.Remove(entity);
            // Selects whatever now sits at the deleted position. Example: deleting index 4 of 5
            // selects the new last entity at index 3.
            this.CurrentEntity = SelectCurrentElement(index);
            RaisePropertyChanged("Entities");
            RaisePropertyChanged("CurrentEntity");
            RaisePropertyChanged("CanAdd");
        }

        public void Delete(TEntity entity)
        {
            var index = this.entities.IndexOf(entity);

            if (index < 0)
            {
                return;
            }

            // The controller is told before the list changes, so it can still see the entity in
            // the collection.
            controller.Delete(entity);
            DeleteItem(entity);
            entities.Remove(entity);
            this.CurrentEntity = SelectCurrentElement(index);
            RaisePropertyChanged("Entities");
            RaisePropertyChanged("CurrentEntity");
            RaisePropertyChanged("CanAdd");
        }

        /// <summary>
        /// Finds the first view model holding the entity by reference and removes it; nothing
        /// happens when none matches.
        /// </summary>
        private void DeleteItem(TEntity entity)
        {
            TItemViewModel deleted;
            deleted = null;
            foreach (TItemViewModel vm in itemViewModels)
            {
                if ((vm != null) && (vm.Entity == entity))
                {
                    deleted = vm;
                    break;
                }
            }
            if (deleted != null)
            {
                itemViewModels.Remove(deleted);
            }
        }

        /// <summary>
        /// Clamps the index: negative becomes 0, past the end gives the last entity, and an empty
        /// or missing collection gives null. Example: count 3, index 5 returns entities[2].
        /// </summary>
        protected TEntity SelectCurrentElement(int index)
        {
            if (index < 0)
            {
                index = 0;
            }

            if (this.entities == null)
            {
                return null;
            }

            if (this.entities.Count > index)
            {
                return this.entities[index];
            }

            if (this.entities.Count > 0)
            {
                return this.entities[this.entities.Count - 1];
            }

            return null;
        }

        public event CancelEventHandler Closing;

        public event EventHandler SaveCustomization;

        public event EventHandler RevertCustomization;

        public string[] NavigationPath
        {
            get
            {
                return this.navigationPath;
            }
            // Only code in the same assembly can set the path; each set raises PropertyChanged
            // even for the same value.
            internal set
            {
                this.navigationPath = value;
                RaisePropertyChanged("NavigationPath");
            }
        }

        public ICommand AddNewCommand
        {
            get
            {
                return this.addNewCommand;
            }
            set
            {
                if (this.addNewCommand != value)
                {
                    this.addNewCommand = value;
                    RaisePropertyChanged("AddNewCommand");
                }
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return this.deleteCommand;
            }
            set
            {
                if (this.deleteCommand != value)
                {
                    this.deleteCommand = value;
                    RaisePropertyChanged("DeleteCommand");
                }
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return this.saveCommand;
            }
            set
            {
                if (this.saveCommand != value)
                {
                    this.saveCommand = value;
                    RaisePropertyChanged("SaveCommand");
                }
            }
        }

        public ICommand RevertCommand
        {
            get
            {
                return this.revertCommand;
            }
            set
            {
                if (this.revertCommand != value)
                {
                    this.revertCommand = value;
                    RaisePropertyChanged("RevertCommand");
                }
            }
        }

        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }
            // A plain flag with no notification; in this class it only blocks
            // CanPerformCustomSort.
            set
            {
                this.isDirty = value;
            }
        }

        public string WindowTitle {
            get; set;
        }

        /// <summary>
        /// Forwarded from the list view's SaveCustomization event, which Initialize subscribes to.
        /// </summary>
        protected virtual void OnSaveCustomization()
        {
            if (this.SaveCustomization != null)
            {
                this.SaveCustomization(this, new EventArgs());
            }
        }

        protected virtual void OnRevertCustomization()
        {
            if (this.RevertCustomization != null)
            {
                this.RevertCustomization(this, new EventArgs());
            }
        }

        protected virtual void OnClosing(CancelEventArgs e)
        {
            // Subscribers receive the same CancelEventArgs instance the view raised, so a Cancel
            // they set is visible to the view.
            if (this.Closing != null)
            {
                this.Closing(this, e);
            }
        }

        protected virtual bool OnSave()
        {
            return true;
        }

        public TEntity GetEntity(int id)
        {
            // Only entities with a positive id that are present in idToIndex can be found; the
            // stored index is bounds-checked against entities before use.
            if (!idToIndex.ContainsKey(id))
            {
                return null;
            }

            int index = idToIndex[id];
            if (index < 0)
            {
                return null;
            }

            if (this.entities.Count > index)
            {
                return this.entities[index];
            }

            return null;
        }

        public BaseItemViewModel<TEntity> GetItemViewModel(TEntity entity)
        {
            // Linear scan by reference equality; returns null for a null entity or before Entities
            // is set.
            if (entity == null || this.itemViewModels == null)
            {
                return null;
            }
            foreach (TItemViewModel itemViewModel in itemViewModels)
            {
                if (itemViewModel.Entity == entity)
                {
                    return itemViewModel;
                }
            }
            return null;
        }

        private void Initialize()
        {
            // The view is tested for each interface separately, so a view implementing both gets
            // the Closing and customization subscriptions.
            var baseForm = this.View as IBaseFormView;
            if (baseForm != null)
            {
                baseForm.Closing += this.view_Closing;
            }
            var listView = this.View as IListViewBase;
            if (listView != null)
            {
                listView.SaveCustomization += listView_SaveCustomization;
                listView.RevertCustomization += listView_RevertCustomization;
            }
        }

        private void listView_SaveCustomization(object sender, EventArgs e)
        {
            OnSaveCustomization();
        }

        private void listView_RevertCustomization(object sender, EventArgs e)
        {
            OnRevertCustomization();
        }

        private void view_Closing(object sender, CancelEventArgs e)
        {
            OnClosing(e);
        }

        #region Search Functions

        public bool SearchVisible
        {
            get { return this._searchVisible; }
            set
            {
                if (this._searchVisible != value)
                {
                    this._searchVisible = value;
                    this.RaisePropertyChanged("SearchVisible");
                }
            }
        }

        public string SearchText
        {
            get { return this._searchString; }
            // Any change re-runs the search immediately, starting from the selected row.
            set
            {
                this._searchString = value;
                // Blank text or fewer than two entities only resets the highlight and command
                // state; no row is selected.
                if (string.IsNullOrWhiteSpace(this._searchString) || this.Entities == null || this.Entities.Count < 2)
                {
                    this.SearchNextCommand.RaiseCanExecuteChanged();
                    this.SearchPreviousCommand.RaiseCanExecuteChanged();
                    this.SearchBackColor = Brushes.Transparent;
                    return;
                }

                TEntity entity = null;

                // The grid view's current item is preferred; currentEntity is used only when no
                // view exists.
                if (this.collectionView != null && this.collectionView.View != null)
                {
                    entity = null;
                    TItemViewModel itemModel = this.collectionView.View.CurrentItem as TItemViewModel;
                    if (itemModel != null)
                    {
                        entity = itemModel.Entity;
                    }
                }
                else
                {
                    entity = this.currentEntity;
                }

                List<string> searchStrings = null;

                if (entity != null)
                {
                    searchStrings = this.GetEntitySearchStrings(entity);
                }

                // If the selected row already matches, it stays selected and the highlight clears;
                // otherwise SearchNext moves on from it.
                if (searchStrings != null)
                {
                    foreach (string s in searchStrings)
                    {
                        if (SearchUtility.FieldMatch(s, this._searchString, this.searchCaseSensitive, this.searchWholeWord))
                        {
                            SearchFound();
                            this.SearchNextCommand.RaiseCanExecuteChanged();
                            this.SearchPreviousCommand.RaiseCanExecuteChanged();
                            return;
                        }
                    }
                }

                SearchNext();
            }
        }

        public Brush SearchBackColor
        {
            get { return this._searchBackColor; }
            set
            {
                // Only a different brush raises PropertyChanged.
                if (this._searchBackColor != value)
                {
                    this._searchBackColor = value;
                    this.RaisePropertyChanged("SearchBackColor");
                }
            }
        }

        public bool SearchCaseSensitive
        {
            get
            {
                return this.searchCaseSensitive;
            }
            // Changing case or whole-word mode does not re-run the search; the new value applies
            // from the next search.
            set
            {
                this.searchCaseSensitive = value;
            }
        }

        public bool SearchWholeWord
        {
            get
            {
                return this.searchWholeWord;
            }
            set
            {
                this.searchWholeWord = value;
            }
        }

        public DelegateCommand SearchNextCommand
        {
            get { return this._searchNextCommand; }
            set
            {
                this._searchNextCommand = value;
            }
        }

        public DelegateCommand SearchPreviousCommand
        {
            get { return this._searchPreviousCommand; }
            set
            {
                this._searchPreviousCommand = value;
            }
        }

        private void SearchNotFound()
        {
            // A non-transparent background marks a failed search; SearchFound and the blank-text
            // path set it back.
            this.SearchBackColor = Brushes.OrangeRed;
        }

        private void SearchFound()
        {
            this.SearchBackColor = Brushes.Transparent;
        }

        /// <summary>
        /// Walks forward from the current entity, wrapping to 0 after the last, and stops after
        /// returning to the start. Example: 4 entities, current index 2: visits 3, 0, 1, 2. With no
        /// current entity firstIndex is the last index, so the walk runs 0 to 3.
        /// </summary>
        private void SearchNext()
        {
            if (this.Entities == null || this.Entities.Count < 2)
            {
                return;
            }

            int maxIndex = this.entities.Count - 1;

            this.entityIndex = this.Entities.IndexOf(this.CurrentEntity);
            int firstIndex = this.entityIndex;
            if (firstIndex < 0)
            {
                firstIndex = maxIndex;
            }

            for (; ; )
            {
                this.entityIndex++;

                if (this.entityIndex > maxIndex)
                {
                    this.entityIndex = 0;
                }

                TEntity entity = this.entities[this.entityIndex];

                List<string> searchStrings = null;

                if (entity != null)
                {
                    searchStrings = this.GetEntitySearchStrings(entity);
                }

                // A null list of strings ends the whole search at once as not found; the base
                // GetEntitySearchStrings returns null, so searching only marks not found until a
                // derived class supplies strings.
                if (searchStrings == null)
                {
                    SearchNotFound();
                    break;
                }

                if (searchStrings != null && searchStrings.Count > 0)
                {
                    foreach (string s in searchStrings)
                    {
                        if (SearchUtility.FieldMatch(s, this._searchString, this.searchCaseSensitive, this.searchWholeWord))
                        {
                            // A match moves the selection through CurrentEntity, which also syncs
                            // CurrentItem and the detail view.
                            this.CurrentEntity = entity;
                            SearchFound();
                            return;
                        }
                    }
                }

                if (this.entityIndex == firstIndex)
                {
                    break;
                }
            }

            SearchNotFound();
        }

        /// <summary>
        /// Returning an empty list skips the entity and continues the walk, unlike null, which
        /// stops it.
        /// </summary>
        protected virtual List<string> GetEntitySearchStrings(TEntity item)
        {
            return null;
        }

        /// <summary>
        /// Mirror of SearchNext. Example: current index 1 of 4 visits 0, 3, 2, 1. With no current
        /// entity firstIndex is 0, so the walk is 3, 2, 1, 0.
        /// </summary>
        private void SearchPrevious()
        {
            if (this.Entities == null || this.Entities.Count < 2)
            {
                return;
            }

            int maxIndex = this.entities.Count - 1;

            this.entityIndex = this.Entities.IndexOf(this.CurrentEntity);
            int firstIndex = this.entityIndex;
            if (firstIndex < 0)
            {
                firstIndex = 0;
            }

            for (; ; )
            {
                this.entityIndex--;

                if (this.entityIndex < 0)
                {
                    this.entityIndex = maxIndex;
                }

                TEntity entity = this.entities[this.entityIndex];

                List<string> searchStrings = null;

                if (entity != null)
                {
                    searchStrings = this.GetEntitySearchStrings(entity);
                }

                if (searchStrings == null)
                {
                    SearchNotFound();
                    break;
                }

                if (searchStrings != null && searchStrings.Count > 0)
                {
                    foreach (string s in searchStrings)
                    {
                        if (SearchUtility.FieldMatch(s, this._searchString, this.searchCaseSensitive, this.searchWholeWord))
                        {
                            this.CurrentEntity = entity;
                            SearchFound();
                            return;
                        }
                    }
                }

                if (this.entityIndex == firstIndex)
                {
                    break;
                }
            }

            SearchNotFound();
        }

        private bool CanSearch()
        {
            // Searching needs at least two entities, matching the early returns in SearchNext and
            // SearchPrevious.
            return this.Entities != null && this.Entities.Count > 1;
        }
        #endregion

        internal void AfterSave(List<TEntity> modifiedEntities, List<TEntity> savedEntities)
        {
            // The owner handler updates its owner lists first, then the controller's session
            // decides which entity is selected after saving.
            if (this.ownerItemsHandler != null)
            {
                this.ownerItemsHandler.RefreshOwners(modifiedEntities, savedEntities);
            }

            if (this.controller == null)
            {
                return;
            }
            if (this.controller.Session == null)
            {
                return;
            }
            var entity = this.controller.Session.AfterSave(this.entities, modifiedEntities, savedEntities,this.currentEntity) as TEntity;
            this.CurrentEntity = entity;
            // Refresh re-runs the filter and sorting over the updated items before the saved row
            // is focused in the list only.
            RefreshListView();
            this.Focus(entity, true);
        }

        internal void RefreshListView()
        {
            if (this.ListView == null)
            {
                return;
            }
            this.ListView.Refresh();
        }

        protected Dictionary<int, byte> EditableEntities => this.editableEntities;

        protected Dictionary<int, byte> EditableFieldUnits => this.editableFieldUnits;
        protected Dictionary<IccEntityType, Dictionary<int, byte>> EditableOwners => this.editableOwners;

        /// <summary>
        /// Rebuilds the three level maps from scratch. Supervisors get full rights on every item
        /// without building the maps. For others, each role-domain pair contributes the role's
        /// level from GetRoleItemAccess to each domain item: items of this list's type go to
        /// editableEntities, field unit items to editableFieldUnits when IsInFieldUnit, and every
        /// typed item to editableOwners.
        /// </summary>
        virtual protected void HandleAuthorization()
        {
            this.editableEntities = new Dictionary<int, byte>();
            this.editableFieldUnits = new Dictionary<int, byte>();
            this.editableOwners = new Dictionary<IccEntityType, Dictionary<int, byte>>();

            // The maps are reset before these early returns, so SetItemAuthority can still read
            // them when no user or no items exist.
            if (UserBL.CurrUser == null)
            {
                return;
            }
            if (this.itemViewModels == null)
            {
                return;
            }

            if (UserBL.CurrUser.Supervisor)
            {
                foreach (var itemViewModel in this.ItemViewModels)
                {
                    itemViewModel.CanEdit = true;
                    itemViewModel.CanOperate = true;
                    this.SetItemAuthority(itemViewModel);
                }
                return;
            }

            byte sytarexEntityType = (byte)GetSytarexEntityType();
            foreach (var userRoleDomain in UserBL.CurrUser.UserRoleDomains)
            {
                // Role domains whose role is missing from the current user's role dictionary are
                // skipped; the domain itself is looked up directly and must be present.
                if (UserBL.CurrUserRolesDic.ContainsKey(userRoleDomain.Role))
                {
                    var role = UserBL.CurrUserRolesDic[userRoleDomain.Role];
                    byte roleItemAccess = (byte)GetRoleItemAccess(role);
                    if (roleItemAccess >= 0)
                    {
                        var domainItems = UserBL.CurrUserDomainsDic[userRoleDomain.Domain].DomainItems;
                        foreach (var domainItem in domainItems)
                        {
                            if (domainItem.EntityType == sytarexEntityType)
                            {
                                if (!this.editableEntities.ContainsKey(domainItem.EntityId))
                                {
                                    this.editableEntities.Add(domainItem.EntityId, roleItemAccess);
                                }
                                else
                                {
                                    // When another role already granted this id, the larger level
                                    // wins. Example: levels 1 and 3 for the same id keep 3.
                                    this.editableEntities[domainItem.EntityId] = Math.Max(roleItemAccess, this.editableEntities[domainItem.EntityId]);
                                }
                            }
                            if (this.IsInFieldUnit && domainItem.EntityType == (byte)IccEntityType.FieldUnit)
                            {
                                if (!this.editableFieldUnits.ContainsKey(domainItem.EntityId))
                                {
                                    this.editableFieldUnits.Add(domainItem.EntityId, roleItemAccess);
                                }
                                else
                                {
                                    this.editableFieldUnits[domainItem.EntityId] = Math.Max(roleItemAccess, this.editableFieldUnits[domainItem.EntityId]);
                                }
                            }
                            // Items of every type except None are recorded as potential owners,
                            // including those of this list's own type and field units.
                            if (domainItem.EntityType != (byte)IccEntityType.None)
                            {
                                if (!this.editableOwners.ContainsKey((IccEntityType)domainItem.EntityType))
                                {
                                    this.editableOwners.Add((IccEntityType)domainItem.EntityType, new Dictionary<int, byte>());
                                }
                                if (!this.editableOwners[(IccEntityType)domainItem.EntityType].ContainsKey(domainItem.EntityId))
                                {
                                    this.editableOwners[(IccEntityType)domainItem.EntityType].Add(domainItem.EntityId, roleItemAccess);
                                }
                                else
                                {
                                    this.editableOwners[(IccEntityType)domainItem.EntityType][domainItem.EntityId]
                                        = Math.Max(roleItemAccess, this.editableOwners[(IccEntityType)domainItem.EntityType][domainItem.EntityId]);
                                }
                            }
                        }

                    }
                }
            }

            // Rights are applied only after all roles are merged, so each item sees its highest
            // level.
            foreach (var itemViewModel in this.ItemViewModels)
            {
                this.SetItemAuthority(itemViewModel);
            }
        }

        /// <summary>
        /// The effective level is the highest of the entity's own level, its field unit level and
        /// its owner level. Edit needs EditAll level; operate needs Operate level. Example: entity
        /// level 0 and owner level at Operate grants operate only.
        /// </summary>
        protected virtual void SetItemAuthority(TItemViewModel item)
        {
            bool canEdit = false;
            bool canOperate = false;

            if (UserBL.CurrUser != null && UserBL.CurrUser.Supervisor)
            {
                canEdit = true;
                canOperate = true;
            }
            else
            {
                byte level = 0;
                if (this.editableEntities.ContainsKey(item.Entity.GetId()))
                {
                    level = this.editableEntities[item.Entity.GetId()];
                }
                byte fieldUnitLevel = 0;
                if (this.IsInFieldUnit && this.editableFieldUnits.ContainsKey(GetFieldUnitId(item.Entity)))
                {
                    fieldUnitLevel = this.editableFieldUnits[GetFieldUnitId(item.Entity)];
                }
                byte ownerLevel = 0;
                // An owner level counts only when the derived class reports an owner type other
                // than None and a positive owner id.
                var ownerSytarexEntityType = GetOwnerType(item.Entity);
                var ownerEntityId = GetOwnerId(item.Entity);
                if (ownerSytarexEntityType != IccEntityType.None && ownerEntityId > 0 && this.editableOwners.ContainsKey(ownerSytarexEntityType) && this.editableOwners[ownerSytarexEntityType].ContainsKey(ownerEntityId))
                {
                    ownerLevel = this.editableOwners[ownerSytarexEntityType][ownerEntityId];
                }
                byte maxLevel = Math.Max(Math.Max(level, fieldUnitLevel), ownerLevel);
                if (maxLevel >= (byte)Role.AccessType.EditAll)
                {
                    canEdit = true;
                }
                if (maxLevel >= (byte)Role.AccessType.EditAll)
                {
                    canEdit = true;
                }
                if (maxLevel >= (byte)Role.AccessType.Operate)
                {
                    canOperate = true;
                }
            }

            item.CanEdit = canEdit;
            item.CanOperate = canOperate;
            // The item gets its new flags before being asked to apply them.
            item.SetItemAuthority();
        }

        protected virtual int GetFieldUnitId(TEntity item)
        {
            // The base returns 0, so no field unit level applies and SetUploadDownloadState
            // matches no item.
            return 0;
        }

        protected virtual IccEntityType GetOwnerType(TEntity item)
        {
            return IccEntityType.None;
        }

        protected virtual int GetOwnerId(TEntity item)
        {
            return 0;
        }

        /// <summary>
        /// True when nothing is selected, otherwise the selected item's edit flag.
        /// </summary>
        public bool Authrized => this.CurrentItem == null || this.CurrentItem.CanEdit;

        protected virtual Role.AccessType GetRoleItemAccess(Role role)
        {
            // The base gives every role the same level; overrides map a role to the access it
            // grants for this list's entity type.
            return Role.AccessType.ViewOnly;
        }

        public bool CanAdd
        {
            get
            {
                // Order: explicit switch-off, then the upload/download lock, then the supervisor
                // bypass, then CanAddEntity. Example: a supervisor whose current field unit is
                // marked true in fieldUnitsMap still gets false.
                if (!this.canAdd)
                {
                    return false;
                }

                // To prevent the data modification by non-supervisor if field unit is being uploaded or downloaded from/to mobile device
                if (this._FieldUnitId > 0 && this.fieldUnitsMap != null && this.fieldUnitsMap.ContainsKey(this._FieldUnitId) && this.fieldUnitsMap[this.fieldUnitId] == true)
                {
                    return false;
                }

                if (UserBL.CurrUser != null && UserBL.CurrUser.Supervisor)
                {
                    return true;
                }
                return this.CanAddEntity();
            }
            set
            {
                // Only a real change raises CanAdd and makes the add command re-query.
                if (this.canAdd != value)
                {
                    this.canAdd = value;
                    this.RaisePropertyChanged("CanAdd");
                    var command = this.AddNewCommand as DelegateCommand;
                    if (command != null)
                    {
                        command.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        protected virtual bool CanAddEntity()
        {
            return true;
        }

        protected virtual bool CanDeleteEntity()
        {
            return true;
        }

        /// <summary>
        /// Checked by DeleteCurrent before deletion, separately from the CanDelete property.
        /// </summary>
        protected virtual bool CheckCanDeleteEntity()
        {
            return true;
        }

        public bool CanEdit
        {
            get
            {
                return this.canEdit;
            }
            set
            {
                // The list-wide value is pushed to every existing item, overriding per-item rights
                // until HandleAuthorization runs again.
                if (this.canEdit != value)
                {
                    this.canEdit = value;
                    if (this.itemViewModels != null)
                    {
                        foreach (var itemViewModel in this.itemViewModels)
                        {
                            itemViewModel.CanEdit = value;
                        }
                    }
                    this.RaisePropertyChanged("CanEdit");
                }
            }
        }

        public bool CanOperate
        {
            get
            {
                return this.canOperate;
            }
            set
            {
                // Same push to every item as CanEdit, for the operate flag.
                if (this.canOperate != value)
                {
                    this.canOperate = value;
                    if (this.itemViewModels != null)
                    {
                        foreach (var itemViewModel in this.itemViewModels)
                        {
                            itemViewModel.CanOperate = value;
                        }
                    }
                    this.RaisePropertyChanged("CanOperate");
                }
            }
        }

        virtual public bool CanDelete
        {
            get
            {
                // The same lock order as CanAdd, but a current entity is also required; without
                // one the result is false even for supervisors.
                if (!this.canDelete)
                {
                    return false;
                }

                // To prevent the data deletion by non-supervisor if field unit is being uploaded or downloaded from/to mobile device
                if (this._FieldUnitId > 0 && this.fieldUnitsMap != null && this.fieldUnitsMap.ContainsKey(this._FieldUnitId) && this.fieldUnitsMap[this.fieldUnitId] == true)
                {
                    return false;
                }

                if (this.currentEntity != null)
                {
                    if (UserBL.CurrUser != null && UserBL.CurrUser.Supervisor)
                    {
                        return true;
                    }
                    return this.CanDeleteEntity();
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (this.canDelete != value)
                {
                    this.canDelete = value;
                    this.RaisePropertyChanged("CanDelete");
                    var command = this.DeleteCommand as DelegateCommand;
                    if (command != null)
                    {
                        command.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        private void HandleNewItemAuthority(TItemViewModel vmItem)
        {
            // Requires a current user. Supervisors get both flags directly, without
            // item.SetItemAuthority being called, unlike the SetItemAuthority path.
            if (UserBL.CurrUser.Supervisor)
            {
                vmItem.CanEdit = true;
                vmItem.CanOperate = true;
            }
            else
            {
                this.SetItemAuthority(vmItem);
            }
        }

        #region IEditableObject methods
        public int CompareValues(object x, object y)
        {
            // Public entry for comparing sort keys; goes through the overridable Compare.
            return this.Compare(x, y);
        }

        /// <summary>
        /// Compares by the runtime type of x, and both values must be of the same type or the cast
        /// throws. Unknown types compare as equal. A boxed nullable arrives as its value or as
        /// null, and null sorts before any value.
        /// </summary>
        protected virtual int Compare(object x, object y)
        {
            if (x == null || y == null)
            {
                // Example: null vs 5 gives 0 - 1 = -1, 5 vs null gives 1, both null give 0.
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);
            }

            if (x is DateTime)
            {
                return DateTime.Compare((DateTime)x, (DateTime)y);
            }

            if (x is DateTime?)
            {
                DateTime vx = (DateTime)x;
                DateTime vy = (DateTime)y;
                return DateTime.Compare(vx, vy);
            }

            if (x is string)
            {
                return AlphanumComparatorFast.CompareStrings(x as string, y as string);
            }

            if (x is int)
            {
                int xx = (int)x;
                int yy = (int)y;
                return xx.CompareTo(yy);
            }
            if (x is byte)
            {
                int xx = (byte)x;
                int yy = (byte)y;
                return xx.CompareTo(yy);
            }

            if (x is double)
            {
                double xx = (double)x;
                double yy = (double)y;
                return xx.CompareTo(yy);
            }

            if (x is float)
            {
                float xx = (float)x;
                float yy = (float)y;
                return xx.CompareTo(yy);
            }

            if (x is ushort)
            {
                ushort xx = (ushort)x;
                ushort yy = (ushort)y;
                return xx.CompareTo(yy);
            }

            if (x is short)
            {
                short xx = (short)x;
                short yy = (short)y;
                return xx.CompareTo(yy);
            }

            if (x is uint)
            {
                uint xx = (uint)x;
                uint yy = (uint)y;
                return xx.CompareTo(yy);
            }

            if (x is bool)
            {
                var xx = (bool)x;
                var yy = (bool)y;
                return xx.CompareTo(yy);
            }

            return 0;
        }

        public object GetPropertyValueForSort(object vm, string property)
        {
            // Reads a dotted property path from the item view model as a sort key; values that are
            // not TItemViewModel arrive as null.
            return this.GetPropertyValue(vm as TItemViewModel, property);
        }

        protected virtual object GetPropertyValue(TItemViewModel vm, string property)
        {
            object valueObj;
            GetPropertyInfo(vm, property, out valueObj);
            return valueObj;
        }

        #region Cached property lookup
        /// <summary>
        /// Walks a dotted path such as A.B: each segment is looked up on the current owner type and
        /// cached per type, the value is read from the previous value, and the next owner type is
        /// that property's declared type. Returns the last segment's PropertyInfo and the final
        /// value through o.
        /// </summary>
        private PropertyInfo GetPropertyInfo(object vm, string path, out object o)
        {
            o = vm;

            Type ownerType = vm.GetType();
            PropertyInfo propertyInfo = null;
            foreach (var p in path.Split('.'))
            {
                Dictionary<string, PropertyInfo> propertiesInfoMap = null;
                if (this.viewModelPropertiesInfoMap.ContainsKey(ownerType))
                {
                    propertiesInfoMap = this.viewModelPropertiesInfoMap[ownerType];
                }
                else
                {
                    propertiesInfoMap = new Dictionary<string, PropertyInfo>();
                    this.viewModelPropertiesInfoMap.Add(ownerType, propertiesInfoMap);
                }

                PropertyInfo pi = null;
                if (propertiesInfoMap.ContainsKey(p))
                {
                    pi = propertiesInfoMap[p];
                }
                else
                {
                    pi = ownerType.GetProperty(p);
                    // A missing property is cached as null, so a wrong name costs one reflection
                    // lookup per type.
                    propertiesInfoMap.Add(p, pi);
                }
                propertyInfo = propertiesInfoMap[p];
                if (propertyInfo != null)
                {
                    o = propertyInfo.GetValue(o, null);
                }
                // The declared property type, not the runtime type of the value, decides where the
                // next segment is looked up.
                ownerType = propertyInfo.PropertyType;
            }

            return propertyInfo;
        }
        #endregion

        public void BeginEdit()
        {
            if (this.collectionView == null)
            {
                return;
            }

            var currentView = this.collectionView.View;
        }

        public void CancelEdit()
        {
            if (this.collectionView == null)
            {
                return;
            }
            if (this.collectionView.View == null)
            {
                return;
            }

            // Exceptions from committing are swallowed here, while EndEdit and BeforeSave let them
            // propagate.
            var listView = this.collectionView.View as ListCollectionView;
            if (listView != null)
            {
                if (listView.IsEditingItem)
                {
                    try
                    {
                        listView.CommitEdit();
                    }
                    catch
                    {
                    }
                }
                if (listView.IsAddingNew)
                {
                    try
                    {
                        listView.CommitNew();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void EndEdit()
        {
            if (this.collectionView == null)
            {
                return;
            }
            if (this.collectionView.View == null)
            {
                return;
            }

            var listView = this.collectionView.View as ListCollectionView;

            if (listView != null)
            {
                if (listView.IsEditingItem)
                {
                    listView.CommitEdit();
                }
                if (listView.IsAddingNew)
                {
                    listView.CommitNew();
                }
            }
        }

        /// <summary>
        /// Defers the refresh with a 10 ms timer per call; the timer and property name are stored
        /// in mapTimerProperty, and t_Elapsed later takes them out and hands the refresh to
        /// BaseController.Invoke. Each call gets its own timer, so repeated calls refresh
        /// repeatedly.
        /// </summary>
        public void NotifyPropertyChangedInAllEntities(string property)
        {
            if (string.IsNullOrWhiteSpace(property))
            {
                return;
            }
            if (this.itemViewModels == null)
            {
                return;
            }

            System.Timers.Timer t = new System.Timers.Timer();

            lock (this.mapTimerProperty)
            {
                this.mapTimerProperty.Add(t, property);

                t.Interval = 10;
                t.Elapsed += new System.Timers.ElapsedEventHandler(t_Elapsed);
                t.Enabled = true;
                t.Start();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Under the lock it takes the property name and stops and
        /// disposes the timer so it fires once; a timer not found in the map leaves the name empty
        /// and still triggers a refresh.
        /// </summary>
        private void t_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            System.Timers.Timer timer = sender as System.Timers.Timer;

            string property = string.Empty;
            lock (this.mapTimerProperty)
            {
                if (this.mapTimerProperty.ContainsKey(timer))
                {
                    this.mapTimerProperty.TryGetValue(timer, out property);
                    this.mapTimerProperty.Remove(timer);
                }

                try
                {
                    // Removing with a new delegate works because delegate equality compares target
                    // and method.
                    timer.Elapsed -= new System.Timers.ElapsedEventHandler(t_Elapsed);
                    timer.Stop();
                    timer.Close();
                    timer.Dispose();
                    timer = null;
                }
                catch
                {
                }
            }

            this.InvokeRefreshList(property);
        }

        private void InvokeRefreshList(string property)
        {
            // The refresh is handed to BaseController.Invoke. An exception from any item's
            // RefreshList is swallowed and ends the loop for the items after it.
            BaseController.Invoke(new Action(() =>
            {
                if (this.itemViewModels == null)
                {
                    return;
                }
                try
                {
                    foreach (TItemViewModel viewModel in this.itemViewModels)
                    {
                        viewModel.RefreshList(property);
                    }
                }
                catch (Exception)
                {
                }

            }));
        }
        #endregion

        #region replace, insert, move
        /// <summary>
        /// Swaps two entities' positions without reordering view models. Example: [A, B, C]
        /// swapping A and C: index1 0, index2 2; MoveEntity gives [C, B, C], then SetEntity gives
        /// [C, B, A]. Session updates are suspended meanwhile.
        /// </summary>
        public void ReplaceEntities(TEntity e1, TEntity e2)
        {
            // The previous guard value is saved and restored so a call nested inside another
            // guarded operation does not clear the outer guard.
            bool wasInEntityCollectionChanged = this.inEntityCollectionChanged;
            this.inEntityCollectionChanged = true;

            if (controller.Session != null)
            {
                controller.Session.SuspendUpdates();
            }

            var itemViewModel1 = GetItemViewModel(e2);
            var itemViewModel2 = GetItemViewModel(e1);

            var index1 = this.entities.IndexOf(e1);
            var index2 = this.entities.IndexOf(e2);

            MoveEntity(index2, index1);

            //заменяем Entity в viewModel'ях на нужные
            SetEntity(index2, e1);

            if (controller.Session != null)
            {
               controller.Session.ResumeUpdates();
            }

            if (!wasInEntityCollectionChanged)
            {
                this.inEntityCollectionChanged = false;
            }
        }

        /// <summary>
        /// Copies the entity at index1 into position index2 in both entities and the view model
        /// there; index1 keeps its entity, so it appears twice until SetEntity overwrites one.
        /// Example: [A, B] with (0, 1) gives [A, A].
        /// </summary>
        public void MoveEntity(int index1, int index2)
        {
            bool wasInEntityCollectionChanged = this.inEntityCollectionChanged;
            this.inEntityCollectionChanged = true;

            TEntity entity1 = this.Entities[index1];
            TItemViewModel itemViewModel2 = this.itemViewModels[index2];

            this.entities[index2] = entity1;
            itemViewModel2.Entity = entity1;

            if (!wasInEntityCollectionChanged)
            {
                this.inEntityCollectionChanged = false;
            }

            itemViewModel2.RaiseAvailableListChanged();
        }

        /// <summary>
        /// Overwrites position index in entities and the view model there with e, under the guard
        /// so the Replace event is not mirrored.
        /// </summary>
        public void SetEntity(int index, TEntity e)
        {
            bool wasInEntityCollectionChanged = this.inEntityCollectionChanged;
            this.inEntityCollectionChanged = true;

            //заменяем entity
            TItemViewModel itemViewModel2 = this.itemViewModels[index];

            this.entities[index] = e;
            itemViewModel2.Entity = e;

            if (!wasInEntityCollectionChanged)
            {
                this.inEntityCollectionChanged = false;
            }

            itemViewModel2.RaiseAvailableListChanged();
        }

        /// <summary>
        /// Finds the row holding the same id and puts the new instance at that index, both in
        /// entities and in its view model. An entity whose id resolves to 0 is ignored; for added
        /// entities the id comes from the owner handler, which must exist.
        /// </summary>
        public void ReplaceEntity(TEntity e)
        {
            int id = this.GetEntityId(e);
            if (id == 0)
            {
                return;
            }

            var oldEntity = this.GetEntity(id);
            if (oldEntity == null)
            {
                return;
            }

            var vm = this.GetItemViewModel(oldEntity);

            if (vm == null)
            {
                return;
            }

            int index = idToIndex[id];

            if (index < 0)
            {
                return;
            }

            bool wasInEntityCollectionChanged = this.inEntityCollectionChanged;
            this.inEntityCollectionChanged = true;

            // The guard keeps the Replace event from running HandleReplaceEntity, so the view
            // model keeps its place and is updated directly below.
            this.entities[index] = e;
            vm.Entity = e;

            if (!wasInEntityCollectionChanged)
            {
                this.inEntityCollectionChanged = false;
            }
        }
        #endregion

        /// <summary>
        /// Nulls references and clears collections. Clearing entities raises a Reset while its
        /// handler is still attached, which entities_CollectionChanged ignores outside a bulk-load
        /// bracket.
        /// </summary>
        public virtual void Dispose()
        {
            this.controller = null;
            this.collectionView = null;
            this.currentEntity = null;
            this.currentItem = null;
            this.detailView = null;
            if (this.entities != null)
            {
                this.entities.Clear();
                this.entities = null;
            }
            if (this.entityToIndex != null)
            {
                this.entityToIndex.Clear();
                this.entityToIndex = null;
            }

            var listView = this.View as IListViewBase;
            if (listView != null)
            {
                listView.SaveCustomization -= listView_SaveCustomization;
                listView.RevertCustomization -= listView_RevertCustomization;
            }
            this.filterView = null;
            this.gridView = null;
            if (this.idToIndex != null)
            {
                this.idToIndex.Clear();
                this.idToIndex = null;
            }
            if (this.itemViewModels != null)
            {
                foreach (TItemViewModel itemViewModel in this.itemViewModels)
                {
                    var disposable = itemViewModel as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                this.itemViewModels.Clear();
                this.itemViewModels = null;
            }

            if (this.mapTimerProperty != null)
            {
                // Pending timers are closed and disposed under the same lock t_Elapsed uses, then
                // the map is cleared.
                lock (this.mapTimerProperty)
                {
                    foreach (System.Timers.Timer timer in this.mapTimerProperty.Keys)
                    {
                        if (timer == null)
                        {
                            continue;
                        }
                        timer.Close();
                        timer.Dispose();
                    }

                    this.mapTimerProperty.Clear();
                    this.mapTimerProperty = null;
                }
            }

            this.ownerItemsHandler = null;
            this.toolBarView = null;
            this.viewModelPropertiesInfoMap = null;
            this.View = null;
        }

        public List<IntBoolData> _FieldUnits
        {
            get
            {
                return this.fieldUnits;
            }
            // A new list rebuilds fieldUnitsMap; when an id repeats the first entry wins, and null
            // leaves an empty map. Assigning the same list changes nothing.
            set
            {
                if (this.fieldUnits != value)
                {
                    this.fieldUnits = value;
                    this.fieldUnitsMap = new Dictionary<int, bool>();
                    if (this._FieldUnits != null)
                    {
                        foreach (var item in this.fieldUnits)
                        {
                            if (!this.fieldUnitsMap.ContainsKey(item.Id))
                            {
                                this.fieldUnitsMap.Add(item.Id, item.Value);
                            }
                        }
                    }
                }
            }                   
        }

        /// <summary>
        /// Applies each entry's flag through SetUploadDownloadState; null does nothing.
        /// </summary>
        public void UpdateUploadDownloadState(List<IntBoolData> fieldUnitsInUploadOrDownloadChanges)
        {
            if (fieldUnitsInUploadOrDownloadChanges == null)
            {
                return;
            }

            foreach (var item in fieldUnitsInUploadOrDownloadChanges)
            {
                this.SetUploadDownloadState(item.Id, item.Value);                                        
            }
        }

        /// <summary>
        /// Only ids already known from _FieldUnits change; unknown or non-positive ids are ignored.
        /// The flag goes to every item whose GetFieldUnitId matches, then the add and delete
        /// commands re-query because CanAdd and CanDelete read fieldUnitsMap.
        /// </summary>
        public void SetUploadDownloadState(int fuId, bool inUploadOrDownload)
        {
            if (fuId <= 0)
            {
                return;
            }

            if (this.fieldUnitsMap == null || this.fieldUnitsMap.Count == 0)
            {
                return;
            }

            if (!this.fieldUnitsMap.ContainsKey(fuId))
            {
                return;
            }

            this.fieldUnitsMap[fuId] = inUploadOrDownload;
            if (this.ItemViewModels != null)
            {
                foreach (var tvm in this.ItemViewModels)
                {
                    if (tvm == null || tvm.Entity == null)
                    {
                        continue;
                    }

                    if (fuId == this.GetFieldUnitId(tvm.Entity))
                    {
                        tvm.InUploadOrDownload = inUploadOrDownload;
                    }
                }
            }

            var commandAdd = this.addNewCommand as DelegateCommand;
            if (commandAdd != null)
            {
                commandAdd.RaiseCanExecuteChanged();
            }
            var commandDel = this.deleteCommand as DelegateCommand;
            if (commandDel != null)
            {
                commandDel.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Replaces the whole map from the list, then applies each item's flag; items whose field
        /// unit is missing from the map keep their current flag.
        /// </summary>
        public void SetUploadDownloadState(List<IntBoolData> list)
        {
            this._FieldUnits = list;
            if (this.fieldUnitsMap == null || this.fieldUnitsMap.Count == 0)
            {
                return;
            }

            foreach (var tvm in this.ItemViewModels)
            {
                if (tvm == null || tvm.Entity == null)
                {
                    continue;
                }

                int fuId = this.GetFieldUnitId(tvm.Entity);
                if (fuId <= 0)
                {
                    continue;
                }

                bool isUploaded = false;
                if (this.fieldUnitsMap.TryGetValue(fuId, out isUploaded))
                {
                    tvm.InUploadOrDownload = isUploaded;
                }

            }
        }

        #region Дополнительные свойства для того, чтобы только с фрагментами данных одной FU работал котроллер
        /// <summary>
        /// Field unit that the add and delete lock checks against; 0 turns the lock off.
        /// </summary>
        public int _FieldUnitId
        {
            get
            {
                return this.fieldUnitId;
            }
            set
            {
                this.fieldUnitId = value;
            }
        }

        public string ListTitle
        {
            get { return this.listTitle; }
            set { this.listTitle = value; }
        }

        public string ListSelectionTitle
        {
            get { return this.listSelectionTitle; }
            set { this.listSelectionTitle = value; }
        }

        protected BaseController Controller
        {
            get
            {
                return this.controller; 
            }
        }

        public bool IsCurrNewEntity
        {
            get
            {
                // True when a current entity exists and its id is positive.
                return this.currentEntity != null && this.currentEntity.GetId() > 0;
            }
        }
        #endregion
    }
}
