/*
 * Resets and copies the logging, burst and setpoint settings of any IDataLogger. SetDefault ties
 * the logger to a field unit, clears every flag to false, and sets every setpoint, hysteresis and
 * change threshold to null. CopyFromOther copies exactly those same twenty settings but leaves
 * FieldUnitId alone, so a copied logger stays on its own field unit.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class DataLoggerFactory
    {
        /// <summary>
        /// After this call nothing triggers logging or bursts: all LogOn and BurstOn flags are
        /// false, and all four setpoints are disabled with null value and hysteresis.
        /// </summary>
        public void SetDefault(IDataLogger dl, int fuId)
        {
            dl.FieldUnitId = fuId;
            dl.BurstOnSetpointChange = false;
            dl.BurstOnTimeChange = false;
            dl.BurstOnValueChange = false;
            dl.EnableSP1 = false;
            dl.EnableSP2 = false;
            dl.EnableSP3 = false;
            dl.EnableSP4 = false;
            dl.LogOnSetpointChange = false;
            dl.LogOnTimeChange = false;
            dl.LogOnValueChange = false;
            dl.SP1Hysteresis = null;
            dl.SP1Value = null;
            dl.SP2Hysteresis = null;
            dl.SP2Value = null;
            dl.SP3Hysteresis = null;
            dl.SP3Value = null;
            dl.SP4Hysteresis = null;
            dl.SP4Value = null;
            dl.TimeChange = null;
            dl.ValueChange = null;
        }

        /// <summary>
        /// Copies each setting field for field with no checks, so nulls in source become nulls in
        /// target.
        /// </summary>
        public void CopyFromOther(IDataLogger source, IDataLogger target)
        {
            target.BurstOnSetpointChange = source.BurstOnSetpointChange;
            target.BurstOnTimeChange = source.BurstOnTimeChange;
            target.BurstOnValueChange = source.BurstOnValueChange;
            target.EnableSP1 = source.EnableSP1;
            target.EnableSP2 = source.EnableSP2;
            target.EnableSP3 = source.EnableSP3;
            target.EnableSP4 = source.EnableSP4;
            target.LogOnSetpointChange = source.LogOnSetpointChange;
            target.LogOnTimeChange = source.LogOnTimeChange;
            target.LogOnValueChange = source.LogOnValueChange;
            target.SP1Hysteresis = source.SP1Hysteresis;
            target.SP1Value = source.SP1Value;
            target.SP2Hysteresis = source.SP2Hysteresis;
            target.SP2Value = source.SP2Value;
            target.SP3Hysteresis = source.SP3Hysteresis;
            target.SP3Value = source.SP3Value;
            target.SP4Hysteresis = source.SP4Hysteresis;
            target.SP4Value = source.SP4Value;
            target.TimeChange = source.TimeChange;
            target.ValueChange = source.ValueChange;
        }
    }
}
