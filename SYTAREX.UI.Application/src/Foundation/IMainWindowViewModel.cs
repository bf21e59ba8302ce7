/*
 * Declares the contracts that UI view models implement so callers can refresh every tab, re-raise
 * property notifications and sort list rows, resubscribe to and receive dispatch data from the
 * server, react when an item attached to an entity is removed or deleted, and search or expand
 * tree-like tab items. Only signatures are given here; implementations define the behavior.
 */
using SYTAREX.Application;
using System.Collections.Generic;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service;

namespace SYTAREX.UI.Application.Foundation
{
    public interface IMainWindowViewModel
    {
        Task RefreshAllTabs();
    }

    public interface IListViewModel
    {
        void NotifyPropertyChangedInAllEntities(string property);
        object GetPropertyValueForSort(object vm, string property);
        int CompareValues(object x, object y);

        bool DisableAutoSort { get; set; }
        string ListTitle { get; set; }
        string ListSelectionTitle { get; set; }
    }

    public interface IDispatcherNotifier
    {
        void ReSubscribeNotifications();

        void UpdateDataFromServerTask(List<DispatchData> data);
    }

    public interface IHandleOwnerItems
    {
        void RemoveItemFromEntity(int itemId, IccEntityType itemType, IValidatedModel entity);
        void ItemDeleted(int itemId, IccEntityType itemType, IValidatedModel entity);       
    }

    public interface ITabItemViewModel
    {
        List<string> GetEntitySearchStrings();

        System.Collections.ObjectModel.ObservableCollection<System.Waf.Applications.ViewModel> Children { get; set; }
         bool IsExpanded { get; set; }

         int GetId();
    }
}
