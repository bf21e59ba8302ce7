using System.Windows.Controls;
using System.Windows.Data;

namespace SYTAREX.UI.Controls.IrrigationProgram
{
    /// <summary>
    /// Drop-down of the irrigation condition column: shows the conditions the combo box hands it as
    /// its data context, with whatever template the application gives their type.
    /// </summary>
    public class IrrConditionView : ContentControl
    {
        public IrrConditionView()
        {
            SetBinding(ContentProperty, new Binding());
        }
    }
}
