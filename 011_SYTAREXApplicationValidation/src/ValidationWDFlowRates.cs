using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Service.Interfaces.Services;
using System.Collections.ObjectModel;
using SYTAREX.Common.ServiceAccess;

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
