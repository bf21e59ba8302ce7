namespace SYTAREX.Application.Reports.Reports.InputsOutputs.DigitalOutputReport
{
    /// <summary>
    /// Data of the DigitalOutput report.
    /// </summary>
    public class DigitalOutputData : DigitalSignalData
    {
        public DigitalOutputData() : base("DigitalOutputData")
        {
        }
    }
}
