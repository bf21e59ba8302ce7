/*
 * Names the kinds of I/O element in one enum whose members take implicit values from 0 in
 * declaration order, so DI is 0 and IOVirtualAI_Object is 19.
 */
namespace SYTAREX.Application
{
    /// <summary>
    /// Kind of I/O element a validation entry (IOChannelValidationList.IOType) describes.
    /// </summary>
    public enum ElementTypes
    {
        /// <summary>
        /// Inserting or reordering a member changes the number of every member declared after it.
        /// </summary>
        DI,
        AI,
        Counter,
        Sensor,
        Meter,
        AnalogMeter,
        PulseCounting,
        VirtualDigital,
        VirtualAnalogic,
        VirtualComposite,
        AnalogVariable,
        MultistateVariable,
        VirtualVariable,
        Block,
        UDT,
        BasicStationsModule,
        EthernetGateway,
        InformerModule,
        IOAI_Base_Object,
        IOVirtualAI_Object,
    }
}
