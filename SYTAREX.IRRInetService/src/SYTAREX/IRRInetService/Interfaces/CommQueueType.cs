/*
 * Lists the kinds of work a communication queue entry can stand for, such as sampling groups of
 * elements, changing valve, meter and sensor values, and field unit or center commands. Every
 * member has an explicit number, so adding one never shifts the others.
 */
namespace SYTAREX.IRRInetService.Interfaces
{
    public enum CommQueueType
    {
        /// <summary>
        /// Unknown is 0, the default value of the enum, and IRRInetServiceCommQueueRequest's
        /// constructor also assigns it.
        /// </summary>
        Unknown = 0,
        SampleAnalogInput = 1,
        SampleAnalogOutput = 2,
        SampleDigitalInput = 3,
        SampleDigitalOutput = 4,
        SampleMeters = 5,
        SampleDummyFlags = 6,
        SampleExternalFlags = 7,
        SampleLogicFlags = 8,
        SampleIrrigationProgram = 9,
        ChangeValveStatus = 10,
        ActivateProgram = 11,
        SuspendGroup = 12,
        SampleFertPumps = 13,
        SampleFilterPrograms = 14,
        SampleMainLines = 15,
        SampleRemoteUnits = 16,
        SampleReportMeters = 17,
        SampleVirtualAIs = 18,
        SampleTatis = 19,
        FieldUnitRunAllMainLines = 20,
        FieldUnitStopAllMainLines = 21,
        SetExternalFlags = 22,
        CenterAliveCommand = 23,
            
        ChangeValveAccumulation = 24,
        ChangeMeter = 25,
        ChangeMeterAccumulation = 26,
        ChangeSensorMeter = 27,
        ChangeSensorAccumulation = 28,
        ChangeVirtualMeterMeter = 29,
        ChangeVirtualMeterAccumulation = 30,
        SampleRemoteMeter = 31,
        /// <summary>
        /// These two members sit outside the contiguous range 0 to 31, at 998 and 999, so code must
        /// not assume the values are dense.
        /// </summary>
        ClearEventsBuffer = 998,
            AutoUploadChanges = 999

    };
}
