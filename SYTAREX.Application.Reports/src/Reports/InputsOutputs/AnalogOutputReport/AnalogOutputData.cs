namespace SYTAREX.Application.Reports.Reports.InputsOutputs.AnalogOutputReport
{
    /// <summary>
    /// Data of the AnalogOutput report.
    /// </summary>
    public class AnalogOutputData : AnalogSignalData
    {
        public AnalogOutputData() : base("AnalogOutputData")
        {
        }
    }
}
