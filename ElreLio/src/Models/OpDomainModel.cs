/*
 * Builds the display model for an operational domain. The constructor copies identity, the factor
 * settings and the stop/pause/resume availability that follows from the domain state, and computes
 * a percentage status text from the linked user factor. UpdateStatusText later replaces that text
 * with state messages or a percentage that also takes weather-station evapotranspiration into
 * account. Permissions come from FindUserAuthority, which reads the assigned User and the domain's
 * user list. CanOperate and CanEdit read the authority it stores.
 */
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Common;
using static SYTAREX.Application.CacheData;
using SYTAREX.Application;
using AccessType = SYTAREX.Domain.Role.AccessType;

namespace ElreLio.Models
{
    public class OpDomainModel : IEntity
    {
        private int utcOffset;
        /// <summary>
        /// This constructor leaves authority null, so FindUserAuthority must run, through
        /// PrepareAllData, before CanOperate, CanEdit or CanSample is read.
        /// </summary>
        public OpDomainModel(int utcOffset)
        {
            this.utcOffset = utcOffset;
        }

        public OpDomainModel(OperationalDomain od, int utcOffset)
        {
            Name = od.Name;
            Desc = od.Description;
            Id = od.Id;
            AccessId = od.AccessId;
            this.utcOffset = utcOffset;

            StatusText = GetStatusText(od);
            Longitude = null;
            Latitude = null;
            // User is a settable property and is still unassigned inside the constructor, so this
            // call always yields None here; PrepareAllData runs it again once User is set.
            FindUserAuthority(od);

            StatusImage = GetStatusImage(od);

            // Factor and CanChangeFactor are only set when the domain has a factor impact;
            // otherwise Factor stays 0. A Local factor type cannot be changed here, and any other
            // type can.
            if (!od.FactorImpact)
            {
                HasUserFactor = false;
            }
            else
            {
                HasUserFactor = true;
                if (od.FactorType == (int)OperationalDomainBL.FactorType.Local)
                    CanChangeFactor = false;
                else
                    CanChangeFactor = true;

                Factor = GetUserFactor(od);
            }

            MinFactor = od.FactorMin;
            MaxFactor = od.FactorMax;

            // Run or Pause allows stop, Run or Stopped allows pause, and Stopped or Pause allows
            // resume; a paused domain can therefore be stopped or resumed but not paused.
            if (od.Status == (int)OperationalDomainBL.States.Run || od.Status == (int)OperationalDomainBL.States.Pause)
                CanStopDomain = true;
            else
                CanStopDomain = false;

            if (od.Status == (int)OperationalDomainBL.States.Run || od.Status == (int)OperationalDomainBL.States.Stopped)
                CanPauseDomain = true;
            else
                CanPauseDomain = false;

            if (od.Status == (int)OperationalDomainBL.States.Stopped || od.Status == (int)OperationalDomainBL.States.Pause)
                CanResumeDomain = true;
            else
                CanResumeDomain = false;
        }

        /// <summary>
        /// Walks from the domain up its Parent chain and returns the factor of the first Linked
        /// domain, so a Local domain under a Linked parent with factor 80 yields 80. It returns 0
        /// when no Linked domain exists.
        /// </summary>
        int GetUserFactor(OperationalDomain od)
        {
            for (var t = od; t != null; t = t.Parent)
            {
                if (t.FactorType == (int)OperationalDomainBL.FactorType.Linked)
                    return t.Factor;
            }
            return 0;
        }

        /// <summary>
        /// There is no await, so the returned task has already completed when the method returns.
        /// </summary>
        internal async Task PrepareAllData(OperationalDomain od)
        {
            StatusImage = GetStatusImage(od);
            FindUserAuthority(od);
        }
        #region IEntity
        public int Id { get; set; }
        public int EntityType
        {
            get
            {
                return (int)IccEntityType.OperationalDomain;
            }
        }
        public string Name { get; set; }
        public string Desc { get; set; }

        public string StatusImage { get; set; }

        public int AccessId { get; set; }

        public bool HasUserFactor { get; set; }

        /// <summary>
        /// The key is "od_ok" whatever the domain holds.
        /// </summary>
        string GetStatusImage(OperationalDomain od)
        {
            return "od_ok";
        }

        public string StatusText { get; set; }

        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        /// <summary>
        /// Stopped shows the stop text, and so does Pause with no resume time; Pause with a resume
        /// time shows the resume moment formatted with utcOffset. Any other state gets a percentage
        /// built from the weather ratio and the user factor.
        /// </summary>
        internal void UpdateStatusText(OperationalDomain od, WSInfo wsi)
        {
            if (od == null)
            {
                StatusText = string.Empty;
                return;
            }

            if (od.Status == (int)OperationalDomainBL.States.Stopped)
            {
                StatusText = IccDictionary.OperationalDomain_StopState;
                return;
            }

            if (od.Status == (int)OperationalDomainBL.States.Pause)
            {
                if (!od.ResumeTime.HasValue)
                {
                    StatusText = IccDictionary.OperationalDomain_StopState;
                    return;
                }

                StatusText = string.Format(IccDictionary.OperationalDomain_PauseResumeAt,
                     Utilities.GetFormattedDateTime(od.ResumeTime, utcOffset));
                return;
            }

            double ret = 1;

            // wsi must be non-null when WSImpact is set. With BaseET zero or less, or no usable
            // ET, the weather ratio stays 1.
            if (od.WSImpact)
            {
                double? mmId = null;
                if (wsi.WS.BaseET > 0)
                {
                    // A compelled ET takes precedence over the mode-based choice between actual
                    // and backup readings.
                    double? actualET = wsi.CompelledET;
                    if (actualET.HasValue)
                    {
                        // Clamps ET to BaseET plus or minus its up and down deviation percentages,
                        // then truncates to an integer percent: with BaseET 5, ETMaxUpDev 20 and
                        // CompelledET 7, the cap is 6, so mmId is 120.
                        if (actualET > (wsi.WS.BaseET + wsi.WS.ETMaxUpDev * wsi.WS.BaseET / 100))
                            actualET = wsi.WS.BaseET + wsi.WS.ETMaxUpDev * wsi.WS.BaseET / 100;
                        if (actualET < (wsi.WS.BaseET - wsi.WS.ETMaxDownDev * wsi.WS.BaseET / 100))
                            actualET = wsi.WS.BaseET - wsi.WS.ETMaxDownDev * wsi.WS.BaseET / 100;
                        mmId = (int)(100 * actualET.GetValueOrDefault() / wsi.WS.BaseET);
                    }
                    else
                    {
                        // ActualAndBackup falls back to BackupET when ActualET is missing; an
                        // unlisted mode leaves ET null and skips the weather ratio.
                        switch ((WeatherStation.OperationModes)wsi.WS.OperationMode)
                        {
                            case WeatherStation.OperationModes.BackupOnly:
                                actualET = wsi.BackupET;
                                break;
                            case WeatherStation.OperationModes.ActualOnly:
                                actualET = wsi.ActualET;
                                break;
                            case WeatherStation.OperationModes.ActualAndBackup:
                                actualET = wsi.ActualET;
                                if (!actualET.HasValue)
                                    actualET = wsi.BackupET;
                                break;
                        }

                        if (actualET != null)
                        {
                            if(actualET > (wsi.WS.BaseET + wsi.WS.ETMaxUpDev * wsi.WS.BaseET / 100))
                                actualET = wsi.WS.BaseET + wsi.WS.ETMaxUpDev * wsi.WS.BaseET / 100;
                            if (actualET <  (wsi.WS.BaseET - wsi.WS.ETMaxDownDev * wsi.WS.BaseET / 100))
                                actualET = wsi.WS.BaseET - wsi.WS.ETMaxDownDev * wsi.WS.BaseET / 100;
                            mmId = (int)(100 * actualET.GetValueOrDefault() / wsi.WS.BaseET);
                        }
                    }
                }

                if (mmId.HasValue)
                    ret = mmId.GetValueOrDefault() / 100;
            }

            // User Impact
            if (od.FactorImpact)
            {
                // A factor of 90 turns 1.2 into 1.08, so 108 is formatted. A factor impact with no
                // Linked domain gives factor 0 and therefore 0.
                var factor = GetUserFactor(od);
                ret *= factor / 100.0;
            }

            string txt = string.Format(IccDictionary.OperationalDomainDef_LowerText, Utilities.GetFormattedValue(ret * 100, 0, string.Empty));

            StatusText = txt;
        }

        /// <summary>
        /// This gives the same percentage as UpdateStatusText without the state messages or the
        /// weather ratio, so it reflects only the user factor.
        /// </summary>
        private string GetStatusText(OperationalDomain od)
        {
            if (od == null)
                return string.Empty;

            double ret = 1;

            // User Impact
            if (od.FactorImpact)
            {
                var factor = GetUserFactor(od);
                ret *= factor / 100.0;
            }
            return string.Format(IccDictionary.OperationalDomainDef_LowerText, Utilities.GetFormattedValue(ret * 100, 0, string.Empty));
        }

        public UserModel User { get; set; }

        int? authority { get; set; }
        /// <summary>
        /// Resets authority to None first. A supervisor gets EditAll. Otherwise the first entry
        /// matching the user's id sets ViewOnly for 0, Operate for 1 and None for any other value,
        /// and no match leaves None. Only supervisors can therefore reach EditAll and CanEdit.
        /// </summary>
        private AccessType FindUserAuthority(OperationalDomain od)
        {
            authority = (int)AccessType.None;
            if (User == null || User.User == null)
                return AccessType.None;
            

            if (User.User.Supervisor)
            {
                authority = (int)AccessType.EditAll;
                return (AccessType)authority.Value;
            }

            if (od == null || od.OperationalDomainUsers == null)
                return AccessType.None;

            foreach (var domUser in od.OperationalDomainUsers)
            {
                if (domUser.UserId == User.User.Id)
                {
                    if (domUser.Authority == 0)
                    {
                        authority = (int)AccessType.ViewOnly;
                        break;
                    }

                    if (domUser.Authority == 1)
                    {
                        authority = (int)AccessType.Operate;
                        break;
                    }

                    authority = (int)AccessType.None;
                    break;
                }

            }
            return (AccessType)authority.Value;
        }

        /// <summary>
        /// authority.Value requires FindUserAuthority to have run at least once.
        /// </summary>
        public bool CanOperate
        {
            get
            {
                return authority.Value >= (int)AccessType.Operate;
            }
        }

        public bool CanEdit
        {
            get
            {
                return authority.Value >= (int)AccessType.EditAll;
            }
        }

        public Project Project { get; set; }
        #endregion
        /// <summary>
        /// The coordinates are null because the constructor clears them.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(Id, Name, Desc, this.StatusText, this.StatusImage, IccEntityType.OperationalDomain,
                Latitude, Longitude, null);
        }

        public string BaseClass
        {
            get
            {
                return "opdomain";
            }
        }

        public bool CanSample
        {
            get
            {
                return CanOperate;
            }
        }

        public double Factor { get; private set; }

        public bool CanChangeFactor { get; private set; }
        public int MaxFactor { get; private set; }
        public int MinFactor { get; private set; }

        public bool CanStopDomain { get; set; }
        public bool CanPauseDomain { get; set; }
        public bool CanResumeDomain { get; set; }

        /// <summary>
        /// Bundles a station's configuration with its ET readings for UpdateStatusText;
        /// CompelledET, when present, overrides the readings chosen by OperationMode.
        /// </summary>
        public class WSInfo
        {
            public WeatherStation WS { get; set; }
            public double? ActualET { get; set; }
            public double? BackupET { get; set; }
            public double? CompelledET { get; set; }
        }

        #region esri
        /// <summary>
        /// Operational domains report that their map location cannot be set.
        /// </summary>
        public bool CanSetLocation
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
