namespace SYTAREX.Application.Reports.Reports.InputsOutputs.VirtualAnalogInputReport
{
    /// <summary>
    /// Data of the VirtualAnalogInput report.
    /// </summary>
    public class VirtualAnalogInputData : AnalogSignalData
    {
        public VirtualAnalogInputData() : base("VirtualAnalogInputData")
        {
        }
    }
}
