/*
 * Creates and copies WDConsumerPoint entities. Both creation paths run the synchronous SetDefault,
 * which clears Disable and picks a random Color; the async path then awaits the validation list
 * for the next unused Name. CopyFromOther transfers the allocation restriction settings. Only when
 * the target has no quota collection yet does it give the target one new quota per source quota.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDConsumerPointFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDConsumerPoint CreateWDConsumerPoint()
        {
            WDConsumerPoint wdConsumerPoint = new WDConsumerPoint();

            this.SetDefault(wdConsumerPoint);

            return wdConsumerPoint;
        }

        public void CopyFromOther(WDConsumerPoint source, WDConsumerPoint target)
        {
            target.RestrictAllocationDays = source.RestrictAllocationDays;
            target.RestrictAllocationEndHour = source.RestrictAllocationEndHour;
            target.RestrictAllocationStartHour = source.RestrictAllocationStartHour;
            target.RestrictAllocationTime = source.RestrictAllocationTime;

            // Quotas are built from WDQuotaFactory defaults, one per source entry, so the target
            // ends up with as many quotas as the source; the source quota values are not read. A
            // target that already has a collection keeps it as it is.
            if (source.CropTypeQuotas != null && target.CropTypeQuotas == null)
            {
                target.CropTypeQuotas = new TrackableEntities.Client.ChangeTrackingCollection<WDQuota>();
                WDQuotaFactory wdQuotaFactory = new WDQuotaFactory();

                foreach (WDQuota wdQuota in source.CropTypeQuotas)
                {
                    WDQuota newWdQuota = wdQuotaFactory.CreateWDQuota();
                    target.CropTypeQuotas.Add(newWdQuota);
                }
            }
        }

        public void SetDefault(WDConsumerPoint consumerPoint)
        {
            consumerPoint.Disable = null;
            // The Random seed is the current millisecond, in the range 0 to 999, and Next()
            // returns a non-negative int that becomes the color.
            int color = new Random(DateTime.Now.Millisecond).Next();
            consumerPoint.Color = color;
        }

        public async System.Threading.Tasks.Task<WDConsumerPoint> CreateWDConsumerPoint(ValidationWDConsumerPoints validationList)
        {
            WDConsumerPoint cp = new WDConsumerPoint();
            await this.SetDefault(cp, validationList);
            return cp;
        }
        public async System.Threading.Tasks.Task SetDefault(WDConsumerPoint ws, ValidationWDConsumerPoints validationList)
        {
            this.SetDefault(ws);
            // Name is set after the synchronous defaults, so the awaited value is the last write
            // to the entity.
            ws.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.WDConsumerPointDef_WDConsumerPointAutoNameStart);
        }
    }
}
