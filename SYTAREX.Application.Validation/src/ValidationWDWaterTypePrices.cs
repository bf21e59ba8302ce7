using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Collections.ObjectModel;

namespace SYTAREX.Application.Validation
{
    /// <summary>
    /// Validate a list of water type prices, check the entire list
    /// </summary>
    public class ValidationWDWaterTypePrices : ValidationListBase<ValidationWDWaterTypePrice>
    {
        #region Constructors
        /// <summary>
        /// Items are validator instances, and each is checked by ValidationWDWaterTypePrice.
        /// </summary>
        public ValidationWDWaterTypePrices(ObservableCollection<ValidationWDWaterTypePrice> waterTypeList) : base(waterTypeList) { }
        #endregion

    }
}
