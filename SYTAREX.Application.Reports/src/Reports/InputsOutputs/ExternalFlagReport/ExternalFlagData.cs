namespace SYTAREX.Application.Reports.Reports.InputsOutputs.ExternalFlagReport
{
    /// <summary>
    /// Data of the ExternalFlag report.
    /// </summary>
    public class ExternalFlagData : DigitalSignalData
    {
        public ExternalFlagData() : base("ExternalFlagData")
        {
        }
    }
}
