using System.ComponentModel.Composition;
using System.Waf.Applications;

namespace SYTAREX.UI.Application
{
    /// <summary>
    /// The controller of the SYTAREX client, exported with the rest of this assembly. The client
    /// that would run it is not among the parts; the user-view image generator (036) names it to
    /// add this assembly to its composition.
    /// </summary>
    [Export]
    public class ApplicationController : Controller
    {
    }
}
