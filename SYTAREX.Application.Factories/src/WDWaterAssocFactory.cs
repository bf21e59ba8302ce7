/*
 * Creates, resets and copies WDWaterAssoc settings. SetDefault fills request limits, alert
 * thresholds and exceed actions with fixed values. It takes the area, flow and volume units from
 * the current project, each only when the project's value is a named member of the matching
 * WDWaterAssoc unit enum. CopyFromOther transfers these settings and rebuilds the target's water
 * type links so they point at the target. The async path runs SetDefault and then awaits the
 * validation list for the next unused Name.
 */
using System;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Application.Validation;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class WDWaterAssocFactory
    {
        public DefaultsId DefaultId
        {
            get;
            set;
        }

        public WDWaterAssoc CreateWDWaterAssoc()
        {
            WDWaterAssoc wdWaterAssoc = new WDWaterAssoc();

            this.SetDefault(wdWaterAssoc);

            return wdWaterAssoc;
        }

        public void CopyFromOther(WDWaterAssoc source, WDWaterAssoc target)
        {
            // Name and Id are not copied, so the target keeps its own identity.
            target.AreaUnit = source.AreaUnit;

            target.OngoingWeekDefault = source.OngoingWeekDefault;
            target.OngoingWeekMax = source.OngoingWeekMax;
            target.HighFlowExceedPercent = source.HighFlowExceedPercent;
            target.HighFlowWaitTime = source.HighFlowWaitTime;
            target.MaxReqCountDay = source.MaxReqCountDay;
            target.MaxReqCountMonth = source.MaxReqCountMonth;
            target.MaxReqCountWeek = source.MaxReqCountWeek;
            target.MaxReqDepth = source.MaxReqDepth;
            target.MaxReqQuantity = source.MaxReqQuantity;
            target.MaxReqTime = source.MaxReqTime;
            target.MaxReqPeriod = source.MaxReqPeriod;
            target.MaxReqTimeType = source.MaxReqTimeType;
            target.WaterFlowExceedAction = source.WaterFlowExceedAction;
            target.WaterLeakAlertQuantity = source.WaterLeakAlertQuantity;
            target.WaterQuotaExceedAction = source.WaterQuotaExceedAction;
            target.WaterQuotaExceedWarning1 = source.WaterQuotaExceedWarning1;
            target.WaterQuotaExceedWarning2 = source.WaterQuotaExceedWarning2;
            target.WaterUnopenAlertMin = source.WaterUnopenAlertMin;

            target.WaterVolumeUnit = source.WaterVolumeUnit;
            target.FlowUnit = source.FlowUnit;

            // A null collection is created. An existing one is emptied one item at a time, so the
            // target ends with exactly the source's water types and none of its own.
            if (target.WDWaterAssocWaterTypes == null)
            {
                target.WDWaterAssocWaterTypes = new TrackableEntities.Client.ChangeTrackingCollection<WDWaterAssocWaterType>();
            }
            else
                while (target.WDWaterAssocWaterTypes.Count > 0)
                    target.WDWaterAssocWaterTypes.RemoveAt(0);

            // Each link is a new object carrying the target's Id and reference plus the source's
            // WDWaterTypeId, so source link objects are never shared.
            // source.WDWaterAssocWaterTypes must not be null, or the foreach throws.
            foreach (WDWaterAssocWaterType dbut in source.WDWaterAssocWaterTypes)
            {
                WDWaterAssocWaterType newDbut = new WDWaterAssocWaterType();
                newDbut.WDWaterAssocId = target.Id;
                newDbut.WDWaterAssoc = target;
                newDbut.WDWaterTypeId = dbut.WDWaterTypeId;
                target.WDWaterAssocWaterTypes.Add(newDbut);
            }
        }

        public void SetDefault(WDWaterAssoc waterAssoc)
        {
            int groundAreaUnit = ProjectBL.GetProject().GroundAreaUnit;
            // Enum.ToString returns the member name for a defined value and the number's digits
            // otherwise, so a first character above '9' means the value has a name. For example,
            // an undefined 42 becomes "42"; '4' is not above '9', so AreaUnit keeps its current
            // value. A negative value starts with '-', which is also below '9'.
            bool inRange = ((WDWaterAssoc.UnitsOfArea)groundAreaUnit).ToString()[0] > '9';
            if (inRange)
                waterAssoc.AreaUnit = groundAreaUnit;

            waterAssoc.HighFlowExceedPercent = 150;
            waterAssoc.HighFlowWaitTime = 900;
            waterAssoc.MaxReqCountDay = 0;
            waterAssoc.MaxReqCountMonth = 0;
            waterAssoc.MaxReqCountWeek = 0;
            waterAssoc.MaxReqDepth = 0;
            waterAssoc.MaxReqQuantity = 0;
            waterAssoc.MaxReqTime = 0;
            waterAssoc.MaxReqPeriod = (int)WDWaterAssoc.PeriodType.Month;
            waterAssoc.MaxReqTimeType = (int)WDWaterAssoc.RequestTimeUnitsType.Minutes;
            waterAssoc.WaterFlowExceedAction = (int)WDWaterAssoc.WaterFlowExceedActionType.Stop;
            waterAssoc.WaterLeakAlertQuantity = 150;
            waterAssoc.WaterQuotaExceedAction = (int)WDWaterAssoc.OnQuotaExceedActionType.Stop;
            waterAssoc.WaterQuotaExceedWarning1 = 80;
            waterAssoc.WaterQuotaExceedWarning2 = 95;
            waterAssoc.WaterUnopenAlertMin = 0;
            waterAssoc.OngoingWeekDefault = 0;
            waterAssoc.OngoingWeekMax = 0;

            // The same named-member check as for the area unit, applied to the project's flow unit
            // and then its quantity unit; each one calls ProjectBL.GetProject() again.
            int waterFlowUnit = ProjectBL.GetProject().WaterFlowUnit;
            inRange = ((WDWaterAssoc.UnitsOfFlowRate)waterFlowUnit).ToString()[0] > '9';
            if (inRange)
                waterAssoc.FlowUnit = waterFlowUnit;

            int waterQuantityUnit = ProjectBL.GetProject().WaterQuantityUnit;
            inRange = ((WDWaterAssoc.UnitsOfWaterVolume)waterQuantityUnit).ToString()[0] > '9';
            if (inRange)
                waterAssoc.WaterVolumeUnit = waterQuantityUnit;
        }

        public async System.Threading.Tasks.Task<WDWaterAssoc> CreateWDWaterAssoc(ValidationWDWaterAssocs validationList)
        {
            WDWaterAssoc wa = new WDWaterAssoc();
            await this.SetDefault(wa, validationList);
            return wa;
        }

        public async System.Threading.Tasks.Task SetDefault(WDWaterAssoc wa, ValidationWDWaterAssocs validationList)
        {
            this.SetDefault(wa);
            wa.Name = await validationList.GetNextEmptyValue("Name", SytarexDictionary.WDWaterAssocDef_WDWaterAssocAutoNameStart);
        }
    }
}
