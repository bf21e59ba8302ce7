/*
 * Builds the information panel shown for a meter or sensor on the GIS map by filling an
 * ElementInfo with an element type, labelled detail values and failure texts. Each fill method
 * creates its own data-access object, loads the entity through it, turns its status bits into
 * failure entries and returns the entity's field unit id to the caller. The meter overload that
 * takes ElementInfo first also reads lookup lists from that same data-access object after Get:
 * owner main lines, fert pumps, irrigation programs and the physical connection preview.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using ElreLio.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace ElreLio.Controllers
{
    /// <summary>
    /// This class represents root web controller for all GIS map urls
    /// </summary>
    public partial class GISController : BaseController
    {
        /// <summary>
        /// Fills the panel for a meter: owner, flow, counter and failures. Returns the meter's field
        /// unit id.
        /// </summary>
        private async Task<int> FillMeterInfo(int id, ElementInfo ei)
        {
            MeterDI_SAL meterSAL = new MeterDI_SAL();
            MeterDI meter = await meterSAL.Get(id, true, true);

            ei.ElementType = SYTAREX.Resources.IccDictionary.Meter;

            // The owner type replaces the generic meter label. The owner is found by matching the
            // lookup entry's MeterID to this meter. If no entry matches, only the element type
            // changes and no owner name is added.
            if (meter.OwnerType == (byte)IccEntityType.MainLine)
            {
                List<MainLineLookupData> ownerMainLineList = meterSAL.MainLinesLookup;
                MainLineLookupData mainLine = ownerMainLineList.Find(l => l.MeterID == meter.Id);
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
                if (mainLine != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, mainLine.Name);
            }
            else if (meter.OwnerType == (byte)IccEntityType.FertPump)
            {
                List<FertPumpLookupData> ownerFertList = meterSAL.FertPumpsLookup;
                FertPumpLookupData fertPump = ownerFertList.Find(l => l.MeterID == meter.Id);
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
            }

            // Flow gets thousands separators and one decimal, and the counter has none. Under a
            // culture using comma and dot, a flow of 1234.56 shows as "1,234.6" and an accumulator
            // of 1234.56 shows as "1,235".
            ei.Details.Add(IccDictionary.Flow, meter.Flow.ToString("#,0.0"));
            ei.Details.Add(IccDictionary.IODef_Meter_AccumCounter, meter.Accumulator.ToString("#,0"));

            // Null status bits count as 0, so no failure is added. The two checks are independent,
            // so a meter can list both hardware and communication failure.
            if (MeterBL.HasHWProblems(meter.StatusBits ?? 0))
                ei.Failures.Add(IccDictionary.HardwareFailure);
            if (MeterBL.HasCommFail(meter.StatusBits ?? 0))
                ei.Failures.Add(IccDictionary.CommFail);
            return meter.FieldUnitId;
        }

        /// <summary>
        /// This method retrieve meter additional informatoion
        /// </summary>
        /// <param name="ei">Element information to fill.</param>
        /// <param name="id">Meter id.</param>
        /// <returns>Field unit id of the meter</returns>
        private async Task<int> FillMeterInfo(ElementInfo ei, int id)
        {
            // Stays 0 when the meter is not found, and in that case ei is returned with nothing
            // filled in.
            int fieldUnitId = 0;
            MeterDI_SAL sal = new MeterDI_SAL();
            MeterDI meter = await sal.Get(id, true, true);
            if (meter == null)
            {
                return fieldUnitId;
            }

            // Any owner type other than main line or fert pump falls back to the generic meter
            // label.
            if (meter.OwnerType == (int)IccEntityType.MainLine)  // If Meter_DI belongs to a Water Meter
            {
                ei.ElementType = IccDictionary.WaterMeter;
            }
            else if (meter.OwnerType == (int)IccEntityType.FertPump) // If Meter_DI belongs to a Fert Meter
            {
                ei.ElementType = IccDictionary.FertMeter;
            }
            else
            {
                ei.ElementType = IccDictionary.Meter;
            }

            fieldUnitId = meter.FieldUnitId;
            int status = meter.StatusBits ?? 0;

            if (MeterBL.HasCommFail(status))
            {
                ei.Failures.Add(IccDictionary.CommFail);
            }

            // The RTU failure bit takes precedence over the generic hardware check. When the bit
            // is set, only the RTU text is added, even if HasHWProblems would also be true.
            // Communication failure is checked separately above, so it can appear alongside
            // either.
            if ((status & (int)MeterDI.StatusBit.RTUFailure) != 0)
            {
                ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_RTUFailure);
            }
            else if (MeterBL.HasHWProblems(status))
            {
                ei.Failures.Add(IccDictionary.HardwareFailure);
            }

            //At this point meter is an instance of the retrieved meter
            string unitAbbr = string.Empty;

            // A null flow unit is looked up as 0. When the cache returns no unit, the current flow
            // detail is left out entirely rather than shown without a unit.
            Unit unit = CacheData.Cache.GetUnit(meter.FlowUnit ?? 0);
            if (unit != null)
            {
                unitAbbr = unit.Abbreviation;
                // The stored flow is converted from cubic meters per hour into the configured
                // unit. It is then formatted with the sample's decimal places and the unit
                // abbreviation.
                string str = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.CubicMeterPerHour, (Unit.Units)unit.Id, meter.Flow),
                    meter.IOSample.DecimalPlaces,
                    unitAbbr);
                ei.Details.Add(IccDictionary.CurrnetFlow, str);
            }

            // The accumulator is handled in the same way, converted from cubic meters and using
            // the meter's own volume decimal places. If no volume unit is found, the line is
            // skipped.
            unit = CacheData.Cache.GetUnit(meter.VolumeUnit);
            if (unit != null)
            {
                unitAbbr = unit.Abbreviation;
                string str = Utilities.GetFormattedValue(UnitBL.Convert(Unit.Units.CubicMeter, (Unit.Units)unit.Id, meter.Accumulator),
                    meter.VolumeDecimalPlaces,
                    unitAbbr);
                ei.Details.Add(IccDictionary.Accumulator, str);
            }

            if (meter.LastSample != null)
            {
                // The last sample time is formatted using the controller's UtcOffset.
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(meter.LastSample, UtcOffset));
            }

            //Add alarm from irragation programs for this meter
            if (IrrigationProgramBL.IsAlarmStatus((byte) meter.ProgramStatus))
            {
                // Only runs when the meter's program status is an alarm status. Each program
                // returned for this meter id adds one failure line of the form "<IrrigationProgram
                // label> <name>: <status text>".
                foreach (IrrigationProgram ip in GetProgramsWithAlarmForValve(sal.IrrigationPrograms, meter.Id))
                {
                    string program = string.Format("{0} {1}", IccDictionary.IrrigationProgram, ip.Name);
                    string txt = string.Empty;
                    // The text comes from the meter's own program status, not the program's.
                    // Statuses other than these four leave the text empty, so the failure line
                    // ends in ": ".
                    if(meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmNoFlow)
                    {
                        txt =SytarexDictionary.IrrigationProgramDef_StatusUnOpen;
                    }
                    else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmLowFlow)
                    {
                        txt = SytarexDictionary.IrrigationProgramDef_StatusLowFlow;
                    }
                    else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.AlarmHighFlow)
                    {
                        txt = SytarexDictionary.IrrigationProgramDef_StatusHighFlow;
                    }
                    else if (meter.ProgramStatus == (int)IrrigationProgram.ProgramStatuses.StopFertNoFlow)
                    {
                        txt = SytarexDictionary.IrrigationProgramDef_StatusStopUnopenFert;
                    }
                    ei.Failures.Add(program + ": " + txt);
                }
            }

            //Add main line information about alarm status
            if (meter.OwnerType == (int)IccEntityType.MainLine)  // If Meter_DI belongs to a Water Meter
            {
                // The main line here is found by the meter's OwnerID. An Alarm of 0 adds nothing.
                // Alarm values other than the three listed still add a line, but with empty text
                // after the colon.
                MainLineLookupData ml = sal.MainLinesLookup.Where(x => x.Id == meter.OwnerID).FirstOrDefault();
                if (ml != null && ml.Alarm > 0)
                {
                    string mainline = string.Format("{0} {1}", IccDictionary.MainLine, ml.Name);
                    string txt = string.Empty;
                    if(ml.Alarm == (byte)MainLine.MainLineAlarms.UncontrolWater)
                    {
                        txt = IccDictionary.MainLineDef_InUncontrolWaterAlarm;
                    }
                    else if (ml.Alarm == (byte)MainLine.MainLineAlarms.UncontrolFert)
                    {
                        txt = IccDictionary.MainLineDef_InUncontrolFertAlarm;
                    }
                    else if (ml.Alarm == (byte)MainLine.MainLineAlarms.Burst)
                    {
                        txt = IccDictionary.MainLineStatus_Burst;
                    }
                    ei.Failures.Add(mainline + ": " + txt);
                }
            }
            else if (meter.OwnerType == (int)IccEntityType.FertPump) // If Meter_DI belongs to a Fert Meter
            {
                FertPumpLookupData fp = sal.FertPumpsLookup.Where(x => x.Id == meter.OwnerID).FirstOrDefault();
                if (fp != null)
                {
                    if(FertPumpBL.IsAlarm(fp.Status))
                    { 
                        string fertpump = string.Format("{0} {1}", IccDictionary.FertPump, fp.Name);
                        string txt = string.Empty;
                        // OutputCommFail is checked first, so when both bits are set only the
                        // uncontrolled text is shown. An alarm with neither bit set adds a line
                        // with empty text.
                        if ((fp.Status & (int)FertPump.FertPumpStatuses.OutputCommFail) != 0)
                        {
                           txt = IccDictionary.FertPumpStatus_Uncontroled;
                        }
                        else if ((fp.Status & (int)FertPump.FertPumpStatuses.UnopenPump) != 0)
                        {
                            txt = IccDictionary.FertPumpStatus_Unopen;
                        }
                        ei.Failures.Add(fertpump + ": " + txt);
                    }
                }
            }

            // The physical connection is added only when a connection type is present and the IO
            // module id is positive.
            if (meter.PhysicalConnectionType != null && meter.IOModuleId > 0)
            {
                //Add physical connection to IO module and digital channel
                await FillPhysicalConnection(ei,
                  meter.IOModuleChannel,
                  (IOPhysicalConnectionType)meter.PhysicalConnectionType.Value,
                  meter.IOModuleId,
                  sal.PhysicalConnectionPreview);
            }
            return fieldUnitId;
        }

        /// <summary>
        /// This method retrieve sensor additional informatoion
        /// </summary>
        /// <param name="ei">Element information to fill.</param>
        /// <param name="id">Sensor id.</param>
        /// <returns>Field unit id of the sensor</returns>
        private async Task<int> FillSensorInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;
            SensorDI_SAL sal = new SensorDI_SAL();
            SensorDI sensor = await sal.Get(id, true, true);
            // A missing sensor returns field unit 0 with ei left unfilled.
            if (sensor == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.Sensor;

            fieldUnitId = sensor.FieldUnitId;

            string unitAbbr = string.Empty;

            // Unlike meter flow, the sensor value is shown as stored, with no unit conversion. The
            // current value line is omitted if the unit is not in the cache.
            Unit unit = CacheData.Cache.GetUnit(sensor.Unit ?? 0);
            if (unit != null)
            {
                unitAbbr = unit.Abbreviation;
                string str = Utilities.GetFormattedValue(sensor.Value,
                    sensor.IOSample.DecimalPlaces,
                    unitAbbr);
                ei.Details.Add(IccDictionary.CurrentValue, str);
            }

            if (sensor.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(sensor.LastSample, UtcOffset));
            }

            // Uses the same rule as the meter: the RTU failure bit suppresses the generic hardware
            // failure text, while communication failure is reported independently.
            int status = sensor.StatusBits ?? 0;
            if (SensorBL.HasCommFail(status))
            {
                ei.Failures.Add(IccDictionary.CommFail);
            }
            if ((status & (int)MeterDI.StatusBit.RTUFailure) != 0)
            {
                ei.Failures.Add(IccDictionary.DigitalOutputHWStatus_RTUFailure);
            }
            else if (SensorBL.HasHWProblems(status))
            {
                ei.Failures.Add(IccDictionary.HardwareFailure);
            }
            if (sensor.PhysicalConnectionType != null && sensor.IOModuleId > 0)
            {
                //Add physical connection to IO module and digital channel
                await FillPhysicalConnection(ei,
                  sensor.IOModuleChannel,
                  (IOPhysicalConnectionType)sensor.PhysicalConnectionType.Value,
                  sensor.IOModuleId,
                  sal.PhysicalConnectionPreview);
            }

            return fieldUnitId;
        }
    }
}
