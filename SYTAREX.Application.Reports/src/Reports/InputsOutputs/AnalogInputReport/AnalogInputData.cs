namespace SYTAREX.Application.Reports.Reports.InputsOutputs.AnalogInputReport
{
    /// <summary>
    /// Data of the AnalogInput report.
    /// </summary>
    public class AnalogInputData : AnalogSignalData
    {
        public AnalogInputData() : base("AnalogInputData")
        {
        }
    }
}
