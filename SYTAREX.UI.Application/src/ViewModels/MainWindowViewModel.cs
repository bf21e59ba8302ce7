using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading.Tasks;
using SYTAREX.Application;

namespace SYTAREX.UI.Application.ViewModels
{
    /// <summary>
    /// The main window's view model as the composition exports it: the container it was taken
    /// from and the list of field units the main window offers.
    /// </summary>
    [Export]
    public class MainWindowViewModel
    {
        public CompositionContainer Container { get; set; }

        public List<LookupData> FieldUnits { get; private set; }

        /// <summary>
        /// Reads the field units from the server; none when the server gives no list.
        /// </summary>
        public async Task BuildFieldUnitsList()
        {
            FieldUnits = await new FieldUnitSAL().GetLookup() ?? new List<LookupData>();
        }
    }
}
