/*
 * Creates WDQuota records as yearly, non-factor quotas with both times at SqlDateTime.MinValue.
 * Both Create overloads return the same defaults, and neither assigns a Name.
 */
using SYTAREX.Domain;
using SYTAREX.Application.Validation;
using SYTAREX.Resources;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Data.SqlTypes;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDQuotaFactory
    {
        public DefaultsId DefaultId { get; set; }


        public WDQuota CreateWDQuota()
        {
            var node = new WDQuota();
            SetDefault(node);
            return node;
        }

        public void CopyFromOther(WDQuota source, WDQuota target)
        {
        }

        public void SetDefault(WDQuota node)
        {
            // SqlDateTime.MinValue is the earliest value a SQL Server datetime column accepts, so
            // these placeholders can be stored where DateTime.MinValue would be out of range.
            node.EndTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            node.StartTime = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            node.IsQuotaFactor = false;
            node.QuotaFactor = 0;
            // The enum member is cast to int because TimeType holds its numeric value.
            node.TimeType = (int)WDQuota.TimeTypes.Yearly;
        }

        public async Task<WDQuota> CreateWDQuota(ValidationWDQuotas validationList)
        {
            var ws = new WDQuota();
            SetDefault(ws);
            return ws;
        }
    }
}
