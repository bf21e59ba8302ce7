/*
 * Builds WDWaterTypePrice rows linked to a water type and copies price values between rows;
 * WDWaterTypeFactory uses both when copying a water type's prices.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterTypePriceFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterTypePrice CreateWDWaterTypePrice(WDWaterType waterType)
        {
            // The new price starts at today's local midnight and is tied to waterType by both Id
            // and reference, so a null waterType throws.
            return new WDWaterTypePrice() {StartDateTime = DateTime.Now.Date, WDWaterTypeId=waterType.Id, WDWaterType= waterType};
        }

        public void CopyFromOther(WDWaterTypePrice source, WDWaterTypePrice target)
        {
            // WDWaterTypeId and WDWaterType are not copied, so the target stays linked to the
            // water type it was created for.
            target.Price = source.Price;
            target.PriceHigh = source.PriceHigh;
            target.PriceLow = source.PriceLow;
            target.PriceNormal = source.PriceNormal;
            target.StartDateTime = source.StartDateTime;
        }

        public void SetDefault(WDWaterTypePrice waterTypePrice)
        {
        }
    }
}
