/*
 * Builds the element panel data for GIS elements: a type label, detail rows and failure texts
 * written into an ElementInfo. The covered elements are digital inputs, digital output valves,
 * warning sensors, main lines, water levels, meters, and digital input and output groups. Each
 * Fill method loads one entity by id through its own SAL service, sets ei.ElementType, appends
 * rows to ei.Details and ei.Failures, and returns the entity's field unit id. The "Other" variants
 * report less than their full counterparts. Date and time rows are formatted with the controller's
 * UtcOffset. Connection rows are delegated to FillPhysicalConnection, with the loading service's
 * preview delegate passed in.
 */
using SYTAREX.Application;
using ElreLio.AppLogic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin.Security;

using SYTAREX.Common;
using SYTAREX.Resources;
using SYTAREX.Domain;
using ICC.App.Factory;
using WD.Model.Entities;
using ElreLio.AppLogic.Helpers;
using Newtonsoft.Json;

using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Controllers
{
    public partial class GISController : BaseController
    {
        #region Aux Methods, GIS
        /// <summary>
        /// Loads the digital input and reports its on/off state, timing, counters, failures and,
        /// when wired, its physical connection. The returned field unit id is read right after the
        /// load.
        /// </summary>
        private async Task<int> FillDIInfo(int id, ElementInfo ei)
        {
            DigitalInputSAL digitalInputSAL = new DigitalInputSAL();
            DI di = await digitalInputSAL.Get(id, true, true);
            // The type label depends only on OwnerType: the value 27 picks the filter program
            // input label, and any other value gives the plain digital input label.
            ei.ElementType = di.OwnerType == 27 ? IccDictionary.FilterProgramDef_DPInput : IccDictionary.DigitalInput;

            int fieldUnitId = di.FieldUnitId;


            // Both flags are decoded from the same StatusBits. A null StatusBits is read as 0 here
            // and in every later bit test in this method.
            bool stableOn = DigitalInputBL.IsStableOn(di.StatusBits ?? 0);
            bool momentaryOn = DigitalInputBL.IsMomentaryOn(di.StatusBits ?? 0);
            string strOn = IccDictionary.On;
            string strOff = IccDictionary.Off;
            // When the two flags agree, they collapse into a single Status row. Otherwise two rows
            // are written: for example, stable on with momentary off gives StableState = On and
            // MomentaryState = Off, and no Status row.
            if (stableOn == momentaryOn)
            {
                string value = stableOn ? strOn : strOff;
                ei.Details.Add(IccDictionary.Status, value);
            }
            else
            {
                string stableOnValue = stableOn ? strOn : strOff;
                string momentaryOnValue = momentaryOn ? strOn : strOff;
                ei.Details.Add(IccDictionary.StableState, stableOnValue);
                ei.Details.Add(IccDictionary.MomentaryState, momentaryOnValue);
            }
            // The last sample time is formatted with the controller's UtcOffset. The row is left
            // out when no sample is recorded.
            if (di.LastSample != null)
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(di.LastSample, UtcOffset));
            // A null remaining stability time becomes 0 and hides the row, so only positive
            // durations are shown. The total on time and on counter rows that follow are added
            // even when they are zero.
            int remainStabilityTime = di.RemainStabilityTime ?? 0;
            if (remainStabilityTime > 0)
                ei.Details.Add(IccDictionary.IODef_DI_RemainStabilityTime, Utilities.GetFormattedTimeDuration(remainStabilityTime));
            ei.Details.Add(IccDictionary.IODef_DI_TotalOnTime, Utilities.GetFormattedTimeDuration(di.TotalOnTime));
            ei.Details.Add(IccDictionary.IODef_DI_OnCounter, di.NumberOns.ToString());

            // The Year > 2000 test screens out unset dates. A null LastOnStarted becomes
            // DateTime.MinValue (year 1) and is skipped. The value is printed with
            // DateTime.ToString, so its format follows the current culture.
            string lastOn = string.Empty;
            DateTime dt = di.LastOnStarted ?? DateTime.MinValue;
            if (dt.Year > 2000)
            {
                lastOn = dt.ToString();
                ei.Details.Add(IccDictionary.IODef_DI_LastOn, lastOn);
            }

            lastOn = string.Empty;
            // The counters reset date is converted from UTC before the same year test, so the test
            // applies to the converted value. The lastOn variable is reused for this second row.
            dt = Utilities.FromUTC(di.CountersResetDate ?? DateTime.MinValue);
            if (dt.Year > 2000)
            {
                lastOn = dt.ToString();
                ei.Details.Add(IccDictionary.IODef_DI_CountersSince, lastOn);
            }

            // The hardware and communication checks read the same status bits independently, so
            // both failures can be listed together.
            if (DigitalInputBL.HasHWProblems(di.StatusBits ?? 0))
                ei.Failures.Add(IccDictionary.HardwareFailure);

            if (DigitalInputBL.HasCommFail(di.StatusBits ?? 0))
                ei.Failures.Add(IccDictionary.CommFail);

            // A connection row is added only when a connection type is set and the IO module id is
            // positive. The input service's own PhysicalConnectionPreview is passed, so the
            // connection text comes from the same service that loaded the input.
            if (di.PhysicalConnectionType != null && di.IOModuleId > 0)
                await FillPhysicalConnection(ei, di.IOModuleChannel, (IOPhysicalConnectionType)di.PhysicalConnectionType, di.IOModuleId, digitalInputSAL.PhysicalConnectionPreview);

            return fieldUnitId;
        }

        /// <summary>
        /// Loads the valve and reports its owner, command or status history, current state and
        /// failures. Valves with CommandUsed are described in Open/Close command terms, and all
        /// others in On/Off status terms.
        /// </summary>
        private async Task<int> FillDOInfo(int id, ElementInfo ei)
        {
            DOValveSAL digitalOutputSAL = new DOValveSAL();
            DOValve doValve = await digitalOutputSAL.Get(id, true, true);

            // The field unit id is captured before the owner lookups. Those lookups also use
            // doValve.FieldUnitId to fetch candidate owners from the same field unit.
            int fieldUnitId = doValve.FieldUnitId;

            ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            // Owner resolution: the owner kind sets the label, and the owner list is searched by
            // OwnerID. A match adds the owner's name. With no match and OwnerID <= 0, the label
            // falls back to digital output; with no match and a positive OwnerID, the owner label
            // stays without a name row. For example, OwnerID 0 gives a digital output, while
            // OwnerID 5 missing from the list gives a main line with no name.
            if (doValve.OwnerType == IrrigationSystemBL.OT_MAINLINE)
            {
                List<MainLineLookupData> ownerList = await DomainBL.DOValve_GetMainLines(doValve.FieldUnitId);
                MainLineLookupData ml = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = IccDictionary.IrrigationSystem_MainLine;
                if (ml != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, ml.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else if (doValve.OwnerType == IrrigationSystemBL.OT_FERTPUMP)
            {
                List<FertPumpLookupData> ownerList = await DomainBL.DOValve_GetFertPumps(doValve.FieldUnitId);
                FertPumpLookupData fertPump = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.FieldUnitType_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else
                ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;

            // Command valves report their last and next commands, their current state, and
            // hardware, communication and abort failures. The other branch reports status history,
            // a possibly remote-derived state, invalid-status checks and remote system problems.
            if (doValve.CommandUsed)
            {
                // With no recorded command, the row reads Unknown and no command time row is
                // added.
                if (doValve.LastCommand != null)
                {
                    string lastCommand = doValve.LastCommand == (int)ValveCommand.Open ? SYTAREX.Resources.IccDictionary.LastCommand_Open : SYTAREX.Resources.IccDictionary.LastCommand_Close;
                    ei.Details.Add(IccDictionary.LastCommand, lastCommand);
                    ei.Details.Add(IccDictionary.LastCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastCommandTime, UtcOffset));
                }
                else
                    ei.Details.Add(IccDictionary.LastCommand, IccDictionary.Unknown);

                // The next command rows appear only when both the queued marker and the command
                // are set. Either one being null hides both rows.
                if (doValve.NextCommandQueued != null && doValve.NextCommand != null)
                {
                    ei.Details.Add(IccDictionary.NextCommand, (doValve.NextCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_Open : IccDictionary.LastCommand_Close);
                    ei.Details.Add(IccDictionary.NextCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.NextCommandTime, UtcOffset));
                }
                // Only a value equal to ValveState.Open reads as open. Any other non-null state is
                // shown as closed, and a null state adds no row.
                if (doValve.CurrentState != null)
                {
                    string currentState = doValve.CurrentState == (int)ValveState.Open ? SYTAREX.Resources.IccDictionary.CurrentState_Open : SYTAREX.Resources.IccDictionary.CurrentState_Close;
                    ei.Details.Add(IccDictionary.CurrentState, currentState);
                }
                // These three failure checks take the whole valve entity rather than a status
                // word, and each adds its own entry independently.
                if (DOValveBL.HasHWFailure(doValve))
                    ei.Failures.Add(IccDictionary.HardwareFailure);
                if (DOValveBL.HasCommFail(doValve))
                    ei.Failures.Add(IccDictionary.CommFail);
                if (DOValveBL.HasAbortCommand(doValve))
                    ei.Failures.Add(IccDictionary.AbortCommand);
            }
            else
            {
                // In this branch a null LastCommand adds nothing, unlike the Unknown row written
                // for command valves.
                if (doValve.LastCommand != null)
                {
                    ei.Details.Add(IccDictionary.LastStatus, (doValve.LastCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_On : IccDictionary.LastCommand_Off);
                    ei.Details.Add(IccDictionary.LastStatusTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastCommandTime, UtcOffset));
                }

                if (doValve.NextCommandQueued != null && doValve.NextCommand != null)
                {
                    ei.Details.Add(IccDictionary.NextStatus, (doValve.NextCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_On : IccDictionary.LastCommand_Off);
                    ei.Details.Add(IccDictionary.NextCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.NextCommandTime, UtcOffset));
                }

                if (doValve.CurrentState != null)
                {
                    // For a valve with FlowStationID 0 in CycleTimes control mode that has a last
                    // command, the last command stands in for the current state. Otherwise
                    // CurrentState is used, with null read as 0. For example, FlowStationID 0,
                    // CycleTimes and LastCommand Open report the valve as On whatever CurrentState
                    // holds.
                    int remoteValveState = doValve.FlowStationID == 0 && doValve.ControlMode == (int)ControlMode.CycleTimes && doValve.LastCommand != null ? doValve.LastCommand ?? 0 : doValve.CurrentState ?? 0;
                    // When a remote system is used, the sync state decoded from State replaces the
                    // value chosen above for the three recognised sync states. Any other sync
                    // state keeps the earlier value.
                    if (doValve.RemoteSystemUsed)
                    {
                        int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                        if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                            remoteValveState = SYTAREX.Resources.IccDictionary.RemoteSystem_Unknown;
                        else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                            remoteValveState = SYTAREX.Resources.IccDictionary.RemoteSystem_On;
                        else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                            remoteValveState = DOValveBL.GetRemoteSystemValveState(doValve.State);
                    }

                    // Any value other than ValveState.Open is reported as Off.
                    string currentState = remoteValveState == (int)ValveState.Open ? SYTAREX.Resources.IccDictionary.CurrentState_On : SYTAREX.Resources.IccDictionary.CurrentState_Off;
                    ei.Details.Add(IccDictionary.CurrentStatus, currentState);
                }

                // The open-invalid and close-invalid checks are independent, so both can be
                // listed.
                if (DOValveBL.HasOpenInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.OpenInvalid);
                if (DOValveBL.HasCloseInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.CloseInvalid);
                // The sync state is decoded again from State. Each recognised state, Synced
                // included, adds one Failures entry formatted through the RemoteSystemStatus text;
                // for example, PossiblyWrongOpen adds that text filled with WrongOpen. An
                // unrecognised state leaves the text empty and adds nothing.
                if (doValve.RemoteSystemUsed)
                {
                    string remoteSystemStatus = string.Empty;
                    int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                    if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongClosed;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongOpen;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.Synced;
                    if (remoteSystemStatus != string.Empty)
                        ei.Failures.Add(string.Format(SYTAREX.Resources.IccDictionary.RemoteSystemStatus, remoteSystemStatus));
                    // The remote communication failure text is built by joining two resource
                    // strings with a space character. The battery check reads the same State
                    // value.
                    if (DOValveBL.HasCommFailRS(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.RemoteSystem + ' ' + SYTAREX.Resources.IccDictionary.CommFail);
                    if (DOValveBL.HasBatteryLow(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.BatteryLow);
                }
            }
            // The same connection rule as for digital inputs applies, here using the valve
            // service's preview delegate.
            if (doValve.PhysicalConnectionType != null && doValve.IOModuleId > 0)
                await FillPhysicalConnection(ei, doValve.IOModuleChannel, (IOPhysicalConnectionType)doValve.PhysicalConnectionType, doValve.IOModuleId, digitalOutputSAL.PhysicalConnectionPreview);
            return fieldUnitId;
        }

        //WarningSensor
        private async Task<int> FillIPInfo(int id, ElementInfo ei)
        {
            // Handles a warning sensor stored as a DOValve and loaded through the same valve
            // service. The owner resolution, command split, remote state substitution, failures
            // and connection rule are the same as in FillDOInfo.
            DOValveSAL digitalOutputSAL = new DOValveSAL();
            DOValve doValve = await digitalOutputSAL.Get(id, true, true);

            int fieldUnitId = doValve.FieldUnitId;

            ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationPoint_WarningSensor;
            // As in FillDOInfo, the owner kind and OwnerID lookup decide the final label. A
            // missing owner with OwnerID <= 0 falls back to digital output.
            if (doValve.OwnerType == IrrigationSystemBL.OT_MAINLINE)
            {
                List<MainLineLookupData> ownerList = await DomainBL.DOValve_GetMainLines(doValve.FieldUnitId);
                MainLineLookupData ml = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = IccDictionary.IrrigationSystem_MainLine;
                if (ml != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, ml.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else if (doValve.OwnerType == IrrigationSystemBL.OT_FERTPUMP)
            {
                List<FertPumpLookupData> ownerList = await DomainBL.DOValve_GetFertPumps(doValve.FieldUnitId);
                FertPumpLookupData fertPump = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.FieldUnitType_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else
                ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;

            if (doValve.CommandUsed)
            {
                if (doValve.LastCommand != null)
                {
                    string lastCommand = doValve.LastCommand == (int)ValveCommand.Open ? SYTAREX.Resources.IccDictionary.LastCommand_Open : SYTAREX.Resources.IccDictionary.LastCommand_Close;
                    ei.Details.Add(IccDictionary.LastCommand, lastCommand);
                    ei.Details.Add(IccDictionary.LastCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastCommandTime, UtcOffset));
                }
                else
                    ei.Details.Add(IccDictionary.LastCommand, IccDictionary.Unknown);

                if (doValve.NextCommandQueued != null && doValve.NextCommand != null)
                {
                    ei.Details.Add(IccDictionary.NextCommand, (doValve.NextCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_Open : IccDictionary.LastCommand_Close);
                    ei.Details.Add(IccDictionary.NextCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.NextCommandTime, UtcOffset));
                }
                if (doValve.CurrentState != null)
                {
                    // In the command branch, the current state here is worded On/Off, whereas
                    // FillDOInfo words it Open/Close.
                    string currentState = doValve.CurrentState == (int)ValveState.Open ? SYTAREX.Resources.IccDictionary.CurrentState_On : SYTAREX.Resources.IccDictionary.CurrentState_Off;
                    ei.Details.Add(IccDictionary.CurrentState, currentState);
                }
                if (DOValveBL.HasHWFailure(doValve))
                    ei.Failures.Add(IccDictionary.HardwareFailure);
                if (DOValveBL.HasCommFail(doValve))
                    ei.Failures.Add(IccDictionary.CommFail);
                if (DOValveBL.HasAbortCommand(doValve))
                    ei.Failures.Add(IccDictionary.AbortCommand);
            }
            else
            {
                if (doValve.LastCommand != null)
                {
                    ei.Details.Add(IccDictionary.LastStatus, (doValve.LastCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_On : IccDictionary.LastCommand_Off);
                    ei.Details.Add(IccDictionary.LastStatusTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.LastCommandTime, UtcOffset));
                }

                if (doValve.NextCommandQueued != null && doValve.NextCommand != null)
                {
                    ei.Details.Add(IccDictionary.NextStatus, (doValve.NextCommand == (int)ValveCommand.Open) ? IccDictionary.LastCommand_On : IccDictionary.LastCommand_Off);
                    ei.Details.Add(IccDictionary.NextCommandTime, SYTAREX.Common.Utilities.GetFormattedDateTime(doValve.NextCommandTime, UtcOffset));
                }

                if (doValve.CurrentState != null)
                {
                    // The same last-command substitution for FlowStationID 0 in CycleTimes mode
                    // applies, then the remote sync override when a remote system is used.
                    int remoteValveState = doValve.FlowStationID == 0 && doValve.ControlMode == (int)ControlMode.CycleTimes && doValve.LastCommand != null ? doValve.LastCommand ?? 0 : doValve.CurrentState ?? 0;
                    if (doValve.RemoteSystemUsed)
                    {
                        int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                        if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                            remoteValveState = SYTAREX.Resources.IccDictionary.RemoteSystem_Unknown;
                        else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                            remoteValveState = SYTAREX.Resources.IccDictionary.RemoteSystem_On;
                        else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                            remoteValveState = DOValveBL.GetRemoteSystemValveState(doValve.State);
                    }

                    string currentState = remoteValveState == (int)ValveState.Open ? SYTAREX.Resources.IccDictionary.CurrentState_On : SYTAREX.Resources.IccDictionary.CurrentState_Off;
                    ei.Details.Add(IccDictionary.CurrentStatus, currentState);
                }

                if (DOValveBL.HasOpenInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.OpenInvalid);
                if (DOValveBL.HasCloseInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.CloseInvalid);
                // Each recognised remote sync state adds one formatted status entry, followed by
                // the remote communication and battery checks on State.
                if (doValve.RemoteSystemUsed)
                {
                    string remoteSystemStatus = string.Empty;
                    int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                    if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongClosed;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongOpen;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.Synced;
                    if (remoteSystemStatus != string.Empty)
                        ei.Failures.Add(string.Format(SYTAREX.Resources.IccDictionary.RemoteSystemStatus, remoteSystemStatus));
                    if (DOValveBL.HasCommFailRS(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.RemoteSystem + ' ' + SYTAREX.Resources.IccDictionary.CommFail);
                    if (DOValveBL.HasBatteryLow(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.BatteryLow);
                }
            }
            // A connection row is added only for a set connection type and a positive IO module
            // id.
            if (doValve.PhysicalConnectionType != null && doValve.IOModuleId > 0)
                await FillPhysicalConnection(ei, doValve.IOModuleChannel, (IOPhysicalConnectionType)doValve.PhysicalConnectionType, doValve.IOModuleId, digitalOutputSAL.PhysicalConnectionPreview);
            return fieldUnitId;
        }

        /// <summary>
        /// Awaits the supplied preview delegate with the channel, connection type and module id,
        /// then stores its result under the Connection key. Taking the delegate as a parameter lets
        /// each caller pass the preview of the service that loaded its entity. The method keeps no
        /// state of its own.
        /// </summary>
        private async Task FillPhysicalConnection(ElementInfo ei, int ioModuleChannel, IOPhysicalConnectionType connectionType, int iomoduleId, PhysicalConnectionPreview physicalConnectionPreview)
        {
            var connection = await physicalConnectionPreview(ioModuleChannel, connectionType, iomoduleId);
            ei.Details.Add(IccDictionary.Connection, connection);
        }

        /// <summary>
        /// Loads a main line and lists its meter, up to four fertilizer pumps, its enabled flag,
        /// its state and any fault description. All lookups are scoped to the main line's field
        /// unit.
        /// </summary>
        private async Task<int> FillMLInfo(int id, ElementInfo ei)
        {
            MainlineSAL mainlineSAL = new MainlineSAL();
            Mainline mainLine = await mainlineSAL.Get(id, true, true);
            int fu = mainLine.FieldUnitId;
            ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
            // The meter is found by the main line's MeterID among the meters listed for the field
            // unit. With no match, no meter row is added.
            List<MeterLookupData> ownerMeterList = await DomainBL.MainLine_GetMeters(mainLine.FieldUnitId);
            MeterLookupData mtr = ownerMeterList.Find(l => l.Id == mainLine.MeterID);
            if (mtr != null)
                ei.Details.Add(SYTAREX.Resources.IccDictionary.NumMeter, mtr.Name);

            // One fertilizer pump list is fetched and searched four times, once per slot. Each
            // slot adds its row only when its id matches; for example, if only Fert1 and Fert3
            // match, only the FertPump1 and FertPump3 rows appear.
            List<FertPumpLookupData> ownerFertPumpList = await DomainBL.MainLine_GetFertPumps(mainLine.FieldUnitId);
            FertPumpLookupData fPmp = ownerFertPumpList.Find(l => l.Id == mainLine.Fert1);
            if (fPmp != null)
                ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump1, fPmp.Name);
            fPmp = ownerFertPumpList.Find(l => l.Id == mainLine.Fert2);
            if (fPmp != null)
                ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump2, fPmp.Name);
            fPmp = ownerFertPumpList.Find(l => l.Id == mainLine.Fert3);
            if (fPmp != null)
                ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump3, fPmp.Name);
            fPmp = ownerFertPumpList.Find(l => l.Id == mainLine.Fert4);
            if (fPmp != null)
                ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump4, fPmp.Name);

            // The Enabled and State rows are always added, whatever the lookups above found.
            ei.Details.Add(SYTAREX.Resources.IccDictionary.Enabled, (mainLine.Enabled) ? IccDictionary.Yes : IccDictionary.No);
            ei.Details.Add(SYTAREX.Resources.IccDictionary.State, MainlineSAL.GetStateDesc(mainLine.State));

            // The fault bits produce at most one Failures entry, the single description from
            // GetFaultDesc, and only when HasFaultDesc reports one.
            if (MainlineSAL.HasFaultDesc(mainLine.FaultBits))
            {
                ei.Failures.Add(MainlineSAL.GetFaultDesc(mainLine.FaultBits));
            }
            return fu;
        }

        /// <summary>
        /// A reduced main line panel with the same Enabled, State and fault rows as FillMLInfo, but
        /// without the meter and fertilizer pump lookups. It makes one service call.
        /// </summary>
        private async Task<int> FillOtherMLInfo(int id, ElementInfo ei)
        {
            MainlineSAL mainlineSAL = new MainlineSAL();
            Mainline mainLine = await mainlineSAL.Get(id, true, true);
            int fu = mainLine.FieldUnitId;
            ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
            string strEnabled = (mainLine.Enabled) ? IccDictionary.Yes : IccDictionary.No;
            ei.Details.Add(SYTAREX.Resources.IccDictionary.Enabled, strEnabled);
            ei.Details.Add(SYTAREX.Resources.IccDictionary.State, MainlineSAL.GetStateDesc(mainLine.State));
            if (MainlineSAL.HasFaultDesc(mainLine.FaultBits))
                ei.Failures.Add(MainlineSAL.GetFaultDesc(mainLine.FaultBits));
            return fu;
        }

        /// <summary>
        /// Resolves the valve's owner exactly as FillDOInfo does, then lists failures only. It adds
        /// no command, state or connection rows, so the owner name is the only possible detail row.
        /// </summary>
        private async Task<int> FillOtherValveInfo(int id, ElementInfo ei)
        {
            DOValveSAL digitalOutputSAL = new DOValveSAL();
            DOValve doValve = await digitalOutputSAL.Get(id, true, true);

            int fieldUnitId = doValve.FieldUnitId;

            ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            if (doValve.OwnerType == IrrigationSystemBL.OT_MAINLINE)
            {
                List<MainLineLookupData> ownerList = await DomainBL.DOValve_GetMainLines(doValve.FieldUnitId);
                MainLineLookupData ml = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
                if (ml != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, ml.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else if (doValve.OwnerType == IrrigationSystemBL.OT_FERTPUMP)
            {
                List<FertPumpLookupData> ownerList = await DomainBL.DOValve_GetFertPumps(doValve.FieldUnitId);
                FertPumpLookupData fertPump = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.FieldUnitType_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else
                ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;

            // The failure set depends on CommandUsed, with the same split as in FillDOInfo:
            // hardware, communication and abort for command valves, and invalid-status and remote
            // checks for the rest.
            if (doValve.CommandUsed)
            {
                if (DOValveBL.HasHWFailure(doValve))
                    ei.Failures.Add(IccDictionary.HardwareFailure);
                if (DOValveBL.HasCommFail(doValve))
                    ei.Failures.Add(IccDictionary.CommFail);
                if (DOValveBL.HasAbortCommand(doValve))
                    ei.Failures.Add(IccDictionary.AbortCommand);
            }
            else
            {
                if (DOValveBL.HasOpenInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.OpenInvalid);
                if (DOValveBL.HasCloseInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.CloseInvalid);
                // The remote status follows the same sync-state mapping: each recognised state
                // adds one formatted entry, and an unrecognised one adds nothing.
                if (doValve.RemoteSystemUsed)
                {
                    string remoteSystemStatus = string.Empty;
                    int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                    if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongClosed;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongOpen;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.Synced;
                    if (remoteSystemStatus != string.Empty)
                        ei.Failures.Add(string.Format(SYTAREX.Resources.IccDictionary.RemoteSystemStatus, remoteSystemStatus));
                    if (DOValveBL.HasCommFailRS(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.RemoteSystem + ' ' + SYTAREX.Resources.IccDictionary.CommFail);
                    if (DOValveBL.HasBatteryLow(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.BatteryLow);
                }
            }
            return fieldUnitId;
        }

        //WarningSensor
        private async Task<int> FillOtherIPInfo(int id, ElementInfo ei)
        {
            // Handles a warning sensor stored as a DOValve with the same owner resolution and
            // failure-only reporting as FillOtherValveInfo.
            DOValveSAL digitalOutputSAL = new DOValveSAL();
            DOValve doValve = await digitalOutputSAL.Get(id, true, true);

            int fieldUnitId = doValve.FieldUnitId;

            ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationPoint_WarningSensor;
            if (doValve.OwnerType == IrrigationSystemBL.OT_MAINLINE)
            {
                List<MainLineLookupData> ownerList = await DomainBL.DOValve_GetMainLines(doValve.FieldUnitId);
                MainLineLookupData ml = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
                if (ml != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, ml.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else if (doValve.OwnerType == IrrigationSystemBL.OT_FERTPUMP)
            {
                List<FertPumpLookupData> ownerList = await DomainBL.DOValve_GetFertPumps(doValve.FieldUnitId);
                FertPumpLookupData fertPump = ownerList.Find(l => l.Id == doValve.OwnerID);
                ei.ElementType = SYTAREX.Resources.IccDictionary.FieldUnitType_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
                else if (doValve.OwnerID <= 0)
                    ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;
            }
            else
                ei.ElementType = SYTAREX.Resources.IccDictionary.DigitalOutput;

            // Command valves get the hardware, communication and abort checks, while the other
            // branch below runs the invalid-status and remote system checks.
            if (doValve.CommandUsed)
            {
                if (DOValveBL.HasHWFailure(doValve))
                    ei.Failures.Add(IccDictionary.HardwareFailure);
                if (DOValveBL.HasCommFail(doValve))
                    ei.Failures.Add(IccDictionary.CommFail);
                if (DOValveBL.HasAbortCommand(doValve))
                    ei.Failures.Add(IccDictionary.AbortCommand);
            }
            else
            {
                if (DOValveBL.HasOpenInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.OpenInvalid);
                if (DOValveBL.HasCloseInvalidStatus(doValve))
                    ei.Failures.Add(IccDictionary.CloseInvalid);
                // The remote sync state, remote communication failure and low battery all come
                // from the State value.
                if (doValve.RemoteSystemUsed)
                {
                    string remoteSystemStatus = string.Empty;
                    int unsyncType = DOValveBL.RemoteValveSyncState(doValve.State);
                    if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongClosed)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongClosed;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_PossiblyWrongOpen)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.WrongOpen;
                    else if (unsyncType == (int)RemoteSystemValveStatus.RemoteStatus_Synced)
                        remoteSystemStatus = SYTAREX.Resources.IccDictionary.Synced;
                    if (remoteSystemStatus != string.Empty)
                        ei.Failures.Add(string.Format(SYTAREX.Resources.IccDictionary.RemoteSystemStatus, remoteSystemStatus));
                    if (DOValveBL.HasCommFailRS(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.RemoteSystem + ' ' + SYTAREX.Resources.IccDictionary.CommFail);
                    if (DOValveBL.HasBatteryLow(doValve.State))
                        ei.Failures.Add(SYTAREX.Resources.IccDictionary.BatteryLow);
                }
            }
            return fieldUnitId;
        }

        /// <summary>
        /// Loads the analog input and labels it as a water level. The only detail row is the stored
        /// image file location, added as it is, and the field unit id is returned.
        /// </summary>
        private async Task<int> FillOtherWLInfo(int id, ElementInfo ei)
        {
            AnalogInputSAL analogInputSAL = new AnalogInputSAL();
            AnalogInput analogInput = await analogInputSAL.Get(id, true, true);
            int fu = analogInput.FieldUnitId;
            ei.ElementType = SYTAREX.Resources.IccDictionary.WaterLevel;
            ei.Details.Add(SYTAREX.Resources.IccDictionary.ImageFileLocation, analogInput.ImageFileLocation);
            return fu;
        }

        /// <summary>
        /// Loads a meter, names its owning main line or fertilizer pump if one refers to it, and
        /// reports the accounting mode and flow.
        /// </summary>
        private async Task<int> FillOtherMeterInfo(int id, ElementInfo ei)
        {
            MeterSAL meterSAL = new MeterSAL();
            Meter meter = await meterSAL.Get(id, true, true);

            ei.ElementType = SYTAREX.Resources.IccDictionary.Meter;

            // The owner is found in reverse: the owner list for the meter's field unit is searched
            // for the entry whose MeterID equals this meter's Id. When none matches, the owner
            // label is still set, but no name row is added. Other owner types keep the Meter
            // label.
            if (meter.OwnerType == MeterEditBL.OT_MAINLINE)
            {
                List<MainLineLookupData> ownerMainLineList = await DomainBL.Meter_GetMainLines(meter.FieldUnitId);
                MainLineLookupData mainLine = ownerMainLineList.Find(l => l.MeterID == meter.Id);
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_MainLine;
                if (mainLine != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.MainLine, mainLine.Name);
            }
            else if (meter.OwnerType == MeterEditBL.OT_FERTPUMP)
            {
                List<FertPumpLookupData> ownerFertList = await DomainBL.Meter_GetFertPumps(meter.FieldUnitId);
                FertPumpLookupData fertPump = ownerFertList.Find(l => l.MeterID == meter.Id);
                // For a fertilizer pump owner, this method uses the IrrigationSystem_FertPump
                // label key, whereas the valve methods use FieldUnitType_FertPump.
                ei.ElementType = SYTAREX.Resources.IccDictionary.IrrigationSystem_FertPump;
                if (fertPump != null)
                    ei.Details.Add(SYTAREX.Resources.IccDictionary.FertPump, fertPump.Name);
            }

            // Only AccountingMode.Continuous gives the continuous label, and every other value is
            // shown as accumulated. The lastCommand variable here holds the accounting mode text.
            string lastCommand = meter.AccountingMode == (int)AccountingMode.Continuous ? SYTAREX.Resources.IccDictionary.AM_Continuous : SYTAREX.Resources.IccDictionary.AM_Accumulated;
            ei.Details.Add(IccDictionary.AccountingMode, lastCommand);
            // A null flow is shown as -9999. The "#,0.0" format groups thousands and keeps one
            // decimal using the current culture's separators, so in en-US 1234.56 shows as
            // "1,234.6" and a null flow as "-9,999.0".
            ei.Details.Add(IccDictionary.Flow, (meter.Flow ?? -9999).ToString("#,0.0"));
            // The meter's field unit id is returned, the same id used for the owner lookups.
            return meter.FieldUnitId;
        }
        /// <summary>
        /// Loads a digital input group by id alone. When nothing is found, it returns 0 and leaves
        /// ei unchanged, so no type label, details or failures are written.
        /// </summary>
        async private Task<int> FillDigitalInputGroupInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;

            var dg = await new DigitalInputGroupSAL().Get(id);
            if (dg == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.DigitalInputGroup;

            fieldUnitId = dg.FieldUnitId; 
            
            // The group status bits go to the group-specific business rules, and the hardware and
            // communication failures are checked independently.
            var hwstatus = dg.StatusBits;
            
            if (DigitalInputGroupBL.HasHWProblems(hwstatus))
            {
                ei.Failures.Add(IccDictionary.IODef_DI_Group_HardwareFailures);
            }

            if (DigitalInputGroupBL.HasCommFail(hwstatus))
            {
                ei.Failures.Add(IccDictionary.IODef_DI_Group_CommFail);

            }

            // The value is interpolated with the invariant culture, so its number format does not
            // depend on the request culture. For example, a value of 12 gives the group value
            // label followed by ": 12".
            var cvfmt = IccDictionary.IODef_DI_Group_Value + FormattableString.Invariant($": {dg.Value}");
            ei.Details.Add(IccDictionary.CurrentValue, cvfmt);

            // The last sample row is added only when a sample time is recorded, and it is
            // formatted with the controller's UtcOffset.
            if (dg.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(dg.LastSample, UtcOffset));
            }
            
            return fieldUnitId; 
        }

        /// <summary>
        /// The digital output group counterpart of FillDigitalInputGroupInfo. A missing group
        /// likewise returns 0 with ei unchanged.
        /// </summary>
        async private Task<int> FillDigitalOutputGroupInfo(int id, ElementInfo ei)
        {
            int fieldUnitId = 0;
            
            var dg = await new DigitalOutputGroupSAL().Get(id);
            if (dg == null)
            {
                return fieldUnitId;
            }

            ei.ElementType = IccDictionary.DigitalOutputGroup;

            fieldUnitId = dg.FieldUnitId;
            
            // Here the status bits are read as a plain int and passed to the output group rules.
            int hwstatus = dg.StatusBits;
            if (DigitalOutputGroupBL.HasHWProblems(hwstatus))
            {
                ei.Failures.Add(IccDictionary.IODef_DI_Group_HardwareFailures);

            }

            if (DigitalOutputGroupBL.HasCommFail(hwstatus))
            {
                ei.Failures.Add(IccDictionary.IODef_DI_Group_CommFail);

            }
            
            // The output group value label is combined with the value formatted in the invariant
            // culture, as for input groups.
            var cvfmt = IccDictionary.IODef_DO_Group_Value + FormattableString.Invariant($": {dg.Value}");
            ei.Details.Add(IccDictionary.CurrentValue, cvfmt); 

            // The last sample row appears only when a sample time exists, and it uses the
            // controller's UtcOffset.
            if (dg.LastSample != null)
            {
                ei.Details.Add(IccDictionary.LastSample, Utilities.GetFormattedDateTime(dg.LastSample, UtcOffset));
            }

            return fieldUnitId;
        }

        #endregion Aux Methods, GIS
    }
}
