namespace SYTAREX.Application.IODef
{
    /// <summary>
    /// Kind of element a logic flag condition refers to (LogicFlag.ConditionNType), also used to
    /// ask the server for the elements that logic flags use.
    /// </summary>
    public enum LogicFlagElementType
    {
        Virtual,
        Module,
        VirtualField,
        VirtualTemp,
        VirtualCH,
        VirtualMeter,
        VirtualAI,
        InternalAO,
        AnalogInput,
    }
}
