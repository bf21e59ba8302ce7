/*
 * Checks how each *BL class turns packed status integers into display text and a
 * Utilities.StatusType. Status and fault texts join their lines with Environment.NewLine, as the
 * Lines helper does, while tooltips join with "\n". Most texts come from IccDictionary resources,
 * but some are literals such as "Uncontroled" and "Comm Fail". A valve's fault text combines its
 * own bits with those of its owner and its unit.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class StatusTextTests
    {
        private static string Lines(params string[] lines)
        {
            return string.Join(System.Environment.NewLine, lines);
        }

        [Fact]
        public void FertPumpStatusListsEachSetBitInItsFixedOrderAndRatesItsSeverity()
        {
            // Three flags are set at once; the text lists them in the method's own order, with
            // Uncontroled first and InUse last.
            int status = (int)(FertPump.FertPumpStatuses.InUse | FertPump.FertPumpStatuses.UnopenPump | FertPump.FertPumpStatuses.UncontrolPump);

            Assert.Equal(Lines("Uncontroled", IccDictionary.FertPumpStatus_Unopen, IccDictionary.FertPumpStatus_InUse), FertPumpBL.GetStatus(status));
            Assert.Equal(string.Empty, FertPumpBL.GetStatus(0));
            // InUse alone rates only a warning, while the two fault flags beside it raise the
            // rating to Fail.
            Assert.Equal(Utilities.StatusType.Warning, FertPumpBL.GetStatusType((int)FertPump.FertPumpStatuses.InUse));
            Assert.Equal(Utilities.StatusType.Fail, FertPumpBL.GetStatusType(status));
            // A comm failure is a defect but not an alarm.
            Assert.False(FertPumpBL.IsAlarm((int)FertPump.FertPumpStatuses.MeterCommFail));
            Assert.True(FertPumpBL.IsDefective((int)FertPump.FertPumpStatuses.MeterCommFail));
            // The lookup row's text: one word per fault, the output comm fail read as the pump's.
            var row = new FertPumpLookupData { Status = (int)(FertPump.FertPumpStatuses.UncontrolPump | FertPump.FertPumpStatuses.OutputCommFail) };
            // Each word is followed by a space, including the last, and OutputCommFail is shown
            // with the PumpCommFail text.
            Assert.Equal(IccDictionary.FertPump_UncontrolPump + " " + IccDictionary.FertPump_PumpCommFail + " ", FertPumpBL.GetStatusText(row));
        }

        [Fact]
        public void ValveStatusTextNamesASingleFaultAndFoldsSeveralIntoHardwareFailure()
        {
            // As asserted, 0 and 0x10 give literal texts and 0x10000 a dictionary text, while two
            // fault bits together collapse into the single HWFailure text.
            Assert.Equal("Status OK", DigitalOutputBL.StatusText(0));
            Assert.Equal("Comm Fail", DigitalOutputBL.StatusText(0x10));
            Assert.Equal(IccDictionary.DigitalOutputHWStatus_OverCurrent, DigitalOutputBL.StatusText(0x10000));
            Assert.Equal(IccDictionary.HWFailure, DigitalOutputBL.StatusText(0x10 | 0x80000));
            // The owner program's flow alarm follows the fault.
            Assert.Equal(IccDictionary.DigitalOutputHWStatus_OverCurrent + " High Flow",
                DigitalOutputBL.StatusText(0x10000, (byte)IrrigationProgram.ProgramStatuses.AlarmHighFlow));
            // The two bits together rate ErrorWarning, while 0x20 alone rates Error.
            Assert.Equal(Utilities.StatusType.ErrorWarning, DigitalOutputBL.GetStatusType(0x10 | 0x20));
            Assert.Equal(Utilities.StatusType.Error, DigitalOutputBL.GetStatusType(0x20));
        }

        [Fact]
        public void ValveTooltipListsEveryFaultWithCommFailLastAndRtuHidingHardware()
        {
            // Four bits give three lines with CommFail last, and 0x4 alone adds no line, so its
            // tooltip is empty.
            Assert.Equal(IccDictionary.DigitalOutputHWStatus_ACFailure + "\n" + IccDictionary.DigitalOutputHWStatus_RTUFailure + "\n" + IccDictionary.CommFail,
                DigitalOutputBL.StatusTooltip(0x10 | 0x80000 | 0x8 | 0x20));
            Assert.Equal(string.Empty, DigitalOutputBL.StatusTooltip(0x4));
        }

        [Fact]
        public void ValveFaultsNameTheOwnersAlarmsBeforeTheValvesOwn()
        {
            // A valve of a main line: the program's alarm, then the main line's alarm code kept in
            // the upper half of the owner status, then the valve's own fault.
            string text = DigitalOutputBL.GetFaultsText(0x40000, 0, (int)IOPhysicalConnectionType.Local,
                (int)IrrigationProgram.ProgramStatuses.AlarmLowFlow, IccEntityType.MainLine, (int)MainLine.MainLineAlarms.Burst << 16);
            // The main line's alarm is passed shifted left by 16 and still reaches the text; the
            // lines run program alarm, owner alarm, then the valve's own fault.
            Assert.Equal(Lines(IccDictionary.IrrigationProgramStatus_LowFlow, "Burst", IccDictionary.DigitalOutputHWStatus_SolenoidMechanicalProblem), text);

            // A fertilizer pump's valve shows the pump's alarms.
            Assert.Equal("Uncontroled", DigitalOutputBL.GetFaultsText(0, 0, (int)IOPhysicalConnectionType.Local, 0,
                IccEntityType.FertPump, (int)FertPump.FertPumpStatuses.UncontrolPump));

            // On a Scorpio the comm failure is named by the unit's hardware text when it has one,
            // and only otherwise as the valve's.
            Assert.Equal(IccDictionary.CommFail, DigitalOutputBL.GetFaultsText(0x10, 0, (int)IOPhysicalConnectionType.Scorpio, 0, IccEntityType.None, 0));
            // With a non-zero unit hardware status, the text from ScorpioBL.GetHardwareFailure
            // replaces the valve's CommFail, while the assert before it shows the fallback for 0.
            Assert.Equal(ScorpioBL.GetHardwareFailure(0x10000), DigitalOutputBL.GetFaultsText(0x10, 0x10000, (int)IOPhysicalConnectionType.Scorpio, 0, IccEntityType.None, 0));
        }

        [Fact]
        public void SensorTooltipAndFaultsReadTheSensorAndMeterBits()
        {
            // Tooltip lines are joined with "\n", and the meter line is a literal rather than a
            // dictionary entry.
            Assert.Equal(IccDictionary.CommFail + "\n" + "Hardware failure for meter", SensorBL.StatusTooltip(0x4 | 0x1000000));
            // The two bits together rate ErrorWarning, while 0x1000000 alone rates Error.
            Assert.Equal(Utilities.StatusType.ErrorWarning, SensorBL.GetHWStatusType(0x40000000 | 0x8));
            Assert.Equal(Utilities.StatusType.Error, SensorBL.GetHWStatusType(0x1000000));

            // Three sensor status bits give three lines, in the order CommFail, RTU failure,
            // HWFailure.
            Assert.Equal(Lines(IccDictionary.CommFail, IccDictionary.DigitalOutputHWStatus_RTUFailure, IccDictionary.HWFailure),
                SensorBL.GetFaultsText(0x40000000 | 0x10 | 0x8, 0, (byte)IOPhysicalConnectionType.Local));
            // A local module's alarm byte sits in bits 16 to 23 of the hardware status.
            Assert.Equal(IccDictionary.LocalModuleDef_Failure_DIFailure,
                SensorBL.GetFaultsText(0, 0x10000, (byte)IOPhysicalConnectionType.LocalModule));
        }

        [Fact]
        public void AnAnalogOutputFaultRaisesItsStatusType()
        {
            // Adding bit 1 to bit 2 raises the rating from Limited to HasIssues.
            Assert.Equal(Utilities.StatusType.HasIssues, AnalogOutputBL.GetStatusType(1 | 2));
            Assert.Equal(Utilities.StatusType.Limited, AnalogOutputBL.GetStatusType(2));
        }

        [Fact]
        public void AFieldUnitWithACOverCurrentHasAHardwareFailure()
        {
            // AcOverCurrent is set on both the FieldUnit entity and the FldUnitViewLookupData row,
            // and each is reported as a hardware failure.
            Assert.True(FieldUnitBL.HasHWFailure(new FieldUnit { AcOverCurrent = true, Battery2Status = 1 }));
            Assert.True(FieldUnitBL.HasHWFailure(new FldUnitViewLookupData { AcOverCurrent = true, LogicNotEqual = true }));
        }

        [Fact]
        public void AnIRRInetSlaveWithOnlyBatteryLowReportsBatteryLow()
        {
            string tooltip;
            // The status text comes from the VelvetroDef entry, while the tooltip uses the
            // IRRInetMSlaveDef entry.
            Assert.Equal(IccDictionary.VelvetroDef_Failure_BatteryLow, IRRInetMSlaveBL.GetStatus(2, out tooltip));
            Assert.Equal(IccDictionary.IRRInetMSlaveDef_Failure_BatteryLow, tooltip);
        }

        [Fact]
        public void ALocalModuleAnalogInputFailureIsFlaggedAndListed()
        {
            // 0x2 maps to the analog input failure in the text, in the tooltip and in the HWFail
            // rating alike.
            Assert.Equal(IccDictionary.LocalModuleDef_Failure_AIFailure, LocalModuleBL.GetAlarmStatusText(0x2, true));
            Assert.Equal(Utilities.StatusType.HWFail, LocalModuleBL.GetAlarmStatusType(0x2));
            Assert.Equal(IccDictionary.LocalModuleDef_Failure_AIFailure, LocalModuleBL.GetAlarmStatusTooltip(0x2));
        }

        [Fact]
        public void AScorpioWithOnlyBatteryLowReportsBatteryLowAndListsEveryFault()
        {
            string tooltip;
            // Battery low alone names itself in both text and tooltip; adding 0x20 turns the text
            // into the summary LocalModuleDef_ModuleFailure, while the tooltip lists both faults
            // with AC failure first.
            Assert.Equal(IccDictionary.VelvetroDef_Failure_BatteryLow, ScorpioBL.GetStatus(0x2, out tooltip));
            Assert.Equal(IccDictionary.VelvetroDef_Failure_BatteryLow, tooltip);
            Assert.Equal(IccDictionary.LocalModuleDef_ModuleFailure, ScorpioBL.GetStatus(0x20 | 0x2, out tooltip));
            Assert.Equal(IccDictionary.VelvetroDef_Failure_ACFailure + "\n" + IccDictionary.VelvetroDef_Failure_BatteryLow, tooltip);
        }
    }
}
