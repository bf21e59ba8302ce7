/*
 * Checks how entity status bit masks fold into one StatusType and one alarm text. The cases
 * include zero and masks that mix bits of different severity.
 */
using SYTAREX.Resources;
using Xunit;
using static SYTAREX.Common.Utilities;

namespace SYTAREX.Domain.Tests
{
    /// <summary>
    /// Status bits folded into one display severity and one status text, as the entities do it.
    /// </summary>
    public class StatusTests
    {
        [Fact]
        public void TheMostSevereSetBitWinsWhateverItsPlace()
        {
            Assert.Equal(StatusType.Normal, FertPump.GetStatusType(0));
            Assert.Equal(StatusType.Indication, FertPump.GetStatusType((int)FertPump.FertPumpStatuses.InUse));
            // A warning bit set alongside an indication bit gives Warning.
            Assert.Equal(StatusType.Warning, FertPump.GetStatusType((int)(FertPump.FertPumpStatuses.UnopenPump | FertPump.FertPumpStatuses.MeterHWDefective | FertPump.FertPumpStatuses.InUse)));
            Assert.Equal(StatusType.Failed, FertPump.GetStatusType((int)(FertPump.FertPumpStatuses.MeterCommFail | FertPump.FertPumpStatuses.UncontrolPump | FertPump.FertPumpStatuses.ACFailed)));
            // CommFail outranks the uncontrolled and stable bits set beside it.
            Assert.Equal(StatusType.CommunicationFailure, MeterDI.GetStatusType((int)(MeterDI.StatusBit.Uncontrol | MeterDI.StatusBit.CommFail | MeterDI.StatusBit.StableStatus)));
        }

        [Fact]
        public void FirstFaultReplacesTheOkText()
        {
            // Zero has no fault bit, so the OK text is returned.
            Assert.Equal(SytarexDictionary.StatusOK, PIU.GetAlarmStatusText(0));
            Assert.Equal(SytarexDictionary.PiuDef_Failure_CommFailure, PIU.GetAlarmStatusText((int)PIU.StatusBits.CommFailure));
            Assert.NotEqual(SytarexDictionary.StatusOK, SytarexDictionary.PiuDef_Failure_CommFailure);
        }
    }
}
