/*
 * Turns an entity type enum value into a display label by reading one resource string per known
 * member, and falls back to the member's number for any other value.
 */
using SYTAREX.Application;
using SYTAREX.Resources;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// Holds only a static lookup, so callers use it through the type name and no instance state is
    /// involved.
    /// </summary>
    public class EntityTypeTranslate
    {
        /// <summary>
        /// Maps an entity type to its localized label. The calculated-value and water-distribution types use differently named
        /// resource keys. Any type not listed falls back to its numeric enum value, for example
        /// "57", instead of throwing.
        /// </summary>
        public static string GetEntityTypeTranslation(IccEntityType entityType)
        {
            // Every branch of the switch below, default included, assigns this variable, which is
            // what lets the single return compile without an initial value.
            string res;

            // Case order has no effect on the result, so a new entity type only needs its own case
            // placed anywhere before default.
            switch (entityType)
            {
                case IccEntityType.AnalogInput:
                    res = SytarexDictionary.AnalogInput;
                    break;
                case IccEntityType.AnalogOutput:
                    res = SytarexDictionary.AnalogOutput;
                    break;
                case IccEntityType.CommProfile:
                    res = SytarexDictionary.CommProfile;
                    break;
                case IccEntityType.DataLogger:
                    res = SytarexDictionary.DataLogger;
                    break;
                case IccEntityType.DigitalInput:
                    res = SytarexDictionary.DigitalInput;
                    break;
                case IccEntityType.DigitalOutput:
                    res = SytarexDictionary.DigitalOutput;
                    break;
                case IccEntityType.DummyFlag:
                    res = SytarexDictionary.DummyFlag;
                    break;
                case IccEntityType.ExternalFlag:
                    res = SytarexDictionary.ExternalFlag;
                    break;
                case IccEntityType.FertFarm:
                    res = SytarexDictionary.FertFarm;
                    break;
                case IccEntityType.FertPump:
                    res = SytarexDictionary.FertPump;
                    break;
                case IccEntityType.FieldUnit:
                    res = SytarexDictionary.FieldUnit;
                    break;
                case IccEntityType.FieldUnitType:
                    res = SytarexDictionary.FieldUnitType;
                    break;
                case IccEntityType.FilterProgram:
                    res = SytarexDictionary.FilterProgram;
                    break;
                case IccEntityType.FilterProgramValve:
                    res = SytarexDictionary.FilterProgramValve;
                    break;
                case IccEntityType.Impact:
                    res = SytarexDictionary.Impact;
                    break;
                case IccEntityType.IRRInetMSlaveMdlc:
                    res = SytarexDictionary.IRRInetMSlaveMdlc;
                    break;
                // The plain IRRInetMSlave member reads the IODef_ prefixed key, while the Mdlc
                // variant just above reads a key named after itself, so the two entries are easy
                // to mix up when editing.
                case IccEntityType.IRRInetMSlave:
                    res = SytarexDictionary.IODef_IRRInetMSlave;
                    break;
                case IccEntityType.LocalModule:
                    res = SytarexDictionary.LocalModule;
                    break;
                case IccEntityType.LogicFlag:
                    res = SytarexDictionary.LogicFlag;
                    break;
                case IccEntityType.MainLine:
                    res = SytarexDictionary.MainLine;
                    break;
                // MeterDI and MeterDigitalInput are separate members with separate labels: MeterDI
                // reads the shorter Meter key, and SensorDI below follows the same pattern with
                // the Sensor key.
                case IccEntityType.MeterDI:
                    res = SytarexDictionary.Meter;
                    break;
                case IccEntityType.MeterDigitalInput:
                    res = SytarexDictionary.MeterDigitalInput;
                    break;
                // The resource key is plural (ParametersProfile) while the enum member is
                // singular, so a search by the member name alone will not find it.
                case IccEntityType.ParameterProfile:
                    res = SytarexDictionary.ParametersProfile;
                    break;
                case IccEntityType.PiccoloXR:
                    res = SytarexDictionary.PiccoloXR;
                    break;
                case IccEntityType.PIU:
                    res = SytarexDictionary.PIU;
                    break;
                case IccEntityType.SampleProfile:
                    res = SytarexDictionary.SampleProfile;
                    break;
                case IccEntityType.SampleProgram:
                    res = SytarexDictionary.SampleProgram;
                    break;
                case IccEntityType.Scorpio:
                    res = SytarexDictionary.Scorpio;
                    break;
                case IccEntityType.SensorDI:
                    res = SytarexDictionary.Sensor;
                    break;
                case IccEntityType.SensorDigitalInput:
                    res = SytarexDictionary.SensorDigitalInput;
                    break;
                case IccEntityType.VirtualAI:
                    res = SytarexDictionary.VirtualAI;
                    break;
                case IccEntityType.VirtualMeter:
                    res = SytarexDictionary.VirtualMeter;
                    break;
                case IccEntityType.IrrigationGroup:
                    res = SytarexDictionary.IrrigationGroup;
                    break;
                case IccEntityType.IrrigationProgram:
                    res = SytarexDictionary.IrrigationProgram;
                    break;
                case IccEntityType.CalcValueAnalog:
                    res = SytarexDictionary.ConditionDef_AnalogCalcValue;
                    break;
                case IccEntityType.CalcValueDigital:
                    res = SytarexDictionary.ConditionDef_DigitalCalcValue;
                    break;
                case IccEntityType.WDConsumerPoint:
                    res = SytarexDictionary.WDConsumerPointDef_Header;
                    break;
                case IccEntityType.WDDistNode:
                    res = SytarexDictionary.WDDistNodeDef_Header;
                    break;
                case IccEntityType.WDWaterSource:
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
