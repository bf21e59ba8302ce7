/*
 * Builds a list screen for one entity type and manages its data: the list view model, list view,
 * detail view, toolbar, grid and filter views, grid customizations, saving, and change
 * notifications pushed from the server. The entry points RunForm, RunSubView, RunHidden,
 * PrepareViewModel and CreateGridListView each build the views once (InitViewModel or
 * InitHiddenViewModel) and then call the Init hook. All except PrepareViewModel and
 * CreateGridListView then load filter data, reset the used-item map and call the overridable
 * LoadData. OnSaveEntities collects modified entities from Session and sends them through SaveData
 * or SaveDataAsync. UpdateDataFromServer applies DispatchData batches, but skips them while a save
 * is running. Session work is generally done under lock(this), between SuspendUpdates and
 * ResumeUpdates.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Domain.DataClass;
using SYTAREX.Resources;
using SYTAREX.Service;
using SYTAREX.Service.Interfaces;
using SYTAREX.UI.Application.Services;
using SYTAREX.UI.Application.Views;
using SYTAREX.UI.Controls;
using TrackableEntities;
using TrackableEntities.Client;
using IValidatedModel = SYTAREX.Domain.IValidatedModel;


namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// The constraints let TListViewModel hold TEntity items wrapped in TItemViewModel, and require
    /// TEntity to track its own changes, validate, and raise property changes, so that it can be
    /// registered with Session and sent through the save path.
    /// </summary>
    public abstract class BaseController<TListViewModel, TItemViewModel, TEntity> : BaseController
        where TListViewModel : BaseListViewModel<TItemViewModel, TEntity>
        where TItemViewModel : BaseItemViewModel<TEntity>
        where TEntity : class, ITrackable, IValidatedModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the list position saved by BeforeRevert for AfterRevert to restore; -1 means no
        /// position is remembered.
        /// </summary>
        private int lastSelectedIndexForRevert = -1;

        /// <summary>
        /// MEF calls this constructor. The container passed to the base is used later, through
        /// Container, to get the IViewService and IShowModalWindowService exports.
        /// </summary>
        [ImportingConstructor]
        public BaseController(CompositionContainer container) : base(container) { }

        /// <summary>
        /// Null until InitViewModel or InitHiddenViewModel runs, and set back to null by Dispose.
        /// Both init methods return early while it is set, so the views are built only once per
        /// lifetime.
        /// </summary>
        private TListViewModel listViewModel;
        private IListViewBase listView;
        private object toolbarView;
        private object filterView;
        private object gridView;

        /// <summary>
        /// Maps an owner id to the records that use it. ResetUsedItems replaces it, AddUsedItems
        /// fills it, and OnDeleteEntity checks it to refuse deleting an entity that is still
        /// referenced.
        /// </summary>
        protected Dictionary<int, List<DataInUse>> usedByDic;
        /// <summary>
        /// When non-null, OnSaveEntities passes these property names, with the server timestamp, to
        /// UpdateSubscribeNotifications after a successful save.
        /// </summary>
        private List<string> realtimeDatabaseProperties;
        /// <summary>
        /// Lets InitializeUsedItems run only on the first delete after ResetUsedItems, not on every
        /// delete.
        /// </summary>
        private bool usedItemsInitialized = false;
        /// <summary>
        /// The last customization list fetched for ViewName. GetCurrentUserCustomization chooses
        /// from it, and RunForm gives it to the list view.
        /// </summary>
        private List<UserCustomization> userCustomizations;

        /// <summary>
        /// Appended to the navigation stack in RunForm, and used as the window title by
        /// RegisterViewModel.
        /// </summary>
        public abstract string FormName { get; }

        /// <summary>
        /// Builds a new detail view through IViewService on every call, using the item presentation
        /// cached for TItemViewModel.
        /// </summary>
        public override IItemViewBase GetItemView()
        {
            //
            // Item View has to be created for each controller and registered
            //
            var detailView = CreateItemView(GetItemViewModelPresentation(), typeof(TItemViewModel), typeof(TListViewModel));
            // The view is handed back with no DataContext. InitViewModel then attaches it to the
            // list view model as DetailView.
            detailView.DataContext = null;

            return detailView;
        }

        /// <summary>
        /// Returns null when no toolbar presentation is defined. The overload it calls reads
        /// this.listViewModel.SingleRecord, so the view model must already exist, and InitViewModel
        /// creates it first.
        /// </summary>
        public virtual object CreateListViewToolBar()
        {
            var vmp = GetListViewModelToolBarPresentation();
            if (vmp == null)
                return null;

            toolbarView = CreateListViewToolBar(vmp, typeof(TItemViewModel), typeof(TListViewModel));
            return toolbarView;
        }

        /// <summary>
        /// Same pattern as the toolbar, but the grid overload also applies SpecialGridRowHeader
        /// when one is set.
        /// </summary>
        protected virtual object CreateListViewGrid()
        {
            var vmp = GetListViewModelGridPresentation();
            if (vmp == null)
                return null;

            gridView = CreateListViewGrid(vmp, typeof(TItemViewModel), typeof(TListViewModel));
            return gridView;
        }

        /// <summary>
        /// Unlike the toolbar and grid versions, this does not store the result in filterView; the
        /// init methods assign it.
        /// </summary>
        protected virtual object CreateListViewFilter()
        {
            var vmp = GetListViewModelFilterPresentation();
            if (vmp == null)
                return null;

            return CreateListViewFilter(vmp, typeof(TItemViewModel), typeof(TListViewModel));
        }

        /// <summary>
        /// The early return makes repeated calls from RunForm, RunSubView and CreateGridListView
        /// harmless.
        /// </summary>
        protected virtual void InitViewModel()
        {
            if (listViewModel != null)
                return;

            var itemView = GetItemView();
            listView = CreateListView();
            // TListViewModel must have a constructor taking the list view and this controller,
            // because Activator looks up the constructor from these two arguments.
            listViewModel = Activator.CreateInstance(typeof(TListViewModel), new object[] { listView, this }) as TListViewModel;

            // These must come after the view model is created, because the creation overloads use
            // listView and listViewModel.SingleRecord.
            toolbarView = CreateListViewToolBar();
            gridView = CreateListViewGrid();
            filterView = CreateListViewFilter();

            listViewModel.DetailView = itemView;
            listViewModel.ToolBarView = toolbarView;

            // A single-record screen gets no filter and an empty UserControl in place of the grid,
            // so the grid built above is not shown.
            if (listViewModel.SingleRecord)
            {
                listViewModel.FilterView = null;
                listViewModel.GridView = new UserControl();
            }
            else
            {
                listViewModel.FilterView = filterView;
                listViewModel.GridView = gridView;
            }

            // These flags may have been set by HideFilterView or HideToolBarView before the view
            // model existed; they are applied here.
            if (hideFilterView)
                listViewModel.FilterViewVisible = false;

            if (hideToolBarView)
                listViewModel.ToolBarViewVisible = false;

            // Links the shared commands and the Closing and customization events to this
            // controller; Dispose removes those handlers again.
            RegisterViewModel<TItemViewModel, TEntity>(listViewModel);
        }

        /// <summary>
        /// Hook for subclasses. Every entry point calls it after the views exist and before any
        /// data or customization is loaded.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// Passes the caller's navigation stack to RunForm(List), which copies it, so the caller's
        /// list is never changed. A null controller starts an empty stack.
        /// </summary>
        public async Task RunForm(BaseController controller)
        {
            var callFormStack = new List<string>();
            if (controller != null)
                callFormStack = controller.formsStack;

            await RunForm(callFormStack);
        }

        /// <summary>
        /// Builds plain BaseItemView and BaseListView instances instead of views from IViewService,
        /// marks the model as an embedded subview, and turns off save and revert. With noData true
        /// it only prepares the view model; otherwise it also loads customizations, sort fields and
        /// data.
        /// </summary>
        public async Task RunHidden(bool noData = false)
        {
            RunAsHidden = true;
            InitHiddenViewModel();
            Init();

            listView.InMultipleList = true;
            listViewModel.IsSubView = true;

            CanSave = false;
            CanRevert = false;

            // Session is suspended for the whole hidden load, or created when it is missing. The
            // lock is the same monitor that UpdateDataFromServer and OnSaveEntities hold while
            // they touch Session.
            lock (this)
            {
                if (Session != null)
                    Session.SuspendUpdates();
                else
                    CreateNewSession();
            }

            if (!noData)
            {
                LoadFilterData();
                ResetUsedItems();

                var sortFields = new List<int>();

                using (var ct = GetCancellationSource())
                {
                    await GetUserCustomizations(ct.Token);
                    DisposeCancellationToken(ct);
                }

                // Unlike RunForm, the hidden path applies the chosen grid customization directly
                // to the list view before reading its sort descriptions.
                var uc = GetCurrentUserCustomization();
                if (uc != null)
                {
                    ApplyUserCustomizations(uc);

                    var grc = GetGridCustomization(uc);
                    if ((grc != null) && (grc.SortDescriptions != null))
                    {
                        // Each saved sort column becomes a signed index through GetSortField. For
                        // example, a column mapped to 3 and sorted descending gives -3.
                        foreach (var sd in grc.SortDescriptions)
                        {
                            sortFields.Add(GetSortField(sd));
                        }
                    }
                }

                // With no saved sort, the default is [1], meaning column index 1 ascending.
                if (sortFields.Count == 0)
                {
                    sortFields.Add(1);
                }

                SortFields = sortFields;

                using (var ct = new CancellationTokenSource())
                {
                    await LoadData(ct);
                    DisposeCancellationToken(ct);
                }
            }

            // Resumes the Session suspended above; the null check covers the case where no Session
            // exists.
            lock (this)
            {
                if (Session != null)
                    Session.ResumeUpdates();
            }
        }

        /// <summary>
        /// Does the same setup as RunHidden but loads nothing. Session is suspended (or created)
        /// and then resumed again straight away.
        /// </summary>
        public void PrepareViewModel()
        {
            RunAsHidden = true;
            InitHiddenViewModel();
            Init();

            listView.InMultipleList = true;
            listViewModel.IsSubView = true;

            CanSave = false;
            CanRevert = false;

            lock (this)
            {
                if (Session != null)
                    Session.SuspendUpdates();
                else
                    CreateNewSession();
            }

            lock (this)
                Session.ResumeUpdates();
        }

        /// <summary>
        /// Hidden counterpart of InitViewModel. The item view is a bare BaseItemView built inside
        /// RunAction together with the list view, model and sub-views; no item presentation is
        /// read.
        /// </summary>
        protected void InitHiddenViewModel()
        {
            if (listViewModel != null)
                return;

            BaseItemView itemView = null;

            RunAction(() =>
            {
                itemView = new BaseItemView();
                listView = new BaseListView();
                listViewModel = Activator.CreateInstance(typeof(TListViewModel), new object[] { listView, this }) as TListViewModel;

                toolbarView = CreateListViewToolBar();
                gridView = CreateListViewGrid();
                filterView = CreateListViewFilter();
            });

            listViewModel.DetailView = itemView;
            listViewModel.ToolBarView = toolbarView;

            if (listViewModel.SingleRecord)
            {
                listViewModel.FilterView = null;
                listViewModel.GridView = new UserControl();
            }
            else
            {
                listViewModel.FilterView = filterView;
                listViewModel.GridView = gridView;
            }

            if (hideFilterView)
                listViewModel.FilterViewVisible = false;

            if (hideToolBarView)
                listViewModel.ToolBarViewVisible = false;

            RegisterViewModel<TItemViewModel, TEntity>(listViewModel);
        }

        /// <summary>
        /// Null before initialization and after Dispose.
        /// </summary>
        protected TListViewModel ListViewModel
        {
            get { return listViewModel; }
        }

        protected List<string> RealtimeDatabaseProperties
        {
            get { return realtimeDatabaseProperties; }
            set { realtimeDatabaseProperties = value; }
        }

        /// <summary>
        /// Caches presentations per TListViewModel type in the shared viewModelToolBarPresentation
        /// dictionary. The create hook runs only on the first request for a type; a null result is
        /// cached too, so later calls get null without calling the hook again.
        /// </summary>
        private ViewModelPresentation GetListViewModelToolBarPresentation()
        {
            Type ivmType = typeof(TListViewModel);
            ViewModelPresentation vmp = null;

            if (viewModelToolBarPresentation == null)
                viewModelToolBarPresentation = new Dictionary<Type, ViewModelPresentation>(100);

            if (!viewModelToolBarPresentation.ContainsKey(ivmType))
            {
                vmp = CreateListViewModelToolBarPresentation();
                viewModelToolBarPresentation.Add(ivmType, vmp);
            }
            else
                vmp = viewModelToolBarPresentation[ivmType];

            // The first non-null presentation to be read sets ViewName from its Prefix. ViewName
            // is the key for user customization lookups.
            if ((vmp != null) && (ViewName == null))
                ViewName = vmp.Prefix;

            return vmp;
        }


        /// <summary>
        /// Same caching rule as the toolbar presentation, stored in viewModelGridPresentation.
        /// </summary>
        private ViewModelPresentation GetListViewModelGridPresentation()
        {
            Type ivmType = typeof(TListViewModel);
            ViewModelPresentation vmp = null;

            if (viewModelGridPresentation == null)
                viewModelGridPresentation = new Dictionary<Type, ViewModelPresentation>(100);

            if (!viewModelGridPresentation.ContainsKey(ivmType))
            {
                vmp = CreateListViewModelGridPresentation();
                viewModelGridPresentation.Add(ivmType, vmp);
            }
            else
                vmp = viewModelGridPresentation[ivmType];

            if ((vmp != null) && (ViewName == null))
                ViewName = vmp.Prefix;

            return vmp;
        }

        /// <summary>
        /// Same caching rule, stored in viewModelFilterPresentation.
        /// </summary>
        private ViewModelPresentation GetListViewModelFilterPresentation()
        {
            Type ivmType = typeof(TListViewModel);
            ViewModelPresentation vmp = null;

            if (viewModelFilterPresentation == null)
                viewModelFilterPresentation = new Dictionary<Type, ViewModelPresentation>(100);

            if (!viewModelFilterPresentation.ContainsKey(ivmType))
            {
                vmp = CreateListViewModelFilterPresentation();
                viewModelFilterPresentation.Add(ivmType, vmp);
            }
            else
                vmp = viewModelFilterPresentation[ivmType];

            if ((vmp != null) && (ViewName == null))
                ViewName = vmp.Prefix;

            return vmp;
        }

        /// <summary>
        /// Keyed by TItemViewModel, not TListViewModel, unlike the three list presentations.
        /// </summary>
        private ViewModelPresentation GetItemViewModelPresentation()
        {
            Type ivmType = typeof(TItemViewModel);
            ViewModelPresentation vmp = null;

            if (viewModelItemPresentation == null)
                viewModelItemPresentation = new Dictionary<Type, ViewModelPresentation>(100);

            if (!viewModelItemPresentation.ContainsKey(ivmType))
            {
                vmp = CreateItemViewModelPresentation();
                viewModelItemPresentation.Add(ivmType, vmp);
            }
            else
                vmp = viewModelItemPresentation[ivmType];

            if ((vmp != null) && (ViewName == null))
                ViewName = vmp.Prefix;


            return vmp;
        }

        /// <summary>
        /// Returning null (the default) means the screen gets no toolbar; the grid and filter hooks
        /// below work the same way.
        /// </summary>
        protected virtual ViewModelPresentation CreateListViewModelToolBarPresentation()
        {
            return null;
        }

        protected virtual ViewModelPresentation CreateListViewModelGridPresentation()
        {
            return null;
        }

        protected virtual ViewModelPresentation CreateListViewModelFilterPresentation()
        {
            return null;
        }

        /// <summary>
        /// Required. GetItemView and InitViewModel always ask for the detail presentation.
        /// </summary>
        protected abstract ViewModelPresentation CreateItemViewModelPresentation();

        /// <summary>
        /// Adding and deleting stay disabled until the view model exists; after that the view
        /// model's own flags decide.
        /// </summary>
        protected override bool CanAddNewEntity()
        {
            if (listViewModel == null)
                return false;

            return listViewModel.CanAdd;
        }

        protected override bool CanDeleteEntity()
        {
            if (listViewModel == null)
                return false;

            return listViewModel.CanDelete;
        }

        /// <summary>
        /// Default does nothing. Overrides fill usedByDic through AddUsedItems before
        /// OnDeleteEntity checks it.
        /// </summary>
        protected virtual Task InitializeUsedItems()
        {
            return Task.FromResult(false);
        }


        /// <summary>
        /// A fresh map plus a cleared flag means the next delete runs InitializeUsedItems again.
        /// </summary>
        protected void ResetUsedItems()
        {
            usedByDic = new Dictionary<int, List<DataInUse>>();
            usedItemsInitialized = false;
        }

        /// <summary>
        /// Entries with Id 0 or OwnerId 0 are skipped. Each remaining entry is added under its
        /// OwnerId, and repeats are appended. For example, two lookups with OwnerId 7 give key 7 a
        /// list of two, and deleting entity 7 is refused. usedByDic must be non-null, which
        /// ResetUsedItems ensures.
        /// </summary>
        protected void AddUsedItems<T>(List<T> usedList, IccEntityType entityType) where T: ILookupData
        {
            foreach (var val in usedList)
            {
                if (val.Id == 0)
                    continue;

                if (val.OwnerId == 0)
                    continue;

                if (usedByDic.ContainsKey(val.OwnerId))
                {
                    usedByDic[val.OwnerId].Add(new DataInUse(0, entityType, val.Name, val.Description));
                }
                else
                {
                    usedByDic.Add(val.OwnerId, new List<DataInUse>() { new DataInUse(0, entityType, val.Name, val.Description) });
                }
            }
        }

        /// <summary>
        /// Non-generic convenience overload that forwards to the generic version.
        /// </summary>
        protected void AddUsedItems(List<LookupData> usedList, IccEntityType entityType)
        {
            AddUsedItems<LookupData>(usedList, entityType);
        }

        /// <summary>
        /// A linear search. The first entity whose GetId equals selectedId becomes CurrentEntity;
        /// with no match the selection is left as it is. Null entries cast to null and are skipped.
        /// </summary>
        public void FocusOnEntityId(int selectedId)
        {
            lock (this)
            {
                Session.SuspendUpdates();
                foreach (var obj in listViewModel.Entities)
                {
                    var validated = (IValidatedModel)obj;
                    if (validated == null)
                        continue;

                    if (validated.GetId() != selectedId)
                        continue;

                    listViewModel.CurrentEntity = (validated as TEntity);
                    break;
                }
                Session.ResumeUpdates();
            }
        }


        /// <summary>
        /// The handlers added in RegisterViewModel are removed before the view model is disposed.
        /// Setting the field to null makes a second Dispose skip this block.
        /// </summary>
        public override void Dispose()
        {
            var vm = listViewModel;
            if (vm != null)
            {
                vm.Closing -= View_Closing;
                vm.SaveCustomization -= viewModel_SaveCustomization;
                vm.RevertCustomization -= viewModel_RevertCustomization;
                vm.Dispose();
                listViewModel = null;
            }

            base.Dispose();
        }


        /// <summary>
        /// Builds the views and returns only the grid, so it can be embedded in another screen. No
        /// customizations or data are loaded here.
        /// </summary>
        public virtual object CreateGridListView()
        {
            InitViewModel();
            Init();

            listView.InMultipleList = true;
            listViewModel.IsSubView = true;

            CanSave = false;
            CanRevert = false;

            // Special grid row header, maybe custom support personell buttons or similar
            if (SpecialGridRowHeader != null)
            {
                // The row header style is applied only when the grid is a UserControl whose
                // Content is a DataGrid. SpecialGridRowHeader becomes null through the as-cast
                // when it is not a Style.
                var rc = listViewModel.GridView as UserControl;
                if (rc != null)
                {
                    var dgr = rc.Content as System.Windows.Controls.DataGrid;
                    if (dgr != null)
                        dgr.RowHeaderStyle = (SpecialGridRowHeader as System.Windows.Style);
                }
            }

            return listViewModel.GridView;
        }

        /// <summary>
        /// Embedded version of RunForm. Customizations are fetched without a cancellation token,
        /// SortFields is not set here, and no window is shown. Data loads behind a BusyWindow while
        /// Session updates are suspended.
        /// </summary>
        public override async Task RunSubView()
        {
            InitViewModel();
            Init();

            //
            // Modify Settings to ensure this is a subview
            //
            listView.InMultipleList = true;
            listViewModel.IsSubView = true;

            CanSave = false;
            CanRevert = false;

            await GetUserCustomizations();

            lock (this)
                Session.SuspendUpdates();

            LoadFilterData();
            ResetUsedItems();

            using (var ct = new CancellationTokenSource())
            {
                using (BusyWindow.Start(ct))
                {
                    await LoadData(ct);
                }
                DisposeCancellationToken(ct);
            }
            lock (this)
                Session.ResumeUpdates();

            // CanAddNewEntity and CanDeleteEntity read the now-built view model, so the commands
            // are asked to re-query.
            if (AddNewCommand != null)
                AddNewCommand.RaiseCanExecuteChanged();
            if (DeleteCommand != null)
                DeleteCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Full screen start. The steps run in this order: navigation stack, views, Init,
        /// customizations and sort fields, filter data, used items, list view setup, data load,
        /// command refresh, Session resume, and finally the window is shown.
        /// </summary>
        public virtual async Task RunForm(List<string> callFormStack)
        {
            if (callFormStack == null)
            {
                callFormStack = new List<string>();
            }

            // Copies the caller's stack before appending FormName. For example, a caller stack
            // ["Main","Sites"] gives this form ["Main","Sites",FormName], and the caller's list is
            // unchanged.
            var callStack = new string[callFormStack.Count];
            callFormStack.CopyTo(callStack);

            formsStack = new List<string>(callStack);
            formsStack.Add(FormName);

            // InitViewModel calls RegisterViewModel, which reads formsStack through
            // GetNavigationPath, so formsStack must be set first.
            InitViewModel();

            Init();

            CanSave = false;
            CanRevert = false;

            lock (this)
                Session.SuspendUpdates();

            CancellationTokenSource ct;
            BusyWindow bw;

            var sortFields = new List<int>();

            ct = GetCancellationSource();
            bw = BusyWindow.Start(ct);

            // The busy window is disposed even if fetching customizations throws or is cancelled.
            try
            {
                await GetUserCustomizations(ct.Token);
            }
            finally
            {
                bw?.Dispose();
            }

            DisposeCancellationToken(ct);

            // With the default useProfile, only a current-user customization whose profile is
            // marked default is used for sorting.
            var uc = GetCurrentUserCustomization();

            if (uc != null)
            {
                var grc = GetGridCustomization(uc);
                if ((grc != null) && (grc.SortDescriptions != null))
                {
                    foreach (var sd in grc.SortDescriptions)
                    {
                        sortFields.Add(GetSortField(sd));
                    }
                }
            }

            if (sortFields.Count == 0)
            {
                sortFields.Add(1);
            }

            SortFields = sortFields;

            LoadFilterData();
            ResetUsedItems();

            // The list view receives the detail view and the fetched customization list before the
            // data load starts.
            var lvb = GetListView();
            var lvm = ListViewModel;
            if ((lvb != null) && (lvm != null))
                lvb.DetailView = lvm.DetailView;

            lvb.AvailableGridCustomizations = userCustomizations;

            // A new cancellation source for the data load, separate from the one used for the
            // customization fetch.
            using (var ctSource = GetCancellationSource())
            {
                ct = ctSource;
                bw = BusyWindow.Start(ct);

                try
                {
                    await LoadData(ct);
                }
                finally
                {
                    bw?.Dispose();
                }

                DisposeCancellationToken(ct);
            }

            if (AddNewCommand != null)
                AddNewCommand.RaiseCanExecuteChanged();
            if (DeleteCommand != null)
                DeleteCommand.RaiseCanExecuteChanged();

            // Session updates are resumed before the window is shown.
            lock (this)
                Session.ResumeUpdates();

            // Each export is released back to the container once it has been used.
            var showModalWindowService = Container.GetExport<IShowModalWindowService>();
            showModalWindowService.Value.SmallWindow = false;
            var appService = Container.GetExport<IViewService>();

            var entityWindow = GetMainView();

            //
            // Special hack to assign Close command for .net Controls, as they are not IIView interface
            //
            var vf = entityWindow as FrameworkElement;
            // Handling Loaded lets the host window's Closed event be hooked; the handler is
            // removed again after Show returns.
            if (vf != null)
            {
                vf.Loaded += uc_Loaded;
            }

            appService.Value.PrepareToShow(listView);
            Container.ReleaseExport(appService);

            // The active window, if there is one, becomes the owner; otherwise MainWindow does.
            // With neither, the view is shown without an owner.
            Window window = System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);

            if (window == null)
                window = System.Windows.Application.Current.MainWindow;

            if (window != null)
                showModalWindowService.Value.Show(window, entityWindow);
            else
                showModalWindowService.Value.Show(entityWindow);

            Container.ReleaseExport(showModalWindowService);

            if (vf != null)
            {
                vf.Loaded -= uc_Loaded;
            }
        }

        /// <summary>
        /// Window.GetWindow finds the window that hosts the loaded element, so its Closed event can
        /// dispose this controller.
        /// </summary>
        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(sender as DependencyObject).Closed += w_Closed;
        }

        /// <summary>
        /// Removes itself from the window and disposes the controller, unless inClosing shows that
        /// a close is already being handled.
        /// </summary>
        private void w_Closed(object sender, EventArgs e)
        {
            var view = sender as Window;
            if (view != null)
                view.Closed -= w_Closed;

            //
            // Just close program here, as it is not controlled by ProcessNext
            //
            if (!inClosing)
                Dispose();
        }

        /// <summary>
        /// Parses the XML stored in the customization's Grid into a ViewGridCustomization; a null
        /// customization gives null.
        /// </summary>
        public ViewGridCustomization GetGridCustomization(UserCustomization uc)
        {
            if (uc == null)
                return null;

            return XmlHelper.FromXml<ViewGridCustomization>(uc.Grid);
        }


        /// <summary>
        /// When no view name is given, the controller's ViewName is used. The result replaces the
        /// userCustomizations field, so later GetCurrentUserCustomization calls read this list.
        /// </summary>
        public async Task<List<UserCustomization>> GetUserCustomizations(CancellationToken ct = default(CancellationToken), string viewName = null)
        {
            if (viewName == null)
                viewName = ViewName;

            var usService = new UserCustomizationSAL { CT = ct };
            userCustomizations = await usService.GetUserCustomizationsAsync(UserBL.CurrentUserId, viewName);

            return userCustomizations;
        }

        /// <summary>
        /// With useProfile, it returns the first current-user entry whose profile has the default
        /// mark, or null. Without it, the first non-null entry is a fallback that the next
        /// current-user entry after it replaces. For example, entries A(user 5), B(user 9), C(user
        /// 9) with current user 9 give B; with current user 5 they give A.
        /// </summary>
        public UserCustomization GetCurrentUserCustomization(bool useProfile = true)
        {
            if (userCustomizations == null)
                return null;

            var userId = UserBL.CurrentUserId;
            UserCustomization cSet = null;

            foreach (var uc in userCustomizations)
            {
                if (uc == null)
                    continue;

                if (!useProfile)
                {
                    if (cSet == null)
                    {
                        cSet = uc;
                        continue;
                    }

                    if (uc.UserId != userId)
                        continue;

                    cSet = uc;
                    break;
                }

                if (uc.UserId != userId)
                    continue;


                GetProfileData(uc.Profile, out _, out _, out var isDefault);
                
                if (!isDefault)
                    continue;

                return uc;
            }

            if (useProfile)
                return null;

            return cSet;
        }

        /// <summary>
        /// The profile text holds lines for name, description and an optional "D" default flag.
        /// "Wide\nAll columns\nD" gives isDefault true. "Wide" alone gives the name only, with
        /// isDefault false. Null counts as empty, and lines after the third are ignored.
        /// </summary>
        private void GetProfileData(string profile, out string name, out string descritpion, out bool isDefault)
        {
            name = String.Empty;
            descritpion = String.Empty;
            isDefault = false;

            if (profile == null)
                profile = String.Empty;

            var parts = profile.Split('\n');

            if (parts.Length < 2)
            {
                name = parts[0];
                descritpion = String.Empty;
                isDefault = false;
                return;
            }

            name = parts[0];
            descritpion = parts[1];

            if ((parts.Length > 2) && (parts[2] == "D"))
                isDefault = true;
        }

        /// <summary>
        /// Returns a copy, so the view model cannot change the controller's stack.
        /// </summary>
        protected string[] GetNavigationPath()
        {
            return formsStack.ToArray();
        }

        /// <summary>
        /// Fetches the customizations for ViewName again (without a cancellation token) and pushes
        /// them to the list view, replacing edits that were only in memory. It is skipped when
        /// ViewName is empty.
        /// </summary>
        public async Task SetUserCustomizations()
        {
            var lvb = GetListView();
            var lvm = ListViewModel;
            if ((lvb != null) && (lvm != null))
                lvb.DetailView = lvm.DetailView;

            if (!String.IsNullOrEmpty(ViewName))
            {
                var usService = new UserCustomizationSAL();
                userCustomizations = await usService.GetUserCustomizations(UserBL.CurrentUserId, ViewName);
                listView.AvailableGridCustomizations = userCustomizations;
            }
        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise it returns one signed index per
        /// description, with 0 for columns that have no mapping.
        /// </summary>
        public List<int> GetSortFields(List<SortDescription> sortDescriptions)
        {
            if (sortDescriptions == null)
                return null;

            if (sortDescriptions.Count == 0)
                return null;

            var sortFields = new List<int>();

            foreach (var sd in sortDescriptions)
            {
                sortFields.Add(GetSortField(sd));
            }

            if (sortFields.Count == 0)
                return null;

            return sortFields;
        }

        /// <summary>
        /// Has its own type parameters, so a subclass can register list view models other than
        /// ListViewModel; Dispose only unhooks the events of listViewModel.
        /// </summary>
        protected virtual void RegisterViewModel<TItemViewModel1, TEntity1>(BaseListViewModel<TItemViewModel1, TEntity1> viewModel) 
            where TItemViewModel1 : BaseItemViewModel<TEntity1>
            where TEntity1 : class, ITrackable, IValidatedModel, INotifyPropertyChanged
        {
            viewModel.AddNewCommand = AddNewCommand;
            viewModel.DeleteCommand = DeleteCommand;
            viewModel.SaveCommand = SaveCommand;
            viewModel.RevertCommand = RevertCommand;

            viewModel.Closing += View_Closing;
            viewModel.SaveCustomization += viewModel_SaveCustomization;
            viewModel.RevertCustomization += viewModel_RevertCustomization;

            // GetNavigationPath must find formsStack already set when this runs.
            viewModel.NavigationPath = GetNavigationPath();
            viewModel.WindowTitle = FormName;
        }

        /// <summary>
        /// Returns null when the view model's View is not an IView.
        /// </summary>
        protected override IView GetMainView()
        {
            return listViewModel.View as IView;
        }

        public IView GetView()
        {
            return GetMainView();
        }

        protected virtual void LoadFilterData()
        {

        }

        /// <summary>
        /// Forwards to the two-argument overload with reload false; subclasses override that
        /// overload to load data.
        /// </summary>
        protected override async Task LoadData(CancellationTokenSource ct)
        {
            await LoadData(ct, false);
        }

        protected virtual Task LoadData(CancellationTokenSource ct, bool reload)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Like the other Create methods, it takes an IViewService export for this single call and
        /// then releases it.
        /// </summary>
        public IItemViewBase CreateItemView(ViewModelPresentation vmp, Type itemViewModel, Type listViewModel)
        {
            var appService = Container.GetExport<IViewService>();
            var view = appService.Value.GetItemView(vmp, listViewModel, itemViewModel);
            Container.ReleaseExport(appService);
            return view;
        }

        protected IListViewBase CreateListView()
        {
            var appService = Container.GetExport<IViewService>();
            var view = appService.Value.GetListView();
            Container.ReleaseExport(appService);
            return view;
        }

        /// <summary>
        /// The Type parameters hide the field names, so this.listViewModel is needed to read
        /// SingleRecord from the actual view model.
        /// </summary>
        public object CreateListViewToolBar(ViewModelPresentation vmp, Type itemViewModel, Type listViewModel)
        {
            var appService = Container.GetExport<IViewService>();
            var view = appService.Value.GetListViewToolBar(vmp, listViewModel, itemViewModel, listView, this.listViewModel.SingleRecord);
            Container.ReleaseExport(appService);
            return view;
        }

        public object CreateListViewGrid(ViewModelPresentation vmp, Type itemViewModel, Type listViewModel)
        {
            var appService = Container.GetExport<IViewService>();

            var view = appService.Value.GetListViewGrid(vmp, listViewModel, itemViewModel, listView);

            // The row header is set when the grid is created; CreateGridListView sets it again on
            // the DataGrid.
            if (SpecialGridRowHeader != null)
            {
                appService.Value.SetGridRowHeader(view, SpecialGridRowHeader);
            }

            Container.ReleaseExport(appService);
            return view;
        }

        protected object CreateListViewFilter(ViewModelPresentation vmp, Type itemViewModel, Type listViewModel)
        {
            var appService = Container.GetExport<IViewService>();
            var view = appService.Value.GetListViewFilter(vmp, listViewModel, itemViewModel, listView);
            Container.ReleaseExport(appService);
            return view;
        }

        /// <summary>
        /// Clamps the index. Below 0 becomes 0; past the end picks the last item; an empty or null
        /// list gives null. For example, 3 items with lastIndex 5 returns list[2].
        /// </summary>
        protected object SelectCurrentElement(System.Collections.IList list, int lastIndex)
        {
            if (lastIndex < 0)
                lastIndex = 0;

            if (list == null)
                return null;

            if (list.Count > lastIndex)
                return list[lastIndex];

            if (list.Count > 0)
                return list[list.Count - 1];

            return null;
        }

        /// <summary>
        /// Like SelectCurrentElement, but collection must not be null. Index -1 with 4 items gives
        /// item 0, index 6 with 4 items gives item 3, and an empty collection gives null.
        /// </summary>
        protected object GetSelectedElementFromIndex(int selectedIndex, System.Collections.IList collection)
        {
            if ((selectedIndex >= 0) && (collection.Count > selectedIndex))
                return collection[selectedIndex];

            if ((selectedIndex >= 0) && (collection.Count <= selectedIndex) && (collection.Count > 0))
                return collection[collection.Count - 1];

            if ((selectedIndex < 0) && (collection.Count > 0))
                return collection[0];
            
            return null;
        }

        /// <summary>
        /// Returned by SaveDataAsync. SaveDataTask reads ErrorCode, ErrorMessage,
        /// LastExceptionDetail and TimeStamp from Service.
        /// </summary>
        public class SaveDataResult {
            public CommonSAL Service { get; set; }
            public List<TEntity> SavedEntities { get; set; }
        }

        /// <summary>
        /// Internal result of SaveDataTask: the entities the server returned and the service's
        /// TimeStamp.
        /// </summary>
        private class SaveResult
        {
            public List<TEntity> SavedEntities { get; set; }
            public long TimeStamp { get; set; }
        }

        /// <summary>
        /// Synchronous save hook. Returning a non-null service means the save was handled here, and
        /// SaveDataAsync is not called.
        /// </summary>
        protected virtual CommonSAL SaveData(List<TEntity> modifiedEntities, out List<TEntity> savedEntities)
        {
            savedEntities = null;
            return null;
        }

        /// <summary>
        /// Asynchronous save hook, used only when SaveData returns null. A null result makes the
        /// whole save fail.
        /// </summary>
        protected virtual async Task<SaveDataResult> SaveDataAsync(List<TEntity> modifiedEntities)
        {
            return await Task.FromResult((SaveDataResult)null);
        }

        /// <summary>
        /// Before deleting, it lazily collects the usage map once per reset. It then deletes only
        /// if no record uses the current entity's id.
        /// </summary>
        protected override async void OnDeleteEntity()
        {
            if (!usedItemsInitialized)
            {
                await InitializeUsedItems();
                usedItemsInitialized = true;
            }

            if (usedByDic == null || !usedByDic.ContainsKey(listViewModel.CurrentEntity.GetId()))
            {
                listViewModel.DeleteCurrent();
            }
            else
            {
                // Builds one line per using record, with tab-separated translated type, name and
                // description; the trailing CR/LF is trimmed before the error is shown.
                string str = string.Empty;
                foreach (var d in usedByDic[listViewModel.CurrentEntity.GetId()])
                {
                    str = str + EntityTypeTranslate.GetEntityTypeTranslation(d.UseByEntityType) + "\t" + d.UseByName + "\t" + d.UseByDescription + "\r\n";
                }

                ShowError(Container, listViewModel.View, SytarexDictionary.Messages_CannotDeleteRecord, SytarexDictionary.Messages_UseByList, str.TrimEnd(new[] { '\n', '\r' }));
            }

        }

        /// <summary>
        /// Does nothing when there is no Session; otherwise the entity is registered so Session can
        /// follow its changes.
        /// </summary>
        public void RegisterEntity(TEntity entity)
        {
            if (Session == null)
                return;

            var notif = (INotifyPropertyChanged)entity;
            if (notif == null)
                return;

            Session.RegisterEntity(notif);
        }

        public void UnregisterEntity(TEntity entity)
        {
            if (Session == null)
                return;

            var notif = (INotifyPropertyChanged)entity;
            if (notif == null)
                return;

            Session.UnregisterEntity(notif);
        }

        /// <summary>
        /// Runs the full save: collect modified entities, send them, then update the view model. It
        /// returns false when the save produced no result, and exceptions are passed on to the
        /// caller.
        /// </summary>
        protected override async Task<bool> OnSaveEntities()
        {
            listViewModel.BeforeSave();

            //
            // Make a copy of the data in case something interupts the save operation.
            //
            List<TEntity> modifiedEntities;

            // Deleted entities are restored into Session before the modified list is taken. The
            // finally block below removes them again, whatever the outcome.
            lock (this)
            {
                Session.SuspendUpdates();
                Session.RestoreDeletedEntities<TEntity>();

                modifiedEntities = Session.GetModifiedEntities<TEntity>();
                FixModifiedEntities(modifiedEntities);
            }

            // While this is true, ProcessDataFromServer ignores server pushes, so they cannot
            // overwrite entities that are being saved.
            inSaveData = true;

            //
            // Perform the actual save operation
            //
            SaveResult sr;
            try
            {
                sr = await SaveDataTask(modifiedEntities);
            }
            catch
            {
                // On failure the save list and flag are cleared before the exception is rethrown.
                modifiedList = null;
                inSaveData = false;
                throw;
            }
            finally
            {
                // Session updates are resumed here whatever the outcome. The steps below each
                // suspend updates again around their own work.
                lock (this)
                {
                    Session.RemoveDeletedEntities<TEntity>();
                    Session.ResumeUpdates();
                }
            }

            if ((sr == null) || (sr.SavedEntities == null))
            {
                modifiedList = null;
                inSaveData = false;
                return false;
            }

            lock (this)
            {
                Session.SuspendUpdates();

                // The original modified entities are paired with what the server returned, first
                // through the fix-up hook and then in the view model.
                FixModifiedEntities(modifiedEntities, sr.SavedEntities);
                ListViewModel.AfterSave(modifiedEntities, sr.SavedEntities);

                Session.ResumeUpdates();
            }

            //
            // Update the database timestamp db_id in case it was not updated from DB via realtime database notifications
            //
            if (RealtimeDatabaseProperties != null)
                UpdateSubscribeNotifications(modifiedEntities, sr.SavedEntities, RealtimeDatabaseProperties, sr.TimeStamp);

            //
            // Perform controller dependent after save operation
            //

            lock (this)
            {
                Session.SuspendUpdates();
                // The subclass hook runs last, after the view model and the realtime timestamps
                // have been updated.
                AfterSaveFinishOK(modifiedEntities, sr.SavedEntities);
                Session.ResumeUpdates();
            }

            modifiedList = null;
            inSaveData = false;
            return true;
        }

        /// <summary>
        /// True only during a save, for an entity of runtime type t and this id in the batch. For
        /// example, while saving two entities of one type with ids 4 and 9, id 9 gives true; after
        /// the save the list is null and the result is false.
        /// </summary>
        protected bool IsInSaveList(Type t, int id)
        {
            lock (this)
            {
                if (modifiedList == null)
                    return false;

                if (!modifiedList.ContainsKey(t))
                    return false;

                if (!modifiedList[t].ContainsKey(id))
                    return false;

                return true;
            }
        }

        private async Task<SaveResult> SaveDataTask(List<TEntity> modifiedEntities)
        {
            var sr = new SaveResult();

            //
            // Try to save the inline server implementation
            //
            List<TEntity> savedData = null;

            // Indexes the batch by runtime type and then by id for IsInSaveList; an id repeated
            // within a type is recorded once.
            modifiedList = new Dictionary<Type, Dictionary<int, bool>>();

            foreach (var model in modifiedEntities)
            {
                var t = model.GetType();

                if (!modifiedList.ContainsKey(t))
                    modifiedList.Add(t, new Dictionary<int, bool>());

                var id = model.GetId();

                if (!modifiedList[t].ContainsKey(id))
                    modifiedList[t].Add(id, true);
            }

            //
            // Save Data is considered to be Serial version, if it is implemented, no need to proceed with the asyn version as well.
            // 
            CommonSAL service = this.SaveData(modifiedEntities, out savedData);
            // The asynchronous path runs only when the synchronous hook did not handle the save.
            if (service == null)
            {
                //
                // Perform the actual save operation, set a busy indicator for longer operations
                //
                var bw = BusyWindow.Start(250);

                var result = await SaveDataAsync(modifiedEntities);
                if (result != null)
                {
                    savedData = result.SavedEntities;
                    service = result.Service;
                }

                bw.Stop();
            }


            // A missing service or any error code other than None counts as failure. The exception
            // dialog is shown only when a service exists to report it, and null is returned, so
            // OnSaveEntities returns false.
            if ((service == null) || (service.ErrorCode != SytarexServerErrorCodes.None))
            {
                modifiedList = null;

                if (service != null)
                    ShowException(Container, GetMainView(), SytarexDictionary.Messages_SaveFailed, SytarexDictionary.Messages_SaveFailed, service.ErrorMessage, service.LastExceptionDetail);

                inSaveData = false;
                return null;
            }

            //
            // If everything went well, value after save are written back to the viewmodel
            //
            sr.TimeStamp = service.TimeStamp;
            sr.SavedEntities = savedData;
            return sr;
        }

        /// <summary>
        /// Called after a successful save with the sent and returned entities; the reload path of
        /// ProcessDataFromServer also calls it.
        /// </summary>
        protected virtual void FixModifiedEntities(List<TEntity> modifiedEntities, List<TEntity> savedEntities)
        {
        }

        /// <summary>
        /// Called under lock before sending, to adjust the modified entities.
        /// </summary>
        protected virtual void FixModifiedEntities(List<TEntity> modifiedEntities)
        {
        }

        /// <summary>
        /// Final after-save hook, called under lock with Session updates suspended.
        /// </summary>
        protected virtual void AfterSaveFinishOK(List<TEntity> modifiedEntitites, List<TEntity> savedEntities)
        {            
        }

        public override ViewModel<IListViewBase> GetListViewModel()
        {
            return listViewModel;
        }

        public override object GetToolBarView()
        {
            return toolbarView;
        }


        public override IListViewBase GetListView()
        {
            return listView;
        }

        /// <summary>
        /// Remembered, so a hide request made before the view model exists is applied when it is
        /// built.
        /// </summary>
        bool hideToolBarView = false;
        bool hideFilterView = false;

        public void HideToolBarView()
        {
            hideToolBarView = true;
            if (listViewModel != null)
                listViewModel.ToolBarViewVisible = false;
        }

        public void HideFilterView()
        {
            hideFilterView = true;
            if (listViewModel != null)
                listViewModel.FilterViewVisible = false;
        }

        /// <summary>
        /// When unset, the first non-null presentation fills it from its Prefix; it keys every
        /// customization query.
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Reverting customizations reloads them from the server into the list view.
        /// </summary>
        protected override async Task RevertCustomization()
        {
            if (GetListView() == null)
                return;

            await SetUserCustomizations();
        }

        /// <summary>
        /// Reconciles the in-memory customizations with the database list by Id, then saves the
        /// database list. If the fetch reports an error, nothing is saved. Duplicate Ids in either
        /// list would make Dictionary.Add throw.
        /// </summary>
        protected override async Task SaveCustomization()
        {
            var listView = GetListView();
            if (listView == null)
                return;

            var viewUserCustomizations = listView.AvailableGridCustomizations;
            if (viewUserCustomizations == null)
                return;

            var service = new UserCustomizationSAL();
            var dbUserCustomizations = await service.GetUserCustomizations(UserBL.CurrentUserId, ViewName);
            if (service.ErrorCode != SytarexServerErrorCodes.None)
                return;

            var customizationTP = new ChangeTrackingCollection<UserCustomization>(dbUserCustomizations) { Tracking = true };

            var customizationDic = new Dictionary<int, UserCustomization>();

            foreach (var userCustomization in dbUserCustomizations)
            {
                customizationDic.Add(userCustomization.Id, userCustomization);
            }

            var memCustomizationDic = new Dictionary<int, UserCustomization>();

            foreach (var userCustomization in viewUserCustomizations)
            {
                memCustomizationDic.Add(userCustomization.Id, userCustomization);
            }

            foreach (var key in customizationDic.Keys)
            {
                // Database entries no longer present in memory are marked for deletion.
                if (!memCustomizationDic.ContainsKey(key))
                    customizationDic[key].TrackingState = TrackingState.Deleted;
            }

            foreach (var key in memCustomizationDic.Keys)
            {
                var memUserCustomization = memCustomizationDic[key];
                // Negative ids mark customizations created in memory; they are added as new rows
                // for the current user and ViewName. Positive ids found in the database get Grid,
                // Profile and UserId copied, and positive ids missing there are ignored. For
                // example, database {3,5} and memory {5,-1} gives 3 deleted, 5 updated and one new
                // row.
                if (key < 0)
                
                    dbUserCustomizations.Add(new UserCustomization { UserId = UserBL.CurrentUserId, ViewId = ViewName, Grid = memUserCustomization.Grid, Profile = memUserCustomization.Profile, TrackingState = TrackingState.Added });
                else
                {
                    if (customizationDic.ContainsKey(key))
                    {
                        var customItem = customizationDic[key];
                        customItem.Grid = memUserCustomization.Grid;
                        customItem.Profile = memUserCustomization.Profile;
                        customItem.UserId = UserBL.CurrentUserId;
                    }
                }
            }

            await service.Save(dbUserCustomizations);

            return;
        }

        /// <summary>
        /// Row selection is allowed only while Session has no unsaved changes.
        /// </summary>
        protected override void IsDirtyChanged()
        {
            base.IsDirtyChanged();
            
            if ((listViewModel != null) && (Session != null))
                listViewModel.SelectionEnabled = !Session.IsDirty;
        }

        /// <summary>
        /// Set by SaveDataTask and cleared when the save ends; IsInSaveList reads it under
        /// lock(this).
        /// </summary>
        Dictionary<Type, Dictionary<int, bool>> modifiedList = null;
        bool inSaveData = false;

        /// <summary>
        /// Returns at once. A background thread then asks RunAction to remove the entity at
        /// Background dispatcher priority.
        /// </summary>
        protected void RemoveEntity(object entity)
        {
            var t = new System.Threading.Thread(RemoveEntityThread);
            t.Name = "RemoveEntity";
            t.IsBackground = true;
            t.Start(entity);
        }

        /// <summary>
        /// Any exception is written to the critical log and shown in a message box that names the
        /// log file.
        /// </summary>
        private void RemoveEntityThread(object entity)
        {
            try
            {
                RunAction(() =>
                {
                    if (ListViewModel != null)
                        ListViewModel.RemoveEntity(entity as TEntity);
                }, DispatcherPriority.Background);
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogCritialFault(ex.ToString());
                MessageBox.Show(String.Format("{0}\n\nMore information available in log file: {1}", ex.Message, SytarexLogging.LogFileName), "SYTAREX Critical Problem", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// True when there is no list yet. When the count has reached the maximum, it shows a
        /// warning and returns false; for example, a maximum of 10 with 10 entities refuses the
        /// add.
        /// </summary>
        protected bool HasFreePlaceToAddElement(int maximum)
        {
            if ((ListViewModel == null) || (ListViewModel.Entities == null))
                return true;

            if (ListViewModel.Entities.Count >= maximum)
            {
                ShowWarning(Container, ListViewModel.View, SytarexDictionary.Messages_CannotAddMoreElementsHeader, SytarexDictionary.Messages_CannotAddMoreElementsContent, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves the current list position, or -1 when there is none, so AfterRevert can restore
        /// it.
        /// </summary>
        protected override void BeforeRevert()
        {
            base.BeforeRevert();

            if ((ListViewModel != null) && (ListViewModel.ListView != null) && (ListViewModel.ListView.CurrentPosition >= 0))
                lastSelectedIndexForRevert = ListViewModel.ListView.CurrentPosition;
            else
                lastSelectedIndexForRevert = -1;

        }

        /// <summary>
        /// Restores the saved position, clamped to the new list size. For example, position 7 with
        /// 5 entities after the revert moves to the last entity; an empty list leaves the position
        /// unchanged.
        /// </summary>
        protected override void AfterRevert()
        {
            base.AfterRevert();

            if (lastSelectedIndexForRevert < 0)
                return;

            if (ListViewModel == null)
                return;

            if (ListViewModel.ListView == null)
                return;

            if (ListViewModel.Entities == null)
                return;

            if (ListViewModel.Entities.Count > lastSelectedIndexForRevert)
                ListViewModel.ListView.MoveCurrentToPosition(lastSelectedIndexForRevert);
            else
                if (ListViewModel.Entities.Count > 0)
                    ListViewModel.ListView.MoveCurrentToLast();
        }

        /// <summary>
        /// Builds another detail view for a given presentation, with the same types as GetItemView.
        /// </summary>
        public object GetDetailView(ViewModelPresentation vmp)
        {
            return CreateItemView(vmp, typeof(TItemViewModel), typeof(TListViewModel));
        }

        /// <summary>
        /// Focuses the first entity whose Validation reports invalid. Id 0 means none was found, so
        /// an invalid entity whose GetId is 0 is not focused.
        /// </summary>
        protected override void FocusFirstInvalidEntity()
        {
            if ((ListViewModel == null) || (ListViewModel.Entities == null) || (ListViewModel.Entities.Count == 0))
                return;

            int selectedId = 0;

            foreach (var obj in ListViewModel.Entities)
            {
                if (obj == null)
                    continue;

                if ((obj.Validation != null) && !obj.Validation.IsValid)
                {
                    selectedId = obj.GetId();
                    break;
                }
            }

            if (selectedId != 0)
            {
                FocusOnEntityId(selectedId);

                if (FocusOnEntity != null)
                    FocusOnEntity(this, new EventArgs());
            }

        }

        /// <summary>
        /// Raised after FocusFirstInvalidEntity has moved the selection to an invalid entity.
        /// </summary>
        public event EventHandler FocusOnEntity;

        /// <summary>
        /// Applies one server change. Properties and Values are parallel lists, so the value for
        /// Properties[i] is Values[i]. The marker names _NEW_, _DELETED_ and _RELOAD_ choose
        /// special handling; otherwise the listed properties are copied onto the local entity.
        /// </summary>
        private void ProcessDataFromServer(DispatchData d)
        {
            // We do not update data while saving data.
            if (inSaveData)
                return;

            if (d == null)
            {
                SytarexLogging.MainLogDebugMessage("Recieved null data from server in UpdateDataFromServer");
                return;
            }

            if (String.IsNullOrEmpty(d.EntityType))
            {
                SytarexLogging.MainLogDebugMessage("Empty type in UpdateDataFromServer");
                return;
            }

            if ((d.Properties == null) || (d.Properties.Count == 0))
            {
                SytarexLogging.MainLogDebugMessage("No properties in UpdateDataFromServer. EntityType = " + d.EntityType);
                return;
            }

            // Type.GetType resolves the type name sent by the server; a name it cannot resolve is
            // logged and the change is dropped.
            var type = Type.GetType(d.EntityType);
            if (type == null)
            {
                SytarexLogging.MainLogDebugMessage("Unknown type " + d.EntityType);
                return;
            }

            var id = d.Id;

            // For a new entity, the value at the _NEW_ marker's index is handed to
            // AddNewEntityFromServer, and nothing else is processed.
            if (d.Properties.Contains("_NEW_"))
            {
                if (d.Values != null)
                {
                    var index = d.Properties.IndexOf("_NEW_");
                    if (index < d.Values.Count)
                    {
                        var data = d.Values[index];
                        AddNewEntityFromServer(type, data);
                    }
                }

                return;
            }

            var entity = GetEntity(type, id);
            if (entity == null)
            {

                // An entity that is not in the list is ignored, except for the IFI type, which is
                // updated through a LookupData built from IFI_ID.
                if (type == typeof(IFI))
                    entity = new LookupData(IFI_ID, "IFI");
                else
                    return;
            }

            // Non-trackable values are updated through CommonBL. The subclass hook runs only when
            // something actually changed.
            var track = entity as ITrackable;
            if (track == null)
            {
                //
                // This is a text/value lookup values that does not track changes
                //

                bool changed = CommonBL.UpdateFromDomainEntityProperties(type, entity, d.Properties, d.Values);
                if (changed)
                {
                    //
                    // Handle special properties
                    //

                    if (type == typeof(IFI))
                    {
                        // A changed IFI can carry an upload/download state list, which is passed
                        // to the view model when it is present.
                        var index = d.Properties.IndexOf("FieldUnitsInUploadOrDownloadChanges");
                        if (index >= 0)
                        {
                            if (d.Values.Count > index)
                            {
                                var list = d.Values[index] as List<IntBoolData>;
                                if (list!= null)
                                {
                                    if (ListViewModel != null)
                                        ListViewModel.UpdateUploadDownloadState(list);
                                }
                            }
                        }
                    }

                    DataUpdatedFromServer(entity, type, d.Properties, d.Values);
                }

                return;
            }

            // SCComm changes are handled with the property info of IOModuleLocal.
            if (type == typeof(SCComm))
                type = typeof(IOModuleLocal);

            CommonBL.GetPropertiesInfoMap(type);
            var presetProp = CommonBL.GetPresetDataProperties(type);

            if (d.Properties.Contains("_DELETED_"))
            {
                // A delete of an entity the user is editing cannot be merged. The user is warned,
                // MustRevert is set and processing stops; otherwise the entity is removed.
                if (track.TrackingState == TrackingState.Modified)
                {
                    string entityName = d.EntityType ?? String.Empty;

                    SytarexLogging.MainLogDebugMessage("Element changed by another user. Controller: " + GetType().Name + ". Delete element while editing: " + entityName + " " + d.Id);
                    InformEntityModifiedMustRevert();
                    Session.ResumeUpdates();
                    return;
                }
                else
                    EntityDeleted(track);
                return;
            }

            if (d.Properties.Contains("_RELOAD_"))
            {
                if (track.TrackingState == TrackingState.Modified)
                {
                    string entityName = d.EntityType ?? String.Empty;

                    SytarexLogging.MainLogDebugMessage("Element changed by another user. Controller: " + GetType().Name + ". Reload element while editing: " + entityName + " " + d.Id);
                    InformEntityModifiedMustRevert();
                    Session.ResumeUpdates();
                    return;
                }
                else
                {

                    // The server sends the reloaded entity as XML at the _RELOAD_ marker's index.
                    var index = d.Properties.IndexOf("_RELOAD_");

                    var modifiedEntity = XmlHelper.DeserializeFromXML<TEntity>(d.Values[index] as string);

                    var savedEntity = track as TEntity;
                    if (savedEntity != null)
                    {
                        // The local entity is passed as the modified list and the server copy as
                        // the saved list, so the same fix-up and after-save code as a real save
                        // updates it.
                        var modifiedEntities = new List<TEntity> {modifiedEntity};
                        var savedEntities = new List<TEntity> {savedEntity};


                        //
                        // In order to ensure all values is also restored correctly,
                        // the Reloded element has to be serilized and sent over
                        // and run through save logic
                        //
                        FixModifiedEntities(savedEntities, modifiedEntities);
                        ListViewModel.AfterSave(savedEntities, modifiedEntities);
                        AfterSaveFinishOK(savedEntities, modifiedEntities);
                    }  
                }
                return;
            }

            for (int i = 0; i < d.Properties.Count; i++)
            {
                var prop = d.Properties[i];
                var val = d.Values[i];

                // A preset-data property that the user has also modified is a conflict that forces
                // a revert. A non-preset property the user modified is skipped, so the local edit
                // wins. For example, if the server sends Name and Color and the user edited only a
                // non-preset Color, only Name is applied.
                if (presetProp.ContainsKey(prop))
                {
                    if ((track.TrackingState == TrackingState.Modified) && (track.ModifiedProperties != null) && track.ModifiedProperties.Contains(prop))
                    {
                        string entityName = d.EntityType ?? String.Empty;

                        SytarexLogging.MainLogDebugMessage("Element changed by another user. Controller: " + GetType().Name + " Entity: " + entityName + " " + d.Id + " Property " + prop + " Changed while in editing"); 
                        InformEntityModifiedMustRevert();
                        Session.ResumeUpdates();
                        return;
                    }
                }
                else
                {
                    if ((track.ModifiedProperties != null) && track.ModifiedProperties.Contains(prop))
                        continue;
                }

                // Each applied property is set and then announced through RaiseNotifyData.
                CommonBL.SetPropertyValue(track, prop, val);

                RaiseNotifyData(new BaseController.NotifyDataEventArgs(type, id, prop, val));
            }

            // Called after the property loop, with every property name from the message, including
            // skipped ones.
            EntityUpdatedFromServer(track, d.Properties);
        }

        /// <summary>
        /// Ignored after disposal and while MustRevert is set, so no more server changes are
        /// applied once a conflict has been reported.
        /// </summary>
        public override void UpdateDataFromServer(List<DispatchData> data)
        {
            if (IsDisposed)
                return;

            if (MustRevert)
                return;

            try
            {
                // The whole batch is applied under lock(this) with Session updates suspended once.
                // A missing Session drops the batch.
                lock (this)
                {
                    if (Session == null)
                        return;

                    Session.SuspendUpdates();

                    foreach (var d in data)
                    {
                        // Each item has its own try, so one bad message is logged and the rest of
                        // the batch still runs.
                        try
                        {
                            ProcessDataFromServer(d);
                        }
                        catch (Exception ex)
                        {
                            SytarexLogging.MainLogDebugMessage(ex.ToString());
                        }
                    }
                    
                    Session.ResumeUpdates();
                }

            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogCritialFault(ex.ToString());
            }
        }

        protected virtual void EntityUpdatedFromServer(ITrackable e, List<String> properties)
        {

        }

        /// <summary>
        /// Gets the item view model before the entity is removed from the list, because afterwards
        /// it could not be found. The removal runs on the calling thread, then the entity is marked
        /// Deleted and the item view model is told.
        /// </summary>
        protected virtual void EntityDeleted(ITrackable e)
        {
            var viewModel = ListViewModel.GetItemViewModel(e as TEntity);
            RemoveEntityThread(e);
            e.TrackingState = TrackingState.Deleted;

            if (viewModel != null)
                viewModel.RaiseOnEntityDeleted();
        }

        protected virtual void DataUpdatedFromServer(object entity, Type t, List<String> properties, List<object> values)
        {

        }

        /// <summary>
        /// Warns the user and sets MustRevert, which makes UpdateDataFromServer drop later batches.
        /// </summary>
        private void InformEntityModifiedMustRevert()
        {
            ShowWarning(Container, GetView(), SytarexDictionary.ApplicationMessageBoxTitle, SytarexDictionary.DataChangedByAnotherUserMustRevert, SytarexDictionary.DataChangedByAnotherUserMustRevert_Details);
            MustRevert = true;
        }

        /// <summary>
        /// Treats the list as holding one type: it returns null when the first entity's runtime
        /// type differs from t, and for an empty list.
        /// </summary>
        protected virtual object GetEntity(Type t, int id)
        {
            var vm = ListViewModel;
            if (vm == null)
                return null;

            if ((vm.Entities != null) && (vm.Entities.Count > 0))
            {
                if (vm.Entities[0].GetType() != t)
                    return null;

                return vm.GetEntity(id);
            }

            return null;
        }

        /// <summary>
        /// Expected to be a Style: CreateGridListView casts it for the DataGrid, and
        /// CreateListViewGrid gives it to the view service.
        /// </summary>
        public virtual object SpecialGridRowHeader { get; set; }

        /// <summary>
        /// Remembers the current entity, maps up to three sort descriptions to signed indices
        /// (empty slots stay 0), reloads, reapplies the sort, and focuses the remembered entity
        /// again. For example, one description for Name descending, mapped to 3, gives [-3,0,0].
        /// </summary>
        protected override async Task SortByServer(List<SortDescription> sortDescriptions) 
        {
            int selectedId = 0;

            if (listViewModel != null)
                selectedId = listViewModel.GetCurrentEntityId(true);

            int sort1 = 0;
            int sort2 = 0;
            int sort3 = 0;

            if (sortDescriptions.Count > 0)
                sort1 = GetSortField(sortDescriptions[0]);

            if (sortDescriptions.Count > 1)
                sort2 = GetSortField(sortDescriptions[1]);

            if (sortDescriptions.Count > 2)
                sort3 = GetSortField(sortDescriptions[2]);

            SortFields = new List<int> { sort1, sort2, sort3 };

            //
            // In case load state is after revert
            //
            if (!await LoadDataAfterRevert())
                await LoadDataTask();

            ApplyCurrentSort();

            if ((selectedId > 0) && (listViewModel != null))
                FocusOnEntityId(selectedId);
        }

        /// <summary>
        /// Writes SortFields back as sort descriptions on the grid customization, creating one when
        /// none is set, so the grid shows the sort order the server used.
        /// </summary>
        protected void ApplyCurrentSort()
        {
            //
            // Change Sortdescription to ensure manual sortable order
            //
            var grc = listView.GridCustomization;
            if (grc == null)
                grc = new ViewGridCustomization();

            grc.SortDescriptions = GetSortDescriptions(SortFields);
            listView.GridCustomization = grc;
        }

        /// <summary>
        /// Reverse of GetSortField: a negative index means descending. For example, -3 with 3
        /// mapped to "Name" gives Name descending. An index with no mapping still adds a
        /// description, but with no property name.
        /// </summary>
        public SortDescriptionCollection GetSortDescriptions(List<int> sortFields)
        {
            var sorts = new SortDescriptionCollection();

            if (sortFields == null)
                return sorts;

            if (sortFields.Count == 0)
                return sorts;

            foreach (var field in sortFields)
            {
                int index = field;
                SortDescription sd = new SortDescription();

                if (index < 0)
                {
                    sd.Direction = ListSortDirection.Descending;
                    index *= -1;
                }
                else
                    sd.Direction = ListSortDirection.Ascending;

                if (mapIndexToColumnName.ContainsKey(index))
                    sd.PropertyName = mapIndexToColumnName[index];

                sorts.Add(sd);
            }

            return sorts;
        }

        /// <summary>
        /// Returns the column's index, negated for descending, and 0 when there is no map or the
        /// column is unknown. An ascending column mapped to 0 therefore looks the same as an
        /// unknown column.
        /// </summary>
        public virtual int GetSortField(SortDescription sortDescription)
        {
            if (mapColumnNameToIndex == null)
                return 0;

            if (!mapColumnNameToIndex.ContainsKey(sortDescription.PropertyName))
                return 0;

            int sort = mapColumnNameToIndex[sortDescription.PropertyName];

            if (sortDescription.Direction == ListSortDirection.Descending)
                sort *= -1;

            return sort;
        }

        /// <summary>
        /// Replaces any existing entity with the same id by removing it and adding the new one; new
        /// ids are added. Afterwards every entity in the list is registered with Session.
        /// </summary>
        protected void Merge(List<TEntity> entities)
        {
            Session.SuspendUpdates();

            if (ListViewModel.Entities == null)
                ListViewModel.Entities = new System.Collections.ObjectModel.ObservableCollection<TEntity>();

            foreach (var entity in entities)
            {
                var obj = ListViewModel.GetEntity(entity.GetId());
                if (obj != null)
                    ListViewModel.RemoveEntity(obj);

                ListViewModel.AddEntity(entity, true);
            }

            Session.RegisterEntities<TEntity>(ListViewModel.Entities);
            Session.ResumeUpdates();
        }

        /// <summary>
        /// Does nothing for a null customization, XML that cannot be parsed, or a missing list
        /// view; otherwise the parsed grid settings replace the list view's customization.
        /// </summary>
        protected void ApplyUserCustomizations(UserCustomization uc)
        {
            if (uc == null)
                return;

            var grc = XmlHelper.FromXml<ViewGridCustomization>(uc.Grid);
            if (grc == null)
                return;

            var lvb = GetListView();
            if (lvb == null)
                return;

            lvb.GridCustomization = grc;
        }
    }
}
