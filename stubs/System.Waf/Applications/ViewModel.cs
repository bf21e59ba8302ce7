// Stand-in for System.Waf.Applications.ViewModel and ViewModel<TView> of the WPF Application
// Framework (not served here): a view model that holds its view and becomes the view's DataContext.
using System.Waf.Foundation;

namespace System.Waf.Applications
{
    /// <summary>
    /// Holds the view. A top-level view model sets itself as its view's DataContext; a child
    /// (isChild) leaves that to whoever shows it. View may be reassigned or cleared later (a list
    /// hands its shared detail view to each item) without touching any DataContext.
    /// </summary>
    public abstract class ViewModel : Model
    {
        protected ViewModel(IView view) : this(view, false)
        {
        }

        protected ViewModel(IView view, bool isChild)
        {
            View = view;
            if (view != null && !isChild)
            {
                view.DataContext = this;
            }
        }

        public object View { get; set; }
    }

    /// <summary>
    /// The same, with the view typed for the derived class.
    /// </summary>
    public abstract class ViewModel<TView> : ViewModel where TView : IView
    {
        protected ViewModel(TView view) : base(view)
        {
        }

        protected ViewModel(TView view, bool isChild) : base(view, isChild)
        {
        }

        protected TView ViewCore => (TView)View;
    }
}
