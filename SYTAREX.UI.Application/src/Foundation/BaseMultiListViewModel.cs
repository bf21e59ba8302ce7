/*
 * A view model for a screen that holds a selection area, a filter area, a toolbar and one
 * swappable list view, each kept as a bindable property. When the view implements IBaseFormView,
 * its Closing event is passed through OnClosing to this model's own Closing event, so a listener
 * can cancel the close. Replacing the current list view model first cancels any pending edit on
 * the outgoing one. SelectionEnabled and NavigationPath are set from outside, to lock the
 * selection area and to show the chain of forms that led here.
 */
using System.ComponentModel.DataAnnotations;
using System.Waf.Applications;
using SYTAREX.UI.Application.Services;
using SYTAREX.Common;
using System.ComponentModel;
using SYTAREX.Application;
using System.Waf;
using System.Waf.Foundation;
using System.IO.Packaging;
using System.Security;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using SYTAREX.UI.Application.Views;
using Microsoft.Win32;
using SYTAREX.Domain;



namespace SYTAREX.UI.Application.Foundation
{
    public class BaseMultiListViewModel : ViewModel<IMultipleListViewBase>
    {
        /// <summary>
        /// Starts true, so the selection area is usable until a list controller reports unsaved
        /// changes.
        /// </summary>
        private bool selectionEnabled = true;

        public bool SelectionEnabled
        {
            get { return selectionEnabled; }
            // Raises change notification on every assignment, even when the value is unchanged,
            // unlike the view properties below, which compare first.
            set { selectionEnabled = value; RaisePropertyChanged("SelectionEnabled"); }
        }

        [ImportingConstructor]
        public BaseMultiListViewModel(IMultipleListViewBase view) : base(view) { Initialize(); }

        private object currentToolBarView;
        
        public object CurrentToolBarView
        {
            get { return currentToolBarView; }
            set
            {
                // This is a reference comparison: assigning the same instance again raises no
                // notification.
                if (value != currentToolBarView)
                {
                    currentToolBarView = value;
                    RaisePropertyChanged("CurrentToolBarView");
                }
            }
        }

        private object filterView;
        public object FilterView
        {
            get { return filterView; }
            set
            {
                if (value != filterView)
                {
                    filterView = value;
                    RaisePropertyChanged("FilterView");
                }
            }
        }

        private object selectionView;
        public object SelectionView
        {
            get { return selectionView; }
            set
            {
                if (value != selectionView)
                {
                    selectionView = value;
                    RaisePropertyChanged("SelectionView");
                }
            }
        }

        private IListViewBase currentListView;
        public IListViewBase CurrentListView
        {
            get { return currentListView; }
            set 
            { 
                if(value != currentListView)
                {
                    currentListView = value;
                    RaisePropertyChanged("CurrentListView");
                }
            }
        }
        
        private ViewModel<IListViewBase> currentListViewModel;

        public ViewModel<IListViewBase> CurrentListViewModel 
        {
            get { return currentListViewModel; }
            set 
            {
                if (value != currentListViewModel)
                {
                    // If the outgoing model implements IEditableObject, its pending edit is
                    // cancelled before it is replaced, so half-edited values are discarded rather
                    // than kept; assigning null also triggers this.
                    var edit = currentListViewModel as System.ComponentModel.IEditableObject;
                    if(edit != null)
                    {
                        edit.CancelEdit();
                    }
                    currentListViewModel = value;
                    RaisePropertyChanged("CurrentListViewModel");
                }
            }
        }

        public event System.ComponentModel.CancelEventHandler Closing;

        private string[] navigationPath;

        public string[] NavigationPath
        {
            get { return navigationPath; }
            // Only code in this assembly can set the path; the generic controller fills it from
            // its forms stack when it builds the model.
            internal set { navigationPath = value; RaisePropertyChanged("NavigationPath"); }
        }

        public string WindowTitle { get; set; }

        protected virtual void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (Closing != null)
            {
                Closing(this, e);
            }
        }

        /// <summary>
        /// The default hook reports success; derived models can override it.
        /// </summary>
        protected virtual bool OnSave()
        {
            return true;
        }

        private void Initialize()
        {

            // Views that are not IBaseFormView give no close notification, so Closing never fires
            // for them.
            var baseMultiListView = View as IBaseFormView;
            if (baseMultiListView != null)
            {
                baseMultiListView.Closing += view_Closing;
            }
        }

        private void view_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            OnClosing(e);
        }

    }
}
