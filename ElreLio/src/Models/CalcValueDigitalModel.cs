/*
 * Builds a display model for a digital calculated value, holding its on/off state, on-count,
 * on-time, stability durations and counter-reset date as display strings. The constructor that
 * takes the full domain record fills all of these. The one that takes a lookup record fills only
 * name, description, id, state, location and last update, and leaves the counters at 0 and the
 * duration strings empty. Per-user rights come from PrepareAllData, which needs User to be set
 * first, and supervisors get edit and operate rights regardless of those entries.
 */
using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;
using System;

namespace ElreLio.Models
{
    /// <summary>
    /// Digital calculated value ElreLio model to be displayed on an ElreLio view
    /// </summary>
    public class CalcValueDigitalModel : IEntity
    {
        int utcOffset;
        /// <summary>
        /// Set only by PrepareAllData or the property setters; supervisor status is added when
        /// CanEdit and CanOperate are read.
        /// </summary>
        bool canEdit;
        bool canOperate;


        #region construction

        public CalcValueDigitalModel(SYTAREX.Domain.CalcValue cv, int utcOffset)
        {
               // IsOn stays false unless the helper reports the value as on.
               if(CalcValueBL.GetDigitalValue(cv.Value))
               IsOn = true;

            this.utcOffset = utcOffset;

            Name = cv.Name;
            Desc = cv.Description;
            Id = cv.Id;
            StatusText = string.Empty;
            Longitude = cv.Longitude;
            Latitude = cv.Latitude;

            NumberOns = cv.NumberOns;
            OnTime = cv.TotalOnTime;
            LastUpdate = ElreLioUtils.GetSortedDatetime(cv.LastChangeTime, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(cv.LastChangeTime, this.utcOffset);

            OnStabilityTimeStr = Utilities.GetFormattedTimeDuration(cv.OnStabilityTime);
            OffStabilityTimeStr = Utilities.GetFormattedTimeDuration(cv.OffStabilityTime);

            RemainOnStabilityTimeStr = string.Empty;
            // Needs a positive stability time and a start year after 2010; a null start makes the
            // lifted comparison false, so the string stays empty. Example: a start at 10:00:00
            // with OnStabilityTime 60 gives a stable time of 10:01:00, and at 10:05:00 the string
            // shows 240 seconds as a duration, while before 10:01:00 it stays empty.
            if (cv.OnStabilityTime > 0 && cv.OnStabilityTimeStarted?.Year > 2010)
            {
                DateTime stableOnTime = cv.OnStabilityTimeStarted.GetValueOrDefault().AddSeconds(cv.OnStabilityTime);
                // The start time is compared against UtcNow, so it is treated as UTC.
                if (stableOnTime < DateTime.UtcNow)
                {
                    RemainOnStabilityTimeStr = Utilities.GetFormattedTimeDuration((int)((DateTime.UtcNow - stableOnTime).TotalSeconds));
                }
            }

            RemainOffStabilityTimeStr = string.Empty;
            // Same calculation for the off side, using its own start time and duration.
            if (cv.OffStabilityTime > 0 && cv.OffStabilityTimeStarted?.Year > 2010)
            {
                DateTime stableOffTime = cv.OffStabilityTimeStarted.GetValueOrDefault().AddSeconds(cv.OffStabilityTime);
                if (stableOffTime < DateTime.UtcNow)
                {
                    RemainOffStabilityTimeStr = SYTAREX.Common.Utilities.GetFormattedTimeDuration((int)((DateTime.UtcNow - stableOffTime).TotalSeconds));
                }
            }
            // The reset date is converted from UTC before GetCounterSinceStr filters it.
            CounterSinceStr = GetCounterSinceStr(cv.CountersResetDate.FromUTC());
        }

        public CalcValueDigitalModel(SensorLookupData cv, int utcOffset)
        {
            if (CalcValueBL.GetDigitalValue(cv.Value))
                IsOn = true;

            this.utcOffset = utcOffset;

            Name = cv.Name;
            Desc = cv.Description;
            Id = cv.Id;
            Longitude = cv.Longitude;
            Latitude = cv.Latitude;

            // The lookup record carries no counters or stability data, so these stay at 0 or
            // empty; StatusText is not assigned here and remains null.
            NumberOns = 0;
            LastUpdate = ElreLioUtils.GetSortedDatetime(cv.LastUpdate, this.utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(cv.LastUpdate, this.utcOffset);

            OnStabilityTimeStr = string.Empty;
            OffStabilityTimeStr = string.Empty;

            RemainOnStabilityTimeStr = string.Empty;
            RemainOffStabilityTimeStr = string.Empty;


            CounterSinceStr = string.Empty; 
        }

        /// <summary>
        /// Grants rights from the entries in CalcValueUsers that match the current user: authority
        /// 1 allows operating, 2 allows operating and editing, and any other value adds nothing.
        /// Flags are only ever set to true here, so several matching entries combine, and User must
        /// be assigned before this is called.
        /// </summary>
        internal void PrepareAllData(SYTAREX.Domain.CalcValue cv)
        {
            if(cv.CalcValueUsers != null)
            {
                foreach(CalcValueUser cvu in cv.CalcValueUsers)
                    if(User.User.Id == cvu.UserId)
                    {
                        if(cvu.Authority == 1) canOperate = true;
                        if(cvu.Authority == 2) 
                        { 
                            canOperate = true; 
                            canEdit = true; 
                        }
                    }
            }
        }

        #endregion construction

        #region properties

        public int Id { get; set; }
        public int EntityType { get { return (int)SYTAREX.Application.IccEntityType.CalcValueDigital; } }
        public string Name { get; private set; }
        public string Desc { get; private set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }
        public bool IsOn { get; private set; }
        public int Type { get; private set; }

        public int NumberOns { get; private set; }
        public int OnTime { get; private set; }
        public string OnTimeStr { get { return Utilities.GetFormattedTimeDuration(OnTime); } }
        public string StatusImage
        {
            get
            {
                bool isOn = IsOn;
                string result = string.Empty;
                
                // Yields "di_o" when the value is on and "di_c" when it is off.
                result = "di";
                if (isOn)
                    result += "_o";
                else
                    result += "_c";

                return result;
            }
        }
        public string OnStabilityTimeStr { get; set; }
        public string OffStabilityTimeStr { get; set; }
        public string RemainOnStabilityTimeStr { get; set; }
        public string RemainOffStabilityTimeStr { get; set; }
        public string StableStatusStr { get { return IsOn ? IccDictionary.On : IccDictionary.Off; } }
        public string CounterSinceStr { get; set; }

        private string GetCounterSinceStr(DateTime? countersResetDate)
        {
            string result = string.Empty;

            // A null date or a year up to 2000 gives an empty string; otherwise the date's default
            // ToString text is used.
            if (countersResetDate?.Year > 2000)
            {
                result = countersResetDate.ToString();
            }

            return result;
        }
        #endregion properties

        #region interface
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, StableStatusStr, StatusImage, SYTAREX.Application.IccEntityType.CalcValueDigital, Latitude, Longitude);
        }
        public string BaseClass { get { return "calcvaluedigital"; } }
        public bool CanEdit
        {
            // Supervisors can always edit, because the setter changes only the stored flag, so
            // assigning false has no effect for a supervisor.
            get { return (canEdit || User.User.Supervisor); }
            set { canEdit = value; }
        }
        public bool CanOperate
        {
            get { return (canOperate || User.User.Supervisor); }
            set { canOperate = value; }
        }
        public string LastUpdate { get; private set; }
        public string LastUpdateStr { get; private set; }
        /// <summary>
        /// Calculated values have a fixed access id of 0 and never allow sampling.
        /// </summary>
        public int AccessId { get { return 0; } }
        public bool CanSample { get { return false; } }
        public bool CanSetLocation => CanEdit;
        public string StatusText { get; set; } 

        #endregion interface
    }
}
