namespace SYTAREX.Application.Reports.Reports.InputsOutputs.DigitalInputReport
{
    /// <summary>
    /// Data of the DigitalInput report.
    /// </summary>
    public class DigitalInputData : DigitalSignalData
    {
        public DigitalInputData() : base("DigitalInputData")
        {
        }
    }
}
