/*
 * Builds a display model of a field unit from a FieldUnit domain entity. The constructor copies
 * identity fields, resolves link names through a lookup map, formats timestamps with a UTC offset,
 * and derives a one-line status, a multi-line detailed status and an image key from the same
 * flags. PrepareAllData then computes CanOperate and CanEdit, which ask User for its authority
 * once and cache the answer in a private field. Each Fill method keeps only the lookup entries
 * whose FieldUnitId matches the unit, orders them, wraps each in a child model that shares this
 * model's User and UTC offset, and stores the child's entity link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ElreLio.AppLogic;

using SYTAREX.Application;
using SYTAREX.Common;
using SYTAREX.Domain;
using static SYTAREX.Domain.Role;
using SYTAREX.Resources;
using SYTAREX.Service.Interfaces.DataEntities;

namespace ElreLio.Models
{
    /// <summary>
    /// Implements IEntity. Most display fields are filled by the entity constructor, and the
    /// permission flags and child-module lists are left for later calls.
    /// </summary>
    public class FieldUnitModel : IEntity
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string StatusImage { get; set; }
        public bool IsAlarm { get; set; }
        public string StatusText { get; set; }
        public string DetailedStatus { get; set; }
        public Double? Longitude { get; set; }
        public Double? Latitude { get; set; }

        /// <summary>
        /// LastSample and LastUpdate hold a sortable form from ElreLioUtils.GetSortedDatetime, and
        /// the Str variants hold the display form. All four are set only inside the entity
        /// constructor.
        /// </summary>
        public string LastSample { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastSampleStr { get; private set; }
        public string LastUpdateStr { get; private set; }
        public Int32 AccessId { get; set; }
        public Int32 Address { get; set; }

        /// <summary>
        /// Cached authority level. It is null until IsCanOperate or IsCanEdit first queries User,
        /// and both methods reuse it afterwards.
        /// </summary>
        private int? authority { get; set; }
        public Boolean CanOperate { get; set; }
        public Boolean CanEdit { get; set; }
        /// <summary>
        /// Becomes true only when the entity has PauseIrrigation set. Nothing in this class sets it
        /// back to false.
        /// </summary>
        public Boolean CanUnPause { get; set; }

        public string DownloadStage { get; set; }
        public string UploadStage { get; set; }

        public string ApplVersion { get; set; }
        public string CDataVersion { get; set; }
        public string SystemVersion { get; set; }
        public string BatteryVoltage { get; set; }
        public string FieldUnitTime { get; set; }
        public string FieldUnitTimeSampleTime { get; set; }

        public string CommFailSince { get; set; }
        public string WeekNum { get; set; }

        public UserModel User { get; set; }

        /// <summary>
        /// Packages the identity, status, image and coordinates into a link of type FieldUnit.
        /// Status fields stay null for a model built from a null entity.
        /// </summary>
        public ElementLinkModel GetEntityLink()
        {
            return new ElementLinkModel(this.Id, this.Name, this.Desc, this.StatusText, this.StatusImage, IccEntityType.FieldUnit, this.Latitude, this.Longitude);
        }

        /// <summary>
        /// Stays 0 for the parameterless constructor and for a null entity. The Fill methods pass
        /// it to every child model, and GetDetailsStatus uses it to format the comm-failure time.
        /// </summary>
        private Int32 utcOffset = 0;

        public FieldUnitModel()
        { }

        /// <summary>
        /// A missing link id or a null linksMap yields an empty string, never null, so views can
        /// bind Link and PiuLink directly.
        /// </summary>
        public FieldUnitModel(FieldUnit fu, Dictionary<Int32, LookupData> linksMap, int utcOffset)
        {
            // For a null entity only Id and Name are set, and the early return leaves every other
            // field at its default.
            if (fu == null)
            {
                this.Id = 0;
                this.Name = String.Empty;
                return;
            }

            this.utcOffset = utcOffset;

            this.Name = fu.Name;
            this.Desc = fu.Description;
            this.Id = fu.Id;
            this.AccessId = fu.AccessId;
            this.Address = fu.Address;
            this.FieldUnitType = fu.FieldUnitTypeId ?? 0;
            
            if (linksMap != null && linksMap.ContainsKey(fu.Link))
            {
                Link = linksMap[fu.Link].Name;
            }
            else
            {
                Link = String.Empty;
            }

            // A null PIULink is looked up as key 0, so a map entry with key 0 would supply the
            // name for units that have no PIU link.
            if (linksMap != null && linksMap.ContainsKey(fu.PIULink ?? 0))
            {
                PiuLink = linksMap[fu.PIULink ?? 0].Name;
            }
            else
            {
                PiuLink = String.Empty;
            }

            this.LastSample = ElreLioUtils.GetSortedDatetime(fu.LastSample, utcOffset);
            this.LastSampleStr = Utilities.GetFormattedDateTime(fu.LastSample, utcOffset);
            this.LastUpdate = ElreLioUtils.GetSortedDatetime(fu.LastUpdate, utcOffset);
            this.LastUpdateStr = Utilities.GetFormattedDateTime(fu.LastUpdate, utcOffset);

            this.StatusText = GetStatusText(fu);
            this.DetailedStatus = GetDetailsStatus(fu);

            this.StatusImage = GetFieldUnitImage(fu);

            if (fu.PauseIrrigation)
                CanUnPause = true;

            // CommFailSince stays null when there is no failure time. A failure time whose year is
            // 2000 or earlier becomes an empty string instead of a formatted date.
            if (fu.CommFailureSince.HasValue)
            {
                var fail = fu.CommFailureSince ?? DateTime.MinValue;
                if (fail.Year > 2000)
                {
                    CommFailSince = Utilities.GetFormattedDateTime(fail, utcOffset);
                }
                else
                {
                    CommFailSince = string.Empty;
                }
            }

            // temp is reset before each optional field, so a missing source value gives an empty
            // string. With the "#.00" format, 2.5 becomes "2.50", and 0.5 becomes ".50" because #
            // drops the leading zero.
            string temp = string.Empty;
            if (fu.ApplicationVersion.HasValue)
            {
                temp = $"{fu.ApplicationVersion:#.00}";
            }
            ApplVersion = temp;
            temp = string.Empty;
            if (fu.CDataVersion != null)
            {
                temp = string.Format("{0:#.00}", fu.CDataVersion);
            }
            CDataVersion = temp;
            temp = string.Empty;

            if (fu.SystemVersion.HasValue)
            {
                temp = $"{fu.SystemVersion:#.00}";
            }
            SystemVersion = temp;
            temp = string.Empty;
            // Battery1Status is divided by 10 before formatting. For example, 125 gives 12.5,
            // shown as "12.5V".
            if (fu.Battery1Status.HasValue)
            {
                temp = $"{fu.Battery1Status / 10.0:#.0}V";
            }
            BatteryVoltage = temp;
            temp = string.Empty;
            
            if (fu.FieldUnitTime.HasValue)
            {
                temp = $"{fu.FieldUnitTime}";
            }
            FieldUnitTime = temp;
            temp = string.Empty;
            if (fu.WeekNumber.HasValue)
            {
                temp = $"{fu.WeekNumber}";
            }
            WeekNum = temp;
            temp = string.Empty;
            // The sample time is moved from UTC by the offset, then converted with the default
            // DateTime string format.
            if (fu.SampleTimeDateTime.HasValue)
            {
                temp = $"{Utilities.FromUTC(fu.SampleTimeDateTime, utcOffset)}";
            }
            FieldUnitTimeSampleTime = temp;

            Longitude = fu.Longitude;
            Latitude = fu.Latitude;
        }

        /// <summary>
        /// Builds a multi-line status. The first part shows at most one of these, in priority
        /// order: active download with its stage caption, active upload with its caption, suspended
        /// communication, or full download/upload required. Comm failure, paused irrigation, AC
        /// failure, AC over-current and battery error lines are then appended, each on its own
        /// line. If nothing applies, the result is StatusOK. For example, an active download with
        /// paused irrigation gives two lines.
        /// </summary>
        private string GetDetailsStatus(FieldUnit fu)
        {
            string status = String.Empty;

            var downloadStage = fu.DownloadStage ?? (int)FieldUnit.DownloadState.Idle;
            var uploadStage = fu.UploadStage ?? (int)FieldUnit.DownloadState.Idle;

            // Because this is an else-if chain, an active download whose caption is blank leaves
            // the first part empty. The upload, suspend and full-required checks are not tried in
            // that case.
            if (IsDownloadAcive(downloadStage))
            {
                var downloadSatges = FieldUnitBL.DownloadStageCaption(downloadStage);
                if (!string.IsNullOrWhiteSpace(downloadSatges))
                {
                    status = IccDictionary.FieldUnitDef_DownloadToFieldUnit + " " + downloadSatges;
                }
            }
            else if (IsUploadActive(uploadStage))
            {
                var uploadSatges = FieldUnitBL.UploadStageCaption(uploadStage);
                if (!string.IsNullOrWhiteSpace(uploadSatges))
                {
                    status = IccDictionary.FieldUnitDef_UploadFromFieldUnit + " " + uploadSatges;
                }
            }
            else if (fu.SuspendCommunication)
            {
                status = IccDictionary.FieldUnitActionCenterView_CommSuspened;
            }
            else if (fu.FullDownloadOrUploadRequire)
            {
                status = IccDictionary.FieldUnitDef_FullDownloadOrUploadRequire;
            }


            // Year 2000 or earlier gives the plain CommFail text. A later date appends the label
            // and the formatted time.
            if (fu.CommFailureSince.HasValue)
            {
                if (!String.IsNullOrEmpty(status)) status += Environment.NewLine;
                var commFailureSince = fu.CommFailureSince ?? DateTime.MinValue;

                if (commFailureSince.Year > 2000)
                {
                    status += IccDictionary.FieldUnitDef_Failure_CommFailureSince + " "
                            + Utilities.GetFormattedDateTime(commFailureSince, utcOffset);
                }
                else
                {
                    status += IccDictionary.CommFail;
                }
            }

            if (fu.PauseIrrigation)
            {
                if (!String.IsNullOrEmpty(status)) status += Environment.NewLine;
                status += IccDictionary.FieldUnitDef_PauseIrrigation;
            }

            if (fu.ACFailure.GetValueOrDefault())
            {
                if (!String.IsNullOrEmpty(status)) status += Environment.NewLine;
                status += IccDictionary.FieldUnitDef_Failure_ACFailure;
            }

            if (fu.AcOverCurrent.GetValueOrDefault())
            {
                if (!String.IsNullOrEmpty(status)) status += Environment.NewLine;
                status += IccDictionary.FieldUnitDef_Failure_ACOverCurrent;
            }

            // A missing Battery2Status is passed as 0. The line is added only when the business
            // layer returns a non-empty message.
            var batteryErrorMessage = FieldUnitBL.GetBatteryErrorMessage(fu.Battery2Status.GetValueOrDefault());
            if (!String.IsNullOrEmpty(batteryErrorMessage))
            {
                if (!String.IsNullOrEmpty(status)) status += Environment.NewLine;
                status += batteryErrorMessage;
            }

            if (string.IsNullOrEmpty(status))
                return SytarexDictionary.StatusOK;

            return status;
        }

        /// <summary>
        /// Entries are ordered by RackIndex*1000+SlotIndex. Rack 1 slot 3 gives 1003 and sorts
        /// before rack 2 slot 0, which gives 2000. The key keeps rack order only while slot indexes
        /// stay below 1000. Entries with ModuleTypeId 0 are skipped.
        /// </summary>
        internal void FillLocalModules(FieldUnit fu, List<IOModuleLookupData> hWLocalModulesLookup)
        {
            // The list is replaced before the null check, so after any call the property is an
            // empty list rather than null.
            LocalModules = new List<ElementLinkModel>();
            if (hWLocalModulesLookup == null)
            {
                return;
            }

            foreach (var m in hWLocalModulesLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.RackIndex * 1000 + f.SlotIndex).ToList())
            {
                if (m.ModuleTypeId != 0)
                {
                    var model = new LocalModuleModel(m, fu, utcOffset);
                    model.User = User;
                    LocalModules.Add(model.GetEntityLink());
                }
            }
        }

        /// <summary>
        /// Same pattern as FillLocalModules, but ordered by Name and with no ModuleTypeId filter.
        /// User must be assigned first, because each child model copies it.
        /// </summary>
        internal void FillIntracs(FieldUnit fu, List<IOModuleLookupData> intracsLookup)
        {
            Intracs = new List<ElementLinkModel>();
            if (intracsLookup == null)
            {
                return;
            }

            foreach (var m in intracsLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.Name).ToList())
            {
                var model = new VelvetroModel(m, fu, utcOffset);
                model.User = User;
                Intracs.Add(model.GetEntityLink());
            }
        }
        /// <summary>
        /// Same pattern as FillIntracs: this unit's entries ordered by Name, each wrapped in an
        /// ImpactModel.
        /// </summary>
        internal void FillImpacts(FieldUnit fu, List<IOModuleLookupData> impactsLookup)
        {
            Impacts = new List<ElementLinkModel>();
            if (impactsLookup == null)
            {
                return;
            }

            foreach (var m in impactsLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.Name).ToList())
            {
                var model = new ImpactModel(m, fu, utcOffset);
                model.User = User;
                Impacts.Add(model.GetEntityLink());
            }
        }
        /// <summary>
        /// Same pattern: this unit's entries ordered by Name, each wrapped in an
        /// IRRInetMSlaveModel.
        /// </summary>
        internal void FillIRRInetMSlaves(FieldUnit fu, List<IOModuleLookupData> slavesLookup)
        {
            IRRInetMSlaves = new List<ElementLinkModel>();
            if (slavesLookup == null)
            {
                return;
            }

            foreach (var m in slavesLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.Name).ToList())
            {
                var model = new IRRInetMSlaveModel(m, fu, utcOffset);
                model.User = User;
                IRRInetMSlaves.Add(model.GetEntityLink());
            }
        }

        /// <summary>
        /// Same pattern: this unit's entries ordered by Name, each wrapped in a PIUModel.
        /// </summary>
        internal void FillPIUs(FieldUnit fu, List<IOModuleLookupData> piusLookup)
        {
            PIUs = new List<ElementLinkModel>();
            if (piusLookup == null)
            {
                return;
            }

            foreach (var m in piusLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.Name).ToList())
            {
                var model = new PIUModel(m, fu, utcOffset);
                model.User = User;
                PIUs.Add(model.GetEntityLink());
            }
        }

        /// <summary>
        /// Same pattern: this unit's entries ordered by Name, each wrapped in a PiccoloXRModel.
        /// </summary>
        internal void FillPiccoloXRs(FieldUnit fu, List<IOModuleLookupData> piccoloXRsLookup)
        {
            PiccoloXRs = new List<ElementLinkModel>();
            if (piccoloXRsLookup == null)
            {
                return;
            }

            foreach (var m in piccoloXRsLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.Name).ToList())
            {
                var model = new PiccoloXRModel(m, fu, utcOffset);
                model.User = User;
                PiccoloXRs.Add(model.GetEntityLink());
            }
        }

        /// <summary>
        /// Unlike the other Fill methods, entries are ordered by SlotIndex only.
        /// </summary>
        internal void FillSCComms(FieldUnit fu, List<IOModuleLookupData> scCommsLookup)
        {
            SCComms = new List<ElementLinkModel>();
            if (scCommsLookup == null)
            {
                return;
            }

            foreach (var m in scCommsLookup.Where(m => m.FieldUnitId == fu.Id).OrderBy(f => f.SlotIndex ).ToList())
            {
                var model = new SCCommModel(m, fu, utcOffset);
                model.User = User;
                SCComms.Add(model.GetEntityLink());
            }
        }

        public String BaseClass { get { return "fieldunit"; } }
        /// <summary>
        /// Sampling permission mirrors CanOperate, so it is false until PrepareAllData has run.
        /// </summary>
        public bool CanSample { get { return CanOperate; } }
        public int EntityType { get { return (int)IccEntityType.FieldUnit; } }

        public string PiuLink { get; private set; }
        public string Link { get; private set; }

        public List<ElementLinkModel> LocalModules { get; set; }

        public List<ElementLinkModel> Intracs { get; set; }

        public List<ElementLinkModel> Impacts { get; set; }

        public List<ElementLinkModel> PIUs { get; set; }

        public List<ElementLinkModel> PiccoloXRs { get; set; }

        public List<ElementLinkModel> IRRInetMSlaves { get; set; }

        public List<ElementLinkModel> SCComms { get; set; }


        /// <summary>
        /// Builds an image key from four parts: a prefix for the unit type, "o" if any valve is
        /// open or "c" otherwise, "_a" for any alarm condition, and "_w" for the warning
        /// conditions. For example, an XL unit with a manual open valve, paused irrigation and no
        /// alarms gives "xl_o_w". XM and any unlisted type share the "m_" prefix.
        /// </summary>
        private string GetFieldUnitImage(FieldUnit fu)
        {
            StringBuilder imageStr = new StringBuilder();
            switch ((SlotType)(fu.FieldUnitTypeId ?? 0))
            {
                case SlotType.COMBO:
                    imageStr.Append("edge_");
                    break;
                case SlotType.XX:
                    imageStr.Append("ace_");
                    break;
                case SlotType.XM:
                    imageStr.Append("m_");
                    break;
                case SlotType.XL:
                    imageStr.Append("xl_");
                    break;
                case SlotType.MX:
                    imageStr.Append("xm_");
                    break;
                default:
                    imageStr.Append("m_");
                    break;
            }

            if (fu.HasManualOpenValve || fu.HasProgramOpenValve)
            {
                imageStr.Append("o");
            }
            else
            {
                imageStr.Append("c");
            }

            // Battery2Status counts here only when it is greater than zero. Any comm-failure time
            // raises the alarm regardless of its year.
            if (fu.ACFailure.GetValueOrDefault()
                    || fu.AcOverCurrent.GetValueOrDefault()
                    || fu.Battery2Status.GetValueOrDefault() > 0
                    || fu.CommFailureSince.HasValue
                    || fu.HasCommFail
                    || fu.HasHardwareFail
                    || fu.HasMainLineAlarm
                    || fu.HasProgramAlarm
                )
            {
                imageStr.Append("_a");  //Alarm
            }

            if (fu.FullDownloadOrUploadRequire 
                    || fu.PauseIrrigation)
            {
                imageStr.Append("_w");  //Warning
            }

            return imageStr.ToString();
        }

        /// <summary>
        /// A stage counts as active when it is positive and not DownloadCompleteOk, so 0, negative
        /// values and a finished download all read as inactive.
        /// </summary>
        private bool IsDownloadAcive(int downloadStage)
        {
            if (downloadStage <= 0)
                return false;

            if ((FieldUnit.DownloadState)downloadStage == FieldUnit.DownloadState.DownloadCompleteOk)
                return false;

            return true;
        }

        /// <summary>
        /// Same rule for uploads: active means positive and not UploadCompleteOk.
        /// </summary>
        private bool IsUploadActive(int uploadStage)
        {
            if (uploadStage <= 0)
                return false;

            if ((FieldUnit.UploadState)uploadStage == FieldUnit.UploadState.UploadCompleteOk)
                return false;

            return true;
        }
        /// <summary>
        /// Returns a single status text: the first matching condition in this order. Active
        /// download, active upload, comm failure, full download/upload required, suspended
        /// communication, paused irrigation, hardware failure (AC, over-current or any non-zero
        /// Battery2Status), then StatusOK. Full-required is checked before suspended here, which is
        /// the reverse of GetDetailsStatus.
        /// </summary>
        private string GetStatusText(FieldUnit fu)
        {
            var downloadStage = fu.DownloadStage ?? (int)FieldUnit.DownloadState.Idle;
            var uploadStage = fu.UploadStage ?? (int)FieldUnit.DownloadState.Idle;

            if (IsDownloadAcive(downloadStage))
            {
                return IccDictionary.FieldUnitDef_DownloadToFieldUnit;
            }
            if (IsUploadActive(uploadStage))
            {
                return IccDictionary.FieldUnitDef_UploadFromFieldUnit;
            }

            if (fu.CommFailureSince.HasValue)
            {
                return IccDictionary.CommFail;
            }

            if (fu.FullDownloadOrUploadRequire)
            {
                return IccDictionary.FieldUnitDef_FullDownloadOrUploadRequire;
            }

            if (fu.SuspendCommunication)
            {
                return IccDictionary.FieldUnitActionCenterView_CommSuspened;
            }

            if (fu.PauseIrrigation)
            {
                return IccDictionary.FieldUnitDef_PauseIrrigation;
            }

            if (fu.ACFailure.GetValueOrDefault()
                || fu.AcOverCurrent.GetValueOrDefault()
                || fu.Battery2Status.GetValueOrDefault() != 0)
            {
                return IccDictionary.HardwareFailure;
            }

            return SytarexDictionary.StatusOK;
        }

        public Int32 FieldUnitType { get; private set; }

        /// <summary>
        /// IsCanOperate runs first. When it queries User it caches the authority, so IsCanEdit
        /// reuses that value without a second query. Both return false for a null entity only while
        /// nothing is cached.
        /// </summary>
        internal void PrepareAllData(FieldUnit fu)
        {
            this.CanOperate = IsCanOperate(fu);
            this.CanEdit = IsCanEdit(fu);
        }

        /// <summary>
        /// Allowed when the authority level is at least Operate. Without a cached value, User must
        /// be non-null, because GetUserAuthority is called on it directly.
        /// </summary>
        private Boolean IsCanOperate(FieldUnit fu)
        {
            if(this.authority.HasValue)
            {
                return this.authority.Value >= (Int32)AccessType.Operate;

            }
            if(fu == null)
            {
                return false;
            }

            // Asks for FieldUnitDefAccess scoped to this unit's id and entity type FieldUnit, then
            // stores the result so later checks skip the query.
            var authority = User.GetUserAuthority( Authorities.FieldUnitDefAccess , fu.Id , 0 ,
                                                   IccEntityType.All , IccEntityType.FieldUnit , fu.Id ) ;
            this.authority = (Int32)authority;
            
            if(authority >= AccessType.Operate)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Location editing follows CanEdit, so it is false until PrepareAllData has run.
        /// </summary>
        public Boolean CanSetLocation
        {
            get { return this.CanEdit; }
        }

        /// <summary>
        /// Same caching as IsCanOperate, but the threshold is EditAll.
        /// </summary>
        private Boolean IsCanEdit(FieldUnit fu)
        {
            if(this.authority.HasValue)
            {
                return this.authority.Value >= (Int32)AccessType.EditAll;
            }
            if(fu == null)
            {
                return false;
            }
            
            var authority = User.GetUserAuthority( Authorities.FieldUnitDefAccess , fu.Id , 0 ,IccEntityType.All , IccEntityType.FieldUnit , fu.Id ) ;
            this.authority = (Int32)authority;
            
            if(authority >= AccessType.EditAll)
            {
                return true; 
            }
            return false;
        }
    }
}
