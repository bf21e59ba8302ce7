namespace SYTAREX.Application.Reports.Reports.InputsOutputs.InternalFlagReport
{
    /// <summary>
    /// Data of the InternalFlag report.
    /// </summary>
    public class InternalFlagData : DigitalSignalData
    {
        public InternalFlagData() : base("InternalFlagData")
        {
        }
    }
}
