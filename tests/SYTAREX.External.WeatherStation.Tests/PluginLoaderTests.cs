/*
 * Checks that WeatherStationBL finds each plug-in's driver and actions by GUID, both in the
 * assembly named for that plug-in, and gives null for a GUID no plug-in has. The assembly-wide
 * attribute runs all tests in this assembly one at a time, because tests replace static state such
 * as ServiceHelper.ServiceFactory and CacheData.Cache.
 */
using System;
using SYTAREX.Application;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.External.WeatherStation.Tests
{
    /// <summary>
    /// The plug-ins lie beside SYTAREX.Application.dll, as in the program's folder; each carries a
    /// WPF settings view that cannot load under Mono.
    /// </summary>
    public class PluginLoaderTests
    {
        /// <summary>
        /// Each row pairs a GUID with the assembly name that both the driver and its actions must
        /// come from.
        /// </summary>
        [Theory]
        [InlineData("{1882DDF0-0D4B-4DBB-84FB-EEABC3C0ECA5}", "SYTAREX.External.WS.AgrarMeteorologie")]
        [InlineData("{518268A3-E4FD-480B-95FD-503AAB0533E1}", "SYTAREX.External.WS.AGRIMET")]
        [InlineData("{190FFD98-8858-44FE-8E2D-54332326F874}", "SYTAREX.External.WS.FTP")]
        [InlineData("{3BC1FDE8-728A-4136-9503-33BBE06D0B05}", "SYTAREX.External.WS.MeteoTech")]
        public void GetDriver_FindsThePluginByItsGuid_AndItsActions(string guid, string assembly)
        {
            IDriverData driver = WeatherStationBL.GetDriver(new Guid(guid));

            Assert.NotNull(driver);
            Assert.Equal(new Guid(guid), driver.DriverInfo.Guid);
            Assert.Equal(assembly, driver.GetType().Assembly.GetName().Name);
            IDriverActions actions = WeatherStationBL.GetDriverAction(new Guid(guid));
            Assert.Equal(assembly, actions.GetType().Assembly.GetName().Name);
        }

        [Fact]
        public void GetDriver_UnknownGuid_GivesNull()
        {
            // A freshly made GUID matches no plug-in, and each lookup uses its own new one.
            Assert.Null(WeatherStationBL.GetDriver(Guid.NewGuid()));
            Assert.Null(WeatherStationBL.GetDriverAction(Guid.NewGuid()));
        }
    }
}
