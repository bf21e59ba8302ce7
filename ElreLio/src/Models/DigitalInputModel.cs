/*
 * Builds a display model for one digital input from either a full DI entity or a lighter
 * DigitalInputLookupData row, together with its field unit and a UTC offset. Each constructor
 * copies identity, location and counters, turns the raw status bits into IsOn and Type, and
 * precomputes the formatted date, duration and fault strings. The lookup-row constructor also
 * derives IsAlarm and StatusText. StatusImage, MomentaryStatus and the On/Off strings are worked
 * out again on every read. The permission properties need User and PhysicalConnection to be
 * assigned after construction; the first one read asks for the user's authority once and caches it
 * for both.
 */
using System;
using System.Collections.Generic;
using System.Web;
using SYTAREX.Domain;
using ElreLio.AppLogic;
using SYTAREX.Application;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Models
{
    public class DigitalInputModel : IEntity
    {
        /// <summary>
        /// Raw status words copied from the source row; MomentaryStatus decodes status each time it
        /// is read.
        /// </summary>
        uint status;
        uint hwStatus;
        /// <summary>
        /// Offset handed to every date helper, so LastSample and LastSampleStr use the same shift.
        /// </summary>
        int utcOffset;

        /// <summary>
        /// Full-entity constructor. Unlike the lookup-row constructor, it leaves StatusText empty,
        /// formats the stability durations and appends the field unit's own faults to FailureStr.
        /// </summary>
        public DigitalInputModel(DI di, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            // A null StatusBits counts as 0, so IsOn stays false unless the StableStatus bit is
            // really set.
            if ((di.StatusBits.GetValueOrDefault() & (int)DI.StatusBit.StableStatus) > 0)
                IsOn = true;
            // Type 1 means the input belongs to an irrigation program with a positive id. Any
            // other owner leaves the default 0.
            if (di.OwnerType == (int)IccEntityType.IrrigationProgram && di.OwnerID > 0)
                Type = 1;
            this.utcOffset = utcOffset;
            Name = di.Name;
            Desc = di.Description;
            Id = di.Id;
            StatusText = string.Empty;
            Longitude = di.Longitude;
            Latitude = di.Latitude;
            AccessId = di.AccessId;
            NumberOns = di.NumberOns;
            OnTime = di.TotalOnTime;
            // The same timestamp is rendered twice with the same offset: once by
            // ElreLioUtils.GetSortedDatetime and once by the formatting helper for display.
            LastSample = ElreLioUtils.GetSortedDatetime(di.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(di.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(di.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(di.LastUpdate, this.utcOffset);

            status = (uint)di.StatusBits.GetValueOrDefault();
            hwStatus = (uint)di.HWStatus;
            StabilityTimeOnStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(di.StabilityTimeOn.GetValueOrDefault());

            // The off duration is filled only when the field unit's SupportIrriv is 2 or more, and
            // it falls back to the on duration when StabilityTimeOff is null. Below 2 it stays
            // null.
            if(fu.SupportIrriv >= 2)
            {
                if (!di.StabilityTimeOff.HasValue)
                    StabilityTimeOffStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(di.StabilityTimeOn.GetValueOrDefault());
                else
                    StabilityTimeOffStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(di.StabilityTimeOff.GetValueOrDefault());
            }
            
            RemainStabilityTimeStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(di.RemainStabilityTime.GetValueOrDefault());
            // The input's own fault text is built from the status bits, the hardware status and
            // the connection type (0 when null), and then merged with the field unit's faults.
            FailureStr = DigitalInputBL.GetFaultsText(di.StatusBits.GetValueOrDefault(), di.HWStatus, (int)di.PhysicalConnectionType.GetValueOrDefault());
            FailureStr = ElreLioUtils.AddFaults(FailureStr, global::SYTAREX.Application.FieldUnitBL.GetFaults(FieldUnit));

            // Both dates go through FromUTC first; the helpers then blank out missing or very old
            // values.
            LastOnStartedAtStr = GetLastOnStartedAtStr( SYTAREX.Common.Utilities.FromUTC(di.LastOnStarted));
            CounterSinceStr = GetCounterSinceStr( SYTAREX.Common.Utilities.FromUTC(di.CountersResetDate));
        }

        /// <summary>
        /// Lookup-row constructor. The stability on/off strings are set to empty, StatusText comes
        /// from DigitalInputBL, and the field unit's faults are not added to FailureStr.
        /// </summary>
        public DigitalInputModel(DigitalInputLookupData di, FieldUnit fu, int utcOffset)
        {
            FieldUnit = fu;

            if ((di.Status & (int)DI.StatusBit.StableStatus) > 0)
                IsOn = true;

            // Any nonzero hardware status is an alarm. Otherwise the mask ignores the two lowest
            // status bits, so Status 3 with HWStatus 0 gives no alarm, while Status 4 does.
            if (di.HWStatus != 0)
                IsAlarm = true;
            else if ((di.Status & 0xFFFFFFFC) != 0)
                IsAlarm=true;

            if (di.OwnerType == IccEntityType.IrrigationProgram && di.OwnerId > 0)
                Type = 1;
            this.utcOffset = utcOffset;
            Name = di.Name;
            Desc = di.Description;
            Id = di.Id;
            StatusText = DigitalInputBL.GetStatusText(di.Status, false);
            Longitude = di.Longitude;
            Latitude = di.Latitude;
            AccessId = di.AccessId;
            NumberOns = di.NumberOns;
            LastSample = ElreLioUtils.GetSortedDatetime(di.LastSample, this.utcOffset);
            LastSampleStr = SYTAREX.Common.Utilities.GetFormattedDateTime(di.LastSample, this.utcOffset);
            LastUpdate = ElreLioUtils.GetSortedDatetime(di.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(di.LastUpdate, this.utcOffset);
            OnTime = di.TotalOnTime;
            status = (uint)di.Status;
            hwStatus = (uint)di.HWStatus;
            StabilityTimeOffStr = string.Empty;
            StabilityTimeOnStr = string.Empty;
            RemainStabilityTimeStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration(di.RemainStabilityTime.GetValueOrDefault());
            FailureStr = DigitalInputBL.GetFaultsText(di.Status, di.HWStatus, (int)di.PhysicalConnectionType);

            LastOnStartedAtStr = GetLastOnStartedAtStr(SYTAREX.Common.Utilities.FromUTC(di.LastOnStarted));
            CounterSinceStr = GetCounterSinceStr( SYTAREX.Common.Utilities.FromUTC(di.CountersResetDate));
        }

        #region Public properties
        public bool MomentaryStatus { get { return SYTAREX.Application.DigitalInputBL.IsMomentaryOn((int)status); } }

        public int Id { get; set; }

        public int EntityType { get { return (int)IccEntityType.DigitalInput; } }
        public string Name { get; private set; }

        public string Desc { get; private set; }

        /// <summary>
        /// True if the hardware status is abnormal or any alarm bit of the status is set
        /// </summary>
        public bool IsAlarm { get; private set; }

        /// <summary>
        /// Unique number in the field unit (controller), used as identification in IProbe devices
        /// </summary>
        public int AccessId { get; private set; }

        public string StatusText { get; private set; }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        /// <summary>
        /// User member is populated and it is used to verify the current user authority to operate or edit the channel
        /// </summary>
        public UserModel User { get; set; }

        /// <summary>
        /// Is the contact activated?
        /// </summary>
        public bool IsOn { get; private set; }

        /// <summary>
        /// 0-History DigitalInput, 1-On the Fly DigitalInput
        /// </summary>
        public int Type { get; private set; }

        public int NumberOns { get; private set; }

        public int OnTime { get; private set; }

        public string OnTimeStr { get { return SYTAREX.Common.Utilities.GetFormattedTimeDuration(OnTime); } }

        /// <summary>
        /// The prefix "dp" is used for Type 1 and "di" otherwise. Then "_o" or "_c" follows IsOn,
        /// "_a" follows IsAlarm, and "_p" marks a field unit with a major issue. Example: Type 1,
        /// on, alarm and a major issue give "dp_o_a_p".
        /// </summary>
        public string StatusImage
        {
            get
            {
                bool isAlarm = IsAlarm;
                bool isOn = IsOn;
                bool isFlowDI = Type == 1;
                string imageName = string.Empty;
                if (isFlowDI)
                {
                    imageName = "dp";
                    if (isOn) imageName += "_o";
                    else imageName += "_c";
                    if (isAlarm) imageName += "_a";
                }
                else
                {
                    imageName = "di";
                    if (isOn) imageName += "_o";
                    else imageName += "_c";
                    if (isAlarm) imageName += "_a";
                }
                // Appended last, so the field-unit marker always ends the name. FieldUnit must be
                // set, because it is passed straight to HasMajorIssue.
                if (global::SYTAREX.Application.FieldUnitBL.HasMajorIssue(FieldUnit))
                    imageName += "_p";
                return imageName;
            }
        }

        public ElreLioUtils.PhysicalConnectionStructure PhysicalConnection { get; set; }

        public string StabilityTimeOnStr { get; set; }
        public string StabilityTimeOffStr { get; set; }
        public string RemainStabilityTimeStr { get; set; }

        public string StableStatusStr { get { return (IsOn ? IccDictionary.On : IccDictionary.Off); } }

        public string MomentaryStatusStr { get { return (MomentaryStatus ? IccDictionary.On : IccDictionary.Off); } }

        public string FailureStr { get; set; }
        public string LastOnStartedAtStr { get; set; }
        /// <summary>
        /// Returns empty for null or for any year before 2000; a date in the year 2000 itself is
        /// still shown.
        /// </summary>
        private string GetLastOnStartedAtStr(DateTime? lastOnStarted)
        {
            if (!lastOnStarted.HasValue || lastOnStarted.Value.Year < 2000)
                return string.Empty;
            return lastOnStarted.Value.ToString();
        }
        
        public string CounterSinceStr { get; set; }
        /// <summary>
        /// Null becomes DateTime.MinValue and is dropped. The year must be greater than 2000, so a
        /// date in 2000 gives empty while one in 2001 is shown.
        /// </summary>
        private string GetCounterSinceStr( DateTime? countersResetDate)
        {
            var minDate = countersResetDate ?? DateTime.MinValue;
            if (minDate.Year > 2000)
                return minDate.ToString();
            return string.Empty;
        }
        
        /// <summary>
        /// Reads StatusImage, so FieldUnit must be set before a link is built.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StatusText, StatusImage, IccEntityType.DigitalInput, Latitude, Longitude);
        }

        public string BaseClass { get { return "digitalinput"; } }

        /// <summary>
        /// One cached authority level shared by CanOperate and CanEdit; whichever is read first
        /// fills it for the other.
        /// </summary>
        private int? authority { get; set; }
        /// <summary>
        /// True when the user's authority for this input is Operate or higher, compared as enum
        /// order.
        /// </summary>
        public bool CanOperate
        {
            get
            {
                if (authority != null)
                    return authority >= (int)SYTAREX.Domain.Role.AccessType.Operate; //Exceptions.Bit3==Bit4

                // User and PhysicalConnection must be assigned before the first read, because the
                // query passes User directly and uses PhysicalConnection.FieldUnitId.
                SYTAREX.Domain.Role.AccessType authType = User.GetUserAuthority(Role.Authorities.IODefAccess, PhysicalConnection.FieldUnitId, 0,
                            IccEntityType.None, IccEntityType.DigitalInput, Id);
                authority = (int)authType;

                if (authType >= SYTAREX.Domain.Role.AccessType.Operate) //Exceptions.Bit3==Bit4
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Same query and cache as CanOperate, but compared against EditAll, so a value cached by
        /// CanOperate also answers this.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                if (authority != null)
                    return authority >= (int)SYTAREX.Domain.Role.AccessType.EditAll;

                SYTAREX.Domain.Role.AccessType authType = User.GetUserAuthority(Role.Authorities.IODefAccess, PhysicalConnection.FieldUnitId, 0,
                            IccEntityType.None, IccEntityType.DigitalInput, Id);
                authority = (int)authType;

                if (authType >= SYTAREX.Domain.Role.AccessType.EditAll)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Sampling is allowed exactly when operating is; CanSetLocation likewise follows CanEdit.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }

        public bool CanSetLocation { get { return CanEdit; } }

        public string LastSample { get; private set; }

        public string LastUpdate { get; private set; }

        public string LastSampleStr { get; private set; }

        public string LastUpdateStr { get; private set; }

        public FieldUnit FieldUnit { get; internal set; }

        #endregion Public properties
    }
}
