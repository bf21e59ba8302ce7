using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    public class EventTypeBL
    {
        /// <summary>
        /// Applies resource translations to every event type in the list. A null list is ignored.
        /// Items whose IccId is null, zero or negative keep their current Name and Text.
        /// </summary>
        public static void Translate(IList<EventType> eventTypes)
        {
            if (eventTypes == null) return;
            // Fetches the resource manager once and reuses it for every item in the loop.
            var rm = IccDictionary.ResourceManager;
            foreach (var et in eventTypes)
            {
                // A null IccId becomes 0, and the check below then skips that item.
                int iccId = et.IccId ?? 0;
                if (iccId > 0) EventTypeBL.Translate(rm, iccId, et);
            }
        }


        /// <summary>
        /// Translates a single event type. Unlike the list overload, it does not skip a null or
        /// non-positive IccId. A null IccId is looked up as 0, giving the keys "EventType_0" and
        /// "EventTypeText_0".
        /// </summary>
        public static void Translate(EventType et)
        {
            var rm = IccDictionary.ResourceManager;
            var iccId = et.IccId ?? 0;
            Translate(rm, iccId, et);
        }

        /// <summary>
        /// Looks up the name and text for one IccId and overwrites the entity only with values that
        /// are present. For IccId 50 the keys are "EventType_50" and "EventTypeText_50". GetString
        /// resolves against the current UI culture.
        /// </summary>
        public static void Translate(System.Resources.ResourceManager rm, int iccId, EventType et)
        {
            var eventTypeName = string.Format("EventType_{0}", iccId);
            var newName = rm.GetString(eventTypeName);
            var eventTypeTextName = string.Format("EventTypeText_{0}", iccId);
            var newText = rm.GetString(eventTypeTextName);
            // A missing, empty or whitespace-only resource leaves the existing Name in place
            // rather than blanking it. Name and Text are decided independently, so one can be
            // translated while the other is not.
            if (!string.IsNullOrWhiteSpace(newName))
                et.Name = newName;
            if (!string.IsNullOrWhiteSpace(newText))
                et.Text = newText;
        }   // public static void Translate(

        /// <summary>
        /// This array is empty, so anything that enumerates it for this type gets no entries.
        /// </summary>
        public static string[] RuntimeProperties =
        {
         // for export names, event code filter ...
        };
        
        /// <summary>
        /// The numeric values identify columns and are not consecutive: 8 to 10 are unused and the
        /// alarm-only group starts at 11. Changing a value changes which column a stored or passed
        /// number refers to.
        /// </summary>
        public enum Columns
        {
            None = 0,
            Name = 1,
            /// <summary>
            /// Detailed description
            /// </summary>
            Text = 2,
            IccId = 3,
            /// <summary>
            /// Description of the alarm
            /// </summary>
            Alarm = 4,
            /// <summary>
            /// Indicates that is should appear on Failure type notiifcations
            /// </summary>
            Failure = 5,
            /// <summary>
            /// Type group associated with this event type.
            /// Each Event Type is associated with a group. 
            /// The group is determined by the EventCode range in which the event is defined by.
            /// </summary>
            GroupId = 6,
            /// <summary>
            /// Gets or sets the priority to show for the event notification.
            /// </summary>
            Priority = 7,

            // Applies to alarms only
            Trace = 11,    // Trace event. Note that we should save only the last trace of each event.
            /// <summary>
            /// Members 11 to 15 describe alarm handling only: trace, the user action, and the
            /// popup, email and SMS notification flags.
            /// </summary>
            UserAction = 12,    // Action to perform on event notification.
            NotifyPopup = 13,   // Show event as popup on workstation
            NotifyEmail = 14,   // Send event via email.
            NotifySMS = 15      // Send event via SMS.
        }   

        /// <summary>
        /// These are the irrigation program event codes shown on charts. They are consumed as a
        /// list of enum members, so order does not matter for lookups, and a code missing from the
        /// list is not shown. The list also includes FertPumpUnOpened, which is not an irrigation
        /// program code.
        /// </summary>
        public static List<EventCode> ChartIrrigationProgramAlertEvents = new List<EventCode>()
        {
            EventCode.IrrigationProgramCondProgramResetAlarm                 ,        
            EventCode.IrrigationProgramPowerProblemCannotIrrigate            ,        
            EventCode.IrrigationProgramScheduledTaskResumeGroup              ,        
            EventCode.IrrigationProgramStopCommFail                          ,        
            EventCode.IrrigationProgramStoppedStopTime                       ,        
            EventCode.IrrigationProgramUnOpenedAlarm                         ,        
            EventCode.IrrigationProgramUnOpenedFertAlarm                     ,        
            EventCode.IrrigationProgramUserActivate                          ,        
            EventCode.IrrigationProgramUserDeActivate                        ,        
            EventCode.IrrigationProgramUserResetAlarm                        ,        
            EventCode.IrrigationProgramUserResume                            ,        
            EventCode.IrrigationProgramUserSuspend                           ,        
            EventCode.IrrigationProgramWaitCommFail                          ,        
            EventCode.IrrigationProgramWaiting                               ,        
            EventCode.IrrigationProgramHighFlowAlarm                         ,        
            EventCode.IrrigationProgramLowFlowAlarm                          ,        
            EventCode.FertPumpUnOpened                                       ,        
        };
        /// <summary>
        /// These are the main line event codes shown on charts. MainLineStillUncontrolled is listed
        /// twice, so a count taken over this list is one higher than the number of distinct codes.
        /// </summary>
        public static List<EventCode> ChartMainLineAlertEvents = new List<EventCode>()
        {

            EventCode.MainLineStillUncontrolled                    , 
            EventCode.MainLineUncontrolled                         , 
            EventCode.MainLineUncontrolledFert                     , 
            EventCode.MainLineBurstAlarm                           , 
            EventCode.MainLineCondProgramClearMainLineAlarm        , 
            EventCode.MainLineStillUncontrolled                    , 
            EventCode.MainLineUserClearMainLineAlarm               , 
        };
        /// <summary>
        /// These are the fertilizer pump event codes shown on charts. They mix codes from the 91 to
        /// 95 range with codes from the 1300 and 1600 ranges.
        /// </summary>
        public static List<EventCode> ChartFertPumpAlertEvents = new List<EventCode>()
        {

            EventCode.FertPumpCondProgramClearFertPumpAlarm        , 
            EventCode.FertPumpResumed                              , 
            EventCode.FertPumpResumedAutomatically                 , 
            EventCode.FertPumpScheduledTaskResume                  , 
            EventCode.FertPumpStillUncontrolled                    , 
            EventCode.FertPumpSuspended                            , 
            EventCode.FertPumpUnControlled                         , 
            EventCode.FertPumpUserClearFertPumpAlarm               ,
        };

        
        /// <summary>
        /// Each value is the numeric event code. C# allows two members with the same value without
        /// any warning, so check a new value against every region before adding it. Several groups
        /// have a second block of codes above 1000, for example field units at 1501 to 1527 next to
        /// 20 to 49. The ranges in the region titles do not always match the values inside them.
        /// </summary>
        public enum EventCode
        {
            #region  Application Events (1-6)
            /// <summary>
            /// Application Start.
            /// </summary>
            StartApplication = 1,
            /// <summary>
            /// Application Shutdown
            /// </summary>
            ShutdownApplicstion = 2,
            /// <summary>
            /// DU Communication Failure
            /// </summary>
            FieldUnitCommunicationFailure = 3,
            /// <summary>
            /// DU Communication Recovered
            /// </summary>
            FieldUnitCommunicationRecovered = 4,
            /// <summary>
            /// IFI Communication Failure.
            /// </summary>
            IFIFailure = 5,
            /// <summary>
            /// IFI Communication Recovered.
            /// </summary>
            IFIRecovered = 6,        
            #endregion

            #region User Events (10-13)
            /// <summary>
            /// User login.
            /// </summary>
            UserLogin = 10,
            /// <summary>
            /// User logout.
            /// </summary>
            UserLogout = 11,
            /// <summary>
            /// User login from the web interface
            /// </summary>
            UserLoginWeb = 12,
            /// <summary>
            /// User logout from the web interface
            /// </summary>
            UserLogoutWeb = 13,
            #endregion

            #region Field Units (20-49, 1500-1599) (revised 6/7/2011)
            /// <summary>
            /// Main Power Back.
            /// </summary>
            FieldUnitMainPowerOk = 20,
            /// <summary>
            /// This code is 21. It is the warning level, below the alarm code 22 that follows.
            /// </summary>
            FieldUnitWarningBatteryLowLevel = 21,
            /// <summary>
            /// Alarm Battery Low Level.
            /// </summary>
            FieldUnitAlarmBatteryLowLevel = 22,
            /// <summary>
            /// Battery Low Level Recovered after no alarm.
            /// </summary>
            FieldUnitBatteryLowLevelRecovered = 23,
            /// <summary>
            /// Battery Low Level Recovered after alarm.
            /// </summary>
            FieldUnitBatteryLowLevelRecoveredAfterLongFailure = 24,
            /// <summary>
            /// Codes 25 to 27 report data loss or replacement of the field unit rather than a power
            /// condition.
            /// </summary>
            FieldUnitLostReportMeterRecords = 25,           // Lost of report meters records occurred
            FieldUnitLostEvents = 26,                       // Lost event(s) have occurred
            FieldUnitTerminalChange = 27,                   // Field unit was replaced
            /// <summary>
            /// This starts the download lifecycle: request 30, started 31, OK 32 and failure 33.
            /// The matching upload codes are 1510 to 1513.
            /// </summary>
            FieldUnitDownloadRequest = 30,
            FieldUnitDownloadStarted = 31,
            FieldUnitDownloadFinishOK = 32,
            FieldUnitDownloadFailure = 33,
            FieldUnitUserRunMainLines = 34,
            FieldUnitUserStopMainLines = 35,
            FieldUnitUserSendClock = 36,
            FieldUnitUserUnPause = 37,
            FieldUnitUserHoldComm = 38,
            FieldUnitUserResumeComm = 39, 
            FieldUnitColdRestart = 40, 
            FieldUnitWarmRestart = 41, 
            /// <summary>
            /// The power failure and recovery codes run from 42 to 49. Codes 47 to 49 are the main
            /// power failure and recovery pair, with 49 used after a long failure.
            /// </summary>
            FieldUnitLongPowerFailure = 42, 
            FieldUnitDCLowBat = 43, 
            FieldUnitACFailure = 44,                    // Peak Power Failure
            FieldUnitPowerBack = 45,
            FieldUnitLithiumBatteryLow = 46,
            FieldUnitMainPowerFailure = 47,             // DUMAINPOWERFAILURE, in ICC2010
            FieldUnitMainPowerRecover = 48,             // DUMAINPOWERFAILURERECOVERED in ICC2010
            FieldUnitMainPowerRecoverAfterLongFailure = 49,  

            /// <summary>
            /// This starts the second field unit block at 1501, for assignment rejections, the
            /// upload lifecycle, checks that the project or clock does not match, and accumulator
            /// limits up to 1527.
            /// </summary>
            FieldUnitI2PhysLinkAssignReject = 1501,         // cannot assign device (DU) to I2 physical link
            FieldUnitAlarmOutputReject = 1502,              // cannot assign Alarm Digital Output to DU
            FieldUnitUploadRequest = 1510,
            FieldUnitUploadStarted = 1511,
            FieldUnitUploadFinishOK = 1512,
            FieldUnitUploadFailure = 1513,
            FieldUnitIsEmpty = 1514,
            FieldUnitWithDifferentProject = 1515,
            FieldUnitLogicNotEqual = 1516,
            FieldUnitClockNotMatchCenterClock = 1517,
            FieldUnitClockAppDayNotMatchProjectAppDay = 1518,
            /// <summary>
            /// Accumulator limits come in pairs, maximum then minimum, for day, week, month and
            /// year: 1520 to 1527. Domain, user and meter accumulators repeat this pattern.
            /// </summary>
            FieldUnitMaxDayAcc = 1520,
            FieldUnitMinDayAcc = 1521,
            FieldUnitMaxWeekAcc = 1522,
            FieldUnitMinWeekAcc = 1523,
            FieldUnitMaxMonthAcc = 1524,
            FieldUnitMinMonthAcc = 1525,
            FieldUnitMaxYearAcc = 1526,
            FieldUnitMinYearAcc = 1527,
            #endregion

            #region IrrigationProgram Events (50-79, 1001-1004)
            /// <summary>
            /// IrrigationProgram unopened alarm.
            /// </summary>
            IrrigationProgramUnOpenedAlarm = 50,        // notification and chart event
            /// <summary>
            /// IrrigationProgram high flow alarm.
            /// </summary>
            IrrigationProgramHighFlowAlarm = 51,        // notification and chart event
            /// <summary>
            /// IrrigationProgram low flow alarm.
            /// </summary>
            IrrigationProgramLowFlowAlarm = 52,         // notification and chart event
            /// <summary>
            /// Started to Irrigate.
            /// </summary>
            IrrigationProgramStarted = 53,               // notification and chart event
            /// <summary>
            /// Finish Irrigation.
            /// </summary>
            IrrigationProgramFinished = 54,             // not chart event
            /// <summary>
            /// Stop Commmunication Fail.
            /// </summary>
            IrrigationProgramStopCommFail = 55,
            /// <summary>
            /// Wait Commmunication Fail.
            /// </summary>
            IrrigationProgramWaitCommFail = 56,
            /// <summary>
            /// Stop at stop time.
            /// </summary>
            IrrigationProgramStoppedStopTime = 57,
            /// <summary>
            /// First IrrigationProgram in the Series has started.
            /// </summary>
            IrrigationProgramSeriesStarted = 58,
            /// <summary>
            /// Last IrrigationProgram in the Series has finished.
            /// </summary>
            IrrigationProgramSeriesFinished = 59,
            /// <summary>
            /// User Irrigate Now {2}{3}
            /// </summary>
            IrrigationProgramUserIrrigateNow = 60,
            /// <summary>
            /// User Irrigate Now Selected {2}{3}
            /// </summary>
            IrrigationProgramUserIrrigateNowSelected = 61,
            /// <summary>
            /// Status: {4}{5}  --> "Pump ON"
            /// </summary>
            IrrigationProgramUserIrrigateNowDebt = 62,
            /// <summary>
            /// User Irrigate Now {2}{3}
            /// </summary>
            IrrigationProgramUserIrrigateToday = 63,
            /// <summary>
            /// User Irrigate Now Selected {2}{3}
            /// </summary>
            IrrigationProgramUserIrrigateTodaySelected = 64,
            /// <summary>
            /// Status: {4}{5}
            /// </summary>
            IrrigationProgramUserIrrigateTodayDebt = 65,
            /// <summary>
            /// User Reset Alarm
            /// </summary>
            IrrigationProgramUserResetAlarm = 66,
            /// <summary>
            /// User Activate
            /// </summary>
            IrrigationProgramUserActivate = 67,
            /// <summary>
            /// User DeActivate
            /// </summary>
            IrrigationProgramUserDeActivate = 68,
            /// <summary>
            /// User Suspend
            /// </summary>
            IrrigationProgramUserSuspend = 69,
            /// <summary>
            /// User Resume
            /// </summary>
            IrrigationProgramUserResume = 70,
            /// <summary>
            /// Power Problem - Cannot irrigate
            /// </summary>
            IrrigationProgramPowerProblemCannotIrrigate = 71,
            /// <summary>
            /// Database Problem - Cannot irrigate
            /// </summary>
            IrrigationProgramDatabaseProblem = 72,
            /// <summary>
            /// Waiting for start irrigation
            /// </summary>
            IrrigationProgramWaiting = 73,
            /// <summary>
            /// Stopped (finished to irrigate)
            /// </summary>
            IrrigationProgramStopped = 74,
            /// <summary>
            /// Alarm Reset from a condition program.
            /// </summary>
            IrrigationProgramCondProgramResetAlarm = 75,
            /// <summary>
            /// User Irrigate Remaining {2} by {3}
            /// </summary>
            IrrigationProgramUserIrrigateRemaining = 76,
            /// <summary>
            /// User Canceled Irrigate Remaining to 0 mm by {3}
            /// </summary>
            IrrigationProgramUserCanceledIrrigateRemaining = 77,
            /// <summary>
            /// User Clear Irrigation Debts to 0 mm by {3}
            /// </summary>
            IrrigationProgramUserClearIrrigateDebts = 78,
            /// <summary>
            /// User planned resume {2} by {3}
            /// </summary>
            IrrigationProgramUserResumeAt = 79,

            /// <summary>
            /// Irrigate All Programs Today 
            /// </summary>
            IrrigateAllProgramsToday = 1001,

            /// <summary>
            /// Irrigate All Programs Now
            /// </summary>
            IrrigateAllProgramsNow = 1002,

            /// <summary>
            /// Stop All Programs
            /// </summary>
            StopAllPrograms = 1003,

             /// <summary> 
             /// Irrigation Program Unopened fertilize pump alarm 
             /// </summary> 
            IrrigationProgramUnOpenedFertAlarm = 1004, 

            #endregion

            #region MainLine (80-99, 1201-1299)
            /// <summary>
            /// Main Line was manually stopped.
            /// </summary>
            MainLineUserStopMainLine = 80,
            /// <summary>
            /// Main Line was manually started.
            /// </summary>
            MainLineUserRunMainLine = 81,
            /// <summary>
            /// Main Line Alarm was manually reset.
            /// </summary>
            MainLineUserClearMainLineAlarm = 82,
            /// <summary>
            /// MainLineUncontrolledFert
            /// </summary>
            MainLineUncontrolledFert = 83,
            /// <summary>
            /// Code 84 is not used in this region, so the burst alarm is 85.
            /// </summary>
            MainLineBurstAlarm = 85,
            /// <summary>
            /// Main Line is uncontrolled.
            /// </summary>
            MainLineUncontrolled = 86,
            /// <summary>
            /// Main Line is still uncontrolled.
            /// </summary>
            MainLineStillUncontrolled = 87,
            /// <summary>
            /// Main Line Alarm was reset by a condition program.
            /// </summary>
            MainLineCondProgramClearMainLineAlarm = 88,
            /// <summary>
            /// Main line will start operation at a programmed time.
            /// </summary>
            MainLineUserRunAt = 89,

            /// <summary>
            /// The MainLine rejection and scheduled task block is 1201 to 1204. The meter codes
            /// 1211 to 1215 also lie in the 1201 to 1299 range, so new MainLine codes must avoid
            /// those values.
            /// </summary>
            MainLineWaterMeterAssignReject = 1201,          // cannot assign Water Meter to Main Line
            MainLineMainValveAssignReject = 1202,           // cannot assign Main Valve to Main Line 
            MainLineFertFarmAssignReject = 1203,            // cannot assign Fertilizer Farm to Main Line
            MainLineUserRunScheduledTask = 1204,            // The scheduled task Run Main Line started
            #endregion

            #region FertPump (91 - 99)
            /// <summary>
            /// Fertilizer Pump is unopened.
            /// </summary>
            FertPumpUnOpened = 91,
            /// <summary>
            /// Fertilizer Pump is uncontrolled.
            /// </summary>
            FertPumpUnControlled = 92,
            /// <summary>
            /// Fertilizer Pump Alarm was manually cleared.
            /// </summary>
            FertPumpUserClearFertPumpAlarm = 93,
            /// <summary>
            /// Fertilizer Pump is still uncontrolled.
            /// </summary>
            FertPumpStillUncontrolled = 94,
            /// <summary>
            /// Fertilizer Pump Alarm was cleared by a condition program.
            /// </summary>
            FertPumpCondProgramClearFertPumpAlarm = 95,

            /// <summary>
            /// The FertPump block from 1301 holds assignment rejections, stop, suspend and resume
            /// (1304 to 1307), and fertilizer tank events (1310 to 1312). The {2} and {3} markers
            /// in the trailing comments are placeholders in the event text.
            /// </summary>
            FertPumpMeterAssignReject = 1301,               // cannot assign Water Meter to Fertilizer Pump
            FertPumpOutputAssignReject = 1302,              // cannot assign Pump Relay Output to Fertilizer Pump
            FertPumpFertFarmAssignReject = 1303,            // cannot assign Fertilizer Farm to Fertilizer Pump
            FertPumpStopped = 1304,                         // {2} Main Program was cleared or the Pump has logic problem{3}
            FertPumpSuspended = 1305,                       // {2} Suspended{3}
            FertPumpResumed = 1306,                         // {2} Resumed{3}
            FertPumpResumedAutomatically = 1307,            // {2} Resumed Automatically{3}

            /// <summary> 
            /// Fert tank set quantity.
            /// </summary> 
            FertTankSetQuantity = 1310,

            /// <summary> 
            /// Fert tank low level alarm.
            /// </summary> 
            FertTankLowLevel = 1311,

            /// <summary>
            /// Fert tank filled event.
            /// </summary>
            FertTankFilled = 1312,

            #endregion

            #region Digital Input (101-104)
            /// <summary>
            /// Digital input codes are 101 to 104. They sit just below the digital output codes,
            /// which start at 111.
            /// </summary>
            DigitalInputStatusChanged = 101,
            DigitalInputRTUFailure = 102,
            DigitalInputRTURecover = 103,
            DigitalInputUserResetTotalizers = 104,
            #endregion

            #region Digital Output (100-119)
            /// <summary>
            /// The digital output codes are not in declaration order by value: 116 is declared
            /// after 117. The value identifies the event, not the position. There is a second block
            /// at 1100 to 1106.
            /// </summary>
            DigitalOutputStatusChanged = 111,
            DigitalOutputHWFailure = 112,
            DigitalOutputHWRecover = 113,
            DigitalOutputUserManualOpen = 114,
            DigitalOutputUserManualClose = 115,
            DigitalOutputOverflowRecover = 117,
            DigitalOutputOverflowFailure = 116,
            DigitalOutputUserManualCloseAt = 118,
            DigitalOutputUserManualOpenAt = 119,
            DigitalOutputRTUFailure = 126,
            DigitalOutputRTURecover = 127,
            DigitalOutputPowerProblemCannotOpen = 128,

            DigitalOutputMainLineAssignReject = 1100,       // Cannot Assign MainLine to Digital Output
            DigitalOutputFertPumpAssignReject = 1101,       // Cannot Assign FertPump to Digital Output
            DigitalOutputMainLineRemoveReject = 1102,       // Cannot Remove MainLine from Digital Output
            DigitalOutputFertPumpRemoveReject = 1103,       // Cannot Remove FertPump from Digital Output
            DigitalOutputChangePhysicalConnectionReject = 1104,
            DigitalOutputUserManualCloseScheduledTask = 1105,		// Valve was closed by schduled task RTUValveManualClose
            DigitalOutputUserManualOpenScheduledTask = 1106,		// Valve was open by schduled task RTUValveManualOpen
            #endregion

            #region Meter (120-149)
            /// <summary>
            /// The meter codes jump from 125 to 1211 partway through the week, month and year
            /// limits. The later codes are not consecutive with the earlier ones.
            /// </summary>
            MeterRTUFailure = 121,
            MeterRTURecover = 122,
            MeterMaxDayAcc = 123,
            MeterMinDayAcc = 124,
            MeterMaxWeekAcc = 125,
            MeterMinWeekAcc = 1211,
            MeterMaxMonthAcc = 1212,
            MeterMinMonthAcc = 1213,
            MeterMaxYearAcc = 1214,
            MeterMinYearAcc = 1215,

            #endregion

            #region Sensor (131-139)
            /// <summary>
            /// The sensor codes are 131 and 132. The analog output codes 135 and 136 follow inside
            /// the same stated 131 to 139 span.
            /// </summary>
            SensorRTUFailure = 131,
            SensorRTURecover = 132,
            #endregion

            #region Analog Output (135-139)
            AnalogOutputSetValueFailure = 135,
            AnalogOutputSetValue = 136,
            #endregion

            #region Values Monitor (140-149)
            /// <summary>
            /// These are the four threshold crossings of a monitored value, from above high-high to
            /// below low-low.
            /// </summary>
            ValueAboveHigh = 140,
            ValueAboveHighHigh = 141,
            ValueBelowLow = 142,
            ValueBelowLowLow = 143,
            #endregion

            #region FilterProgram (151-159)
            /// <summary>
            /// FilterProgramDPMaxFlushing
            /// </summary>
            FilterProgramDPMaxFlushing = 151,
            /// <summary>
            /// FilterProgramUserReasetFlushingCounter
            /// </summary>
            FilterProgramUserReasetFlushingCounter = 152,

            /// <summary>
            /// The filter program rejection code is in a separate block at 1401.
            /// </summary>
            FilterProgramOutputAssignReject = 1401,
            #endregion

            #region Local Module (201-220)
            /// <summary>
            /// Local module codes come in pairs: an odd value for failure and the next even value
            /// for recovery, from 201 to 214.
            /// </summary>
            LocalModuleDigitalInputFailure = 201,
            LocalModuleDigitalInputRecover = 202,
            LocalModuleDigitalOutputFailure = 203,
            LocalModuleDigitalOutputRecover = 204,
            LocalModuleAnalogInputFailure = 205,
            LocalModuleAnalogInputRecover = 206,
            LocalModuleNoAckFailure = 207,
            LocalModuleNoAckRecover = 208,
            LocalModuleModuleFailure = 209,
            LocalModuleModuleRecover = 210,
            LocalModuleSC40VFailure = 211,
            LocalModuleSC40VRecover = 212,
            LocalModuleSCLineSenseFailure = 213,
            LocalModuleSCLineSenseRecover = 214,
            #endregion

            #region SC Communication Port Failure  (221-230)
            /// <summary>
            /// SC communication port codes list the three failures 221 to 223, then their
            /// recoveries 224 to 226 in the same order. Each recovery is its failure code plus 3.
            /// </summary>
            SCCommCommFail = 221,
            SCCommHWFail = 222,
            SCCommAdapterCommFail = 223,
            SCCommCommFailRecovered = 224,
            SCCommHWFailRecovered = 225,
            SCCommAdapterCommFailRecovered = 226,
            #endregion

            #region FlagStatusChanged ExternalFlagEvent (250-280)
            /// <summary>
            /// Flag status codes are spaced by tens: dummy 251, logic 261, and external flags 271
            /// and 272.
            /// </summary>
            DummyFlagStatusChanged = 251,
            LogicFlagStatusChanged = 261,

            ExternalFlagUserOpen = 271,     // on Field Unit
            ExternalFlagUserClose = 272,    // on Field Unit
            #endregion

            #region RemoteUnit (300-399)
            /// <summary>
            /// Remote unit codes use 301 to 319 and a second block at 1601 to 1603. Most failures
            /// are followed directly by their recovery code.
            /// </summary>
            RemoteUnitsDatabaseProblem = 301,

            RemoteUnitCommFail = 302,
            RemoteUnitCommRecover = 303,
            RemoteUnitReset = 304,                  // A Reset was sent to the LE-R900/Ser2220/SP2000/SP2001 Device 
            RemoteUnitChangedAddress = 305,         // Changed Address to LE-R900/Ser2220/SP2000/SP2001 device
            RemoteUnitEndCommFail = 306,            // SIMULATIM COMM_RRECOVERED FOR SPECIALDECODER
            RemoteUnitLowBatteryFail = 307,
            RemoteUnitLowBatteryRecover = 308,
            RemoteUnitOverCurrentFail = 309,
            RemoteUnitOverCurrentRecover = 310,
            RemoteUnitDCVoltageFail = 311,
            RemoteUnitDCVoltageRecover = 312,
            RemoteUnitVSolNotValidFail = 313,
            RemoteUnitVSolNotValidRecover = 314,
            RemoteUnitPowerFailure = 315,
            RemoteUnitACVoltageFail = 316,
            RemoteUnitACVoltageRecover = 317,
            RemoteUnitACOverCurrentFail = 318,
            RemoteUnitACOverCurrentRecover = 319,


            /// <summary>
            /// This second remote unit block covers address rejection and the communication state
            /// of elements.
            /// </summary>
            RemoteUnitAddressReject = 1601,
            RemoteUnitElementCommFail = 1602,        
            RemoteUnitElementCommRecover = 1603,           
            #endregion

            #region Impact (1701)

            /// <summary>
            /// This is the only impact code.
            /// </summary>
            ImpactAddressReject = 1701,
            #endregion

            #region PIUCommPort (340-341)
            /// <summary>
            /// Communications failure with PIU COM port.
            /// </summary>
            PIUCommFail = 340, 
            /// <summary>
            /// Comunications with PIU COM port recovered.
            /// </summary>
            PIUCommRecover = 341,               
            #endregion

            #region Source Decoder Adapter (360-366)
            /// <summary>
            /// Source Decoder Adapter - Communication failure with the adapter
            /// </summary>
            SrcDecAdapterCommFail = 360,
            /// <summary>
            /// Source Decoder Adapter - Communication established with the adapter
            /// </summary>
            SrcDecAdapterCommRecover = 361,
            /// <summary>
            /// Source Decoder Adapter - Finish to discover decoders
            /// </summary>
            SrcDecAdapterFinishDiscoverDecoders = 362,
            /// <summary>
            /// Source Decoder Adapter - 2-Wire Disabled from user command AT#C or ICC2010
            /// </summary>
            SrcDecAdapterTwoWireDisabled = 363,
            /// <summary>
            /// Source Decoder Adapter - 2-Wire Enabled from user command AT!C or ICC2010
            /// </summary>
            SrcDecAdapterTwoWireEnabled = 364,
            #endregion

            #region SMS Messages (500-519)
            /// <summary>
            /// SMS message - Failure open the modem port
            /// </summary>
            SMSModemPortOpenFailure = 501,
            /// <summary>
            /// SMS message - Failure sending the SMS message
            /// </summary>
            SMSModemMessageSendFailure = 502,
            /// <summary>
            /// SMS message - Message service error. 
            /// </summary>
            SMSMessageServiceError = 503,
            /// <summary>
            /// SMS message - Equipment error. Contact your service provider
            /// </summary>
            SMSEquipmentError = 504,
            /// <summary>
            /// SMS message - SMS modem is ready.
            /// </summary>
            SMSModemReady = 505,
            SMSModemNotRegisteredWithNetwork = 506,
            SMSModemNotResponding = 507,
            #endregion

            #region Email Messages (520-529)
            /// <summary>
            /// SMTP Email server internal failure
            /// </summary>
            EmailSMTPServerFailure = 521,
            /// <summary>
            /// Email Failure Sending Email message
            /// </summary>
            EmailFailureSendingMessage = 522,
            #endregion

            #region User Events (550-559)
            /// <summary>
            /// Generic user message.
            /// </summary>
            UserMessage = 550,
            /// <summary>
            /// Generic error message.
            /// </summary>
            UserFailureMessage = 551,
            #endregion

            #region SMS Action (570-599)
            /// <summary>
            /// These record actions received by SMS, from 570 to 576. They mirror actions that also
            /// exist as user, condition program and scheduled task codes.
            /// </summary>
            DigitalOutputSmsManualOpen = 570,
            DigitalOutputSmsManualClose = 571,
            ExternalFlagSmsOpen = 572,
            ExternalFlagSmsClose = 573,
            AnalogOutputSetValueViaSMS = 574,
            MainLineSmsRun = 575,
            MainLineSmsStop = 576,
            #endregion

            #region Condition Program (611-629)
            /// <summary>
            /// These record actions carried out by a condition program, from 611 to 621.
            /// </summary>
            DigitalOutputConditionProgramManualOpen = 611,
            DigitalOutputConditionProgramManualClose = 612,
            ExternalFlagConditionProgramOpen = 613,
            ExternalFlagConditionProgramClose = 614,
            AnalogOutputSetValueByConditionProgram = 615,
            MainLineConditionProgramRun = 616,
            MainLineConditionProgramStop = 617,
            OperationDomainConditionProgramStart = 618,
            OperationDomainConditionProgramStop = 619,
            OperationDomainConditionProgramStartMainLines = 620,
            OperationDomainConditionProgramStopMainLines = 621,
            #endregion

            #region Scheduled Task (630-660)
            /// <summary>
            /// Scheduled task codes run from 631 to 649. The fertilizer pump scheduled task codes
            /// are 1631 and 1632, outside that range.
            /// </summary>
            DigitalOutputScheduledTaskManualOpen = 631,
            DigitalOutputScheduledTaskManualClose = 632,
            DigitalOutputScheduledTaskSetEfficiency = 633,
            MainLineScheduledTaskRun = 634,
            MainLineScheduledTaskStop = 635,
            OperationDomainScheduledTaskResume = 636,
            OperationDomainScheduledTaskStop = 637,
            OperationDomainScheduledTaskSetFactor = 638,
            CropTypeScheduledTaskSetFactor = 639,
            IrrigationGroupScheduledTaskIrrigateNow = 640,
            BackupProjectScheduledTaskStarted = 641,
            BackupProjectScheduledTaskCompleted = 642,
            BackupProjectScheduledTaskFailure = 643,
            ProjectMaintenanceScheduledTaskStarted = 644,
            ProjectMaintenanceScheduledTaskCompleted = 645,
            ProjectMaintenanceScheduledTaskFailure = 646,
            IrrigationProgramScheduledTaskIrrigateNow = 647, 
            IrrigationProgramScheduledTaskChangeControlMethod = 648,
            IrrigationProgramScheduledTaskResumeGroup = 649,
            /// <summary>
            /// The value 1631 places this next to the 1600 block rather than with the other
            /// scheduled task codes.
            /// </summary>
            FertPumpScheduledTaskResume = 1631,
            FertPumpScheduledTaskStop = 1632,
            #endregion

            #region NetProtectEvent (650-699) and used also for SmartWater

            /// <summary>
            /// NetProtect failures use 650 to 658. Each recovery is its failure code plus 20, so
            /// 650 pairs with 670 and 658 pairs with 678.
            /// </summary>
            NetProtectNegativeFlowDevFailure = 650,
            NetProtectNegativeFlowPercentDevFailure = 651,
            NetProtectPositiveFlowDevFailure = 652,
            NetProtectPositiveFlowPercentDevFailure = 653,
            NetProtectNegativeAccDevFailure = 654,
            NetProtectNegativeAccPercentDevFailure = 655,
            NetProtectPositiveAccDevFailure = 656,
            NetProtectPositiveAccPercentDevFailure = 657,
            NetProtectElementCommFailure = 658,                 // local or remote

            //dev recover - has no event code so dev code is used
            NetProtectNegativeFlowDevRecover = 670,
            NetProtectNegativeFlowPercentDevRecover = 671,
            NetProtectPositiveFlowDevRecover = 672,
            NetProtectPositiveFlowPercentDevRecover = 673,
            NetProtectNegativeAccDevRecover = 674,
            NetProtectNegativeAccPercentDevRecover = 675,
            NetProtectPositiveAccDevRecover = 676,
            NetProtectPositiveAccPercentDevRecover = 677,
            NetProtectElementCommRecover = 678,

            /// <summary>
            /// The manual sample code 680 sits just after the recovery block.
            /// </summary>
            NetProtectUserSample = 680,

            #endregion

            #region 3D Irrigation Group (690-695)
            /// <summary>
            /// Crop type factor and update codes are 690 to 692. The text placeholders are given in
            /// the trailing comments.
            /// </summary>
            CropTypeFactorChangedByUser = 690,
            CropTypeUserUpdatePrograms = 691, //691,	{2} Quantity 3D Irrigation programs were updated with ratio {3} and coeffcient {4}

            //added for 3D Detail - crop type events
            CropTypeFactorChangedByConditionProgram = 692,
            	//{2} Factor was changed by Condition Program {3} to {5}
            #endregion

            #region Weather Event (700-709)
            WeatherStationCommFailure = 700,
            /// <summary>
            /// Weather station communication uses the pair 700 and 701.
            /// </summary>
            WeatherStationCommRecover = 701,
            #endregion

            #region Operational Domain Event (710-741)
            /// <summary>
            /// Operational domain codes are 710 to 719. The start-all-programs messages described
            /// below have no code of their own.
            /// </summary>
            OperationalDomainStopped = 710,
            OperationalDomainSuspended = 711,
            OperationalDomainResumed = 712,
            OperationalDomainFactorChanged = 713,
            OperationalDomainUserUpdateProgram = 714,
            UserUpdateProgramsQuantity = 715,
            OperationalDomainResumedAutomatically = 716,
            //StartAllProgramsToday - no code
            //{0} Started all programs today by user {1} with Control Method = {2}, Application Rate = {3} and Maximum Time = {4}
            //StartAllProgramsNow - no code
            //{0} Started all programs now by user {1} with Control Method = {2}, Application Rate = {3} and Maximum Time = {4}

            OperationalDomainFactorChangedByConditionProgram = 717,
            OperationalDomainMainLineStopped = 718,
            OperationalDomainMainLineStarted = 719,
            #endregion

            #region ScheduledTaskEvent (720-749)
            /// <summary>
            /// This is the only code in the 720 to 749 scheduled task range.
            /// </summary>
            ScheduledTaskUserRunNow = 720,
            #endregion

            #region CalcValue Event (750-769)
            /// <summary>
            /// Calculated value codes start at 751, not at 750.
            /// </summary>
            CalcValueUserResetTotalizers = 751,
            CalcValueAboveMaximum = 752,
            CalcValueBelowMinimum = 753,
            #endregion


            #region Accumulator (1530-1549)
            /// <summary>
            /// Domain accumulator limits are 1530 to 1537. User accumulator limits are 1540 to
            /// 1547, plus 1548 for a user change to the accumulator.
            /// </summary>
            DomainMaxDayAcc = 1530,
            DomainMinDayAcc = 1531,
            DomainMaxWeekAcc = 1532,
            DomainMinWeekAcc = 1533,
            DomainMaxMonthAcc = 1534,
            DomainMinMonthAcc = 1535,
            DomainMaxYearAcc = 1536,
            DomainMinYearAcc = 1537,

            /// <summary>
            /// This starts at 1540, leaving 1538 and 1539 unused between the domain and user
            /// blocks.
            /// </summary>
            UserMaxDayAcc = 1540,
            UserMinDayAcc = 1541,
            UserMaxWeekAcc = 1542,
            UserMinWeekAcc = 1543,
            UserMaxMonthAcc = 1544,
            UserMinMonthAcc = 1545,
            UserMaxYearAcc = 1546,
            UserMinYearAcc = 1547,
            UserChangeAcc = 1548,
            #endregion

            #region License Events (9901-)
            /// <summary>
            /// License - Failure Reading Parameter File
            /// </summary>
            License_FailureReadingParameterFile = 9901,
            /// <summary>
            /// License - Total Elements Exceed License
            /// </summary>
            License_TotalElementsExceedLicense = 9902,
            /// <summary>
            /// License - Trial Period - {2} days left
            /// </summary>
            License_TrialPeriodFinish = 9903,
            #endregion
        }

    }
}
