namespace SYTAREX.Application.Reports.Reports.InputsOutputs.SensorReport
{
    /// <summary>
    /// Data of the Sensor report.
    /// </summary>
    public class SensorData : AnalogSignalData
    {
        public SensorData() : base("SensorData")
        {
        }
    }
}
