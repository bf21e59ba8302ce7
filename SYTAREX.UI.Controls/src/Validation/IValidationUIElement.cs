using System.Collections.Generic;

namespace SYTAREX.UI.Controls.Validation
{
    /// <summary>
    /// Define the validation working
    /// </summary>
    public interface IValidationUIElement
    {
        // Summary;
        //     Gets the error message.
        IList<string> ValidationErrors { get; }
    }
}
