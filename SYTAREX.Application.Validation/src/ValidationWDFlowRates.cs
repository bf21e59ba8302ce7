using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of flow rates, check the entire list
    /// </summary>
    public class ValidationWDFlowRates : ValidationListBase<ValidationWDFlowRate>
    {
        #region Constructors
        /// <summary>
        /// Each flow-rate period is checked by ValidationWDFlowRate through the list base.
        /// </summary>
        public ValidationWDFlowRates(ObservableCollection<WDFlowRate> flowRateList) : base(flowRateList) { }
        #endregion

    }
}
