/*
 * Checks a WDQuota: its name, through the three-argument CheckName overload, and a quota factor
 * within 0 to 9999 inclusive. A bad factor is filed under the QuotaFactor key, which
 * GetSpecificPropertyName maps to its label.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Validation
{
    public class ValidationWDQuota : ValidationBase
    {
        public async override Task CheckValidity()
        {
            WDQuota quota = Model as WDQuota;

            if (quota == null)
                return;

            // Calls the overload that takes 50 and false, not the two-argument form used by most
            // validators here.
            await CheckName(quota.Name, 50, false);

            // Both 0 and 9999 pass, while 10000 and -1 fail.
            if (quota.QuotaFactor < 0 || quota.QuotaFactor > 9999)
                SetErrorValidation("QuotaFactor", string.Format(SytarexDictionary.Messages_ErrorRange, 0, 9999));
        }

        public enum ValidationProperty
        {
            QuotaFactor
        }

        protected override string GetSpecificPropertyName(string property)
        {
            ValidationWDQuota.ValidationProperty vp;
            if (!Enum.TryParse(property, out vp))
                return string.Empty;

            switch (vp)
            {
                case ValidationWDQuota.ValidationProperty.QuotaFactor:
                    return SytarexDictionary.WDQuotaDef_QuotaFactor;
                default:
                    return string.Empty;
            }
        }

    }
}
