using SYTAREX.Application;
using SYTAREX.Domain.Communications;
using SYTAREX.Domain.Metering;
using SYTAREX.Resources;

namespace SYTAREX.UI.Application.Foundation
{
    public class EntityTypeTranslate
    {
        /// <summary>
        /// Maps an entity type to its localized label. PiccoloXR_Failure shares the PiccoloXR
        /// label, and the calculated-value and water-distribution types use differently named
        /// resource keys. Any type not listed falls back to its numeric enum value, for example
        /// "57", instead of throwing.
        /// </summary>
        public static string GetEntityTypeTranslation(SytarexEntityType entityType)
        {
            string res;

            switch (entityType)
            {
                case SytarexEntityType.AnalogInput:
                    res = SytarexDictionary.AnalogInput;
                    break;
                case SytarexEntityType.AnalogOutput:
                    res = SytarexDictionary.AnalogOutput;
                    break;
                case SytarexEntityType.CommProfile:
                    res = SytarexDictionary.CommProfile;
                    break;
                case SytarexEntityType.DataLogger:
                    res = SytarexDictionary.DataLogger;
                    break;
                case SytarexEntityType.DigitalInput:
                    res = SytarexDictionary.DigitalInput;
                    break;
                case SytarexEntityType.DigitalOutput:
                    res = SytarexDictionary.DigitalOutput;
                    break;
                case SytarexEntityType.DummyFlag:
                    res = SytarexDictionary.DummyFlag;
                    break;
                case SytarexEntityType.ExternalFlag:
                    res = SytarexDictionary.ExternalFlag;
                    break;
                case SytarexEntityType.FertFarm:
                    res = SytarexDictionary.FertFarm;
                    break;
                case SytarexEntityType.FertPump:
                    res = SytarexDictionary.FertPump;
                    break;
                case SytarexEntityType.FieldUnit:
                    res = SytarexDictionary.FieldUnit;
                    break;
                case SytarexEntityType.FieldUnitType:
                    res = SytarexDictionary.FieldUnitType;
                    break;
                case SytarexEntityType.FilterProgram:
                    res = SytarexDictionary.FilterProgram;
                    break;
                case SytarexEntityType.FilterProgramValve:
                    res = SytarexDictionary.FilterProgramValve;
                    break;
                case SytarexEntityType.Impact:
                    res = SytarexDictionary.Impact;
                    break;
                case SytarexEntityType.IRRInetMSlaveMdlc:
                    res = SytarexDictionary.IRRInetMSlaveMdlc;
                    break;
                case SytarexEntityType.IODef_IRRInetMSlave:
                    res = SytarexDictionary.IODef_IRRInetMSlave;
                    break;
                case SytarexEntityType.LocalModule:
                    res = SytarexDictionary.LocalModule;
                    break;
                case SytarexEntityType.LogicFlag:
                    res = SytarexDictionary.LogicFlag;
                    break;
                case SytarexEntityType.MainLine:
                    res = SytarexDictionary.MainLine;
                    break;
                case SytarexEntityType.Meter:
                    res = SytarexDictionary.Meter;
                    break;
                case SytarexEntityType.MeterDigitalInput:
                    res = SytarexDictionary.MeterDigitalInput;
                    break;
                case SytarexEntityType.ParametersProfile:
                    res = SytarexDictionary.ParametersProfile;
                    break;
                case SytarexEntityType.PiccoloXR:
                    res = SytarexDictionary.PiccoloXR;
                    break;
                case SytarexEntityType.PiccoloXR_Failure:
                    res = SytarexDictionary.PiccoloXR;
                    break;
                case SytarexEntityType.PIU:
                    res = SytarexDictionary.PIU;
                    break;
                case SytarexEntityType.SampleProfile:
                    res = SytarexDictionary.SampleProfile;
                    break;
                case SytarexEntityType.SampleProgram:
                    res = SytarexDictionary.SampleProgram;
                    break;
                case SytarexEntityType.Scorpio:
                    res = SytarexDictionary.Scorpio;
                    break;
                case SytarexEntityType.Sensor:
                    res = SytarexDictionary.Sensor;
                    break;
                case SytarexEntityType.SensorDigitalInput:
                    res = SytarexDictionary.SensorDigitalInput;
                    break;
                case SytarexEntityType.VirtualAI:
                    res = SytarexDictionary.VirtualAI;
                    break;
                case SytarexEntityType.VirtualMeter:
                    res = SytarexDictionary.VirtualMeter;
                    break;
                case SytarexEntityType.IrrigationGroup:
                    res = SytarexDictionary.IrrigationGroup;
                    break;
                case SytarexEntityType.IrrigationProgram:
                    res = SytarexDictionary.IrrigationProgram;
                    break;
                case SytarexEntityType.CalcValue_Analog:
                    res = SytarexDictionary.ConditionDef_AnalogCalcValue;
                    break;
                case SytarexEntityType.CalcValue_Digital:
                    res = SytarexDictionary.ConditionDef_DigitalCalcValue;
                    break;
                case SytarexEntityType.WDConsumerPoint:
                    res = SytarexDictionary.WDConsumerPointDef_Header;
                    break;
                case SytarexEntityType.WDDistNode:
                    res = SytarexDictionary.WDDistNodeDef_Header;
                    break;
                case SytarexEntityType.WDWaterSource:
                    res = SytarexDictionary.WDWaterSourceDef_Header;
                    break;
                default:
                    // New enum members show up as bare numbers until a case is added here.
                    res = ((int)entityType).ToString();
                    break;
            }

            return res;
        }
    }
}
