using SYTAREX.Application;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class MeterFlowTests
    {
        [Fact]
        public void AFlowNearTheTopOfTheFieldRangeSurvivesPacking()
        {
            // 9500 pulses per hour are more than 128 half pulses per 100 seconds.
            Assert.InRange(MeterBL.UnpackFlow(MeterBL.PackFlow(9500)), 9300, 9700);
        }
    }
}
