namespace SYTAREX.Application.Reports.Reports.InputsOutputs.MeterFlowReport
{
    /// <summary>
    /// Data of the MeterFlow report.
    /// </summary>
    public class MeterFlowData : AnalogSignalData
    {
        public MeterFlowData() : base("MeterFlowData")
        {
        }
    }
}
