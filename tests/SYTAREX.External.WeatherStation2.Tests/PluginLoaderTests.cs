using System;
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    /// <summary>
    /// The program finds each plug-in by its DriverInfo.Guid among the SYTAREX.External.WS*.dll
    /// beside SYTAREX.Application.dll, and its actions in the same assembly, though the WPF settings
    /// view in each cannot load under Mono.
    /// </summary>
    public class PluginLoaderTests
    {
        [Theory]
        [InlineData("{E4A9C3F7-1B2D-4E85-A6C0-9D3B7F15E2A4}", "SYTAREX.External.WS.AI")]
        [InlineData("{7F3E8A21-C6D4-4B19-8A5E-0B2F6C94D7E3}", "SYTAREX.External.WS.CIMIS")]
        [InlineData("{B2E7D5C1-3A94-4F68-8C0E-5F17A2D94C36}", "SYTAREX.External.WS.LogStar")]
        [InlineData("{48F5FE1F-82C5-4942-8E75-27EB084A111A}", "SYTAREX.External.WS.Metos")]
        [InlineData("{3D72B094-E168-434A-999C-0BD15065F68B}", "SYTAREX.External.WS.NetSens")]
        [InlineData("{41D90B46-6D6D-4620-84F7-8051158614B0}", "SYTAREX.External.WS.uManage")]
        [InlineData("{6C1B4E2A-8F3D-4B7A-9E51-2D0C7A93F4B8}", "SYTAREX.External.WS.Pridara")]
        public void GetDriver_FindsThePluginByItsGuid_AndItsActions(string guid, string assembly)
        {
            IDriverData driver = WeatherStationBL.GetDriver(new Guid(guid));

            Assert.Equal(assembly, driver.GetType().Assembly.GetName().Name);
            Assert.Equal(new Guid(guid), driver.DriverInfo.Guid);
            Assert.Equal(assembly, WeatherStationBL.GetDriverAction(new Guid(guid)).GetType().Assembly.GetName().Name);
        }
    }
}
