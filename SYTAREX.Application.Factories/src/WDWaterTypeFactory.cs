/*
 * Creates and copies WDWaterType entities. Creation runs SetDefault and then, on the async path,
 * awaits the validation list for the next unused Name. CopyFromOther copies the unit and a
 * filtered set of prices through WDWaterTypePriceFactory: the price in force now, plus every price
 * that starts in the future.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterTypeFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterType CreateWDWaterType()
        {
            WDWaterType wdWaterType = new WDWaterType();

            this.SetDefault(wdWaterType);

            return wdWaterType;
        }

        public void CopyFromOther(WDWaterType source, WDWaterType target)
        {
            target.UnitId = source.UnitId;

            WDWaterTypePriceFactory factory = new WDWaterTypePriceFactory();

            DateTime newest = DateTime.MinValue;
            WDWaterTypePrice newestEntity = null;

            // Past prices compete for the newest start before now, and each newer one replaces
            // newestEntity with a fresh copy, so only the last winner survives. Future prices are
            // added at once. Example: prices starting last year, last month and next month give
            // the last-month copy and the next-month copy. target.WDWaterTypePrices must already
            // exist.
            foreach (WDWaterTypePrice source1 in source.WDWaterTypePrices)
            {
                if (newest < source1.StartDateTime && source1.StartDateTime < DateTime.Now)
                {
                    newestEntity = factory.CreateWDWaterTypePrice(target);

                    factory.CopyFromOther(source1, newestEntity);

                    newest = source1.StartDateTime;
                }

                if (source1.StartDateTime > DateTime.Now)
                {
                    WDWaterTypePrice target1 = factory.CreateWDWaterTypePrice(target);
                    factory.CopyFromOther(source1, target1);
                    target.WDWaterTypePrices.Add(target1);
                }
            }

            // The current price is added after the future ones. If no past price was found, newest
            // is still MinValue and nothing is added.
            if (newest != DateTime.MinValue)
            {
                target.WDWaterTypePrices.Add(newestEntity);
            }
        }

        public void SetDefault(WDWaterType waterType)
        {
        }

        public async System.Threading.Tasks.Task<WDWaterType> CreateWDWaterType(ValidationWDWaterTypes validationList)
        {
            WDWaterType di = new WDWaterType();
            await this.SetDefault(di, validationList);
            return di;
        }
        public async System.Threading.Tasks.Task SetDefault(WDWaterType wt, ValidationWDWaterTypes validationList)
        {
            this.SetDefault(wt);
            wt.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.WDWaterTypeDef_WDWaterTypeAutoNameStart);
        }
    }
}
