/*
 * Typed layer of the multi-list controller that builds its view model, shows the screen through
 * the modal window service and coordinates closing. RunForm copies the caller's form stack,
 * appends this form's name, creates the view model through InitViewModel, runs the Init and
 * LoadSelectionData hooks, then prepares and shows the view through IViewService and
 * IShowModalWindowService. View presentations come from the static per-type caches and are created
 * by the abstract factory methods on first use. When the view is closing, View_Closing asks the
 * active list controller whether it may close; if it may, the window close is cancelled and
 * finished asynchronously, with the list controllers and this controller disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Waf.Applications;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.UI.Application.Services;
using System.Security.Principal;
using SYTAREX.UI.Application.Views;
using System.Windows;
using SYTAREX.Common;
using System.Threading.Tasks;
using System.IdentityModel.Policy;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ComponentModel.Composition.Primitives;
using System.Reflection.Emit;



namespace SYTAREX.UI.Application.Foundation
{
    public abstract partial class BaseMultiViewController<TMultiListViewModel> : BaseMultiViewController where TMultiListViewModel : BaseMultiListViewModel
    {
        /// <summary>
        /// Returns null if the base field is empty or holds a different type.
        /// </summary>
        protected TMultiListViewModel MultiListViewModel
        {
            get { return multiListViewModel as TMultiListViewModel; }
        }
        protected abstract ViewModelPresentation CreateMultiListSelectionViewModelPresentation();
        protected abstract ViewModelPresentation CreateMultiListViewModelPresentation();

        public abstract string FormName { get; }

        /// <summary>
        /// Creates the shared cache with capacity 100 on first use and builds the selection
        /// presentation for TMultiListViewModel once; later calls for the same type reuse it until
        /// LangaugeChanged clears the cache.
        /// </summary>
        private ViewModelPresentation GetMultiListSelectionViewModelPresentation()
        {
            Type type = typeof(TMultiListViewModel);
            ViewModelPresentation vmp = null;

            if(viewModelSelectionPresentation == null)
            {
                viewModelSelectionPresentation = new Dictionary<Type, ViewModelPresentation>(100);
            }

            if (!viewModelSelectionPresentation.ContainsKey(type))
            {
                vmp = CreateMultiListSelectionViewModelPresentation();  
                viewModelSelectionPresentation.Add(type, vmp);
            }
            else
            {
                vmp = viewModelSelectionPresentation[type];
            }
            return vmp;
        }

        /// <summary>
        /// Uses the same lazy caching as the selection presentation, against the second static
        /// dictionary.
        /// </summary>
        private ViewModelPresentation GetMultiListViewModelPresentation()
        {
            Type type = typeof(TMultiListViewModel);
            ViewModelPresentation vmp = null;
            if (viewModelPresentation == null)
            {
                viewModelPresentation = new Dictionary<Type, ViewModelPresentation>(100);
            }

            if (!viewModelPresentation.ContainsKey(type))
            {
                vmp = CreateMultiListViewModelPresentation();
                viewModelPresentation.Add(type, vmp);
            }
            else
            {
                vmp = viewModelPresentation[type];
            }
            return vmp;
        }

        [ImportingConstructor]
        public BaseMultiViewController(CompositionContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Both views are fetched first because the view model is created by reflection with the
        /// multi-list view as its single constructor argument; TMultiListViewModel therefore needs
        /// a public constructor that accepts that view, or CreateInstance throws.
        /// </summary>
        protected virtual void InitViewModel()
        {
            var selectionView = GetSelectionView();
            var multiListView = GetMultiListView();
            multiListViewModel = Activator.CreateInstance(typeof(TMultiListViewModel), multiListView) as TMultiListViewModel;
            multiListViewModel.SelectionView = selectionView;
            // This subscription routes the view's closing, through BaseMultiListViewModel.Closing,
            // to View_Closing.
            multiListViewModel.Closing += View_Closing;
            // GetNavigationPath reads FormsStack, so RunForm fills the stack before calling
            // InitViewModel.
            multiListViewModel.NavigationPath = GetNavigationPath();
            multiListViewModel.WindowTitle = FormName;
        }

        protected virtual void Init()
        {
        }

        /// <summary>
        /// Loads what the selection view offers; a screen with selection data overrides it.
        /// </summary>
        protected virtual Task LoadSelectionData()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Extends the calling controller's form stack; a null controller starts a fresh chain.
        /// </summary>
        public async Task RunForm(BaseController controller)
        {
            List<string> callStack = null;
            if(controller != null)
            {
                callStack = controller.formsStack;
            }
            await RunForm(callStack);
        }

        public virtual async Task RunForm(List<string> callFormStack)
        {
            if (callFormStack == null)
            {
                callFormStack = new List<string>();
            }
            // The caller's names are copied out to an array before the stack is replaced and
            // refilled, so FormsStack ends up as a separate list. Example: caller stack [A, B]
            // with FormName C gives FormsStack and NavigationPath [A, B, C].
            string[] copyCallFormStack = new string[callFormStack.Count];
            callFormStack.CopyTo(copyCallFormStack);
            ClearFormStack();
            FormsStack.AddRange(copyCallFormStack);
            FormsStack.Add(FormName);

            // InitViewModel runs before Init and LoadSelectionData, so overrides of those hooks
            // can already reach MultiListViewModel.
            InitViewModel();
            Init();

            await LoadSelectionData();

            var modalWindowService = Container.GetExport<IShowModalWindowService>();

            // SmallWindow is reset to false before showing, and the export is kept until after
            // Show has been called.
            modalWindowService.Value.SmallWindow = false;
            
            var view = GetMainView();
            // Only FrameworkElement views get a Loaded hook, which is where the hosting window's
            // Closed event is subscribed; other views never reach w_Closed.
            var uc = view as FrameworkElement;
            if (uc != null)
            {
                uc.Loaded += uc_Loaded;
            }

            var viewService = Container.GetExport<IViewService>();
            var vmp = GetMultiListViewModelPresentation();
            // Preparation uses the same cached presentation that was used to create the view.
            viewService.Value.PrepareToShow(vmp, this.multiListViewModel.View as IMultipleListViewBase);
            Container.ReleaseExport(viewService);
            modalWindowService.Value.Show(view);
            Container.ReleaseExport(modalWindowService);
        }

        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
            // The hosting window is looked up on Loaded, since an element has no window before it
            // is shown.
            var w = Window.GetWindow(sender as DependencyObject);
            w.Closed += w_Closed;
        }

        /// <summary>
        /// Set by View_Closing when it takes over the close, so a later Closed event skips the
        /// cleanup in w_Closed and leaves disposal to View_Closing's task.
        /// </summary>
        private bool handlingClosing;

        /// <summary>
        /// On a close not taken over by View_Closing, disposes every non-null list controller and
        /// then this controller.
        /// </summary>
        private void w_Closed(object sender, EventArgs e)
        {
            if (handlingClosing)
            {
                return;
            }
            if (this.ListControllers != null)
            {
                foreach(var key in ListControllers.Keys)
                {
                    var controller =  ListControllers[key];
                    if(controller != null)
                    {
                        controller.Dispose();
                    }
                }
            }
            this.Dispose();
        }

        protected string[] GetNavigationPath()
        {
            return FormsStack.ToArray();
        }

        public override IView GetMainView()
        {
            return multiListViewModel.View as IView;
        }

        public IView GetView()
        {
            return GetMainView();
        }     

        protected object GetSelectionView()
        {
            var vmp = GetMultiListSelectionViewModelPresentation();
            var viewService = Container.GetExport<IViewService>();
            var selectionView = viewService.Value.GetSelectionView(vmp, typeof(TMultiListViewModel));
            Container.ReleaseExport(viewService);
            return selectionView;
        }

        protected virtual IMultipleListViewBase GetMultiListView()
        {
            var vmp = GetMultiListViewModelPresentation();
            return GetMultiListView(vmp);
        }

        protected IMultipleListViewBase GetMultiListView(ViewModelPresentation vmp)
        {
            var viewService = Container.GetExport<IViewService>();
            var multiListView = viewService.Value.GetMultiListView(vmp);
            Container.ReleaseExport(viewService);
            return multiListView as IMultipleListViewBase;
        }

        /// <summary>
        /// The close goes ahead with no extra work when there is no active controller, when it is
        /// disposed, when CanClose returns false, or when no view or window is found. A null
        /// CanClose cancels the close. Only a true result with a window found cancels the close and
        /// hands it to the controller's async Close.
        /// </summary>
        private void View_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if(this.CurrentListViewController != null)
            {
                if(this.CurrentListViewController.IsDisposed)
                {
                    return;
                }
                var canclose = CurrentListViewController.CanClose();
                if(canclose == null)
                {
                    e.Cancel = true;
                    return;
                }
                else if(!canclose.GetValueOrDefault())
                {
                    return;
                }

                var d = GetView() as DependencyObject;
                if(d == null)
                {
                    return;
                }
                var w = Window.GetWindow(d);
                if(w == null)
                {
                    return;
                }
                // The close is cancelled and handlingClosing is set before the async work starts,
                // so a Closed event raised afterwards does not dispose anything a second time.
                e.Cancel = true;
                handlingClosing = true;
                
                // After the list controller's Close completes, every non-null list controller and
                // then this controller are disposed.
                Common.Utilities.AwaitTask(async () =>
                    {
                        await CurrentListViewController.Close(w);
                        if (this.ListControllers != null)
                        {
                            foreach (var key in ListControllers.Keys)
                            {
                                var controller = ListControllers[key];
                                if (controller != null)
                                {
                                    controller.Dispose();
                                }
                            }
                        }
                        this.Dispose();
                    }, 50);
            }
        }
    }
}
