namespace SYTAREX.Application.Reports.Reports.InputsOutputs.LogicFlagReport
{
    /// <summary>
    /// Data of the LogicFlag report.
    /// </summary>
    public class LogicFlagData : DigitalSignalData
    {
        public LogicFlagData() : base("LogicFlagData")
        {
        }
    }
}
