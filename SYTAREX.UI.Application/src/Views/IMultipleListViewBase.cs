using System.Waf.Applications;

namespace SYTAREX.UI.Application.Views
{
    /// <summary>
    /// The view of a form that shows several lists (BaseMultiListViewModel); closing reaches the
    /// view model when the view is also an IBaseFormView.
    /// </summary>
    public interface IMultipleListViewBase : IView
    {
    }
}
