// Stand-in for System.Waf.Applications.Controller of the WPF Application Framework (not served
// here). The SYTAREX code only names it to find this assembly for a MEF catalog.
namespace System.Waf.Applications
{
    /// <summary>
    /// Base of an application's controllers; it adds no behaviour of its own.
    /// </summary>
    public abstract class Controller
    {
    }
}
