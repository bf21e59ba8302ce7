using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IccEntityType = SYTAREX.Application.IccEntityType;
using SYTAREX.Domain;
using SYTAREX.External.WS.AI;
using SYTAREX.Service.Interfaces;
using SYTAREX.External.WeatherStation.Tests;
using Xunit;

namespace SYTAREX.External.WeatherStation2.Tests
{
    public class AiSourceTests
    {
        [Fact]
        public async Task AnalogInputSource_IsReadByIdThroughTheAnalogInputService()
        {
            var calls = new ServiceCalls();
            using (new ServerFake().Serve<IAIService>(calls.Recording<IAIService>((op, r) => Task.FromResult(new AIResponse { AIs = new List<AI> { new AI { Id = 7, Value = 5.3 } } }))))
            {
                var driver = new Driver(new Driver { DriverPars = new DriverParameters { ElementType = IccEntityType.AnalogInput, FUID = 2, AIID = 7 } }.DriverParametersText);

                var records = await new DriverActions().Sample(driver, 1);

                var record = Assert.Single(records);
                Assert.Equal(new WSDataRecordView(DateTime.Today, 5.3, 0), new WSDataRecordView(record));
                Assert.Equal(7, ((AIRequest)Assert.Single(calls).Value).SelectById);
            }
        }

        [Fact]
        public async Task CalculatedValueSource_IsReadThroughTheCalcValueService()
        {
            var calls = new ServiceCalls();
            using (new ServerFake().Serve<ICalcValueService>(calls.Recording<ICalcValueService>((op, r) => Task.FromResult(new CalcValueResponse { CalcValues = new List<CalcValue> { new CalcValue { Id = 9, Value = 2.75 } } }))))
            {
                var driver = new Driver(new Driver { DriverPars = new DriverParameters { ElementType = IccEntityType.CalcValueAnalog, AIID = 9 } }.DriverParametersText);

                var records = await new DriverActions().Sample(driver, 1);

                Assert.Equal(2.75, Assert.Single(records).ET);
                Assert.Equal(9, ((CalcValueRequest)Assert.Single(calls).Value).Id);
            }
        }
    }
}
