/*
 * Creates and copies WDWaterSource entities. Both creation paths run the synchronous SetDefault,
 * which zeroes the digital input and level sensor ids and clears Disable; the async path then
 * awaits the validation list for the next unused Name. CopyFromOther transfers only the annual
 * capacity and the water type id.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterSourceFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterSource CreateWDWaterSource()
        {
            WDWaterSource wdWaterSource = new WDWaterSource();

            this.SetDefault(wdWaterSource);

            return wdWaterSource;
        }

        public void CopyFromOther(WDWaterSource source, WDWaterSource target)
        {
            // Only these two fields move, so the target's name, ids and sensor links stay as they
            // were.
            target.AnnualCapacity = source.AnnualCapacity;
            target.WDWaterTypeId = source.WDWaterTypeId;
        }

        public void SetDefault(WDWaterSource waterSource)
        {
            waterSource.DigitalInputId = 0;
            waterSource.Disable = null;
            waterSource.LevelSensorId = 0;
        }

        public async System.Threading.Tasks.Task<WDWaterSource> CreateWDWaterSource(ValidationWDWaterSources validationList)
        {
            WDWaterSource di = new WDWaterSource();
            await this.SetDefault(di, validationList);
            return di;
        }
        public async System.Threading.Tasks.Task SetDefault(WDWaterSource ws, ValidationWDWaterSources validationList)
        {
            this.SetDefault(ws);
            ws.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.WDWaterSourceDef_WDWaterSourceAutoNameStart);
        }
    }
}
