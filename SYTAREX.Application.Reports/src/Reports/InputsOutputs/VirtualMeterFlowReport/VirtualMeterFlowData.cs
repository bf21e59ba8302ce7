namespace SYTAREX.Application.Reports.Reports.InputsOutputs.VirtualMeterFlowReport
{
    /// <summary>
    /// Data of the VirtualMeterFlow report.
    /// </summary>
    public class VirtualMeterFlowData : AnalogSignalData
    {
        public VirtualMeterFlowData() : base("VirtualMeterFlowData")
        {
        }
    }
}
