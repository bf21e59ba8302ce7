/*
 * Base controller for a multi-list screen: it swaps one active list controller into a shared
 * BaseMultiListViewModel, tracks the chain of form names that led to this screen, and routes error
 * and question dialogs through services taken from the MEF container. The static presentation
 * caches are shared by every controller, and LangaugeChanged empties them so they are recreated on
 * next use. Selection is disabled while the active list controller's session is dirty, and
 * ListInEditChanged and AfterRevert both re-evaluate that rule.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Common;
using SYTAREX.Domain;
using System.Waf.Applications;
using SYTAREX.UI.Application.Services;
using System.ComponentModel.Composition.Hosting;
using SYTAREX.UI.Application.Views;
using System.ComponentModel.Composition;
using SYTAREX.Resources;
using System.Security.Principal;
using System.ComponentModel;
using System.Windows;
using System.Collections.Concurrent;
using System.ComponentModel.Composition.ReflectionModel;
using Microsoft.Win32;


namespace SYTAREX.UI.Application.Foundation
{
    public abstract class BaseMultiViewController : IDisposable
    {
        /// <summary>
        /// Keyed by an int; when the window closes, every non-null entry is disposed by the generic
        /// subclass.
        /// </summary>
        private Dictionary<int, BaseController> listControllers = new Dictionary<int,BaseController>();

        protected Dictionary<int, BaseController> ListControllers
        {
            get { return listControllers; }
            set { listControllers = value; }
        }

        /// <summary>
        /// Static, so there is one cache per process, shared across all controller instances and
        /// keyed by the view model type.
        /// </summary>
        protected static Dictionary<Type, ViewModelPresentation> viewModelSelectionPresentation;
        protected static Dictionary<Type, ViewModelPresentation> viewModelPresentation;

        /// <summary>
        /// Clears the caches rather than setting them to null, so the lazy lookups in the generic
        /// subclass find empty dictionaries and rebuild each presentation through the factory
        /// methods.
        /// </summary>
        public static void LangaugeChanged()
        {
            if(viewModelSelectionPresentation != null)
            {
                viewModelSelectionPresentation.Clear();
            }
            if(viewModelPresentation != null)
            {
                viewModelPresentation.Clear();
            }
        }

        /// <summary>
        /// Must be set (by InitViewModel in the generic subclass) before CurrentListViewController
        /// is assigned, because the setter dereferences it without a null check.
        /// </summary>
        protected BaseMultiListViewModel multiListViewModel;

        private BaseController currentListViewController;
        public BaseController CurrentListViewController
        {
            get { return currentListViewController; }
            set
            {
                // The outgoing controller is unhooked first, and the model's list, list model and
                // toolbar are cleared; clearing CurrentListViewModel cancels any pending edit on
                // the old list model.
                if(currentListViewController != null)
                {   
                    currentListViewController.InEditChanged -= ListInEditChanged;
                    multiListViewModel.CurrentListView = null;
                    multiListViewModel.CurrentListViewModel = null;
                    multiListViewModel.CurrentToolBarView = null;
                }
                currentListViewController = value;
                if (currentListViewController != null)
                {
                    // The new controller gets this as owner and RunSubView is called before its
                    // list view, list view model and toolbar are read; the InEditChanged handler
                    // is attached last.
                    currentListViewController.OwnerController = this;
                    currentListViewController.RunSubView();
                    multiListViewModel.CurrentListView = currentListViewController.GetListView();
                    multiListViewModel.CurrentListViewModel = currentListViewController.GetListViewModel();
                    multiListViewModel.CurrentToolBarView = currentListViewController.GetToolBarView();
                    currentListViewController.InEditChanged += ListInEditChanged;
                }
            }
        }

        /// <summary>
        /// Keeps SelectionEnabled in step with the active session. With no model there is nothing
        /// to update; with no controller or no session, selection is allowed; otherwise selection
        /// is enabled only while Session.IsDirty is false. For example, an edit that marks the
        /// session dirty turns SelectionEnabled to false.
        /// </summary>
        private void ListInEditChanged(object sender, EventArgs e)
        {
            if(multiListViewModel == null)
            {
                return;
            }
            if(currentListViewController == null)
            {
                multiListViewModel.SelectionEnabled = true;
                return;
            }
            if(currentListViewController.Session == null)
            {
                multiListViewModel.SelectionEnabled = true;
                return;
            }
            multiListViewModel.SelectionEnabled = !currentListViewController.Session.IsDirty;
        }

        public List<string> FormsStack
        {
            get { return formsStack; }
        }

        /// <summary>
        /// An ordered list of form names, outermost first; the generic subclass copies the caller's
        /// names in and then appends its own FormName.
        /// </summary>
        private List<string> formsStack = new List<string>();

        public void ClearFormStack()
        {
            // Replaces the list instead of clearing it, so any holder of the previous list
            // instance keeps its contents.
            formsStack = new List<string>();
        }

        public BaseMultiViewController(CompositionContainer container)
        {
            this.container = container;
        }

        private CompositionContainer container;
        public CompositionContainer Container
        {
            get { return container; }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Returns null here; ShowError and the question helpers pass this as the owner view, and
        /// the generic subclass returns the model's view.
        /// </summary>
        public virtual IView GetMainView()
        {
            return null;
        }

        protected void ShowError(string header, string message)
        {
            var view = GetMainView();
            BaseController.ShowError(container, view, header, message, string.Empty);
        }

        protected bool ShowYesNoQuestion(string header, string message)
        {
            // The IQuestionService export is taken for each call and released afterwards, so this
            // controller holds no reference to the service between dialogs.
            var ss = Container.GetExport<IQuestionService>();
            var view = GetMainView();
            var result = ss.Value.ShowYesNoQuestion(view, header, message);
            Container.ReleaseExport(ss);
            return result;
        }

        protected bool? ShowYesNoCancelQuestion(string header, string message)
        {
            var ss = Container.GetExport<IQuestionService>();
            var view = GetMainView();
            var result = ss.Value.ShowYesNoCancelQuestion(view, header, message);
            container.ReleaseExport(ss);
            return result;
        }

        /// <summary>
        /// Re-evaluates SelectionEnabled with the same rule as ListInEditChanged.
        /// </summary>
        internal void AfterRevert()
        {
            if (multiListViewModel == null)
            {
                return;
            }
            if (currentListViewController == null)
            {
                multiListViewModel.SelectionEnabled = true;
                return;
            }
            if (currentListViewController.Session == null)
            {
                multiListViewModel.SelectionEnabled = true;
                return;
            }
            multiListViewModel.SelectionEnabled = !currentListViewController.Session.IsDirty;
        }
    }
}
