/*
 * Satisfies IListViewBase with no UI behaviour: most members are empty or return fixed values.
 * DetailView and DataContext store whatever is assigned to them. The customization methods and
 * Close only raise their events to whoever has subscribed.
 */
using System;
using System.Collections.Generic;
using SYTAREX.Domain;
using SYTAREX.UI.Application.Views;
using System.Waf.Applications;
using System.ComponentModel;

namespace SYTAREX.UI.Application.Foundation
{
    public class BaseListView : IListViewBase
    {
        private IItemViewBase view;
        private object dataContext;
        /// <summary>
        /// Raises SaveCustomization only when a handler is attached; RevertCust does the same for
        /// RevertCustomization.
        /// </summary>
        public void SaveCust()
        {
            if (SaveCustomization != null)
            {
                SaveCustomization(this, new EventArgs());
            }
        }

        public void RevertCust()
        {
            if (RevertCustomization != null)
            {
                RevertCustomization(this, new EventArgs());
            }
        }

        public void FocusFirstControl()
        {

        }

        public void FocusRow(ViewModel viewModel)
        {

        }

        /// <summary>
        /// Returns fixed values (not in a multiple list, no customizations, customization hidden),
        /// and the setters discard their input.
        /// </summary>
        public bool InMultipleList
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public List<SYTAREX.Domain.UserCustomization> AvailableGridCustomizations
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public ViewGridCustomization GridCustomization
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public event EventHandler SaveCustomization;

        public event EventHandler RevertCustomization;

        public bool ShowCustomization
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public IItemViewBase DetailView
        {
            get
            {
                return view;
            }

            set
            {
                view = value;
            }
        }

        public event CancelEventHandler Closing;

        /// <summary>
        /// Handlers receive a fresh CancelEventArgs. Close does nothing else, and nothing happens
        /// when no handler is subscribed.
        /// </summary>
        public void Close()
        {
            if (Closing != null)
            {
                var args = new CancelEventArgs();
                Closing(this, args);
            }
        }

        public void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Stores the assigned object unchanged; BaseItemView's DataContext, by contrast, always
        /// returns null.
        /// </summary>
        public object DataContext
        {
            get
            {
                return dataContext;
            }

            set
            {
                dataContext = value;
            }
        }

        public void SetColumnsVisibility(List<string> elementsName, bool visible)
        {

        }
    }
}
