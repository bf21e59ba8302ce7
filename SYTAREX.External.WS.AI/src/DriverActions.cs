/*
 * Sample checks that the data is this assembly's Driver with a source id set. It then awaits the
 * calculated-value or analog-input service layer, chosen by ElementType. The single value it gets
 * back becomes one record with zero precipitation.
 */
using SYTAREX.Application;
using SYTAREX.External.WeatherStation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SYTAREX.External.WS.AI
{
    /// <summary>
    /// Reads the ET source chosen in the settings view, an analog input or an analog calculated
    /// value, and gives today's ET as its current value.
    /// </summary>
    public class DriverActions : IDriverActions
    {
        public DateTime GetNextSample(IDriverData driverData, bool recalculate = false)
        {
            return DateTime.MinValue;
        }

        public async Task<List<WSDataRecord>> Sample(IDriverData driverData, int numberOfDaysToSample)
        {
            Driver driver = driverData as Driver;
            if (driver == null)
                throw new ApplicationException("Not Configured");
            // Id 0 means no source was picked, the same value that keeps OK disabled in the
            // settings view.
            if (driver.DriverPars.AIID == 0)
                throw new ApplicationException("Not Configured - ET source not selected");

            double value;
            // Any other ElementType, including the default AnalogInput, is read as an analog
            // input.
            if (driver.DriverPars.ElementType == IccEntityType.CalcValueAnalog)
            {
                SYTAREX.Domain.CalcValue cv = await new CalcValueSAL().Get(driver.DriverPars.AIID);
                if (cv == null)
                    throw new ApplicationException("ET source not found");
                value = cv.Value;
            }
            else
            {
                SYTAREX.Domain.AI ai = await new AnalogInputSAL().Get(driver.DriverPars.AIID);
                if (ai == null)
                    throw new ApplicationException("ET source not found");
                value = ai.Value;
            }

            // Exactly one record is returned, whatever day count was asked for.
            return new List<WSDataRecord> { new WSDataRecord { Date = DateTime.Today, ET = value, PP = 0 } };
        }

        public async Task<string> GetDriverParameters(IDriverData driverData)
        {
            Driver driver = driverData as Driver;
            return driver.DriverParametersText;
        }
    }
}
