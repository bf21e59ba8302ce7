/*
 * Checks a user balance factor: its name, its fixed factor when that is in use, and every dated
 * value. Each of these numbers must lie within 0 through 3.99 inclusive.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationUserBalanceFactor : ValidationBase
    {
        #region Public Methods

        public async override System.Threading.Tasks.Task CheckValidity()
        {
            UserBalanceFactor ubf = Model as UserBalanceFactor;

            if (ubf == null)
                return;

            await CheckName(ubf.Name, true);

            if (ubf.UseFixFactor)
            {
                if (ubf.Factor < 0 || ubf.Factor > 3.99)
                    SetErrorValidation("ConstantValue", string.Format(SytarexDictionary.Messages_ErrorRange, 0, 3.99));
            }

            if (ubf.UserBalanceFactorValues != null)
                foreach (UserBalanceFactorValue ubfValue in ubf.UserBalanceFactorValues)
                {
                    // Each bad value files its own error under the Value key, prefixed by its
                    // short date. A value of 4 fails and 3.99 passes.
                    if (ubfValue.Value < 0 || ubfValue.Value > 3.99)
                        SetErrorValidation("Value", ubfValue.Date.ToShortDateString() + " " + string.Format(SytarexDictionary.Messages_ErrorRange, 0, 3.99));
                }
        }

        #endregion
    }
}
