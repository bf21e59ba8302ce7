/*
 * Contract for building the parts of list, item, selection and multi-list screens from a
 * ViewModelPresentation and the list and item view model types. Parts are returned as untyped
 * objects or view interfaces. It also declares steps that prepare views for display and set a
 * grid's row header template.
 */
using System;
using SYTAREX.UI.Application.Foundation;
using SYTAREX.UI.Application.Views;

namespace SYTAREX.UI.Application.Services
{
    public interface IViewService
    {
        object GetListViewToolBar(ViewModelPresentation vmp, Type listViewModel, Type itemViewModel, IListViewBase listView, bool singleRecord);

        object GetListViewGrid(ViewModelPresentation vmp, Type listViewModel, Type itemViewModel, IListViewBase listView);

        object GetListViewFilter(ViewModelPresentation vmp, Type listViewModel, Type itemViewModel, IListViewBase listView);

        object GetSelectionView(ViewModelPresentation vmp, Type multiListViewModel);

        object GetMultiListView(ViewModelPresentation vmp);

        IItemViewBase GetItemView(ViewModelPresentation vmp, Type listViewModel, Type itemViewModel);

        IListViewBase GetListView();

        void PrepareToShow(IListViewBase v);

        void PrepareToShow(ViewModelPresentation vmp, IMultipleListViewBase view);

        void SetGridRowHeader(object listViewGrid, object rowHeaderTemplate);
    }
}
