/*
 * Holds the state of one field unit as a serializable entity: identity and addressing, firmware
 * and data versions, ten CRC slots, status and download/upload stage codes, fault flags, map
 * position, alarm levels and installation details. Every data-member property uses the same
 * setter: it compares the new value with the backing field using object.Equals, and only when they
 * differ does it store the value and raise NotifyPropertyChanged with the property's name.
 * StatusChanged turns a changed property name into a second notification for a derived value, so
 * anything bound to FieldUnitExceptions re-reads it. The FieldUnitExceptions getter rebuilds its
 * summary object from the current flags on every read. The nested enums name the numeric codes
 * held in int-typed properties such as DownloadStage.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using TrackableEntities.Client;
using TrackableEntities;
using System.ComponentModel.DataAnnotations.Schema;
using SYTAREX.Common;
using System.ComponentModel.DataAnnotations;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    ///<Summary>
    /// <see cref="SYTAREX.Domain.FieldUnit.DownloadState"/>
    ///</Summary>
    [Serializable]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class FieldUnit : ModelBase<FieldUnit>, IEquatable<FieldUnit>, ITrackable, IValidatedModel, IElement, IGISElement
    {
        /// <summary>
        /// Takes the name of a property that has changed and raises one extra notification for the
        /// derived value that depends on it. A name outside both case groups matches no case and
        /// raises nothing. Names are matched as exact, case-sensitive strings, so renaming a
        /// property without renaming it here silently stops the forwarded notification.
        /// </summary>
        public void StatusChanged(string propertyName)
        {
            switch (propertyName)
            {
                // A change to any name in this group raises a single FieldUnitExceptions
                // notification. Listeners then read that property again and get a freshly built
                // summary, because the getter keeps no cached copy.
                case "FullDownloadOrUploadRequire":
                case "AcOverCurrent":
                case "PauseIrrigation":
                case "ACFailure":
                case "Battery1Status":
                case "CommFailureSince":
                case "SuspendCommunication":
                    NotifyPropertyChanged("FieldUnitExceptions");
                    break;
                // DownloadStage and Status are forwarded under the name FieldUnitStatus instead of
                // FieldUnitExceptions. A listener that watches only FieldUnitExceptions therefore
                // does not refresh when the stage changes.
                case "DownloadStage":
                case "Status":
                    NotifyPropertyChanged("FieldUnitStatus");
                    break;
            }
        }

        #region Not Mapped

        /// <summary>
        /// NotMapped keeps Entity Framework from treating this computed value as a column. It has
        /// no backing field: every read builds a new FieldUnitExceptionsData and a new tooltip
        /// string from the flags as they are at that moment.
        /// </summary>
        [NotMapped]
        public SYTAREX.Domain.DataClass.FieldUnitExceptionsData FieldUnitExceptions
        {
            get
            {
                // The tooltip collects one localized message per active condition. Before each
                // message, a newline is added only if the text so far is not blank, so the result
                // never starts with a newline. For example, with ACFailure true and
                // PauseIrrigation true, it becomes the AC-failure text, a newline, then the pause
                // text.
                string toolTip = string.Empty;
                var excepitonReference = new SYTAREX.Domain.DataClass.FieldUnitExceptionsData();

                // ACFailure is a bool?, and comparing it with true treats null the same as false,
                // so an unknown state never raises the power-failure flag. ShowAnyException is set
                // in every branch below, so it ends up true exactly when at least one condition
                // matched.
                if (ACFailure == true)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowPowerFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip)? "\n" :string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_Failure_ACFailure;
                }

                // Over-current sets the same ShowPowerFailure flag as an AC failure but adds its
                // own message. When both are true, the flag is simply set twice and the tooltip
                // gets two lines.
                if (AcOverCurrent == true)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowPowerFailure = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_Failure_ACOverCurrent;
                }

                // This branch reads Battery2Status. The lifted comparison gives false for null, so
                // null, zero and negative values raise nothing. Any positive code, such as 3, sets
                // ShowLowBattery and adds the same low-battery message whichever positive code it
                // is.
                if (Battery2Status > 0)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowLowBattery = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_Failure_BatteryLow;
                }
                // A null CommFailureSince is replaced by DateTime.MinValue, whose year is 1, so it
                // fails the test. Only a timestamp whose year is after 2000 counts as a
                // communication failure; a value in year 2000 or earlier is treated as no failure.
                if ((CommFailureSince ?? DateTime.MinValue).Year > 2000)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowCommFailure = true;
                    // The cast cannot meet null here, because a null value was turned into year 1
                    // above and rejected. The offset is the machine's local time zone offset at
                    // that instant, not the unit's TimeZoneId. It is truncated to whole minutes by
                    // the int cast, so a zone two hours ahead of UTC gives 120.
                    int iMinutes = (int)TimeZoneInfo.Local.GetUtcOffset((DateTime)CommFailureSince).TotalMinutes;

                    // The stored timestamp and the minute offset are passed to Utilities.FromUTC,
                    // and the tooltip shows whatever that returns. If the result is null, the
                    // interpolation below shows nothing after the label.
                    DateTime? dtFailureSince = Common.Utilities.FromUTC(CommFailureSince, iMinutes);
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    // The date is formatted with the current culture's default DateTime pattern,
                    // so the tooltip text changes with the UI culture.
                    toolTip += $"{SytarexDictionary.FieldUnitDef_Failure_CommFailureSince} {dtFailureSince}";
                }
                // FullDownloadOrUploadRequire, PauseIrrigation and SuspendCommunication are
                // non-nullable bools, so comparing them with true is a plain truth test.
                if (FullDownloadOrUploadRequire == true)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowFullDownloadUploadRequire = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_FullDownloadOrUploadRequire;
                }

                // A paused unit sets ShowPause and shows the text keyed
                // FieldUnitDef_LongPowerFailureIrrigationSuspened, not a text named after the
                // pause flag itself.
                if (PauseIrrigation == true)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowPause = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_LongPowerFailureIrrigationSuspened ;
                }

                // This check comes last, so its message is always the last line of the tooltip.
                // The line order is fixed by the order of these checks: AC failure, over-current,
                // battery, communication, full download or upload, pause, suspended communication.
                if (SuspendCommunication == true)
                {
                    excepitonReference.ShowAnyException = true;
                    excepitonReference.ShowCommSusspened = true;
                    toolTip += !string.IsNullOrWhiteSpace(toolTip) ? "\n" : string.Empty;
                    toolTip += SytarexDictionary.FieldUnitDef_SuspendCommunicationWithFieldUnitDetails;
                }
                // When no condition matched, ToolTip is set to an empty string. Every Show flag
                // keeps whatever initial value FieldUnitExceptionsData gives it.
                excepitonReference.ToolTip = toolTip;
                return excepitonReference;
            }
        }
        #endregion
        /// <summary>
        /// WARNING!!! DO NOT remove this function, 2020.06.20
        /// </summary>
        public int GetId() => this.Id;

        #region DataMembers

        /// <summary>
        /// Id follows the setter pattern used by every data member here. The value is boxed and
        /// compared with object.Equals. Assigning the current value returns early, so no
        /// PropertyChanged is raised and StatusChanged-style forwarding is not triggered.
        /// </summary>
        [DataMember]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (object.Equals(value, _Id)) return;
                _Id = value;
                NotifyPropertyChanged("Id");
            }
        }
        private int _Id;

        [DataMember]
        public string Name
        {
            get { return _Name; }
            set
            {
                // For strings, object.Equals compares content, and two nulls count as equal.
                // Assigning a new string instance with the same text, or null over null, raises
                // nothing, but changing only the letter case does.
                if (object.Equals(value, _Name)) return;
                _Name = value;
                NotifyPropertyChanged("Name");
            }
        }
        private string _Name;

        [DataMember]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (object.Equals(value, _Description)) return;
                _Description = value;
                NotifyPropertyChanged("Description");
            }
        }
        private string _Description;

        [DataMember]
        public int Address
        {
            get { return _Address; }
            set
            {
                if (object.Equals(value, _Address)) return;
                _Address = value;
                NotifyPropertyChanged("Address");
            }
        }
        private int _Address;

        [DataMember]
        public int Link
        {
            get { return _Link; }
            set
            {
                if (object.Equals(value, _Link)) return;
                _Link = value;
                NotifyPropertyChanged("Link");
            }
        }
        private int _Link;

        [DataMember]
        public int AccessId
        {
            get { return _AccessId; }
            set
            {
                if (object.Equals(value, _AccessId)) return;
                _AccessId = value;
                NotifyPropertyChanged("AccessId");
            }
        }
        private int _AccessId;

        /// <summary>
        /// For nullable members, null over null is equal and raises nothing. Null and zero are
        /// different values, so moving from null to 0 does raise a notification.
        /// </summary>
        [DataMember]
        public int? PIULink
        {
            get { return _PIULink; }
            set
            {
                if (object.Equals(value, _PIULink)) return;
                _PIULink = value;
                NotifyPropertyChanged("PIULink");
            }
        }
        private int? _PIULink;

        [DataMember]
        public int? SCCommLink
        {
            get { return _SCCommLink; }
            set
            {
                if (object.Equals(value, _SCCommLink)) return;
                _SCCommLink = value;
                NotifyPropertyChanged("SCCommLink");
            }
        }
        private int? _SCCommLink;

        [DataMember]
        public int? SCCommStatus
        {
            get { return _SCCommStatus; }
            set
            {
                if (object.Equals(value, _SCCommStatus)) return;
                _SCCommStatus = value;
                NotifyPropertyChanged("SCCommStatus");
            }
        }
        private int? _SCCommStatus;

        [DataMember]
        public int? SCCommMembersStatus
        {
            get { return _SCCommMembersStatus; }
            set
            {
                if (object.Equals(value, _SCCommMembersStatus)) return;
                _SCCommMembersStatus = value;
                NotifyPropertyChanged("SCCommMembersStatus");
            }
        }
        private int? _SCCommMembersStatus;

        [DataMember]
        public int CommProfileId
        {
            get { return _CommProfileId; }
            set
            {
                if (object.Equals(value, _CommProfileId)) return;
                _CommProfileId = value;
                NotifyPropertyChanged("CommProfileId");
            }
        }
        private int _CommProfileId;

        [DataMember]
        public int FUParametersProfileId
        {
            get { return _FUParametersProfileId; }
            set
            {
                if (object.Equals(value, _FUParametersProfileId)) return;
                _FUParametersProfileId = value;
                NotifyPropertyChanged("FUParametersProfileId");
            }
        }
        private int _FUParametersProfileId;

        [DataMember]
        public int? AlarmOutput
        {
            get { return _AlarmOutput; }
            set
            {
                if (object.Equals(value, _AlarmOutput)) return;
                _AlarmOutput = value;
                NotifyPropertyChanged("AlarmOutput");
            }
        }
        private int? _AlarmOutput;

        [DataMember]
        public int? FieldUnitTypeId
        {
            get { return _FieldUnitTypeId; }
            set
            {
                if (object.Equals(value, _FieldUnitTypeId)) return;
                _FieldUnitTypeId = value;
                NotifyPropertyChanged("FieldUnitTypeId");
            }
        }
        private int? _FieldUnitTypeId;

        /// <summary>
        /// Boxed decimals compare by numeric value, not by scale. Setting 1.00 over 1.0 counts as
        /// unchanged: the stored value keeps its old scale and no notification is raised.
        /// </summary>
        [DataMember]
        public decimal? SystemVersion
        {
            get { return _SystemVersion; }
            set
            {
                if (object.Equals(value, _SystemVersion)) return;
                _SystemVersion = value;
                NotifyPropertyChanged("SystemVersion");
            }
        }
        private decimal? _SystemVersion;

        [DataMember]
        public decimal? ApplicationVersion
        {
            get { return _ApplicationVersion; }
            set
            {
                if (object.Equals(value, _ApplicationVersion)) return;
                _ApplicationVersion = value;
                NotifyPropertyChanged("ApplicationVersion");
            }
        }
        private decimal? _ApplicationVersion;

        [DataMember]
        public decimal? CDataVersion
        {
            get { return _CDataVersion; }
            set
            {
                if (object.Equals(value, _CDataVersion)) return;
                _CDataVersion = value;
                NotifyPropertyChanged("CDataVersion");
            }
        }
        private decimal? _CDataVersion;

        /// <summary>
        /// Boxed DateTime values compare by ticks only and ignore DateTimeKind. A value that
        /// differs from the stored one only in Kind (UTC versus local with the same ticks) is
        /// treated as unchanged and is not stored.
        /// </summary>
        [DataMember]
        public DateTime? FieldUnitTime
        {
            get { return _FieldUnitTime; }
            set
            {
                if (object.Equals(value, _FieldUnitTime)) return;
                _FieldUnitTime = value;
                NotifyPropertyChanged("FieldUnitTime");
            }
        }
        private DateTime? _FieldUnitTime;

        /// <summary>
        /// A byte? holds 0 through 255 or null. Any range narrower than that is not checked here.
        /// </summary>
        [DataMember]
        public byte? WeekNumber
        {
            get { return _WeekNumber; }
            set
            {
                if (object.Equals(value, _WeekNumber)) return;
                _WeekNumber = value;
                NotifyPropertyChanged("WeekNumber");
            }
        }
        private byte? _WeekNumber;

        [DataMember]
        public DateTime? LastUpdate
        {
            get { return _LastUpdate; }
            set
            {
                if (object.Equals(value, _LastUpdate)) return;
                _LastUpdate = value;
                NotifyPropertyChanged("LastUpdate");
            }
        }
        private DateTime? _LastUpdate;

        [DataMember]
        public DateTime? LastSample
        {
            get { return _LastSample; }
            set
            {
                if (object.Equals(value, _LastSample)) return;
                _LastSample = value;
                NotifyPropertyChanged("LastSample");
            }
        }
        private DateTime? _LastSample;

        /// <summary>
        /// CRC1 through CRC10 are ten independent nullable shorts. Nothing in this class relates
        /// them to each other or recomputes them; each setter only stores its value and raises its
        /// own notification.
        /// </summary>
        [DataMember]
        public short? CRC1
        {
            get { return _CRC1; }
            set
            {
                if (object.Equals(value, _CRC1)) return;
                _CRC1 = value;
                NotifyPropertyChanged("CRC1");
            }
        }
        private short? _CRC1;

        [DataMember]
        public short? CRC2
        {
            get { return _CRC2; }
            set
            {
                if (object.Equals(value, _CRC2)) return;
                _CRC2 = value;
                NotifyPropertyChanged("CRC2");
            }
        }
        private short? _CRC2;

        [DataMember]
        public short? CRC3
        {
            get { return _CRC3; }
            set
            {
                if (object.Equals(value, _CRC3)) return;
                _CRC3 = value;
                NotifyPropertyChanged("CRC3");
            }
        }
        private short? _CRC3;

        [DataMember]
        public short? CRC4
        {
            get { return _CRC4; }
            set
            {
                if (object.Equals(value, _CRC4)) return;
                _CRC4 = value;
                NotifyPropertyChanged("CRC4");
            }
        }
        private short? _CRC4;

        [DataMember]
        public short? CRC5
        {
            get { return _CRC5; }
            set
            {
                if (object.Equals(value, _CRC5)) return;
                _CRC5 = value;
                NotifyPropertyChanged("CRC5");
            }
        }
        private short? _CRC5;

        [DataMember]
        public short? CRC6
        {
            get { return _CRC6; }
            set
            {
                if (object.Equals(value, _CRC6)) return;
                _CRC6 = value;
                NotifyPropertyChanged("CRC6");
            }
        }
        private short? _CRC6;

        [DataMember]
        public short? CRC7
        {
            get { return _CRC7; }
            set
            {
                if (object.Equals(value, _CRC7)) return;
                _CRC7 = value;
                NotifyPropertyChanged("CRC7");
            }
        }
        private short? _CRC7;

        [DataMember]
        public short? CRC8
        {
            get { return _CRC8; }
            set
            {
                if (object.Equals(value, _CRC8)) return;
                _CRC8 = value;
                NotifyPropertyChanged("CRC8");
            }
        }
        private short? _CRC8;

        [DataMember]
        public short? CRC9
        {
            get { return _CRC9; }
            set
            {
                if (object.Equals(value, _CRC9)) return;
                _CRC9 = value;
                NotifyPropertyChanged("CRC9");
            }
        }
        private short? _CRC9;

        [DataMember]
        public short? CRC10
        {
            get { return _CRC10; }
            set
            {
                if (object.Equals(value, _CRC10)) return;
                _CRC10 = value;
                NotifyPropertyChanged("CRC10");
            }
        }
        private short? _CRC10;

        /// <summary>
        /// Status is an int? that, when changed, also triggers the FieldUnitStatus notification
        /// through StatusChanged. The setter accepts any integer without checks.
        /// </summary>
        [DataMember]
        public int? Status
        {
            get { return _Status; }
            set
            {
                if (object.Equals(value, _Status)) return;
                _Status = value;
                NotifyPropertyChanged("Status");
            }
        }
        private int? _Status;


        /// <summary>
        /// Its value changes in the range <see cref="SYTAREX.Domain.FieldUnit.DownloadState"/> 
        /// </summary>
        [DataMember]
        public int? DownloadStage
        {
            get { return _DownloadStage; }
            set
            {
                // The raw int is stored with no check that it names a DownloadState member, so
                // out-of-range numbers are kept as given. Null is distinct from Idle (0).
                if (object.Equals(value, _DownloadStage)) return;
                _DownloadStage = value;
                NotifyPropertyChanged("DownloadStage");
            }
        }
        private int? _DownloadStage;
        /// <summary>
        /// The numbers, not the member names, are what DownloadStage holds and what gets
        /// serialized. Changing a member's value would change the meaning of values already stored
        /// or exchanged. Values are spaced apart rather than consecutive, and members are not
        /// declared in numeric order: CloseAllValves (8) is declared after
        /// SampleIrrigationGroupsStatus (14).
        /// </summary>
        public enum DownloadState
        {
            Idle = 0,
            PrepareToDownload = 3,
            SampleBeforeDownload = 5,
            SampleModules = 7,
            SampleApplDataCrc = 11,
            SampleIrrigationProgramFertsStatus = 12,
            SampleIrrigationProgramsStatus = 13,
            SampleIrrigationGroupsStatus = 14,

            /// <summary>
            /// These members fill values in the 8 to 25 range, between the sampling stages, even
            /// though they are declared after them.
            /// </summary>
            CloseAllValves = 8,//All valves are being closed
            WaitCloseAllValves = 9,
            SendPreDownloadCommand = 10,
            Resetting = 15,//Resetting FieldUnit
            WaitForColdRestartEvent = 20,
            AfterReset = 25,

            SendClock = 100,
            DownloadApplData = 105,
            DownloadLocalModules = 107,
            DownloadScorpios = 110,

            DownloadImpacts = 115,
            DownloadDigitalInputs = 120,
            DownloadDigitalOutputs = 125,
            DownloadMeters = 130,

            DownloadSensors = 140,
            DownloadAnalogInputs = 145,
            DownloadAnalogOutputs = 150,
            DownloadInternals = 155,

            DownloadExternals = 160,
            DownloadLogicConditions = 165,
            DownloadVirtualMeters = 170,
            DownloadVirtualAIs = 175,

            DownloadDataLoggers = 180,

            DownloadFertPumps = 200,
            DownloadFilterPrograms = 205,
            DownloadMainLines = 210,
            DownloadIrrigationPrograms = 215,
            DownloadValveAccumulation = 220,

            ManualOpenValves = 805,
            StartMainLines = 810,
            RestartIrrigation = 820,

            DownloadCRCs = 900,

            /// <summary>
            /// DownloadCompleteOk is 1000, above every working stage listed here, and below the
            /// error codes that start at 10000.
            /// </summary>
            DownloadCompleteOk = 1000,

            /// <summary>
            /// Error codes start at 10000, well apart from the stage values. A numeric test such as
            /// stage &gt;= 10000 separates the errors listed here from every other member.
            /// </summary>
            ErrFieldUnitTypeIncompatible = 10000,
            ErrFieldUnitVersionIncompatible = 10001,
        }

        /// <summary>
        /// UploadStage uses the same change-only setter as DownloadStage. It is not in
        /// StatusChanged's list, so changing it raises only its own notification.
        /// </summary>
        [DataMember]
        public int? UploadStage
        {
            get { return _UploadStage; }
            set
            {
                if (object.Equals(value, _UploadStage)) return;
                _UploadStage = value;
                NotifyPropertyChanged("UploadStage");
            }
        }
        private int? _UploadStage;

        /// <summary>
        /// UploadState is a separate numbering from DownloadState. The same name can carry a
        /// different value in each: SendClock is 900 here but 100 in DownloadState. Convert a
        /// stored number with the enum that matches the property it came from.
        /// </summary>
        public enum UploadState
        {
            Idle = 0,
            PrepareToUpload = 3,
            SampleBeforeUpload = 5,
            UploadModules = 7,

            UploadApplData = 105,
            UploadImpacts = 107,
            UploadScorpios = 110,
            UploadLocalModules = 115,

            UploadDigitalInputs = 120,
            UploadDigitalOutputs = 125,
            UploadAnalogInputs = 130,
            UploadAnalogOutputs = 135,

            UploadMeters = 140,
            UploadVirtualMeters = 145,
            UploadVirtualAIs = 150,
            UploadInternals = 155,

            UploadExternals = 160,
            UploadLogicConditions = 165,
            UploadLogicConditionDetails = 166,
            UploadDataLoggers = 180,

            UploadFertPumps = 200,
            UploadFilterPrograms = 205,
            UploadMainLines = 210,
            UploadIrrigationPrograms = 215,
            UploadValveAccumulation = 220,

            SendClock = 900,
            UpdateDatabase = 950,
            UploadCompleteOk = 1000,

            ErrFieldUnitTypeIncompatible = 10000,
            ErrFieldUnitVersionIncompatible = 10001,
            /// <summary>
            /// UploadState has error codes 10002 to 10008 beyond the two it shares with
            /// DownloadState. The shared two, ErrFieldUnitTypeIncompatible and
            /// ErrFieldUnitVersionIncompatible, keep the same numbers, 10000 and 10001, in both
            /// enums.
            /// </summary>
            UnexpectedFailure = 10002,
            FieldUnitEmpty = 10003,
            ErrApplDataNotExists = 10004,
            ErrSpecialRowNotExists = 10005,
            ErrFieldUnitCDataMismatch = 10006,
            ErrCommFailure = 10007,
            ErrFieldUnitNotFound = 10008,
        }

        [DataMember]
        public int? SampleProfileId
        {
            get { return _SampleProfileId; }
            set
            {
                if (object.Equals(value, _SampleProfileId)) return;
                _SampleProfileId = value;
                NotifyPropertyChanged("SampleProfileId");
            }
        }
        private int? _SampleProfileId;

        /// <summary>
        /// SuspendCommunication is a non-nullable bool, so it defaults to false. Its change is
        /// forwarded as a FieldUnitExceptions notification.
        /// </summary>
        [DataMember]
        public bool SuspendCommunication
        {
            get { return _SuspendCommunication; }
            set
            {
                if (object.Equals(value, _SuspendCommunication)) return;
                _SuspendCommunication = value;
                NotifyPropertyChanged("SuspendCommunication");
            }
        }
        private bool _SuspendCommunication;

        [DataMember]
        public bool FullDownloadOrUploadRequire
        {
            get { return _FullDownloadOrUploadRequire; }
            set
            {
                if (object.Equals(value, _FullDownloadOrUploadRequire)) return;
                _FullDownloadOrUploadRequire = value;
                NotifyPropertyChanged("FullDownloadOrUploadRequire");
            }
        }
        private bool _FullDownloadOrUploadRequire;

        [DataMember]
        public bool LogicNotEquel
        {
            get { return _LogicNotEquel; }
            set
            {
                if (object.Equals(value, _LogicNotEquel)) return;
                _LogicNotEquel = value;
                NotifyPropertyChanged("LogicNotEquel");
            }
        }
        private bool _LogicNotEquel;

        [DataMember]
        public bool PauseIrrigation
        {
            get { return _PauseIrrigation; }
            set
            {
                if (object.Equals(value, _PauseIrrigation)) return;
                _PauseIrrigation = value;
                NotifyPropertyChanged("PauseIrrigation");
            }
        }
        private bool _PauseIrrigation;

        [DataMember]
        public DateTime? SampleTimeDateTime
        {
            get { return _SampleTimeDateTime; }
            set
            {
                if (object.Equals(value, _SampleTimeDateTime)) return;
                _SampleTimeDateTime = value;
                NotifyPropertyChanged("SampleTimeDateTime");
            }
        }
        private DateTime? _SampleTimeDateTime;

        /// <summary>
        /// AcOverCurrent and ACFailure are bool?, so they have three states. Only true raises a
        /// fault in FieldUnitExceptions; null and false look the same there.
        /// </summary>
        [DataMember]
        public bool? AcOverCurrent
        {
            get { return _AcOverCurrent; }
            set
            {
                if (object.Equals(value, _AcOverCurrent)) return;
                _AcOverCurrent = value;
                NotifyPropertyChanged("AcOverCurrent");
            }
        }
        private bool? _AcOverCurrent;

        [DataMember]
        public int? Battery1Status
        {
            get { return _Battery1Status; }
            set
            {
                if (object.Equals(value, _Battery1Status)) return;
                _Battery1Status = value;
                NotifyPropertyChanged("Battery1Status");
            }
        }
        private int? _Battery1Status;

        /// <summary>
        /// Battery2Status is the value FieldUnitExceptions tests with &gt; 0. Codes from the
        /// BatteryStatus enum below are all positive, so any of them raises the low-battery flag.
        /// </summary>
        [DataMember]
        public int? Battery2Status
        {
            get { return _Battery2Status; }
            set
            {
                if (object.Equals(value, _Battery2Status)) return;
                _Battery2Status = value;
                NotifyPropertyChanged("Battery2Status");
            }
        }
        private int? _Battery2Status;

        /// <summary>
        /// The value is shown as a failure only when its year is after 2000; otherwise it is
        /// ignored by the exception summary.
        /// </summary>
        [DataMember]
        public DateTime? CommFailureSince
        {
            get { return _CommFailureSince; }
            set
            {
                if (object.Equals(value, _CommFailureSince)) return;
                _CommFailureSince = value;
                NotifyPropertyChanged("CommFailureSince");
            }
        }
        private DateTime? _CommFailureSince;

        [DataMember]
        public bool? ACFailure
        {
            get { return _ACFailure; }
            set
            {
                if (object.Equals(value, _ACFailure)) return;
                _ACFailure = value;
                NotifyPropertyChanged("ACFailure");
            }
        }
        private bool? _ACFailure;

        [DataMember]
        public int PendingRequest
        {
            get { return _PendingRequest; }
            set
            {
                if (object.Equals(value, _PendingRequest)) return;
                _PendingRequest = value;
                NotifyPropertyChanged("PendingRequest");
            }
        }
        private int _PendingRequest;

        /// <summary>
        /// The Has flags below are plain stored values. None of them is read by FieldUnitExceptions
        /// or listed in StatusChanged, so setting one raises only its own notification.
        /// </summary>
        [DataMember]
        public bool HasManualOpenValve
        {
            get { return _HasManualOpenValve; }
            set
            {
                if (object.Equals(value, _HasManualOpenValve)) return;
                _HasManualOpenValve = value;
                NotifyPropertyChanged("HasManualOpenValve");
            }
        }
        private bool _HasManualOpenValve;

        [DataMember]
        public bool HasProgramOpenValve
        {
            get { return _HasProgramOpenValve; }
            set
            {
                if (object.Equals(value, _HasProgramOpenValve)) return;
                _HasProgramOpenValve = value;
                NotifyPropertyChanged("HasProgramOpenValve");
            }
        }
        private bool _HasProgramOpenValve;

        [DataMember]
        public bool HasCommFail
        {
            get { return _HasCommFail; }
            set
            {
                if (object.Equals(value, _HasCommFail)) return;
                _HasCommFail = value;
                NotifyPropertyChanged("HasCommFail");
            }
        }
        private bool _HasCommFail;

        [DataMember]
        public bool HasHardwareFail
        {
            get { return _HasHardwareFail; }
            set
            {
                if (object.Equals(value, _HasHardwareFail)) return;
                _HasHardwareFail = value;
                NotifyPropertyChanged("HasHardwareFail");
            }
        }
        private bool _HasHardwareFail;

        [DataMember]
        public bool HasProgramAlarm
        {
            get { return _HasProgramAlarm; }
            set
            {
                if (object.Equals(value, _HasProgramAlarm)) return;
                _HasProgramAlarm = value;
                NotifyPropertyChanged("HasProgramAlarm");
            }
        }
        private bool _HasProgramAlarm;

        [DataMember]
        public bool HasMainLineAlarm
        {
            get { return _HasMainLineAlarm; }
            set
            {
                if (object.Equals(value, _HasMainLineAlarm)) return;
                _HasMainLineAlarm = value;
                NotifyPropertyChanged("HasMainLineAlarm");
            }
        }
        private bool _HasMainLineAlarm;

        [DataMember]
        public bool HasStopLine
        {
            get { return _HasStopLine; }
            set
            {
                if (object.Equals(value, _HasStopLine)) return;
                _HasStopLine = value;
                NotifyPropertyChanged("HasStopLine");
            }
        }
        private bool _HasStopLine;

        [DataMember]
        public DateTime? LastReportMeterLogDate
        {
            get { return _LastReportMeterLogDate; }
            set
            {
                if (object.Equals(value, _LastReportMeterLogDate)) return;
                _LastReportMeterLogDate = value;
                NotifyPropertyChanged("LastReportMeterLogDate");
            }
        }
        private DateTime? _LastReportMeterLogDate;

        [DataMember]
        public int OperationalDomainId
        {
            get { return _OperationalDomainId; }
            set
            {
                if (object.Equals(value, _OperationalDomainId)) return;
                _OperationalDomainId = value;
                NotifyPropertyChanged("OperationalDomainId");
            }
        }
        private int _OperationalDomainId;

        [DataMember]
        public int TimeStamp
        {
            get { return _TimeStamp; }
            set
            {
                if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
                NotifyPropertyChanged("TimeStamp");
            }
        }
        private int _TimeStamp;

        [DataMember]
        public int? ScorpioSystemAddress
        {
            get { return _ScorpioSystemAddress; }
            set
            {
                if (object.Equals(value, _ScorpioSystemAddress)) return;
                _ScorpioSystemAddress = value;
                NotifyPropertyChanged("ScorpioSystemAddress");
            }
        }
        private int? _ScorpioSystemAddress;

        /// <summary>
        /// The single-line setters follow the same rule as the others. Because a boxed double is
        /// compared with Double.Equals, NaN equals NaN, so assigning NaN over NaN raises nothing,
        /// while null and NaN are different values.
        /// </summary>
        [DataMember]
        public double? Latitude
        {
            get { return _latitude; }
            set { if (object.Equals(value, _latitude)) return; _latitude = value; NotifyPropertyChanged("Latitude"); }
        }
        private double? _latitude;

        [DataMember]
        public double? Longitude
        {
            get { return _longitude; }
            set { if (object.Equals(value, _longitude)) return; _longitude = value; NotifyPropertyChanged("Longitude"); }
        }
        private double? _longitude;

        [DataMember]
        public double? Zoom
        {
            get { return _zoom; }
            set { if (object.Equals(value, _zoom)) return; _zoom = value; NotifyPropertyChanged("Zoom"); }
        }
        private double? _zoom;

        [DataMember]
        public int SupportIrriv
        {
            get { return _SupportIrriv; }
            set
            {
                if (object.Equals(value, _SupportIrriv)) return;
                _SupportIrriv = value;
                NotifyPropertyChanged("SupportIrriv");
            }
        }
        private int _SupportIrriv;

        /// <summary>
        /// The Min and Max alarm levels for year, month, week and day are stored independently.
        /// Nothing here checks that a Min is not above its Max, or that either is set.
        /// </summary>
        [DataMember]
        public double? MinYearAlarmLevel
        {
            get { return _MinYearAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinYearAlarmLevel)) return;
                _MinYearAlarmLevel = value;
                NotifyPropertyChanged("MinYearAlarmLevel");
            }
        }
        private double? _MinYearAlarmLevel;

        [DataMember]
        public double? MaxYearAlarmLevel
        {
            get { return _MaxYearAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxYearAlarmLevel)) return;
                _MaxYearAlarmLevel = value;
                NotifyPropertyChanged("MaxYearAlarmLevel");
            }
        }
        private double? _MaxYearAlarmLevel;

        [DataMember]
        public double? MinMonthAlarmLevel
        {
            get { return _MinMonthAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinMonthAlarmLevel)) return;
                _MinMonthAlarmLevel = value;
                NotifyPropertyChanged("MinMonthAlarmLevel");
            }
        }
        private double? _MinMonthAlarmLevel;

        [DataMember]
        public double? MaxMonthAlarmLevel
        {
            get { return _MaxMonthAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxMonthAlarmLevel)) return;
                _MaxMonthAlarmLevel = value;
                NotifyPropertyChanged("MaxMonthAlarmLevel");
            }
        }
        private double? _MaxMonthAlarmLevel;

        [DataMember]
        public double? MinWeekAlarmLevel
        {
            get { return _MinWeekAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinWeekAlarmLevel)) return;
                _MinWeekAlarmLevel = value;
                NotifyPropertyChanged("MinWeekAlarmLevel");
            }
        }
        private double? _MinWeekAlarmLevel;

        [DataMember]
        public double? MaxWeekAlarmLevel
        {
            get { return _MaxWeekAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxWeekAlarmLevel)) return;
                _MaxWeekAlarmLevel = value;
                NotifyPropertyChanged("MaxWeekAlarmLevel");
            }
        }
        private double? _MaxWeekAlarmLevel;

        [DataMember]
        public double? MinDayAlarmLevel
        {
            get { return _MinDayAlarmLevel; }
            set
            {
                if (object.Equals(value, _MinDayAlarmLevel)) return;
                _MinDayAlarmLevel = value;
                NotifyPropertyChanged("MinDayAlarmLevel");
            }
        }
        private double? _MinDayAlarmLevel;

        [DataMember]
        public double? MaxDayAlarmLevel
        {
            get { return _MaxDayAlarmLevel; }
            set
            {
                if (object.Equals(value, _MaxDayAlarmLevel)) return;
                _MaxDayAlarmLevel = value;
                NotifyPropertyChanged("MaxDayAlarmLevel");
            }
        }
        private double? _MaxDayAlarmLevel;

        [DataMember]
        public int? FirstReportTable
        {
            get { return _FirstReportTable; }
            set
            {
                if (object.Equals(value, _FirstReportTable)) return;
                _FirstReportTable = value;
                NotifyPropertyChanged("FirstReportTable");
            }
        }
        private int? _FirstReportTable;

        [DataMember]
        public int? ReportTablesCount
        {
            get { return _ReportTablesCount; }
            set
            {
                if (object.Equals(value, _ReportTablesCount)) return;
                _ReportTablesCount = value;
                NotifyPropertyChanged("ReportTablesCount");
            }
        }
        private int? _ReportTablesCount;

        /// <summary>
        /// TimeZoneId is only stored here. The date shown in FieldUnitExceptions uses the machine's
        /// local zone offset, not this value.
        /// </summary>
        [DataMember]
        public int TimeZoneId
        {
            get { return _TimeZoneId; }
            set
            {
                if (object.Equals(value, _TimeZoneId)) return;
                _TimeZoneId = value;
                NotifyPropertyChanged("TimeZoneId");
            }
        }
        private int _TimeZoneId;

        [DataMember]
        public int EnergySource
        {
            get { return _EnergySource; }
            set
            {
                if (object.Equals(value, _EnergySource)) return;
                _EnergySource = value;
                NotifyPropertyChanged("EnergySource");
            }
        }
        private int _EnergySource;

        [DataMember]
        public bool ForceEnterInstallationData
        {
            get { return _ForceEnterInstallationData; }
            set
            {
                if (object.Equals(value, _ForceEnterInstallationData)) return;
                _ForceEnterInstallationData = value;
                NotifyPropertyChanged("ForceEnterInstallationData");
            }
        }
        private bool _ForceEnterInstallationData;

        /// <summary>
        /// InstallDate, InstallBy, Note, CellNetwork and SimNumber are stored as given, with no
        /// format or length checks in these setters.
        /// </summary>
        [DataMember]
        public DateTime? InstallDate
        {
            get { return _InstallDate; }
            set
            {
                if (object.Equals(value, _InstallDate)) return;
                _InstallDate = value;
                NotifyPropertyChanged("InstallDate");
            }
        }
        private DateTime? _InstallDate;

        [DataMember]
        public string InstallBy
        {
            get { return _InstallBy; }
            set
            {
                if (object.Equals(value, _InstallBy)) return;
                _InstallBy = value;
                NotifyPropertyChanged("InstallBy");
            }
        }
        private string _InstallBy;

        [DataMember]
        public string Note
        {
            get { return _Note; }
            set
            {
                if (object.Equals(value, _Note)) return;
                _Note = value;
                NotifyPropertyChanged("Note");
            }
        }
        private string _Note;

        [DataMember]
        public string CellNetwork
        {
            get { return _CellNetwork; }
            set
            {
                if (object.Equals(value, _CellNetwork)) return;
                _CellNetwork = value;
                NotifyPropertyChanged("CellNetwork");
            }
        }
        private string _CellNetwork;

        [DataMember]
        public string SimNumber
        {
            get { return _SimNumber; }
            set
            {
                if (object.Equals(value, _SimNumber)) return;
                _SimNumber = value;
                NotifyPropertyChanged("SimNumber");
            }
        }
        private string _SimNumber;


        /// <summary>
        /// The property is private, but JsonProperty and DataMember make Json.NET and the
        /// data-contract serializer include it, so the identifier travels with serialized copies of
        /// the entity.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier { get; set; }

        /// <summary>
        /// This private field carries the same two attributes, so both serializers include it as
        /// well, even though no code shown here reads or writes it.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Because this is an explicit interface implementation, it runs only when the call goes
        /// through IEquatable&lt;FieldUnit&gt;, such as the default equality comparer used by
        /// generic collections. A direct call on a FieldUnit variable does not reach it.
        /// </summary>
        bool IEquatable<FieldUnit>.Equals(FieldUnit other)
        {
            // When this entity has a non-empty identifier, equality depends only on matching
            // identifiers. If the other entity's identifier is empty, the result is false even
            // when both refer to the same object.
            if (EntityIdentifier != default(Guid))
                return EntityIdentifier == other.EntityIdentifier;
            // With an empty identifier, this calls Equals(object). Explicit interface members
            // cannot be called by simple name, so the call does not recurse back into this method.
            return this.Equals(other);
        }

        #endregion
        /// <summary>
        /// ColdStart is an alias with the same value as ColdStartEvent. For 1, ToString and
        /// Enum.GetName may return either name, while Enum.Parse accepts both.
        /// </summary>
        public enum FieldUnitEvent  
        {
            ColdStartEvent = 1,
            ColdStart = ColdStartEvent,
            WarmRestartEvent = 2,
            DCLowBatEvent = 3,
            ACFailureEvent = 4,

            PowerBackEvent = 5,
            RTCWarmRestartEvent = 6,
            ACRecoveredEvent = 7,
            LithiumBatteryLowEvent = 8,

            MainFailureEvent = 9,
            MainRecoverEvent = 10,
            RTCWarmRestartLongPowerFailureEvent = 11,
            MainRecoverLongPowerFailureEvent = 12,

            MainOkEvent = 13,
            BatteryLowWarningEvent = 14,
            BatteryLowAlarmEvent = 15,
            BatteryRecoverEvent = 16,

            BatteryRecoverLongPowerFailureEvent = 17,
            BatteryOkEvent = 18,
            LostReportMeterRecords = 19,
            LostEvents = 20,

            TerminalChange = 21,
        }

        /// <summary>
        /// FieldUnitEventCommands and FieldUnitReject start at 1, so their default value of 0
        /// matches no named member.
        /// </summary>
        public enum FieldUnitEventCommands
        {
            Unpause = 1,
            ClearEventsBuffer = 2,
        }
        public enum FieldUnitReject
        {
            I2PhysLink = 1,
            AlarmOutput = 2,
        }

        /// <summary>
        /// These values are single bits meant to be combined; 0x0008 is not assigned. Without a
        /// Flags attribute, ToString on a combination gives the number, so Communicating plus
        /// Downloading prints "3". Test one bit with (value &amp; (int)StatusBits.Irrigate) != 0.
        /// </summary>
        public enum StatusBits
        {
            Communicating = 0x0001,
            Downloading = 0x0002,
            Uploading = 0x0004,

            HWAlarm = 0x0010,
            Irrigate = 0x0020,
        }

        /// <summary>
        /// Battery2Status codes; any positive code is a battery problem.
        /// </summary>
        public enum BatteryStatus
        {
            /// <summary>
            /// All four codes are positive, including the two similar low-battery names with values
            /// 1 and 3. Each of them therefore raises the same low-battery message in
            /// FieldUnitExceptions, and the summary does not tell them apart.
            /// </summary>
            bstLowBattery = 1,
            bstLowLithiumBattery = 2,
            LowBattery = 3,
            VeryLowBattery = 4,
        }
    }
}
