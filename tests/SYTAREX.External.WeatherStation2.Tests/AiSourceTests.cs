/*
 * Checks the driver that takes its figure from the program's own data. The figure is either an
 * analog input stored in a project file or a calculated value read through ICalcValueService, and
 * each is sampled into one record for today.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using IccEntityType = SYTAREX.Application.IccEntityType;
using SYTAREX.Application.Reports.Tests;
using SYTAREX.Domain;
using SYTAREX.External.WS.AI;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class AiSourceTests
    {
        [Fact]
        public async Task AnalogInputSource_IsTheStoredInputOfThatId()
        {
            string project = Path.GetTempFileName();
            File.WriteAllText(project, @"{ ""AI"": [ { ""Id"": 6, ""Value"": 1.5, ""PhysicalConnectionType"": 1 }, { ""Id"": 7, ""Value"": 5.3, ""PhysicalConnectionType"": 2 } ] }");
            // The driver is built from another driver's DriverParametersText, so the settings pass
            // through their text form. AIID 7 picks the second input in the file.
            var driver = new Driver(new Driver { DriverPars = new DriverParameters { ElementType = IccEntityType.AnalogInput, FUID = 2, AIID = 7 } }.DriverParametersText);

            List<WSDataRecord> records;
            // Sample runs inside the StandIn scope over the project file, and the file is deleted
            // once that scope has closed.
            using (new StandIn(project))
                records = await new DriverActions().Sample(driver, 1);
            File.Delete(project);

            var record = Assert.Single(records);
            // The input's value of 5.3 becomes the day's ET, with zero rain.
            Assert.Equal(new WSDataRecordView(DateTime.Today, 5.3, 0), new WSDataRecordView(record));
        }

        [Fact]
        public async Task CalculatedValueSource_IsReadThroughTheCalcValueService()
        {
            var calls = new ServiceCalls();
            // ServiceCalls records each request, so the test can check which id was asked for.
            using (new ServerFake().Serve<ICalcValueService>(calls.Recording<ICalcValueService>((op, r) => Task.FromResult(new CalcValueResponse { CalcValues = new List<CalcValue> { new CalcValue { Id = 9, Value = 2.75 } } }))))
            {
                var driver = new Driver(new Driver { DriverPars = new DriverParameters { ElementType = IccEntityType.CalcValueAnalog, AIID = 9 } }.DriverParametersText);

                var records = await new DriverActions().Sample(driver, 1);

                Assert.Equal(2.75, Assert.Single(records).ET);
                // Exactly one call reaches the calculated value service, with the configured AIID
                // 9 as its Id.
                Assert.Equal(9, ((CalcValueRequest)Assert.Single(calls).Value).Id);
            }
        }
    }
}
