/*
 * View contracts built on WAF's IView. IBaseFormView adds closing support through the Closing
 * event that ViewModelBase subscribes to. IListViewBase adds focus, grid customization and
 * detail-view members, and a generic variant focuses rows by trackable entity. Item views, a
 * map-parameters dialog and a busy window with a progress percentage and a cancel command are
 * declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Waf.Applications;

namespace SYTAREX.UI.Application.Views
{
    public interface IBaseFormView:IView
    {
        event System.ComponentModel.CancelEventHandler Closing;

        void Close();

        void OnClosing(System.ComponentModel.CancelEventArgs e);
    }

    public interface IListViewBase : IBaseFormView, IView
    {
        void FocusFirstControl();

        /// <summary>
        /// Takes a WAF ViewModel, whereas IListViewBase&lt;TEntity&gt; focuses by entity instead.
        /// </summary>
        void FocusRow(ViewModel viewModel);
        
        bool InMultipleList { get; set; }

        List<SYTAREX.Domain.UserCustomization> AvailableGridCustomizations{ get; set; }

        SYTAREX.UI.Application.Foundation.ViewGridCustomization GridCustomization { get; set; }

        event EventHandler SaveCustomization;

        event EventHandler RevertCustomization;

        bool ShowCustomization { get; set; }

        IItemViewBase DetailView { get; set; }

        void SetColumnsVisibility(List<String> elementsName, bool visible);
    }


    /// <summary>
    /// This interface does not derive from IListViewBase, so it has none of the customization,
    /// detail-view or column members.
    /// </summary>
    public interface IListViewBase<TEntity> : IBaseFormView, IView
                                            where TEntity : TrackableEntities.ITrackable
    {
        void FocusFirstControl();

        void FocusRow(TEntity entity);
    }

    public interface IItemViewBase :  IView
    {
        void FocusFirstControl();
        
        void ClearCacheData();
    }

    public interface ISetMapViewParams : IView
    {
        double? Latitude { get; set; }
        double? Longitude { get; set; }
        double? Zoom { get; set; }
        String Title { get; set; }

        bool Cancel { get; set; }

        void SetData(double? latitude, double? longitude, double? zoom, String title);       
    }
        
    public interface IBusyWindow : IView
    {
       String Header { get; set; }
       int Percent { get; set; }
       bool HasPercentIndicator { get; set; }
       DelegateCommand CancelCommand { get; set; }

       void Show();
       void Close();
       Nullable<bool> ShowDialog();
    }

}
