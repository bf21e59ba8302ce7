// Stand-in for System.Waf.Applications.IView of the WPF Application Framework (not served here).
namespace System.Waf.Applications
{
    /// <summary>
    /// A view as its view model sees it: the object its bindings read (a WPF control's DataContext).
    /// </summary>
    public interface IView
    {
        object DataContext { get; set; }
    }
}
