/*
 * Builds the display model for one fertilizer pump entry of an irrigation program, turning a
 * stored IrrigationProgramFert record into formatted strings. The four-argument constructor copies
 * program and pump identity and sets the time limit. PrepareAllData then resolves units and
 * decimal places from the meter and fills the display strings through the private Get helpers,
 * which read the unit fields it has just set. Each amount appears either as a time duration or as
 * a volume, chosen by the record's FertBasis or the program's IrrigationBase, and the other form
 * is left empty. SetDetailStatus reruns PrepareAllData and packs the remaining amounts and the
 * flow into a status link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using SYTAREX.Resources;
using SYTAREX.Common;
using SYTAREX.Application;

namespace ElreLio.Models
{
    public class IrrigationProgramFertModel: IValidatableObject, IEntity
    {
        public int Id { get; set; }

        public string ProgramName { get; set; }

        public int ProgramIrrigationBase { get;  set; }

        /// <summary>
        /// Volume unit of the meter, used to show fertilizer amounts; it stays null until
        /// PrepareAllData gets a meter, and while null every fertilizer volume string comes out
        /// empty.
        /// </summary>
        public Unit FertUnit;

        /// <summary>
        /// Flow unit resolved from the meter; it drives both FertFlowStr and CanFertByVolume.
        /// </summary>
        private Unit fertFlowUnit;

        /// <summary>
        /// Reads FertPumpEntity, so it works only after the four-argument constructor found a pump
        /// link.
        /// </summary>
        public string StatusImage => FertPumpEntity.StatusImage;

        public UserModel User { get; set; }

        public ElementLinkModel FertPumpEntity { get; private set; }

        int utcOffset;

        public int FertBase { get; set; }

        public Unit FertPulseUnit { get; set; }

        /// <summary>
        /// The default of 14400 is 4*60*60. It is kept for the liter basis, because the constructor
        /// changes it only for other bases.
        /// </summary>
        public int MaxFertTime = 14400;


        public async Task<Unit> GetFertUnit(MeterModel meter)
        {
            // With no meter there is no volume unit, and the volume getters then return empty
            // strings.
            if (meter != null)            
                return await ElreLioUtils.GetUnit(meter.VolumeUnit);
            return null;
        }

        public string WaterBeforeFertTimeStr { get; set; }

        private string GetWaterBeforeFertTimeStr(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            // The time form is used when IrrigationBase is anything but 3; PreFertWater is cut to
            // an int before formatting.
            if( ipf != null && ipm != null && ipm.IrrigationBase != 3)
                return Utilities.GetFormattedTimeDuration((int)ipf.PreFertWater);
            return string.Empty;
        }

        public string WaterBeforeFertQuantity { get; set; }
        public async Task<string> GetWaterBeforeFertQuantity(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            // The volume counterpart of the time form applies only to IrrigationBase 3 with a
            // water flow unit. The stored value is taken as cubic metres, converted to the
            // program's water unit and rounded to WaterDecimalPlaces.
            if (ipm == null || ipf == null || ipm.IrrigationBase != 3 || ipm.WaterFlowUnit == null)
                return string.Empty;

            return Utilities.GetFormattedValue(Math.Round(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), ipm.waterUnit, ipf.PreFertWater), ipm.WaterDecimalPlaces), ipm.WaterDecimalPlaces, ipm.waterUnit.Abbreviation);
        }

        public string FertTimeStr { get; set; }

        private string GetFertTimeStr(IrrigationProgramFert ipf)
        {
            // The time form applies to any basis except Liter, so exactly one of FertTimeStr and
            // FertQuantity is filled for a given record.
            if(ipf != null && ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
                return Utilities.GetFormattedTimeDuration((int)ipf.FertQuantity);
            return string.Empty;
        }

        public string FertUnitQuantity { get; set; }



        private string GetFertUnitQuantity(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            // Needs the liter basis, a meter unit and a fertilizer type name; FertTypeName is set
            // only when PrepareAllData receives a FertType.
            if (ipf == null || ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter  || FertUnit == null || string.IsNullOrEmpty(FertTypeName) )
                return string.Empty;

            // A zero conversion factor would make the division infinite, so "0" is shown instead.
            if (LitersInFertTypeUnit == 0)
                return "0";
            // Uses at least one decimal, so small amounts are not rounded away. For example,
            // FertQuantity 2 and LitersInFertTypeUnit 5 give 0.4, which would become 0 with zero
            // decimals.
            int decimals = Math.Max(1, FertDecimalPlaces);
            return Utilities.GetFormattedValue(Math.Round(ipf.FertQuantity / LitersInFertTypeUnit, decimals), decimals," ");
        }

        public string FertQuantity { get; set; }

        private async Task<string> GetFertQuantity(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            if (ipf == null || ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter || FertUnit == null)
                return string.Empty;
      
            // Converts the stored cubic-metre amount into the meter's volume unit and rounds it to
            // the meter's volume decimals.
            return Utilities.GetFormattedValue(Math.Round(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), FertUnit, ipf.FertQuantity), FertDecimalPlaces), FertDecimalPlaces, FertUnit.Abbreviation);
        }

        public string RemainFertTimeStr { get; set; }

        private string GetRemainFertTimeStr(IrrigationProgramFert ipf)
        {
            // The remaining amount follows the same basis rule as FertTimeStr.
            if(ipf != null && ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter )
                return Utilities.GetFormattedTimeDuration((int)ipf.RemainingFert);
            return string.Empty;
        }


        public string RemainFertQuantity { get; set; }

        private async Task<string> GetRemainFertQuantity(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            if (ipf == null || ipf.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter || FertUnit == null)
                return string.Empty;

            return Utilities.GetFormattedValue(Math.Round(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), FertUnit, ipf.RemainingFert), FertDecimalPlaces), FertDecimalPlaces, FertUnit.Abbreviation);
        }

        public async Task<string>  GetRemainWaterBeforeFertQuantity(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            if (ipm == null || ipf == null || ipm.IrrigationBase != 3)
                return string.Empty;

            // Remaining pre-fertilizer water, shown as a volume only for IrrigationBase 3, in the
            // program's water unit.
            return Utilities.GetFormattedValue(Math.Round(UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), ipm.waterUnit, ipf.RemainingPreFert), ipm.WaterDecimalPlaces), ipm.WaterDecimalPlaces, ipm.waterUnit.Abbreviation);
        }

        public string RemainWaterBeforeFertTimeStr { get; set; }

        private string GetRemainWaterBeforeFertTimeStr(IrrigationProgramFert ipf, IrrigationProgramModel ipm)
        {
            if (ipm != null && ipf != null && ipm.IrrigationBase != 3)
                return Utilities.GetFormattedTimeDuration((int)ipf.RemainingPreFert);
            return string.Empty;
        }

        /// <summary>
        /// Does the inverse of the display conversion: the value is read in FertUnit and stored in
        /// cubic metres. Negative input and a missing unit leave RemainingFert unchanged, so
        /// PrepareAllData must run first.
        /// </summary>
        public async Task SetRemainFertQuantity(IrrigationProgramFert ipf, double value)
        {
            if (value < 0)
                return;
            var fertUnit = FertUnit;
            if (fertUnit == null)
                return;
            ipf.RemainingFert = UnitBL.Convert(fertUnit,  await ElreLioUtils.GetUnit(Unit.Units.CubicMeter), value);
        }

        public async Task<string> GetFertFlowStr(IrrigationProgramFert ipf, MeterLookupData meter)
        {
            if (fertFlowUnit == null || ipf == null)
                return string.Empty;
            // FertFlow is taken as cubic metres per second and converted to the meter's flow unit.
            var value = UnitBL.Convert(await ElreLioUtils.GetUnit(Unit.Units.CubicMeterPerSecond), fertFlowUnit, ipf.FertFlow);

            string str = string.Empty;
            if(meter != null)
            {
                // Uses the meter's flow decimals and appends the unit abbreviation after a space.
                str = Utilities.GetFormattedValue(value, meter.DecimalPlaces, null) + " " + fertFlowUnit.Abbreviation;
            }
            else
            {
                return string.Empty;
            }
            return str;
        }

        public int FertDecimalPlaces { get; private set; }

        public int FertFlowDecimalPlaces { get; private set; }
        public string FertFlowStr { get; private set; }
        public string FertVolumeUnitStr { get; private set; }

        /// <summary>
        /// Sets only the UTC offset; the pump link, name and limits stay at their defaults.
        /// </summary>
        public IrrigationProgramFertModel(int utcOffset)
        {
            this.utcOffset = utcOffset;
        }

        public IrrigationProgramFertModel(IrrigationProgramModel program, IrrigationProgramFert programFert, FertPumpModel fertPumpEntity, int utcOffset)
        {
            this.utcOffset = utcOffset;
            Id = programFert.Id;
            ProgramName = program.Name;
            ProgramIrrigationBase = program.IrrigationBase;
            ProgramMaxTime = program.MaxWaterTime;

            if (programFert.FertBasis != (byte)IrrigationProgramFertBL.FertilizationBases.Liter)
            {
                // For a time basis the limit depends on the stored amount. Below 14400 it becomes
                // 14399; at or above 14400 it becomes 356400, which is 99*60*60.
                if (programFert.FertQuantity < 4 * 60 * 60)
                {
                    MaxFertTime = 4 * 60 * 60 - 1;
                    
                }
                else
                {
                    MaxFertTime = 99 * 60 * 60;
                    
                }
            }

            FertPump = fertPumpEntity;

            var entity = fertPumpEntity.GetEntityLink();
            // If the pump has no link, StatusText, FertPumpEntity and Name stay null.
            if (entity != null)
            {
                StatusText = entity.StatusText;
                FertPumpEntity = entity;
                this.Name = entity.Name;
            }
        }

        public string RemainWaterBeforeFertQuantity { get; private set; }

        public string Name { get; private set; }
        public string Desc => string.Empty;

        public int AccessId { get; }

        public string StatusText { get; private set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public string BaseClass => "fertpump";

        public bool CanSample { get; private set; }

        public bool CanEdit { get; private set; }

        public int EntityType => 173;
        public int ProgramMaxTime { get; private set; }
        public byte FertType { get; private set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            return Enumerable.Empty<ValidationResult>();
        }

        public ElementLinkModel GetEntityLink()
        {
            return FertPumpEntity;
        }

        /// <summary>
        /// The meter block must run first, because the later getters read FertUnit, fertFlowUnit
        /// and FertDecimalPlaces. The fertType block must also run before GetFertUnitQuantity.
        /// </summary>
        internal async Task PrepareAllData(IrrigationProgramModel ip, IrrigationProgramFert ipf, MeterLookupData meter, FertType fertType)
        {
            if (meter != null)
            {
                var meterModel = new MeterModel(meter, ip.FieldUnit,  utcOffset);
                // The meter model is given the user before its own preparation, and GetFertUnit
                // then reads its VolumeUnit.
                meterModel.User = User;
                await meterModel.PrepareAllData(false);
                FertDecimalPlaces = meter.VolumeDecimalPlaces;
                FertFlowDecimalPlaces = meter.DecimalPlaces;

                fertFlowUnit = await ElreLioUtils.GetUnit(meter.FlowUnit);

                FertUnit = await GetFertUnit(meterModel);
                FertFlowStr = await GetFertFlowStr(ipf, meter);
                FertPulseUnit = await ElreLioUtils.GetUnit(meter.PulseUnit);
            }

            if (fertType != null)
            {
                // With a null fertType the name and factor keep their earlier values, which is
                // what SetDetailStatus relies on.
                FertTypeName = fertType.Name;
                LitersInFertTypeUnit = fertType.LiterInUnit;
            }

            FertBase = ipf.FertBasis;
            FertType = ipf.FertType;
            FertQuantity = await GetFertQuantity(ipf, ip);
            FertUnitQuantity = GetFertUnitQuantity(ipf, ip);
            FertTimeStr = GetFertTimeStr(ipf);

            RemainFertQuantity = await GetRemainFertQuantity(ipf,ip);
            RemainFertTimeStr = GetRemainFertTimeStr(ipf);

            WaterBeforeFertQuantity = await GetWaterBeforeFertQuantity(ipf,ip);
            WaterBeforeFertTimeStr = GetWaterBeforeFertTimeStr(ipf,ip);

            RemainWaterBeforeFertQuantity = await GetRemainWaterBeforeFertQuantity(ipf, ip);
            RemainWaterBeforeFertTimeStr = GetRemainWaterBeforeFertTimeStr(ipf,ip);

            // Needs FertPumpEntity to be non-null, as set by the four-argument constructor.
            Latitude = FertPumpEntity.Latitude;
            Longitude = FertPumpEntity.Longitude;

            CanSample = ip.CanOperate;
            CanEdit = ip.CanEdit;
        }

        public bool CanSetLocation => false;

        public bool CanFertByVolume
        {
            get
            {
                // Volume-based fertilizing is offered only when the meter gives a flow unit with a
                // positive Id.
                if (fertFlowUnit != null && fertFlowUnit.Id > 0)
                    return true;
                return false;
            }
        }

        public FertPumpModel FertPump { get; private set; }

        public string FertTypeName { get; private set; }
        public double LitersInFertTypeUnit { get; private set; }

        /// <summary>
        /// Refreshes every string without a fertilizer type. It then builds a status text with
        /// three lines, joined by &lt;br&gt; and labeled from the resource dictionaries.
        /// </summary>
        internal async Task<ElementLinkModel> SetDetailStatus(IrrigationProgramModel ipm, IrrigationProgramFert ipf, MeterLookupData meter)
        {
            var fp = FertPumpEntity;
            await PrepareAllData(ipm, ipf, meter, null);
            var s = SYTAREX.Resources.IccDictionary.FertPumpDef_RemainingPrefert + ": " + RemainWaterBeforeFertQuantity;
            // When FertBase is 3 the remaining fertilizer is shown as a volume, and otherwise as a
            // time.
            s += "<br>" + SYTAREX.Resources.SytarexDictionary.IrrigationProgramDef_Fert_RemainingFert + ": " + ((FertBase == 3)? RemainFertQuantity: RemainFertTimeStr);
            s += "<br>" + SYTAREX.Resources.IccDictionary.FertPumpDef_ActualFlow + ": " + FertFlowStr;

            // Copies every field of the pump link except the status text, which is replaced by the
            // text built above.
            return new ElementLinkModel(fp.Id, fp.Name, fp.Desc, s, fp.StatusImage, fp.Type, fp.Latitude, fp.Longitude, fp.Value);
        }
    }
}
