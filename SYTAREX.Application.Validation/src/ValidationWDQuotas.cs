using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of quotas, check the entire list
    /// </summary>
    public class ValidationWDQuotas : ValidationListBase<ValidationWDQuota>
    {
        #region Constructors
        /// <summary>
        /// Each quota in the list is checked by ValidationWDQuota; the list base drives the
        /// per-item checks.
        /// </summary>
        public ValidationWDQuotas(ObservableCollection<WDQuota> weatherStationList) : base(weatherStationList) { }
        #endregion

    }
}
